/*
 * Fills one result-screen row with a rank, name and count, and picks a player or enemy background
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettlementItem : MonoBehaviour
{
    private Image img_Settlement;
    private Text txt_Index;
    private Text txt_Name;
    private Text txt_Count;

    private void Init()
    {
        img_Settlement = GetComponent<Image>();
        txt_Index = transform.Find("Index").GetComponent<Text>();
        txt_Name = transform.Find("UserName").GetComponent<Text>();
        txt_Count = transform.Find("Count").GetComponent<Text>();
    }

    /// <summary>
    /// 设置结算的数据
    /// </summary>
    /// <param name="index"></param>
    /// <param name="name"></param>
    /// <param name="count"></param>
    /// <param name="isSelf"></param>
    public void SetSettiement(int index,string name,int count,bool isSelf = false)
    {
        // Init runs on every call and repeats the child lookups, so the children must be named
        // Index, UserName and Count.
        Init();
        Sprite sprite = null;
        // The two sprites load with different second arguments to LoadSprite: false for the player
        // and true for enemies.
        if (isSelf)
        {
            sprite = SingleMono<ResMgr>.Instance.LoadSprite("Image/Settlement/PlayerSettlement", false);
        }
        else
        {
            sprite = SingleMono<ResMgr>.Instance.LoadSprite("Image/Settlement/EnemySettlement",true);
        }
        // A negative count is shown as 0; for example, -3 displays "0".
        if (count < 0)
        {
            count = 0;
        }
        img_Settlement.sprite = sprite;
        txt_Index.text = "" + index;
        txt_Name.text = "" + name;
        txt_Count.text = "" + count;
    }
}
