/*
 * Moves its GameObject from WASD input at speed units per second and flips its x scale to face the
 * direction of travel.
 */
using UnityEngine;
public class PlayerMove : MonoBehaviour
{
    Vector3 movePos;
    public float speed;
    public int scale = 1;
    // Update is called once per frame
    void Update()
    {
        movePos = Vector3.zero;
        if (Input.GetKey(KeyCode.A))
        {
            movePos.x--;
            scale = 1;
        }
        if (Input.GetKey(KeyCode.W))
        {
            movePos.y++;
        }
        if (Input.GetKey(KeyCode.S))
        {
            movePos.y--;
        }
        if (Input.GetKey(KeyCode.D))
        {
            movePos.x++;
            scale = -1;
        }


        // With A and D both held, x is 0 and neither branch runs, so scale keeps the -1 that D set
        // above. With no horizontal key held, the last facing is kept.
        if (movePos.x < 0)
        {
            scale = 1;
        }
        else if (movePos.x > 0)
        {
            scale = -1;
        }

        transform.localScale = new Vector3(scale, 1, 1);
        // Diagonal input is not normalized, so (1, 1) moves about 1.41 times faster. Self space
        // applies only the rotation, so the negative scale does not mirror the movement.
        transform.Translate(movePos * Time.deltaTime * speed, Space.Self);
    }
}
