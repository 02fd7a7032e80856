/*
 * Drives the main menu panel. Init finds its child UI by hierarchy path, wires button and toggle
 * listeners, and builds paused DOTween tweens that are not auto-killed, so later calls can play
 * them forward or backward to slide sections in and out. InitWnd redraws labels and plays the
 * entry tweens, and ClearWnd reverses them. Click handlers read and change player state directly
 * on GameStart.Instance.gameData (upgrades, paid receive, idle coin collection), then call
 * RefreshUI or RefreshContent to redraw. OnUpdate counts down the receive-price reset and, while a
 * battle loads, eases the gear's rotation speed. Init must run before any other member, because it
 * assigns nearly every field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

public class MenuPanel : BasePanel
{
    //UI绑定
    public Text txt_Name;
    private Text txt_Lv;
    private Text txt_Diamonds;
    private Text txt_Coin;
    private Animator anim_Coin;
    private Button btn_Package;
    private Button btn_Shop;
    private Button btn_Set;
    private Button btn_Task;
    private Button btn_Ranking;
    private Button btn_StartGame;
    private Button btn_Strengthen;
    private Image img_CoinSlider;
    private Image img_CoinImage;
    private Button btn_Coin;
    private Image img_ExpPro;

    /// <summary>
    /// Fill fraction of the idle coin slider, from 0 up to 1, advanced by UpdateTime.
    /// </summary>
    public float value;
    private int coinCount = 100;
    /// <summary>
    /// Seconds one idle fill cycle takes, since UpdateTime adds deltaTime / addSpeed. Init sets it
    /// to 15, so the slider fills in 15 s.
    /// </summary>
    public float addSpeed;

    public Transform trsEnv;

    private Transform ContentRigthPin;//强化界面
    private Text txt_Random;
    private Text txt_RandomTilt;
    private Text txt_CoinUp;
    private Text txt_CpinUpTilt;
    private Text txt_btnRadomCoin;
    private Text txt_btnCoinCoin;
    private Text txt_AddCoin;
    private Button btn_RandomUp;
    private Button btn_CoinUp;
    private Button btn_Image;

    private Button btn_Cloth;//皮肤
    private Button btn_Return;

    private Tweener m_ContentTweener;
    private Tweener m_ContentScale;
    private Animator m_CoinMove;

    private Transform trs_LeftPin;
    private Transform trs_RigthPin;
    private Transform trs_ContentPin;
    public Transform trs_ButtomPin;
    private Transform trs_TopPin;
    private Tweener leftTweem;
    private Tweener RigthPTweem;
    private Tweener ContentTweem;
    private Tweener ButtomTweem;
    private Tweener TopTweem;
    private Tweener tiltTweem;

    //换肤界面
    public SelectType m_SelectType;
    public Transform trs_ComContent;
    private Toggle tgl_Out;
    private Toggle tgl_Innter;
    private Image img_Out;
    private Image img_Innter;
    public ToggleGroup comTglGroup;
    private Image img_ChiLunOut;
    private PlayerImageRos m_PlayerImageRos;
    private Image img_ChiLunInnter;
    /// <summary>
    /// When true, OnUpdate eases the gear rotation toward -800. LoadBattle sets it and InitWnd
    /// clears it.
    /// </summary>
    private bool isImageRos = false;

    private Button btn_Receive;
    private Text txt_Time;
    private Text txt_ReceiveCoin;
    /// <summary>
    /// Length in seconds of the countdown after a paid receive: 43200 / 3600 = 12 hours.
    /// </summary>
    private int UpdateReceiveTime = 43200;
    private int AddRevceiveIndex = 10;
    /// <summary>
    /// Remaining countdown seconds. Any value above 0 makes UpdateRecevie tick and redraw txt_Time.
    /// </summary>
    private float curReceiveTime;
    public Button btn_Adm;
    public Text txt_Adm;
    private bool _isReceive;
    /// <summary>
    /// Setting true hides the countdown label and setting false shows it.
    /// </summary>
    private bool isReceive
    {
        get { return _isReceive; }
        set
        {
            _isReceive = value;
            if (_isReceive)
            {
                txt_Time.gameObject.SetActive(false);
            }
            else
            {
                txt_Time.gameObject.SetActive(true);
            }
        }
    }

    public Transform receivePin;
    private Image img_Receive;
    private Button btn_ReceiveReturn;
    private Tweener m_ReceiveTweener;
    public Transform trs_BGPin;
    private Image[] bg_GroundList;
    private Image[] bg_PropList;
    public Transform trs_RightTop;
    public RectTransform Rtrs_ClothFG;
    public Text txt_ClothDes;
    public Transform trs_Tilt;
    private Text txt_R;
    private GameObject go_Loading;

    /// <summary>
    /// Transform.Find returns null for a path that does not exist, so the GetComponent call chained
    /// after it throws. Every path here must match the prefab hierarchy exactly.
    /// </summary>
    public override void Init()
    {
        base.Init();
        trs_LeftPin = transform.Find("LeftPin");
        trs_RigthPin = transform.Find("RigthPin");
        trs_ContentPin = transform.Find("ContentPin");
        trs_ButtomPin = transform.Find("ButtomPin");
        trs_TopPin = transform.Find("TopPin");

        txt_Name = transform.Find("LeftPin/txt_Name").GetComponent<Text>();
        txt_Lv = transform.Find("LeftPin/txt_Lv").GetComponent<Text>();

        btn_Package = transform.Find("LeftPin/btn_Package").GetComponent<Button>();
        btn_Shop = transform.Find("LeftPin/btn_Shop").GetComponent<Button>();
        btn_Coin = transform.Find("RigthPin/btn_Coin").GetComponent<Button>();
        btn_Set = transform.Find("RigthTopPin/btn_Set").GetComponent<Button>();
        btn_Task = transform.Find("RigthPin/btn_Task").GetComponent<Button>();
        btn_Ranking = transform.Find("RigthPin/btn_Ranking").GetComponent<Button>();
        btn_StartGame = transform.Find("RigthPin/btn_StartGame").GetComponent<Button>();

        txt_Diamonds = transform.Find("RigthTopPin/DiamondsItem/txt_Diamonds").GetComponent<Text>();
        txt_Coin = transform.Find("RigthTopPin/CoinItem/txt_Coin").GetComponent<Text>();

        anim_Coin = txt_Coin.GetComponent<Animator>();

        img_CoinSlider = transform.Find("RigthPin/btn_Coin/CoinSlider").GetComponent<Image>();

        btn_Strengthen = transform.Find("RigthPin/btn_Strengthen").GetComponent<Button>();

        img_ExpPro = transform.Find("LeftPin/img_ExpProBG/img_ExpPro").GetComponent<Image>();

        ContentRigthPin = transform.Find("ContentRigthPin");//强化界面
        txt_Random = ContentRigthPin.Find("BG/txt_Random").GetComponent<Text>();
        txt_RandomTilt = ContentRigthPin.Find("BG/txt_RandomTilt").GetComponent<Text>();
        txt_CoinUp = ContentRigthPin.Find("BG/txt_CoinUp").GetComponent<Text>();
        txt_CpinUpTilt = ContentRigthPin.Find("BG/txt_CoinUpTilt").GetComponent<Text>();
        btn_RandomUp = ContentRigthPin.Find("BG/btn_RandomUp").GetComponent<Button>();
        btn_CoinUp = ContentRigthPin.Find("BG/btn_CoinUp").GetComponent<Button>();
        btn_Image = ContentRigthPin.Find("btn_Image").GetComponent<Button>();
        txt_btnRadomCoin = btn_RandomUp.transform.Find("Text").GetComponent<Text>();
        txt_btnCoinCoin = btn_CoinUp.transform.Find("Text").GetComponent<Text>();

        txt_AddCoin = btn_Coin.transform.Find("txt_AddCoin").GetComponent<Text>();

        img_CoinImage = btn_Coin.transform.Find("Image").GetComponent<Image>();

        btn_Cloth = trs_RigthPin.Find("btn_Cloth").GetComponent<Button>();
        btn_Return = trs_TopPin.Find("btn_Return").GetComponent<Button>();

        m_CoinMove = img_CoinImage.GetComponent<Animator>();

        trs_ComContent = trs_ButtomPin.Find("ClothPage/Scroll View/Viewport/Content");
        tgl_Out = trs_ButtomPin.Find("ClothPage/SeletTgl/tgl_Out").GetComponent<Toggle>();
        tgl_Innter = trs_ButtomPin.Find("ClothPage/SeletTgl/tgl_Innter").GetComponent<Toggle>();
        img_Out = tgl_Out.transform.Find("Background").GetComponent<Image>();
        img_Innter = tgl_Innter.transform.Find("Background").GetComponent<Image>();
        comTglGroup = trs_ComContent.GetComponent<ToggleGroup>();

        img_ChiLunOut = trs_ContentPin.Find("PlayerPage/ChiLun/Out").GetComponent<Image>();
        img_ChiLunInnter = trs_ContentPin.Find("PlayerPage/ChiLun/Innter").GetComponent<Image>();
        m_PlayerImageRos = img_ChiLunOut.GetComponent<PlayerImageRos>();

        btn_Receive = trs_ButtomPin.Find("ClothPage/btn_Receive").GetComponent<Button>();
        txt_Time = btn_Receive.transform.Find("txt_Time").GetComponent<Text>();

        receivePin = transform.Find("ReceivePin");
        img_Receive = receivePin.Find("BG/img_Receive").GetComponent<Image>();
        btn_ReceiveReturn = receivePin.Find("BG").GetComponent<Button>();
        txt_ReceiveCoin = btn_Receive.transform.Find("txt_Coin").GetComponent<Text>();
        btn_Adm = trs_ButtomPin.Find("ClothPage/btn_Adm").GetComponent<Button>();
        txt_Adm = btn_Adm.transform.Find("txt_Adm").GetComponent<Text>();
        // The lambda reads m_ReceiveTweener when the click happens, so it can be wired here even
        // though AddTweemer creates that tween later in Init.
        SetBtnClick(btn_ReceiveReturn, () => m_ReceiveTweener.PlayBackwards());
        trs_BGPin = transform.Find("BGPin");
        // These arrays hold the Image components found by GetComponentsInChildren under Ground and
        // Prop. RefreshBG re-skins them.
        bg_GroundList = trs_BGPin.Find("Ground").GetComponentsInChildren<Image>();
        bg_PropList = trs_BGPin.Find("Prop").GetComponentsInChildren<Image>();
        trs_RightTop = transform.Find("RigthTopPin");
        Rtrs_ClothFG = trs_ButtomPin.Find("ClothPage/BG/FBG/FG").GetComponent<RectTransform>();
        txt_ClothDes = trs_ButtomPin.Find("ClothPage/BG/Text").GetComponent<Text>();
        trs_Tilt = trs_BGPin.Find("Tilt");
        txt_R = transform.Find("ReceivePin/txt_R").GetComponent<Text>();
        go_Loading = trs_ContentPin.Find("PlayerPage/ChiLun/txt_Loading").gameObject;
        txt_AddCoin.text = "0";
        SetBtnClick(btn_StartGame, OnBtnStartClick);
        SetBtnClick(btn_Shop, OnBtnShopClick);
        SetBtnClick(btn_Set, OnSetClick);
        SetBtnClick(btn_Package, OnPackageClick);
        SetBtnClick(btn_Ranking, OnRankingClick);
        SetBtnClick(btn_Coin, OnCoinClick);
        SetBtnClick(btn_Strengthen, OnStrengthenClick);
        SetBtnClick(btn_Image, OnImageClick);
        SetBtnClick(btn_CoinUp, OnCoinUpClick);
        SetBtnClick(btn_RandomUp, OnRandomUpClick);

        SetBtnClick(btn_Cloth, OnClothClick);
        SetBtnClick(btn_Return, OnTopReturnClick);
        SetBtnClick(btn_Receive, OnReceiveClick);
        SetBtnClick(btn_Adm, OnAbmClick);
        tgl_Out.onValueChanged.AddListener(OnTglOutClick);
        tgl_Innter.onValueChanged.AddListener(OnTglInnterClick);

        addSpeed = 15;

        // The strengthen panel starts at x = 1000 with zero scale. Its two 0.2 s tweens bring it
        // to x = 0 and scale 1, and OnImageClick plays them backward to close it.
        ContentRigthPin.transform.localPosition = new Vector3(1000, 0, 0);
        ContentRigthPin.localScale = Vector3.zero;
        m_ContentTweener = ContentRigthPin.DOLocalMoveX(0, 0.2f);
        // Auto-kill is off so the tween survives completion and can be replayed in both
        // directions. Pause stops it from starting as soon as it is created.
        m_ContentTweener.SetAutoKill(false);
        m_ContentTweener.Pause();

        m_ContentScale = ContentRigthPin.DOScale(1, 0.2f);
        m_ContentScale.SetAutoKill(false);
        m_ContentScale.Pause();

        SetActive(ContentRigthPin, false);
        // The coin icon stays hidden until UpdateTime finds pending idle coins.
        img_CoinImage.gameObject.SetActive(false);
        AddTweemer();
    }

    public void AddTweemer()
    {
        // Each pin is first placed at its tween's start offset, then tweened over 0.2 s. Forward
        // slides the left, right, content and tilt pins in (for example the left pin from x =
        // -1604 to -560), while the bottom and top pins move further off (y -949 to -2546 and 1390
        // to 2200). Backward restores the start offsets, which is the layout the cloth page uses.
        trs_LeftPin.localPosition = new Vector3(-1604, 0, 0);
        leftTweem = trs_LeftPin.DOLocalMoveX(-560, 0.2f);
        leftTweem.SetAutoKill(false);
        leftTweem.Pause();
        trs_RigthPin.localPosition = new Vector3(2500, 0, 0);
        RigthPTweem = trs_RigthPin.DOLocalMoveX(549, 0.2f);
        RigthPTweem.SetAutoKill(false);
        RigthPTweem.Pause();

        trs_ContentPin.localPosition = new Vector3(0, 300, 0);
        ContentTweem = trs_ContentPin.DOLocalMoveY(0, 0.2f);
        ContentTweem.SetAutoKill(false);
        ContentTweem.Pause();

        trs_ButtomPin.localPosition = new Vector3(0, -949, 0);
        ButtomTweem = trs_ButtomPin.DOLocalMoveY(-2546, 0.2f);
        ButtomTweem.SetAutoKill(false);
        ButtomTweem.Pause();

        trs_TopPin.localPosition = new Vector3(0, 1390, 0);
        TopTweem = trs_TopPin.DOLocalMoveY(2200, 0.2f);
        TopTweem.SetAutoKill(false);
        TopTweem.Pause();

        // The receive popup starts at zero scale and grows to 1 when its tween plays forward in
        // ShowReceiveCloth.
        receivePin.localScale = Vector3.zero;
        m_ReceiveTweener = receivePin.DOScale(1, 0.2f);
        m_ReceiveTweener.SetAutoKill(false);
        m_ReceiveTweener.Pause();

        trs_Tilt.localPosition = new Vector3(0, 2000, 0);
        tiltTweem = trs_Tilt.DOLocalMoveY(0, 0.2f);
        tiltTweem.SetAutoKill(false);
        tiltTweem.Pause();
    }

    protected override void InitWnd()
    {
        base.InitWnd();
        RefreshUI();
        // After ShowTween runs, the main menu layout is on screen.
        ShowTween();
        if (m_PlayerImageRos != null)
        {
            // Clears any spin-up left over from LoadBattle and restores the idle gear speed.
            isImageRos = false;
            HeadLoading();
        }
        // LoadBattle deactivates the top-right bar, so it is turned back on here.
        trs_RightTop.gameObject.SetActive(true);
    }

    protected override void ClearWnd()
    {
        base.ClearWnd();
        HideTweem();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        UpdateRecevie();
        if (isImageRos)
        {
            // Using deltaTime as the Lerp factor closes that fraction of the remaining gap each
            // frame. At 60 fps, starting from -100, the first step moves by 700 / 60 ≈ 11.7, to
            // about -111.7.
            m_PlayerImageRos.rosSpeed = Mathf.Lerp(m_PlayerImageRos.rosSpeed, -800, Time.deltaTime);
        }
    }

    public void ShowTween()
    {
        leftTweem.PlayForward();
        RigthPTweem.PlayForward();
        ContentTweem.PlayForward();
        // The bottom and top pins are deactivated while their tweens carry them off screen, so
        // they vanish at once. HideTweem turns them back on before reversing the tweens.
        trs_ButtomPin.gameObject.SetActive(false);
        ButtomTweem.PlayForward();
        TopTweem.PlayForward();
        tiltTweem.PlayForward();
        trs_TopPin.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reverses ShowTween, giving the cloth-page layout. It runs from both OnClothClick and
    /// ClearWnd.
    /// </summary>
    public void HideTweem()
    {
        leftTweem.PlayBackwards();
        RigthPTweem.PlayBackwards();
        ContentTweem.PlayBackwards();
        trs_ButtomPin.gameObject.SetActive(true);
        ButtomTweem.PlayBackwards();
        TopTweem.PlayBackwards();
        trs_TopPin.gameObject.SetActive(true);
        tiltTweem.PlayBackwards();
        // Redraws the remaining ad-view count each time this layout is shown.
        txt_Adm.text = "今日剩余次数<color=#FF0000>" + GameStart.Instance.gameData.AdmRecevieCount + "</color>次";
    }

    public void HeadLoading()
    {
        go_Loading.SetActive(false);
        // -100 is the idle rotation speed. OnUpdate eases it toward -800 once isImageRos is true.
        m_PlayerImageRos.rosSpeed = -100;
    }

    public void ShowLoading()
    {
        // The loading label appears only after a 200 millisecond delay on GameStart's peTimer, not
        // immediately.
        GameStart.Instance.peTimer.AddTimeTask((s) =>
        {
            go_Loading.SetActive(true);
        }, 200, PETimeUnit.Millisecond, 1);
    }

    /// <summary>
    /// Spends coins on one random upgrade. The cost comes from the level before the increment: at
    /// CurRandomLv 2 it costs 52 + 2 × 52 = 156, and the next costs 208. The bonus of 2 goes to
    /// whichever type is current, and a type not in the switch grants nothing.
    /// </summary>
    private void OnRandomUpClick()
    {
        if (GameStart.Instance.gameData.Coin < GetRandomUpCoin())
        {
            return;
        }

        // The deduction must come before CurRandomLv++, because GetRandomUpCoin depends on the
        // level and would otherwise charge the next level's price.
        GameStart.Instance.gameData.Coin -= GetRandomUpCoin();
        GameStart.Instance.gameData.CurRandomLv++;
        switch (GameStart.Instance.gameData.CurRandomUpType)
        {
            case RandomUpType.SpeedType:
                GameStart.Instance.AddSpeed(2);
                break;
            case RandomUpType.SettCoinType:
                GameStart.Instance.AddSettCoin(2);
                break;
            case RandomUpType.SettExpType:
                GameStart.Instance.AddSettExp(2);
                break;
        }
        // Rerolls the upgrade type that the next purchase will apply and RefreshContent will show.
        GameStart.Instance.RandomGetUpType();
        RefreshUI();
        RefreshContent();
    }

    /// <summary>
    /// Same cost and level rule as the random upgrade, priced from CurCoinUpLv. Each purchase adds
    /// 1 to the base idle coin gain.
    /// </summary>
    private void OnCoinUpClick()
    {
        if (GameStart.Instance.gameData.Coin < GetCoinUpCoin())
        {
            return;
        }
        // The price is taken before CurCoinUpLv++, so the buyer pays the current level's price.
        GameStart.Instance.gameData.Coin -= GetCoinUpCoin();
        GameStart.Instance.gameData.CurCoinUpLv++;
        GameStart.Instance.AddBaseCoin(1);
        RefreshUI();
        RefreshContent();
    }

    private void OnImageClick()
    {
        m_ContentTweener.PlayBackwards();
        m_ContentScale.PlayBackwards();
    }

    /// <summary>
    /// Switches to the cloth page and rebuilds the paid-receive state from BoxCreateTime. If more
    /// than 43200 s have passed, the price resets to 10. Otherwise the countdown resumes with what
    /// is left: after 40000 s, curReceiveTime becomes 3200, which displays as 00:53:20. With no
    /// stored time, the price is simply 10.
    /// </summary>
    private void OnClothClick()
    {
        HideTweem();
        SingleMono<MenuMgr>.Instance.LoadCloth();
        txt_ReceiveCoin.text = GameStart.Instance.gameData.RecevieCoin.ToString();
        txt_Time.gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(GameStart.Instance.gameData.BoxCreateTime))
        {
            string createTime = GameStart.Instance.gameData.BoxCreateTime;
            // DateTime.Parse and the DateTime.Now.ToString() in OnReceiveClick both use the
            // current culture's format. A string that does not parse throws a FormatException.
            var history = DateTime.Parse(createTime);
            var present = System.DateTime.Now;
            var timeSpan = present.Subtract(history);
            var seconds = (int)timeSpan.TotalSeconds;
            if (seconds > UpdateReceiveTime)
            {
                GameStart.Instance.gameData.RecevieCoin = 10;
                txt_ReceiveCoin.text = GameStart.Instance.gameData.RecevieCoin.ToString();
            }
            else
            {
                curReceiveTime = UpdateReceiveTime - seconds;
                txt_ReceiveCoin.text = GameStart.Instance.gameData.RecevieCoin.ToString();
                txt_Time.gameObject.SetActive(true);
            }
        }
        else
        {
            GameStart.Instance.gameData.RecevieCoin = 10;
            txt_ReceiveCoin.text = GameStart.Instance.gameData.RecevieCoin.ToString();
        }
        // Comparing .Date ignores the time of day, so the ad count goes back to 3 on the first
        // visit of each new calendar day after the stored ad time.
        if (!string.IsNullOrEmpty(GameStart.Instance.gameData.AdmRecevieTime))
        {
            string createTime = GameStart.Instance.gameData.AdmRecevieTime;
            var history = DateTime.Parse(createTime);
            var present = System.DateTime.Now;
            if (present.Date > history.Date)
            {
                GameStart.Instance.gameData.AdmRecevieCount = 3;
                txt_Adm.text = "今日剩余次数<color=#FF0000>" + GameStart.Instance.gameData.AdmRecevieCount + "</color>次";
            }
        }
    }

    private void OnTopReturnClick()
    {
        ShowTween();
        SingleMono<MenuMgr>.Instance.SetMenuPlayer();
        // Clears the cloth list items held by the pool manager, since leaving the cloth page no
        // longer needs them.
        SingleMono<PoolCreateMgr>.Instance.DestroyAllCommodityItem();
    }

    private void OnStrengthenClick()
    {
        // The panel is activated before its tweens play, so the open animation is visible.
        // RefreshContent then fills in current prices and button states.
        SetActive(ContentRigthPin, true);
        m_ContentTweener.PlayForward();
        m_ContentScale.PlayForward();
        RefreshContent();
    }

    private void RefreshContent()
    {
        txt_Random.text = "随机强化(等级" + GameStart.Instance.gameData.CurRandomLv + ")";
        // Stays null for any type not listed in the switch, which leaves the label empty.
        string randomTilt = null;
        switch (GameStart.Instance.gameData.CurRandomUpType)
        {
            case RandomUpType.SpeedType:
                randomTilt = "移速+2";
                break;
            case RandomUpType.SettCoinType:
                randomTilt = "结算金币+2%";
                break;
            case RandomUpType.SettExpType:
                randomTilt = "结算经验+2%";
                break;
        }
        txt_RandomTilt.text = randomTilt;

        txt_CoinUp.text = "挂机金币(等级" + GameStart.Instance.gameData.CurCoinUpLv + ")";
        txt_CpinUpTilt.text = "提高挂机收入";
        txt_btnRadomCoin.text = GetRandomUpCoin().ToString();
        txt_btnCoinCoin.text = GetCoinUpCoin().ToString();
        // Each button is enabled exactly when Coin covers its price, the same test the click
        // handlers make before charging.
        if (GameStart.Instance.gameData.Coin < GetRandomUpCoin())
        {
            btn_RandomUp.interactable = false;
        }
        else
        {
            btn_RandomUp.interactable = true;
        }

        if (GameStart.Instance.gameData.Coin < GetCoinUpCoin())
        {
            btn_CoinUp.interactable = false;
        }
        else
        {
            btn_CoinUp.interactable = true;
        }
    }

    /// <summary>
    /// The price is 52 × (level + 1) for levels of 0 or more, and levels at or below 0 all cost 52.
    /// For example, level 0 costs 52, level 1 costs 104, and level 5 costs 312.
    /// </summary>
    private int GetRandomUpCoin()
    {
        int coin = 0;
        if (GameStart.Instance.gameData.CurRandomLv <= 0)
        {
            coin = 52;
        }
        else
        {
            coin = 52 + GameStart.Instance.gameData.CurRandomLv * 52;
        }
        return coin;
    }
    /// <summary>
    /// Same formula as GetRandomUpCoin, applied to CurCoinUpLv.
    /// </summary>
    private int GetCoinUpCoin()
    {
        int coin = 0;
        if (GameStart.Instance.gameData.CurCoinUpLv <= 0)
        {
            coin = 52;
        }
        else
        {
            coin = 52 + GameStart.Instance.gameData.CurCoinUpLv * 52;
        }
        return coin;
    }

    public void RefreshUI()
    {
        txt_Name.text = GameStart.Instance.gameData.Name;
        txt_Lv.text = " LV: " + GameStart.Instance.gameData.Lv;

        // Multiplying by 1.0f forces float division. For example, Exp 30 against a limit of 120
        // gives 0.25, and setting anchorMax.x to that makes the bar a quarter of its parent's
        // width.
        float progress = (GameStart.Instance.gameData.Exp * 1.0f) / (GameStart.Instance.GetExpLimit(GameStart.Instance.gameData.Lv));
        img_ExpPro.GetComponent<RectTransform>().anchorMax = new Vector2(progress, 1);

        RefreshCoinOrDiamonds(GameStart.Instance.gameData.Coin, GameStart.Instance.gameData.Diamonds);
    }

    public void RefreshBG()
    {
        // Random.Range with ints excludes the upper bound, so this is 0 or 1. It is chosen once so
        // all ground and grass sprites share one palette.
        int colorType = Random.Range(0, 2);


        for (int i = 0; i < bg_GroundList.Length; i++)
        {
            // Each ground tile gets Ground0, Ground1 or Ground2 from the chosen palette.
            int index = Random.Range(0, 3);
            Sprite sp = SingleMono<ResMgr>.Instance.LoadSprite(Constans.ImgGroundPath + "/" + colorType + "/" + "Ground" + index, true);
            bg_GroundList[i].sprite = sp;
        }

        for (int i = 0; i < bg_PropList.Length; i++)
        {
            // Each prop slot is shown only when type is 0, a 1-in-4 chance. A shown slot is then
            // grass (index 0 or 1) or a prop sprite numbered 1 to 15, each with even odds.
            int type = Random.Range(0, 4);
            if (type == 0)
            {
                bg_PropList[i].gameObject.SetActive(true);
                int propType = Random.Range(0, 2);
                // The scale is reset before the optional stretch so a slot stretched in an earlier
                // call does not stay tall.
                bg_PropList[i].transform.localScale = Vector3.one;
                Sprite sp = null;
                int index = 0;
                if (propType == 0)
                {
                    index = Random.Range(0, 2);
                    sp = SingleMono<ResMgr>.Instance.LoadSprite(Constans.ImgGrassPath + "/" + colorType + "/" + "Grass" + index, true);
                }
                else
                {
                    index = Random.Range(1, 16);
                    sp = SingleMono<ResMgr>.Instance.LoadSprite(Constans.ImgPropPath + index, true);
                    // Props 1, 2, 3 and 7 are drawn 1.5 times taller on Y.
                    if (index <= 3 || index == 7)
                    {
                        bg_PropList[i].transform.localScale = Vector3.one + new Vector3(0, 0.5f, 0);
                    }
                }
                bg_PropList[i].sprite = sp;
            }
            else
            {
                bg_PropList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 刷新金币或钻石数量
    /// </summary>
    public void RefreshCoinOrDiamonds(int coin, int diamonds)
    {
        txt_Coin.text = coin.ToString();
        txt_Diamonds.text = diamonds.ToString();
    }
    private void OnBtnBoxClick()
    {
        SetWndState(false);
    }
    private void OnBtnStartClick()
    {
        // Hands off to the menu manager to start the game and fades out the audio.
        SingleMono<MenuMgr>.Instance.StartGame();
        SingleMono<AudioMgr>.Instance.SetFadeOut();
    }
    private void OnBtnShopClick()
    {
    }
    private void OnPackageClick()
    {
        SetWndState(false);
    }
    private void OnSetClick()
    {
        SingleMono<UIManager>.Instance.m_SetPanel.SetWndState(true);
        GameStart.Instance.ClickShake();
        //打开设置界面
    }
    private void OnRankingClick()
    {
    }

    /// <summary>
    /// Each call advances the slider by deltaTime / addSpeed. When it reaches 1, it wraps to 0 and
    /// adds the base idle gain to the pending amount through AddMenuCoin. Because value is reset,
    /// the outer check passes again on the next call and the cycle repeats.
    /// </summary>
    public void UpdateTime()
    {
        if (value < 1)
        {
            value += Time.deltaTime / addSpeed;
            img_CoinSlider.fillAmount = value;
            if (value >= 1)
            {
                value = 0;
                GameStart.Instance.AddMenuCoin(GameStart.Instance.gameData.AddBaseCoin);
                if (GameStart.Instance.allAddCoin > 0)
                {
                    // The icon appears only when there are pending coins to collect.
                    img_CoinImage.gameObject.SetActive(true);
                }
                btn_Coin.interactable = true;
                txt_AddCoin.text = Util.IntToUnit(GameStart.Instance.allAddCoin);
            }
        }
    }
    /// <summary>
    /// Does nothing when less than 1 coin is pending. Otherwise it triggers the coin animation and,
    /// 300 ms later, credits and zeroes the pending amount, hides the icon, and puts it back at (0,
    /// 32, 0) so the next animation starts from the same place.
    /// </summary>
    public void OnCoinClick()
    {
        if (GameStart.Instance.allAddCoin >= 1)
        {
            m_CoinMove.SetTrigger("Play");
            GameStart.Instance.peTimer.AddTimeTask((s) =>
            {
                GameStart.Instance.AddCoin(GameStart.Instance.allAddCoin);
                GameStart.Instance.allAddCoin = 0;
                img_CoinImage.gameObject.SetActive(false);
                txt_AddCoin.text = GameStart.Instance.allAddCoin.ToString();
                RefreshUI();
                img_CoinImage.transform.localPosition = new Vector3(0, 32, 0);
            }, 300, PETimeUnit.Millisecond, 1);
        }
    }

    /// <summary>
    /// Only the toggle turning on changes m_SelectType and reloads the cloth list for that slot.
    /// Either state swaps the background sprite: Select2 for on, Select1 for off.
    /// </summary>
    public void OnTglOutClick(bool isOn)
    {
        Sprite toggleImg;
        if (isOn)
        {
            m_SelectType = SelectType.Out;
            toggleImg = SingleMono<ResMgr>.Instance.LoadSprite("Image/UI/Select2", false);
            SingleMono<MenuMgr>.Instance.LoadCloth();
        }
        else
        {
            toggleImg = SingleMono<ResMgr>.Instance.LoadSprite("Image/UI/Select1", false);
        }
        img_Out.sprite = toggleImg;
    }

    /// <summary>
    /// Mirrors OnTglOutClick for the inner slot.
    /// </summary>
    public void OnTglInnterClick(bool isOn)
    {
        Sprite toggleImg;
        if (isOn)
        {
            m_SelectType = SelectType.Innter;
            toggleImg = SingleMono<ResMgr>.Instance.LoadSprite("Image/UI/Select2", false);

            SingleMono<MenuMgr>.Instance.LoadCloth();
        }
        else
        {
            toggleImg = SingleMono<ResMgr>.Instance.LoadSprite("Image/UI/Select1", false);
        }
        img_Innter.sprite = toggleImg;
    }

    public void SetOutImage(Sprite sprite)
    {
        img_ChiLunOut.sprite = sprite;
    }
    public void SetInnterImage(Sprite sprite)
    {
        img_ChiLunInnter.sprite = sprite;
    }

    /// <summary>
    /// 更新刷新时间
    /// </summary>
    public void UpdateRecevie()
    {
        // Formats the remaining seconds as HH:MM:SS before subtracting this frame's time. For
        // example, 3725.4 gives 1 hour, (int)125.4 / 60 = 2 minutes and 125 % 60 = 5 seconds,
        // shown as 01:02:05. When the countdown reaches 0, the price resets to 10 and the timer
        // label is hidden.
        if (curReceiveTime > 0)
        {
            int hour = (int)curReceiveTime / 3600;
            int minutes = (int)(curReceiveTime % 3600) / 60;
            int seconds = (int)(curReceiveTime % 3600) % 60;
            txt_Time.text = string.Format("{0}:{1}:{2} 后重置", hour.ToString("00"), minutes.ToString("00"), seconds.ToString("00"));
            curReceiveTime -= Time.deltaTime;
            if (curReceiveTime <= 0)
            {
                GameStart.Instance.gameData.RecevieCoin = 10;
                txt_ReceiveCoin.text = GameStart.Instance.gameData.RecevieCoin.ToString();
                txt_Time.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 领取按钮点击
    /// </summary>
    public void OnReceiveClick()
    {
        // With too few coins, this only plays the coin label's shake trigger. A paid receive
        // deducts the price, stores the current time for OnClothClick to read back, starts the
        // 12-hour countdown, and doubles the price: 10, then 20, then 40 while the countdown runs.
        if (GameStart.Instance.gameData.Coin < GameStart.Instance.gameData.RecevieCoin)
        {
            anim_Coin.SetTrigger("isPlay");
            return;
        }

        GameStart.Instance.gameData.Coin -= GameStart.Instance.gameData.RecevieCoin;

        GameStart.Instance.gameData.BoxCreateTime = System.DateTime.Now.ToString();
        curReceiveTime = UpdateReceiveTime;
        // Through the isReceive setter, this shows txt_Time.
        isReceive = false;
        SingleMono<MenuMgr>.Instance.ReceiveEvent(false);
        GameStart.Instance.gameData.RecevieCoin *= 2;
        txt_ReceiveCoin.text = GameStart.Instance.gameData.RecevieCoin.ToString();
        txt_Time.gameObject.SetActive(true);
    }

    /// <summary>
    /// Opens the reward popup with the given sprite. The owned notice appears only when isHave is
    /// true, and isAbs picks which refund text it shows.
    /// </summary>
    public void ShowReceiveCloth(Sprite sprite, bool isHave = false, bool isAbs = false)
    {
        receivePin.gameObject.SetActive(true);
        m_ReceiveTweener.PlayForward();
        img_Receive.sprite = sprite;
        txt_R.gameObject.SetActive(false);
        if (isHave)
        {
            txt_R.gameObject.SetActive(true);
            if (!isAbs)
            {
                txt_R.text = "已拥有\n(返还一半齿轮币)";
            }
            else
            {
                txt_R.text = "已拥有\n(返还5个齿轮币)";
            }
        }
    }

    public void OnAbmClick()
    {
        // No ad is shown once the daily count reaches 0. This method does not decrement the count.
        if (GameStart.Instance.gameData.AdmRecevieCount <= 0)
        {
            return;
        }
        GameStart.Instance.ShowVideoAd(VideoType.Choujiang);
    }

    /// <summary>
    /// Runs only when the gear has its rotation component. It starts the gear spin-up that OnUpdate
    /// applies, shows the loading label after its delay, and closes the loading panel. It then
    /// slides the side pins and tilt back to their start offsets and deactivates the bottom, top
    /// and top-right sections. ContentPin keeps its position, so the gear stays visible.
    /// </summary>
    public void LoadBattle()
    {
        if (m_PlayerImageRos != null)
        {
            isImageRos = true;
            ShowLoading();
            SingleMono<UIManager>.Instance.m_LoadingPanel.SetWndState(false);
            leftTweem.PlayBackwards();
            RigthPTweem.PlayBackwards();
            trs_ButtomPin.gameObject.SetActive(false);
            ButtomTweem.PlayForward();
            TopTweem.PlayBackwards();
            trs_TopPin.gameObject.SetActive(false);
            trs_RightTop.gameObject.SetActive(false);
            tiltTweem.PlayBackwards();
        }
    }

    /// <summary>
    /// Draws the unlock progress for a cloth. A missing task or an already-owned cloth shows a full
    /// bar and hides the description.
    /// </summary>
    public void ChangeClothPro(Task task, bool isHave)
    {
        if (task == null || isHave)
        {
            Rtrs_ClothFG.GetComponent<Image>().fillAmount = 1;
            txt_ClothDes.gameObject.SetActive(false);
            return;
        }

        txt_ClothDes.gameObject.SetActive(true);
        int curCount = 0;
        int count = 0;
        // CtyKill stores '|'-separated fields. Progress uses the first field of each, and the text
        // also takes Count's second field. For example, curCount "2" and Count "5|10" give a fill
        // of 0.4 and a display of 2/5 with 10. int.Parse throws if a field is not a number.
        if (task.TaskType == TaskType.CtyKill)
        {
            string[] curCounts = task.curCount.Split('|');
            string[] counts = task.Count.Split('|');
            curCount = int.Parse(curCounts[0]);
            count = int.Parse(counts[0]);

        }
        else
        {
            curCount = int.Parse(task.curCount);
            count = int.Parse(task.Count);
        }
        // For example, 3 done out of 5 gives a fill of 0.6.
        float progress = (curCount * 1.0f) / (count * 1.0f);
        Rtrs_ClothFG.GetComponent<Image>().fillAmount = progress;
        string text = string.Empty;
        switch (task.TaskType)
        {
            case TaskType.CtyKill:
                string[] curCounts = task.curCount.Split('|');
                string[] counts = task.Count.Split('|');
                text = string.Format("累积<Color=#00FF12>{0}</Color>/{1}次击杀{2}名敌人解锁", curCounts[0], counts[0], counts[1]);

                break;
            case TaskType.Level:
                text = string.Format("等级提升到<Color=#00FF12>{0}</Color>/{1}级解锁", task.curCount, task.Count);
                break;
            case TaskType.KillCount:
                text = string.Format("击杀<Color=#00FF12>{0}</Color>/{1}名敌人解锁", task.curCount, task.Count);
                break;
            case TaskType.Win:
                text = string.Format("胜利<Color=#00FF12>{0}</Color>/{1}场解锁", task.curCount, task.Count);
                break;
            case TaskType.Abs:
                text = string.Format("观看<Color=#00FF12>{0}</Color>/{1}次广告解锁", task.curCount, task.Count);
                break;
            case TaskType.LoginDay:
                text = string.Format("登录<Color=#00FF12>{0}</Color>/{1}天解锁", task.curCount, task.Count);
                break;
            case TaskType.CtyWin:
                text = string.Format("连续胜利<Color=#00FF12>{0}</Color>/{1}场解锁", task.curCount, task.Count);
                break;
        }
        txt_ClothDes.text = text;
        // A finished task overrides the computed progress with a full bar and hides the
        // description.
        if (task.isFinish)
        {
            Rtrs_ClothFG.GetComponent<Image>().fillAmount = 1;
            txt_ClothDes.gameObject.SetActive(false);
        }
    }
}
