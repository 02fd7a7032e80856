/*
 * Runs the battle screen's controls and readouts. A virtual joystick, the attack and defense
 * buttons and a charge-and-release skill button each pass the player's input to BattleManage. The
 * panel also shows a countdown before the match starts, the match clock, a ranking list that can
 * be collapsed and a settings page that pauses the game. Init must run first, because every
 * handler and tween uses the child objects it looks up. After that, OnUpdate advances the skill
 * charge and the start countdown each frame, and InitWnd restarts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using DG.Tweening;
using System.Collections.Generic;

public class MainPanel : BasePanel
{
    private Transform trs_LeftButtomPin;
    private Transform trs_RigthButtomPin;
    private Image img_Touch;//left
    private Image img_DirBg;
    private Image img_DirPoint;
    private Image img_Attack;//right
    private Image img_Skill1;
    private Image img_Defense;

    /// <summary>
    /// Screen position where the current joystick press began; drag offsets are measured from it.
    /// </summary>
    private Vector2 touchStartPos;//拖拽起点
    /// <summary>
    /// Farthest distance, in screen units, that the joystick knob may move from the press point.
    /// </summary>
    private float pointDis = 130;
    /// <summary>
    /// Where the joystick background is put back on release; it is not assigned in this class.
    /// </summary>
    public Vector2 defulePos;

    /// <summary>
    /// Seconds the skill button has been held; reset on each press and only advanced while
    /// skill1Down is true.
    /// </summary>
    private float skill1Time = 0;
    private bool skill1Down = false;

    /// <summary>
    /// Holds what SetPlayerSkill1Down(true) returned on the last press; this class never reads it.
    /// </summary>
    public bool isUseSkll1 = false;

    private Text txt_Time;
    private Transform trs_Ranking;
    private Transform trs_BG;
    public Transform trs_Content;
    private Text txt_Ranking;
    private Text txt_Name;
    private Text txt_Count;
    private Button btn_Image;
    /// <summary>
    /// Whether the ranking list is expanded; it starts collapsed.
    /// </summary>
    private bool isOpen = false;

    private Button btn_Set;
    private Transform ExitPage;
    private Button btn_Exit;
    private Toggle toggle;
    private Image imgBack;
    private Image imgCheck;

    private Button btn_SetRetrun;

    private Toggle toggle1;
    private Image imgBack1;
    private Image imgCheck1;


    /// <summary>
    /// One item per entrant (EnemyCount + 1), filled once by CreateAllRankingItem.
    /// </summary>
    private List<RankingItem> rankingItemList = new List<RankingItem>();
    public Transform trs_EnemyPoint;

    /// <summary>
    /// Reused scale tween for the settings page; auto-kill is off so it can be played forward and
    /// backward many times.
    /// </summary>
    private Tweener t_ExitPage;

    private Transform trs_StratTime;
    private Text txt_StratTime;
    private Tweener TweenStratTime;
    private Animator m_StartAnim;
    /// <summary>
    /// Seconds left in the countdown before the match starts; the game starts when it reaches zero.
    /// </summary>
    private float StratTime = 3f;

    private Transform trs_EndTimePage;
    private Text txt_EndTime;

    public override void Init()
    {
        base.Init();
        trs_LeftButtomPin = transform.Find("LeftButtomPin");
        trs_RigthButtomPin = transform.Find("RigthButtomPin");
        img_Touch = trs_LeftButtomPin.transform.Find("imgTouch").GetComponent<Image>();
        img_DirBg = img_Touch.transform.Find("imgDirBg").GetComponent<Image>();
        img_DirPoint = img_DirBg.transform.Find("imgDirPoint").GetComponent<Image>();
        img_Attack = trs_RigthButtomPin.transform.Find("btn_Attack").GetComponent<Image>();
        img_Skill1 = trs_RigthButtomPin.transform.Find("btn_Skill1").GetComponent<Image>();

        txt_Time = this.transform.Find("TopPin/txt_Time").GetComponent<Text>();

        trs_Ranking = transform.Find("RigthTopPin/trs_Ranking");
        trs_BG = trs_Ranking.Find("img_BG");
        trs_Content = trs_BG.Find("Scroll View/Viewport/Content");
        btn_Image = trs_BG.Find("Image").GetComponent<Button>();
        img_Defense = trs_RigthButtomPin.Find("btn_Defense").GetComponent<Image>();
        txt_Ranking = trs_BG.Find("Image/txt_Ranking").GetComponent<Text>();
        txt_Name = trs_BG.Find("Image/txt_Name").GetComponent<Text>();
        txt_Count = trs_BG.Find("Image/txt_Count").GetComponent<Text>();

        btn_Set = transform.Find("RigthTopPin/btn_Set").GetComponent<Button>();
        ExitPage = transform.Find("ContentPin/ExitPage");
        btn_SetRetrun = ExitPage.GetComponent<Button>();
        btn_Exit = ExitPage.Find("BG/btn_Exit").GetComponent<Button>();
        toggle = ExitPage.Find("BG/Toggle").GetComponent<Toggle>();
        imgBack = toggle.transform.Find("Background").GetComponent<Image>();
        imgCheck = imgBack.transform.Find("Checkmark").GetComponent<Image>();

        toggle1 = ExitPage.Find("BG/Toggle1").GetComponent<Toggle>();
        imgBack1 = toggle1.transform.Find("Background").GetComponent<Image>();
        imgCheck1 = imgBack1.transform.Find("Checkmark").GetComponent<Image>();
        trs_StratTime = transform.Find("ContentPin/StratTimePage");
        txt_StratTime = transform.Find("ContentPin/StratTimePage/Text").GetComponent<Text>();
        trs_EndTimePage = transform.Find("ContentPin/EndTimePage");
        txt_EndTime = trs_EndTimePage.Find("Text").GetComponent<Text>();
        m_StartAnim = txt_StratTime.GetComponent<Animator>();
        // Handlers are registered only after the lookups above, since they attach to the found
        // image objects.
        RegisterTouchEvts();
        RegisterImgAttack();
        RegisterImgSKill1();
        RegisterImgDefense();
        SetActive(img_DirBg, false);
        SetBtnClick(btn_Image, OnImageBtn);
        SetBtnClick(btn_Set, OnSetBtn);
        SetBtnClick(btn_Exit, OnExitBtn);
        SetBtnClick(btn_SetRetrun, OnSetRetrunClick);
        toggle.onValueChanged.AddListener(OnToggleClick);
        toggle1.onValueChanged.AddListener(OnToggle1Click);
        CreateAllRankingItem();
        // Starting at scale zero lets the paused tween pop the page in from nothing when it is
        // played forward.
        ExitPage.transform.localScale = Vector3.zero;
        t_ExitPage = ExitPage.DOScale(1, 0.2f);
        t_ExitPage.SetAutoKill(false);
        t_ExitPage.Pause();
        // The music listener is already attached, so if this assignment changes the toggle's
        // value, OnToggleClick runs as well.
        toggle.isOn = GameStart.Instance.gameData.IsPlayMusic;
        trs_EnemyPoint = transform.Find("ContentPin/EnemyPointPage");
        trs_StratTime.localScale = Vector3.zero;
        TweenStratTime = trs_StratTime.DOScale(1, 0.2f);
        TweenStratTime.SetAutoKill(false);
        TweenStratTime.Pause();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Time.deltaTime is scaled, so the charge and the countdown both freeze while the settings
        // page has timeScale at 0.
        if (skill1Down)
        {
            skill1Time += Time.deltaTime;
        }
        if (StratTime > 0)
        {
            StratTime -= Time.deltaTime;
            // Shows whole seconds rounded up: 2.4 left shows "3" and 0.3 shows "1".
            txt_StratTime.text = ((int)StratTime + 1).ToString();
            if (StratTime <= 0)
            {
                // Runs once per countdown, because StratTime stays at or below zero until InitWnd
                // resets it.
                BattleManage.Instance.StartGame();
                TweenStratTime.PlayBackwards();
            }
        }
    }

    protected override void InitWnd()
    {
        base.InitWnd();
        // Each time the window is set up, the three-second countdown restarts and its page scales
        // in.
        StratTime = 3f;
        TweenStratTime.PlayForward();
        ShowEndTimePage(false);
    }

    protected override void ClearWnd()
    {
        base.ClearWnd();
        // If a drag is still active when the window is cleared, the release logic runs so the
        // player stops moving; OnTouchUp does not use its argument, so passing null is fine.
        if (img_DirBg.gameObject.activeSelf)
        {
            OnTouchUp(null);
        }
    }

    #region Touch
    private void RegisterTouchEvts()
    {
        OnClickDown(img_Touch.gameObject, OnTouchDown);
        OnClickUp(img_Touch.gameObject, OnTouchUp);
        OnClickDrag(img_Touch.gameObject, OnTouchDrag);
    }

    //按下
    private void OnTouchDown(PointerEventData data)
    {
        touchStartPos = data.position;
        SetActive(img_DirBg, true);
        // The joystick background is centred under the finger instead of staying at a fixed spot.
        img_DirBg.transform.position = data.position;
    }

    //抬起
    private void OnTouchUp(PointerEventData data)
    {
        img_DirBg.transform.position = defulePos;
        SetActive(img_DirBg, false);
        img_DirPoint.transform.localPosition = Vector2.zero;
        // A zero vector stops the player's movement.
        BattleManage.Instance.SetPlayerMove(Vector2.zero);
    }

    //拖拽
    private void OnTouchDrag(PointerEventData data)
    {
        // Example: an offset of (300, 400) has length 500, which is over 130, so the knob is
        // clamped to (78, 104) from the press point.
        Vector2 dragPos = data.position - touchStartPos;
        float dis = dragPos.magnitude;
        //限制摇杆运动范围
        if (dis > pointDis)
        {
            Vector2 movePos = Vector2.ClampMagnitude(dragPos, pointDis);
            img_DirPoint.transform.position = (touchStartPos + movePos);
        }
        else
        {
            img_DirPoint.transform.position = data.position;
        }
        // Only the direction is sent, so speed does not depend on drag distance; (300, 400)
        // becomes (0.6, 0.8).
        dragPos = dragPos.normalized;
        BattleManage.Instance.SetPlayerMove(dragPos);
    }
    #endregion

    #region ImgAttack
    private void RegisterImgAttack()
    {
        OnClickDown(img_Attack.gameObject, (PointerEventData data) =>
        {
            // Attack is active only while the button is held.
            BattleManage.Instance.SetPlayerRos(true);
        });
        OnClickUp(img_Attack.gameObject, (PointerEventData data) =>
        {
            BattleManage.Instance.SetPlayerRos(false);
        });
    }
    #endregion

    #region Skill1
    private void RegisterImgSKill1()
    {
        OnClickDown(img_Skill1.gameObject, (PointerEventData data) =>
        {
            // Each press starts the charge from zero.
            skill1Time = 0;
            skill1Down = true;
            isUseSkll1 = BattleManage.Instance.SetPlayerSkill1Down(true);
        });
        OnClickUp(img_Skill1.gameObject, (PointerEventData data) =>
        {
            UseSkill1Up();
        });
    }

    /// <summary>
    /// 释放技能
    /// </summary>
    public void UseSkill1Up()
    {
        // Ignores a release with no matching press, since this public method can be called from
        // outside as well as from the button.
        if (!skill1Down)
            return;
        BattleManage.Instance.SetPlayerSkill1Down(false);
        skill1Down = false;
        // Charge is counted in whole half-seconds and capped at 3. Held 0.3 s gives 0, which sends
        // 2 / 0.2 = 10 for 0.2 s. Held 1.2 s gives 2, which sends 10 / 0.5 = 20 for 0.5 s. Held 2
        // s or more gives 3, which sends 15 / 1 = 15 for 1 s.
        int moveScale = (int)(skill1Time / 0.5f);
        if (moveScale > 3)
        {
            moveScale = 3;
        }
        int skill1MoveScale = moveScale * 5;
        float skill1MoveTime = 0.5f;
        if (moveScale <= 0)
        {
            skill1MoveScale = 2;
            skill1MoveTime = 0.2f;
        }
        if (moveScale >= 3)
        {
            skill1MoveTime = 1;
        }
        BattleManage.Instance.SetPlayerSkillMove(true, skill1MoveScale / skill1MoveTime);
        // One-shot timer that turns the skill movement off after skill1MoveTime, converted to
        // milliseconds.
        GameStart.Instance.peTimer.AddTimeTask((int id) =>
        {
            BattleManage.Instance.SetPlayerSkillMove(false, 0f);
        }, skill1MoveTime * 1000, PETimeUnit.Millisecond, 1);
    }
    #endregion  
    #region Defense
    private void RegisterImgDefense()
    {
        OnClickDown(img_Defense.gameObject, (PointerEventData data) =>
        {
            // Defense is active only while the button is held.
            BattleManage.Instance.SetPlayerDefense(true);
        });
        OnClickUp(img_Defense.gameObject, (PointerEventData data) =>
        {
            BattleManage.Instance.SetPlayerDefense(false);
        });
    }
    #endregion

    private void CreateAllRankingItem()
    {
        // Builds the items only when the list is empty, so later calls add nothing; the first
        // three items get sprites 1, 2 and 3.
        if (rankingItemList.Count <= 0)
        {
            for (int i = 0; i < GameStart.Instance.EnemyCount + 1; i++)
            {
                RankingItem item = PoolCreateMgr.Instance.CreateRankingItem();
                if (i <= 2)
                {
                    item.SetSprite(i + 1);
                }
                rankingItemList.Add(item);
            }
        }
    }

    /// <summary>
    /// index must lie within rankingItemList. A dead entrant's row is hidden but its text is still
    /// updated.
    /// </summary>
    public void SetRankingItem(int index, BattlePanking item, bool isDead = false, bool isPlayer = false)
    {
        if (isDead)
        {
            rankingItemList[index].gameObject.SetActive(false);
        }
        else
        {
            rankingItemList[index].gameObject.SetActive(true);
        }
        // A name matching the local player's UserName marks the row as the player's, whatever was
        // passed in.
        if (BattleManage.Instance.playerContorller.UserName == item.name)
            isPlayer = true;
        rankingItemList[index].SetText(item, isPlayer);
    }

    /// <summary>
    /// Fills the fixed row that always shows the local player's own standing.
    /// </summary>
    public void SetPlayerRankingItem(BattlePanking item)
    {
        txt_Ranking.text = item.ranking.ToString();
        txt_Name.text = item.name.ToString();
        txt_Count.text = item.volume.ToString();
    }

    /// <summary>
    /// Switches the ranking panel between collapsed (height 71, y -46.7, list hidden) and expanded
    /// (height 505.7, y -264, list shown).
    /// </summary>
    private void OnImageBtn()
    {
        RectTransform image = trs_BG.GetComponent<RectTransform>();
        Vector2 pos = image.anchoredPosition;
        if (isOpen)
        {
            isOpen = false;
            image.sizeDelta = new Vector2(389.3f, 71f);
            pos.y = -46.7f;
            image.anchoredPosition = pos;
            trs_BG.Find("Scroll View").gameObject.SetActive(false);
        }
        else
        {
            isOpen = true;
            image.sizeDelta = new Vector2(389.3f, 505.7f);
            pos.y = -264;
            image.anchoredPosition = pos;
            trs_BG.Find("Scroll View").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 设置时间
    /// </summary>
    /// <param name="time"></param>
    public void SetTextTime(int time)
    {
        // -1 clears the clock; any other value is shown as minutes:seconds, so 125 becomes
        // "02:05".
        if (time == -1)
        {
            txt_Time.text = string.Empty;
            return;
        }
        txt_Time.text = string.Format("{0}:{1}", (time / 60).ToString("00"), (time % 60).ToString("00"));
    }

    #region SetBtn
    public void OnSetBtn()
    {
        // The pause is attached as the completion callback, so time stops only after the page has
        // fully scaled in.
        t_ExitPage.OnComplete(() =>
         {
             Time.timeScale = 0;
         }
        );
        t_ExitPage.PlayForward();
        toggle.isOn = GameStart.Instance.gameData.IsPlayMusic;
        toggle1.isOn = GameStart.Instance.gameData.IsShake;
        // The handlers are called directly because setting isOn fires onValueChanged only when the
        // value changes, and the check images still need to match the saved data.
        OnToggleClick(GameStart.Instance.gameData.IsPlayMusic);
        OnToggle1Click(GameStart.Instance.gameData.IsShake);
    }
    /// <summary>
    /// 退出游戏
    /// </summary>
    public void OnExitBtn()
    {
        // Closes the settings page first so timeScale is back to 1 before the battle ends and the
        // menu loads.
        OnSetRetrunClick();
        SetWndState(false);
        BattleManage.Instance.GameOver();
        GameMgr.Instance.BattleLoadMenu();
    }
    /// <summary>
    /// 背景开关
    /// </summary>
    /// <param name="isOn"></param>
    public void OnToggleClick(bool isOn)
    {
        // Saves the setting, applies it to the audio source, and shows either the checkmark or the
        // plain background image.
        GameStart.Instance.gameData.IsPlayMusic = isOn;
        SingleMono<AudioMgr>.Instance.SetAudioSource(isOn);
        if (isOn)
        {
            imgBack.enabled = false;
            imgCheck.enabled = true;
        }
        else
        {
            imgBack.enabled = true;
            imgCheck.enabled = false;
        }
    }
    /// <summary>
    /// 振动开关
    /// </summary>
    /// <param name="isOn"></param>
    public void OnToggle1Click(bool isOn)
    {
        // Saves the vibration setting and swaps the second toggle's images the same way as the
        // music toggle.
        GameStart.Instance.gameData.IsShake = isOn;
        if (isOn)
        {
            imgBack1.enabled = false;
            imgCheck1.enabled = true;
        }
        else
        {
            imgBack1.enabled = true;
            imgCheck1.enabled = false;
        }
    }

    public void OnSetRetrunClick()
    {
        // timeScale is restored first because the tween runs on scaled time and could not reverse
        // while it is 0. Clearing the callback removes the pause that OnSetBtn attached.
        Time.timeScale = 1;
        t_ExitPage.OnComplete(null);
        t_ExitPage.PlayBackwards();
    }
    #endregion

    public void ShowEndTimePage(bool isShow)
    {
        // Shows or hides the end-of-match countdown page; InitWnd hides it each time the window is
        // set up.
        trs_EndTimePage.gameObject.SetActive(isShow);
    }

    public void SetTextEndTime(string time)
    {
        // The text is shown exactly as given, with no formatting.
        txt_EndTime.text = time;
    }
}
