/*
 * Fills one leaderboard row with an entry's rank, name and score. The player's own name shows in
 * yellow, and the row's background sprite can be set by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingItem : MonoBehaviour
{
    private Text txt_Index;
    private Text txt_Name;
    private Text txt_Count;

    private void Init()
    {
        txt_Index = transform.Find("Index").GetComponent<Text>();
        txt_Name = transform.Find("txt_Name").GetComponent<Text>();
        txt_Count = transform.Find("txt_Count").GetComponent<Text>();
    }

    public void SetText(BattlePanking battle,bool isPlayer = false)
    {
        // Child lookups happen lazily on the first SetText, because the private Init is called
        // nowhere else.
        if (txt_Index == null)
        {
            Init();
        }
        txt_Index.text = battle.ranking.ToString();
        txt_Name.text = "" + battle.name;
        // A negative score is shown as 0.
        if (battle.volume < 0)
        {
            battle.volume = 0;
        }
        txt_Count.text = battle.volume.ToString();
        if (isPlayer)
        {
            txt_Name.color = Color.yellow;
        }
        else
        {
            txt_Name.color = Color.white;
        }
    }

    public void SetSprite(int index)
    {
        GetComponent<Image>().sprite = SingleMono<ResMgr>.Instance.LoadSprite("Image/Ranking/" + index, false);
    }
}
