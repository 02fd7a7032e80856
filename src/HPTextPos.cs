/*
 * Shows a pooled damage text above this object. CreateHP takes a text from the pool and places it
 * at this object's screen point, and Update keeps it there each frame. After 300 ms the text and
 * this holder both go back to their pools. The text hides while its point is off screen.
 */
using UnityEngine;

public class HPTextPos : MonoBehaviour
{
    private RectTransform m_RectTransform; //控制3D血条在canvas下的RectTransform

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        UpdateHPPos();
    }

    public void UpdateHPPos()
    {
        if (m_RectTransform != null)
        {
            Vector2 screenPos = Camera.main.WorldToScreenPoint(transform.position);  //血条头顶3D对象的屏幕坐标
            m_RectTransform.position = screenPos;
            // Off screen means outside 0 to Screen.width or 0 to Screen.height in pixels.
            if (screenPos.x > Screen.width || screenPos.x < 0 || screenPos.y > Screen.height || screenPos.y < 0)
            {
                m_RectTransform.gameObject.SetActive(false);
            }
            else
            {
                m_RectTransform.gameObject.SetActive(true);
            }
        }
    }

    public void CreateHP(string value)
    {
        var go = SingleMono<PoolMgr>.Instance.HPTextPool.Allocate();
        go.SetActive(true);
        m_RectTransform = go.GetComponent<RectTransform>();
        HPText th = go.GetComponent<HPText>();
        th.SetText(value);
        UpdateHPPos();
        // This timer runs once, 300 ms after creation, and releases the text and its holder
        // together.
        GameStart.Instance.peTimer.AddTimeTask((int id) =>
        {
            SingleMono<PoolMgr>.Instance.HPTextPool.Recyle(go);
            SingleMono<PoolMgr>.Instance.HPTextPosPool.Recyle(gameObject);
        }, 300, PETimeUnit.Millisecond, 1);
    }
}
