/*
 * Post-battle results screen with two pages. The first page lists ranking rows drawn from a pool
 * and picks out the player's own row by curRanking, which SetNo must set before the rows are
 * added. OnBtnNextClick switches to the second page, works out the experience and coin rewards and
 * commits them to GameStart. It also sets targets that Update counts up to frame by frame on the
 * experience bar, the coin counter and five result numbers. ClearWnd resets those targets and
 * returns the rows to the pool so the panel can be reopened.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One row of battle results; ranking gives the row's place and also picks the rank sprite and the
/// coin reward.
/// </summary>
public class BattlePanking
{
    public int ranking;
    public string name;
    public int volume;
    public int maxVolume;
    public int killCount;
    public int propKillCount;
    public int maxKillCount;
}

public class SettPanel : BasePanel
{
    public BattlePanking m_BattlePanking;

    Transform trs_leftPin;
    Transform trs_RightPin;
    Transform trs_OnePage;
    Transform trs_TwoPage;

    /// <summary>
    /// 玩家奖励界面上面部分
    /// </summary>
    Transform trs_PlayerUp;
    //硬币总数
    Transform trs_Coin;
    //排名对应的玩家奖励
    Transform trs_Reward;
    //玩家奖励界面 排名Item父对象
    public Transform trs_TwoItme;
    //结算界面排名Item父对象
    public Transform trs_OneItem;

    Image img_Rote;
    Image img_Up;
    Image img_ExpProFG;
    Image img_TwoRote;
    Image img_No;

    Animator anim_No;

    RawImage img_Player;

    Button btn_Next;
    Button btn_Exit;
    Button btn_TwoReward;

    Text txt_Lv;
    Text txt_Exp;
    Text txt_CoinCount;

    Tweener playerTween;
    Tweener OneTween;
    Tweener TwoTween;

    /// <summary>
    /// Degrees per second applied to both spinning images; the sign sets the direction of the turn.
    /// </summary>
    float roteSpeed = -50f;
    private int curExp;
    /// <summary>
    /// The player's place, set by SetNo; -1 means unset, so no list row matches it and none is
    /// highlighted.
    /// </summary>
    public int curRanking = -1;

    public override void Init()
    {
        base.Init();
        #region 一级
        trs_leftPin = transform.Find("LeftPin");

        trs_RightPin = transform.Find("RightPin");
        trs_OnePage = trs_RightPin.Find("OnePage");
        trs_TwoPage = trs_RightPin.Find("TwoPage");


        trs_OneItem = trs_OnePage.Find("BG/Scroll View/Viewport/Content");
        img_Rote = trs_OnePage.Find("BG/LeftAni/imgRote").GetComponent<Image>();

        img_Player = trs_leftPin.Find("img_Player").GetComponent<RawImage>();
        btn_Next = trs_OnePage.Find("BG/btn_Next").GetComponent<Button>();
        #endregion

        #region 二级
        trs_PlayerUp = trs_TwoPage.Find("BG/PlayerUp");
        trs_Coin = trs_TwoPage.Find("BG/Coin");
        trs_Reward = trs_TwoPage.Find("BG/Reward");

        txt_Lv = trs_PlayerUp.Find("txt_Lv").GetComponent<Text>();
        img_Up = trs_PlayerUp.Find("img_Up").GetComponent<Image>();
        txt_Exp = trs_PlayerUp.Find("txt_exp").GetComponent<Text>();
        img_ExpProFG = trs_PlayerUp.Find("img_ExpProBG/expGo/img_ExpPro").GetComponent<Image>();
        txt_CoinCount = trs_Coin.Find("txt_CoinCount").GetComponent<Text>();
        img_TwoRote = trs_Coin.Find("AnimGo/Image").GetComponent<Image>();

        trs_TwoItme = trs_Reward.Find("Scroll View/Viewport/Content");

        btn_Exit = trs_TwoPage.Find("btn_Exit").GetComponent<Button>();
        btn_TwoReward = trs_TwoPage.Find("btn_TwoReward").GetComponent<Button>();


        txt_Ranking = trs_TwoPage.Find("BG/Reward/Ranking").GetComponent<Text>();
        txt_KillCount = trs_TwoPage.Find("BG/Reward/KillCount").GetComponent<Text>();
        txt_PropKillCount = trs_TwoPage.Find("BG/Reward/PropKillCount").GetComponent<Text>();
        txt_Volum = trs_TwoPage.Find("BG/Reward/Volum").GetComponent<Text>();
        txt_MaxKillCount = trs_TwoPage.Find("BG/Reward/MaxKillCount").GetComponent<Text>();


        img_No = trs_OnePage.Find("BG/LeftAni/ScaleImg/No").GetComponent<Image>();
        anim_No = img_No.GetComponent<Animator>();
        #endregion


        // The exit button stays hidden until the five-second timer in OnBtnNextClick reveals it.
        SetActive(btn_Exit, false);
        SetBtnClick(btn_Next, OnBtnNextClick);
        SetBtnClick(btn_Exit, OnBtnExitClick);
        SetBtnClick(btn_TwoReward, OnTwoRewardClick);


        AddTween();

        RegisterImgPlayerEvts();
    }

    private void AddTween()
    {
        // Each element starts off-screen and gets a paused, reusable tween: PlayForward slides it
        // in, and PlayBackwards returns it to its start.
        img_Player.GetComponent<RectTransform>().localPosition = new Vector3(0, 1200, 0);
        playerTween = img_Player.GetComponent<RectTransform>().DOMoveY(0, 0.2f);
        playerTween.SetAutoKill(false);
        playerTween.Pause();


        trs_OnePage.localPosition = new Vector3(2500, 0, 0);
        OneTween = trs_OnePage.DOMoveX(Screen.width, 0.2f);
        OneTween.SetAutoKill(false);
        OneTween.Pause();

        trs_TwoPage.localPosition = new Vector3(2500, 0, 0);
        TwoTween = trs_TwoPage.DOMoveX(Screen.width, 0.2f);
        TwoTween.OnPlay(() =>
        {
        });

        TwoTween.SetAutoKill(false);
        TwoTween.Pause();

        OneTween.OnRewind(() =>
        {
        });
    }

    protected override void InitWnd()
    {
        // Opens on the result page with the second page hidden, hides any tip window and stops the
        // battle before the results are shown.
        base.InitWnd();
        trs_OnePage.gameObject.SetActive(true);
        playerTween.PlayForward();
        OneTween.PlayForward();
        trs_TwoPage.gameObject.SetActive(false);
        img_Up.gameObject.SetActive(false);
        SingleMono<UIManager>.Instance.m_TipsPanel.SetWndState(false);
        SingleMono<BattleManage>.Instance.StopGame();
        SetActive(btn_TwoReward, false);
    }

    protected override void ClearWnd()
    {
        base.ClearWnd();
        playerTween.PlayBackwards();

        // Empties the bar and zeroes its counters so the next opening starts fresh; setting
        // curRanking back to -1 keeps old rows from matching.
        img_ExpProFG.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
        index = 0;
        value = 0;
        ClearSettlement();

        curRanking = -1;

        isSetAnim = true;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        // Runs each frame: spins both images at roteSpeed, then advances the experience bar, the
        // coin counter and the result counters by one frame each.
        img_Rote.transform.Rotate(new Vector3(0, 0, 1) * Time.deltaTime * roteSpeed);
        img_TwoRote.transform.Rotate(new Vector3(0, 0, 1) * Time.deltaTime * roteSpeed);

        SetExpProFG();
        SetUpdateCoin();
        UpdateData();
    }

    List<GameObject> settlementItemList = new List<GameObject>();

    /// <summary>
    /// 清除结算界面列表
    /// </summary>
    public void ClearSettlement()
    {
        if (settlementItemList.Count > 0)
        {
            // Each pooled row is deactivated and handed back to the settlement pool before the
            // list is emptied, so later result lists draw from the same pool.
            for (int i = settlementItemList.Count - 1; i >= 0; i--)
            {
                settlementItemList[i].SetActive(false);
                SingleMono<PoolMgr>.Instance.SettlementItemPool.Recyle(settlementItemList[i]);
            }
            settlementItemList.Clear();
        }
    }

    #region 处理下一步的按钮事件
    public void OnBtnNextClick()
    {
        // Zeroes every counter before SetData and AddExpPro set new targets, so the count-ups
        // restart from zero; m_BattlePanking must already hold the player's row from SetNo.
        index = 0;
        value = 0;
        lv = 0;
        coin = 0;
        coinIndex = 0;

        cur_Ranking = 0;
        cur_KillCount = 0;
        cur_PropKillCount = 0;
        cur_Volum = 0;
        cur_MaxKillCount = 0;

        SetData(m_BattlePanking);

        OneTween.PlayBackwards();
        // One-shot timers: the second-reward button appears after 2000 ms and the exit button
        // after 5000 ms.
        GameStart.Instance.peTimer.AddTimeTask((id) =>
        {
            SetActive(btn_TwoReward, true);
        }, 2000, PETimeUnit.Millisecond, 1);

        GameStart.Instance.peTimer.AddTimeTask((id) =>
        {
            SetActive(btn_Exit, true);
        }, 5000, PETimeUnit.Millisecond, 1);


        SetActive(btn_Exit, false);

        txt_Exp.text = "+" + 0;

        trs_OnePage.gameObject.SetActive(false);
        trs_TwoPage.gameObject.SetActive(true);
        TwoTween.PlayForward();

        //增加经验
        int _playerExp = SingleMono<BattleManage>.Instance.playerContorller.GetExp();
        // AddExp is a percentage bonus: 50 exp with AddExp 10 gives 50 + (int)(0.1 × 50) = 55.
        _playerExp += (int)((GameStart.Instance.gameData.AddExp * 0.01f) * _playerExp);
        AddExpPro(_playerExp);
        //玩家获得的金币
        int _playerCoin = (GameStart.Instance.EnemyCount + 1) - m_BattlePanking.ranking + 1;
        _playerCoin += (int)((GameStart.Instance.gameData.AddCoin * 0.01f) * _playerCoin);
        txt_CoinCount.text = _playerCoin.ToString();
        GameStart.Instance.AddCoin(_playerCoin);
        GameStart.Instance.AddTwoExpCoin(_playerExp, _playerCoin);

        // The coin counter in Update counts up to this total.
        coin = _playerCoin;
    }
    #endregion

    #region 退出结算界面
    /// <summary>
    /// 退出到主界面
    /// </summary>
    public void OnBtnExitClick()
    {
        SetWndState(false);
        SingleMono<BattleManage>.Instance.GameOver();
        SingleMono<GameMgr>.Instance.BattleLoadMenu();
        // When isShowAbs is set, leaving the screen also requests the reward video that the
        // second-reward button shows.
        if (GameStart.Instance.isShowAbs)
        {
            OnTwoRewardClick();
        }
    }
    #endregion

    #region 设置显示排名图片

    /// <summary>
    /// 设置显示排名图片
    /// </summary>
    /// <param name="battlePanking"></param>
    public void SetNo(BattlePanking battlePanking)
    {
        // Must run before AddSettlementItem so that rows can be matched against curRanking. The
        // rank sprite is loaded by its number from Image/Settlement, with the animator switched
        // off.
        m_BattlePanking = battlePanking;
        int _no = battlePanking.ranking;
        curRanking = _no;

        anim_No.enabled = false ;
        Sprite sprite = SingleMono<ResMgr>.Instance.LoadSprite("Image/Settlement/" + _no);
        img_No.sprite = sprite;
    }

    #endregion

    #region 设置结算面板中的Item

    /// <summary>
    /// 设置结算面板中的Item
    /// </summary>
    /// <param name="battlePanking"></param>
    public void AddSettlementItem(BattlePanking battlePanking)
    {
        int ranking = battlePanking.ranking;
        string name = battlePanking.name;
        int volume = battlePanking.maxVolume;
        // Rows come from a pool and are tracked in settlementItemList so that ClearSettlement can
        // return them; the row shows maxVolume, not volume.
        GameObject _itme = SingleMono<PoolMgr>.Instance.SettlementItemPool.Allocate();
        _itme.SetActive(true);
        settlementItemList.Add(_itme);
        SettlementItem itme = _itme.GetComponent<SettlementItem>();
        bool isself = false;
        if (ranking == curRanking)
        {
            isself = true;
        }
        itme.SetSettiement(ranking, name, volume, isself);
    }
    #endregion

    #region 玩家模型的旋转事件

    public Vector3 startPos = Vector3.zero;

    public void RegisterImgPlayerEvts()
    {
        // Records the press point and clears it on release; the drag handler measures the
        // horizontal distance from that point, scaled by 0.15.
        OnClickDown(img_Player.gameObject, (data) =>
        {
            startPos = data.position;
        });
        OnClickUp(img_Player.gameObject, (data) =>
        {
            startPos = Vector3.zero;
        });
        OnClickDrag(img_Player.gameObject, (data) =>
        {
            Vector3 _pos = data.position;
            float _val = _pos.x - startPos.x;
            _val *= 0.15f;
        });
    }
    #endregion

    #region 经验条数据
    /// <summary>
    /// index counts up toward value frame by frame; lv is the level shown while the bar animates,
    /// and it can rise above the stored level during the animation.
    /// </summary>
    int index;//需要增加的经验条的数据
    int value;//需要增加经验条的数值
    int lv;//玩家等级

    /// <summary>
    /// 增加经验条数据
    /// </summary>
    public void AddExpPro(int value)
    {
        // Reads the stored level and experience before CalcExp applies the gain, so the bar starts
        // from the pre-battle state and animates up from there.
        curIndex = index;
        CurExp = GameStart.Instance.gameData.Exp;
        float _exp = CurExp * 1f / GameStart.Instance.GetExpLimit(GameStart.Instance.gameData.Lv);
        img_ExpProFG.GetComponent<RectTransform>().anchorMax = new Vector2(_exp, 1);
        this.value = value;
        txt_Lv.text = GameStart.Instance.gameData.Lv.ToString();
        lv = GameStart.Instance.gameData.Lv;
        curExp = 0;
        GameStart.Instance.CalcExp(value);

        // Per-frame step for the bar. At 60 frames per second, 55 exp gives (int)(55 × 0.0167) =
        // 0, which SetExpProFG raises to 1, so small gains fill one point per frame.
        addSpeed = (int)(value * Time.deltaTime);
    }

    int curIndex;
    int CurExp;

    /// <summary>
    /// 设置显示经验条
    /// </summary>
    public void SetExpProFG()
    {
        if (index < value)
        {
            if (index >= value)
            {
                txt_Exp.text = "+" + (index - curIndex);
                return;
            }

            // The step is clipped to what is left, so index lands exactly on value, and it is
            // raised to at least 1 so the bar keeps moving.
            int _s = addSpeed;
            if (index + addSpeed > value)
            {
                _s = value - index;
            }
            if (_s <= 0)
            {
                _s = 1;
            }
            index += _s;

            curExp += _s;

            // The fill is this battle's gain so far plus the experience held at the start, divided
            // by the limit for the displayed level: 30 + 40 against a limit of 100 fills 0.7.
            float _exp = (curExp + CurExp) * 1f / GameStart.Instance.GetExpLimit(lv);
            img_ExpProFG.GetComponent<RectTransform>().anchorMax = new Vector2(_exp, 1);

            txt_Exp.text = "+" + index;

            // On reaching the limit, the displayed level goes up, the bar empties and the level-up
            // image appears; the count then continues toward value from zero at the new level.
            if (_exp >= 1)
            {
                CurExp = 0;
                lv++;
                curExp = 0;

                txt_Lv.text = lv.ToString();
                img_ExpProFG.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
                //等级UI缩放效果
                img_Up.gameObject.SetActive(true);
            }
        }
    }

    #endregion

    #region 更新硬币
    int coin;

    int coinIndex;

    /// <summary>
    /// AddExpPro replaces addSpeed; coinSpeed is the number of coins the counter adds per frame.
    /// </summary>
    int addSpeed = 10;
    int coinSpeed = 1;

    /// <summary>
    /// 设置显示动态硬币
    /// </summary>
    public void SetCoin(int value)
    {
        // Sets the counter target while the text shows the stored coin total; the count-up in
        // Update replaces that text as long as coinIndex is below the target.
        coin = value;
        txt_CoinCount.text = GameStart.Instance.gameData.Coin.ToString();
    }

    /// <summary>
    /// 增加硬币
    /// </summary>
    /// <param name="exp"></param>
    /// <param name="Coin"></param>
    public void AddRCoin(int exp, int Coin)
    {
        // Raising value and coin lets the running count-ups carry on past their old targets to
        // include the extra reward; the button is hidden so it is not offered again.
        btn_TwoReward.gameObject.SetActive(false);
        value += exp;
        coin += Coin;
    }

    /// <summary>
    /// 设置更新硬币
    /// </summary>
    public void SetUpdateCoin()
    {
        if (coinIndex < coin)
        {
            if (coinIndex >= coin)
            {
                return;
            }

            // Counts by a fixed step per frame, so 13 coins take 13 frames whatever the frame
            // time.
            coinIndex += coinSpeed;
            txt_CoinCount.text = "+" + coinIndex;
        }

    }
    #endregion

    #region 显示获得奖励面板

    /// <summary>
    /// 显示获得奖励面板
    /// </summary>
    public void ShowRewardPanel()
    {
        // Chance of the reward panel in percent: 30, 20 or 10 for first to third place. Any other
        // place keeps -1, which no roll from Random.Range(0, 100), 0 to 99, can beat.
        int _rate = -1;
        switch (curRanking)
        {
            case 1:
                _rate = 30;
                break;
            case 2:
                _rate = 20;
                break;
            case 3:
                _rate = 10;
                break;
        }

        if (_rate > Random.Range(0, 100))
        {
            //获得奖励显示面板
            SingleMono<UIManager>.Instance.m_RewardPanel.SetWndState(true);
        }
    }

    #endregion

    #region 玩家奖励界面数值跳动

    public void SetData(BattlePanking panking)
    {
        m_Ranking = panking.ranking;
        m_KillCount =panking.killCount;
        m_PropKillCount = panking.propKillCount;
        m_Volum = panking.maxVolume;
        m_MaxKillCount = panking.maxKillCount;


        // Each speed is the target divided by addTime, so each count-up takes about two seconds; a
        // kill count of 8 rises at 4 per second.
        speed_Ranking = m_Ranking / addTime;
        speed_KillCount = m_KillCount / addTime;
        speed_PropKillCount = m_PropKillCount / addTime;
        speed_Volum = m_Volum / addTime;
        speed_MaxKillCount = m_MaxKillCount / addTime;

        txt_Ranking.text = 0.ToString() ;
        txt_KillCount.text = 0.ToString();
        txt_PropKillCount.text = 0.ToString();
        txt_Volum.text = 0.ToString();
        txt_MaxKillCount.text = 0.ToString();
    }

    public void UpdateData()
    {
        // Each value rises by its speed times the frame time, stops at its target and is shown cut
        // to a whole number; once it reaches the target, its branch no longer runs.
        if (cur_Ranking < m_Ranking)
        {
            cur_Ranking += speed_Ranking * Time.deltaTime;
            if (cur_Ranking > m_Ranking)
            {
                cur_Ranking = m_Ranking;
            }
            txt_Ranking.text = ((int)cur_Ranking).ToString();
        }

        if (cur_KillCount < m_KillCount)
        {
            cur_KillCount += speed_KillCount*Time.deltaTime;
            if (cur_KillCount > m_KillCount)
            {
                cur_KillCount = m_KillCount;
            }
            txt_KillCount.text = ((int)cur_KillCount).ToString();
        }

        if(cur_PropKillCount < m_PropKillCount)
        {
            cur_PropKillCount += speed_PropKillCount*Time.deltaTime;
            if (cur_PropKillCount > m_PropKillCount)
            {
                cur_PropKillCount = m_PropKillCount;
            }
            txt_PropKillCount.text = ((int)cur_PropKillCount).ToString();
        }

        if(cur_Volum < m_Volum)
        {
            cur_Volum += speed_Volum*Time.deltaTime;
            if (cur_Volum > m_Volum)
            {
                cur_Volum = m_Volum;
            }
            txt_Volum.text = ((int)cur_Volum).ToString();
        }

        if(cur_MaxKillCount < m_MaxKillCount)
        {
            cur_MaxKillCount += speed_MaxKillCount*Time.deltaTime;
            if (cur_MaxKillCount > m_MaxKillCount)
            {
                cur_MaxKillCount = m_MaxKillCount;
            }
            txt_MaxKillCount.text = ((int)cur_MaxKillCount).ToString();
        }
    }

    float m_Ranking;
    float m_KillCount;
    float m_PropKillCount;
    float m_Volum;
    float m_MaxKillCount;

    float cur_Ranking;
    float cur_KillCount;
    float cur_PropKillCount;
    float cur_Volum;
    float cur_MaxKillCount;

    float addTime = 2f;
    //速度
    float speed_Ranking;
    float speed_KillCount;
    float speed_PropKillCount;
    float speed_Volum;
    float speed_MaxKillCount;

    Text txt_Ranking;
    Text txt_KillCount;
    Text txt_PropKillCount;
    Text txt_Volum;
    Text txt_MaxKillCount;

    #endregion

    /// <summary>
    /// 点击二级奖励界面又一次领取
    /// </summary>
    public void OnTwoRewardClick()
    {
        GameStart.Instance.ShowVideoAd(VideoType.Reward);
    }

    bool isSetAnim = true;
}
