/*
 * Scrolls the camera along the axis set by SpaceManager.instance.scrollDirection, which must
 * already be assigned when Start runs. currentScrollPosition acts as a clock. Start seeds it so
 * that the first target, cameraSpeed times the clock (negated when scrolling right to left or up
 * to down), equals the camera's current coordinate. Update advances the
 * clock by each frame's time and eases the camera toward that moving target, leaving the other
 * axes unchanged.
 */
using UnityEngine;

/* 
* Example of how to move the camera within the SpaceFighter sample game. 
* Note that the camera motion is purely for visual effect, and doesn't 
* match the 'frame of reference' within the gameplay area.
*/
public class CameraMovement : MonoBehaviour
{

    public float cameraSpeed = 8.0f;

    private float currentScrollPosition = 0.0f;

    void Start()
    {
        // Calculate the 'position' that the camera should currently be in, with the speed 
        // that it scrolls by. 
        switch (SpaceManager.instance.scrollDirection)
        {
            case ScrollDirection.LeftToRight:
                // Example: x = 16 with cameraSpeed 8 gives 2, so the first target, 8 × 2, is where
                // the camera already is.
                currentScrollPosition = transform.position.x / cameraSpeed;
                break;

            case ScrollDirection.RightToLeft:
                currentScrollPosition = -transform.position.x / cameraSpeed;
                break;

            case ScrollDirection.DownToUp:
                currentScrollPosition = transform.position.y / cameraSpeed;
                break;

            case ScrollDirection.UpToDown:
                currentScrollPosition = -transform.position.y / cameraSpeed;
                break;
        }
    }

    void Update()
    {
        // Increase the input ‘time’ by the amount of time passed since the last frame,
        // this way the input-time is synched to the game-time.
        currentScrollPosition += Time.deltaTime;

        /*
        * Determine the new position for the camera. This is an interpolation from the 
        * current position of the camera, to the new desired position. If this was going to
        * be used as part of the game mechanics it would be hard to keep track of, so this 
        * kind of interpolation should only really be used for visual effects.
        */
        Vector3 newPosition = Vector3.zero;

        switch (SpaceManager.instance.scrollDirection)
        {
            case ScrollDirection.LeftToRight:
                // A Lerp factor of deltaTime closes only that fraction of the gap each frame,
                // about 1/60 at 60 fps. The camera therefore trails behind the target instead of
                // jumping to it.
                newPosition = new Vector3(Mathf.Lerp(transform.position.x, cameraSpeed * currentScrollPosition, 1.0f * Time.deltaTime), transform.position.y, transform.position.z);
                break;

            case ScrollDirection.RightToLeft:
                newPosition = new Vector3(Mathf.Lerp(transform.position.x, -cameraSpeed * currentScrollPosition, 1.0f * Time.deltaTime), transform.position.y, transform.position.z);
                break;

            case ScrollDirection.DownToUp:
                newPosition = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, cameraSpeed * currentScrollPosition, 1.0f * Time.deltaTime), transform.position.z);
                break;

            case ScrollDirection.UpToDown:
                newPosition = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, -cameraSpeed * currentScrollPosition, 1.0f * Time.deltaTime), transform.position.z);
                break;
        }

        // Apply the new position to the camera
        transform.position = newPosition;
    }
}
