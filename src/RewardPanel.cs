/*
 * Pops a panel open with a 0.2-second scale tween and closes it from either of two buttons; Init
 * must run first, because it builds the tween that InitWnd and ClearWnd replay.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

public class RewardPanel : BasePanel
{
    Button btn_Receive;
    Button btn_ReceiveTwo;

    public override void Init()
    {
        base.Init();


        btn_Receive = transform.Find("BG/Pin/btn_Receive").GetComponent<Button>();
        btn_ReceiveTwo = transform.Find("BG/Pin/btn_ReceiveTwo").GetComponent<Button>();

        AddTween();

        SetBtnClick(btn_Receive, OnReceiveBtn);
        SetBtnClick(btn_ReceiveTwo, OnReceiveTwoBtn);
    }

    Tweener panelTween;

    /// <summary>
    /// Builds the tween once, paused and kept alive, so that each opening plays it forward from
    /// zero scale and each closing plays it back.
    /// </summary>
    void AddTween()
    {
        transform.localScale = Vector3.zero;
        panelTween = transform.DOScale(1f, 0.2f);
        panelTween.SetAutoKill(false);
        panelTween.Pause();
    }

    protected override void InitWnd()
    {
        base.InitWnd();
        panelTween.PlayForward();
    }
    protected override void ClearWnd()
    {
        base.ClearWnd();
        panelTween.PlayBackwards();
    }

    public void OnReceiveBtn()
    {
        SetWndState(false);
    }

    public void OnReceiveTwoBtn()
    {
        SetWndState(false);
    }
}
