using UnityEngine;

public class MonsterMove : MonoBehaviour {
    public int hp = 100; // 怪的血量
    public float speed = 5f; // 移动速度

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // 物体的移动
        this.transform.Translate(this.transform.right * Time.deltaTime * speed, Space.World);
	}

    // 碰撞函数
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Arrow"){
            hp -= 20;
            if (hp <= 0)
            {
                Destroy(gameObject);
            }
            Destroy(collision.gameObject);
        }
    }
};
