/*
 * Gives a wall a random sprite from Constans.ImgWallPath. Awake caches the renderer that Show
 * needs.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    // Use this for initialization
    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Show()
    {
        RandomSprite();
    }

    public void RandomSprite()
    {
        int index = Random.Range(0, Constans.WallCount);
        // The index is appended straight to the path with no separator, unlike in Grass and
        // Ground.
        spriteRenderer.sprite = SingleMono<ResMgr>.Instance.LoadSprite(Constans.ImgWallPath + index, true);
    }
}
