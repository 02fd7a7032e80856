/*
 * Scales the object by a random factor on Start. Generate can be called again to pick a new size.
 */
using UnityEngine;

/* Example of a component that can be attached to a game object, to randomize it's 
 * size when it is activated/instantiated */
public class RandomSize : MonoBehaviour
{
	private Vector3 initialScale;	// A reference to the game object's original scale
	
	[Range(1, 10)]
	public float multiplierMax = 3.0f;	// A maximum scaling size. Minimum size will always be 1
	
	void Start()
	{
		// Store the game object's original size
		initialScale = transform.localScale;
		// The scale is saved before the first Generate, so every call multiplies the original
		// scale rather than the last result. With multiplierMax 3, scale (1,1,1) becomes anything
		// from (1,1,1) to (3,3,3).
		Generate();
	}
	
	public void Generate()
	{
		// Apply a randomly generated multiplier to the game object's original size
		transform.localScale =  initialScale * Random.Range(1, multiplierMax);
	}
	
	void Update () 
	{
	}
}
