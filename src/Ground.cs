/*
 * Gives a ground tile a random sprite from variant folder i. Awake caches the renderer that Show
 * needs.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Show(int i)
    {

        RandomSprite(i);
    }

    public void RandomSprite(int i)
    {
        // The index runs from 0 to GroundCount-1 because the integer upper bound is exclusive.
        int index = Random.Range(0, Constans.GroundCount);
        spriteRenderer.sprite = SingleMono<ResMgr>.Instance.LoadSprite(Constans.ImgGroundPath + "/" + i + "/Ground" + index, true);
    }
}
