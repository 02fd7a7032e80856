/*
 * Turns rewarded-video outcomes into rewards: ShowVideoWin only records success, and a later
 * ShowVideo grants the reward for the current video type and clears the flag, so ShowVideo does
 * nothing unless a success came first. ShowVideoFail shows an error message for two seconds.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;

public class AndroidEvent : SingleMono<AndroidEvent>
{
    private bool isWin;

    private void Awake()
    {
        //让gameobj 切换过程中 对象不销毁
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 观看视频成功
    /// </summary>
    public void ShowVideoWin()
    {
        isWin = true;
    }

    /// <summary>
    /// 打开视频奖励
    /// </summary>
    public void ShowVideo()
    {
        if (isWin)
        {
            // Counts one view toward the Abs task whatever the video type.
            SingleMono<TaskMgr>.Instance.CheckClick(TaskType.Abs,1);
            switch (GameStart.Instance.videoType)
            {
                case VideoType.Choujiang:
                    // The time is stamped only when the count is still 3, before the first
                    // decrement, and the remaining count is then shown.
                    if (GameStart.Instance.gameData.AdmRecevieCount == 3)
                    {
                        GameStart.Instance.gameData.AdmRecevieTime =DateTime.Now.ToString();
                    }
                    GameStart.Instance.gameData.AdmRecevieCount--;
                    SingleMono<MenuMgr>.Instance.ReceiveEvent(true);
                    SingleMono<UIManager>.Instance.m_MenuPanel.txt_Adm.text="今日剩余次数<color=#FF0000>" + GameStart.Instance.gameData.AdmRecevieCount + "</color>次";
                    break;
                case VideoType.Reward:
                    GameStart.Instance.RewardExpCoin();
                    break;
            }
            isWin = false;
        }

    }

    public void ShowVideoFail()
    {
        GameStart.Instance.txt_Error.gameObject.SetActive(true);
        GameStart.Instance.txt_Error.text = "视频显示失败";
        // One-shot timer hides the message after 2000 ms.
        GameStart.Instance.peTimer.AddTimeTask(id =>
        {
            GameStart.Instance.txt_Error.gameObject.SetActive(false);
            
        } , 2000, PETimeUnit.Millisecond, 1);
    }
}
