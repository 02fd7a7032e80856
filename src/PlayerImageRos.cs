/*
 * Spins the object every frame by ros times rosSpeed degrees per second: ros (0,0,1) with speed 10
 * turns 10° per second around z.
 */
using UnityEngine;
//people转动
public class PlayerImageRos : MonoBehaviour {

    public Vector3 ros;

    public float rosSpeed=10f;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {


        transform.Rotate(ros* Time.deltaTime*rosSpeed);
	}
}
