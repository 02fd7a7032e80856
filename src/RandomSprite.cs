/*
 * Assigns a random entry from sprites to the renderer on Start. Generate can be called again to
 * pick another.
 */
using UnityEngine;

// Requires a sprite to be set
[RequireComponent(typeof(SpriteRenderer))]

/* Example of a component that can be attached to a game object, to randomize it's sprite
 * when it is activated/instantiated */
public class RandomSprite : MonoBehaviour
{
	private SpriteRenderer spriteRenderer;	// A reference to the SpriteRenderer component

	public Sprite[] sprites;	// An array of possible sprites
	
	void Start()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		Generate();
	}
	
	public void Generate()
	{
		// Pick a random sprite from the sprites array
		if (sprites.Length > 0)
		{
			// Integer Random.Range excludes the upper bound, so the index runs from 0 to Length −
			// 1. An empty array skips this and keeps the current sprite.
			spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
		}
	}
	
	void Update () 
	{
	
	}
}
