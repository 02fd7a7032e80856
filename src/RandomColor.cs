/*
 * Gives a sprite a random look each time Generate runs, on Start or when called again. With
 * invisibleProbability percent chance it becomes fully transparent. Otherwise it takes a random
 * entry from colors.
 */
using UnityEngine;

// Requires a SpriteRenderer
[RequireComponent(typeof(SpriteRenderer))]

/* Example of a component that can be attached to a game object, to randomize it's 
* color when it's instantiated/activated. */
public class RandomColor : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;	// A reference to it's renderer

    public Color[] colors;		// An array of possible colors for the sprite

    [Range(0, 100)]
    public int invisibleProbability = 30;	// A probability that the sprite will be invisible

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        Generate();
    }

    public void Generate()
    {
        //Check invisibility
        if (invisibleProbability > 0 && Random.Range(0, 100) < invisibleProbability)
        {
            spriteRenderer.color = Color.clear;
            //Exit function by returning before the else if color is picked
            return;
        }

        // The upper bound is exclusive, so the index stays inside the array. When colors is empty
        // the check below leaves the colour unchanged.
        int rantColorIndex = Random.Range(0, colors.Length);
        if (colors.Length > 0)
        {
            spriteRenderer.color = colors[rantColorIndex];
        }
    }

    void Update()
    {

    }
}
