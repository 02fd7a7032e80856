/*
 * Spawns a copy of the Arrow prefab at this object's position each time Space is pressed. It sets
 * the arrow's pos and mirroring from the facing of the parent transform.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {
    private GameObject arrowGo;
    private Transform parent;

    void Start () {
        arrowGo = Resources.Load("Prefab/Arrow") as GameObject;
        parent = transform.parent;
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Space))
        {
            CreateArrow();
        }
	}
    void CreateArrow()
    {

        GameObject go = Instantiate(arrowGo);
        go.transform.position=  transform.position;

        // A negative parent x scale gives pos Vector3.right and a mirrored arrow. A zero or
        // positive scale gives Vector3.left and normal scale.
        if (parent.transform.localScale.x < 0)
        {
            go.GetComponent<Arrow>().pos = Vector3.right;
            go.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            go.GetComponent<Arrow>().pos = Vector3.left;
            go.transform.localScale = Vector3.one;
        }

    }
}
