/*
 * Picks a spin speed on Start through Generate, then turns the object around z by that many
 * degrees per second each frame.
 */
using UnityEngine;

/* Example of a component that can be attached to a game object, to randomize it's
 * rotation when it is activated/instantiated */
public class RandomRotation : MonoBehaviour
{
	private float rotationSpeed;	// The speed and direction that the target is rotating
	
	public float rotationSpeedMax = 35.0f;	// The maximum rotation speed, in degrees per second
	public bool randomize = true;	// Whether to use a random rotation speed
	
	void Start () 
	{
		Generate();
	}
	
	public void Generate()
	{
		// We'll randomize the speed, unless it has been specified to use a fixed rotation speed
		if (randomize)
		{
			// A 50/50 sign times a float from 0 to rotationSpeedMax. The default 35 gives anything
			// from -35 to 35 degrees per second.
			rotationSpeed = ((Random.Range(0, 100) < 50 ? -1 : 1) * Random.Range(0, rotationSpeedMax));
		}
		else
		{
			// Without randomizing, the maximum is used as a fixed, always positive speed.
			rotationSpeed = rotationSpeedMax;
		}
	}
	
	void Update () 
	{
		// Rotate the target around it's z-axis
		transform.Rotate(0.0f, 0.0f, rotationSpeed * Time.deltaTime);
	}
}
