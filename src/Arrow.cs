/*
 * Moves the object each frame along local pos, scaled by speed and frame time.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public Vector3 pos;
    public float speed =  0.8f;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(pos * Time.deltaTime * speed);
    }
}
