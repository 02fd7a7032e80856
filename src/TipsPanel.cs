/*
 * Shows queued text tips one at a time. AddInfo opens the window and queues a message, and
 * OnUpdate starts the next tip only while none is showing. Each tip scales in and hides after
 * three seconds; the tween's rewind callback then clears isShow, which lets the queue move on.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;


public class TipsPanel : BasePanel
{
    Transform trs_TopPin;
    Image img_TipsBG;
    Text txt_Tips;
    Text txt_Kill;

    Tweener PosTween;
    Tweener ScaleTween;
    bool isShow;

    public Queue<string> infoList = new Queue<string>();

    public override void Init()
    {
        base.Init();
        trs_TopPin = transform.Find("TopPin");
        img_TipsBG = trs_TopPin.Find("tipsBG").GetComponent<Image>();
        txt_Tips = img_TipsBG.transform.Find("txt_Tips").GetComponent<Text>();
        txt_Kill = img_TipsBG.transform.Find("txt_Kill").GetComponent<Text>();
        AddTween();
    }

    public void AddTween()
    {
        img_TipsBG.transform.localScale = Vector3.zero;
        ScaleTween = img_TipsBG.transform.DOScale(1f, 0.2f);
        ScaleTween.SetAutoKill(false);
        ScaleTween.OnRewind(() =>
        {
            isShow = false;
        });
        ScaleTween.Pause();
    }

    protected override void InitWnd()
    {
        base.InitWnd();
    }

    protected override void ClearWnd()
    {
        base.ClearWnd();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (infoList.Count > 0 && !isShow)
        {
            Show(infoList.Dequeue());
        }
    }

    public void Show(string info)
    {
        isShow = true;
        ScaleTween.PlayForward();
        // Text before the first comma goes to the tip line and text after it to the second line,
        // which is emptied when there is no comma; for "a,b,c" only "a" and "b" appear.
        string[] infos = info.Split(',');

        txt_Tips.text = infos[0];

        if (infos.Length < 2)
        {
            txt_Kill.text = string.Empty;
        }
        else
        {
            txt_Kill.text = infos[1];
        }

        // One-shot timer whose 3000 ms start at Show, before the 0.2-second scale-in ends; the
        // next tip waits until the shrink reaches zero scale.
        GameStart.Instance.peTimer.AddTimeTask((id) =>
        {
            Hide();

        }, 3000, PETimeUnit.Millisecond, 1);
    }

    public void Hide()
    {
        ScaleTween.PlayBackwards();
    }

    public void AddInfo(string info)
    {
        if (!gameObject.activeSelf)
        {
            SetWndState(true);
        }
        infoList.Enqueue(info);
    }
}
