/*
 * Starts the game from one persistent object. Awake sets the static Instance and creates the
 * shared PETimer. It then fetches each manager component from the same GameObject and calls Init
 * on them in a fixed order. The saved profile is loaded into gameData between TaskMgr and GameMgr,
 * and GameMgr is asked to load the menu last. Start and Update pass OnStart and OnUpdate on to the
 * managers. The rest is tuning values and helpers that other code reaches through Instance:
 * experience and level-up, coin counters, daily login, vibration and ad calls into the Android
 * activity, and random colour hex strings.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 启动框架
/// </summary>
public class GameStart : MonoBehaviour
{
    public int OneHp = 40;
    public int TwoHp = 160;
    public int ThreeHp = 500;

    public int OneVolume = 100;
    public int TwoVolume = 80;
    public int ThreeVolume = 80;

    //敌人攻击玩家的概率
    public int EnemyCount = 8;
    //敌人2攻击玩家的概率
    public int EnemyTwoCount = 3;
    //敌人2攻击敌人概率
    public float EnemyTwoMin = 1.5f;
    public float EnemyTwoAddCount = 2;
    //敌人防御敌人概率
    public int DefenseCount = 2;
    //敌人防御改变结晶体的概率
    public float DefenseEnemy = 0.2f;
    /// <summary>
    /// 结晶体飞行速度
    /// </summary>
    public float Speed = 5;

    public int MapLength = 30;
    /// <summary>
    /// 结晶体等级变化对摄像机视野变化值
    /// </summary>
    public float CameraScaleCount = 2;

    /// <summary>
    /// 玩家身边结晶体上限
    /// </summary>
    public int maxCrystalCount = 200;
    /// <summary>
    /// 结晶体排量最大为10000
    /// </summary>
    public int MaxVolume = 10000;
    public float MaxVolumeRatio = 0.5f;

    public List<Color32> colorList = new List<Color32>();

    /// <summary>
    /// 单利对象
    /// </summary>
    private static GameStart m_Instance;
    /// <summary>
    /// Returns the object assigned in Awake. It is null until a GameStart has run Awake, and a
    /// later GameStart's Awake replaces it.
    /// </summary>
    public static GameStart Instance
    {
        get
        {
            return m_Instance;
        }
    }

    public int CyCount;  //赔率
    public int PlayerAbs; //玩家派出

    #region 管理器对象
    [HideInInspector]
    public Transform m_Map;

    /// <summary>
    /// 工具类
    /// </summary>
    [HideInInspector]
    public Tools m_Tools;
    /// <summary>
    /// 游戏管理器
    /// </summary>
    [HideInInspector]
    public GameMgr m_GameMgr;
    /// <summary>
    /// 资源管理器
    /// </summary>
    [HideInInspector]
    public ResMgr m_ResMgr;

    /// <summary>
    /// 游戏管理器
    /// </summary>
    [HideInInspector]
    public AudioMgr m_AudioMgr;
    /// <summary>
    /// 对象池管理器
    /// </summary>
    [HideInInspector]
    public PoolMgr m_PoolMgr;
    /// <summary>
    /// UI管理器
    /// </summary>
    [HideInInspector]
    public UIManager m_UIManager;
    [HideInInspector]
    public BattleManage m_BattleManage;
    [HideInInspector]
    public MenuMgr m_MenuMgr;
    [HideInInspector]
    public PoolCreateMgr m_PoolCreateMgr;
    /// <summary>
    /// 任务系统管理
    /// </summary>
    [HideInInspector]
    public TaskMgr m_TaskMgr;
    #endregion

    [HideInInspector]
    public PETimer peTimer;

    [HideInInspector]
    public GameData gameData;

    void Awake()
    {
        // Kept across scene loads, so the managers, the timer and gameData survive any scene
        // change.
        DontDestroyOnLoad(gameObject);

        // Gets the running Android activity through Unity's UnityPlayer class. JavaObject is the
        // target of the later vibration and ad calls.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        JavaObject = jc.GetStatic<AndroidJavaObject>("currentActivity");

        m_Map = transform.Find("Map");

        // Instance and peTimer are set before any manager's Init, so Init code that reads
        // GameStart.Instance or schedules timer tasks finds them ready.
        m_Instance = this;
        peTimer = new PETimer(0);
        m_Tools = GetComponent<Tools>();
        m_Tools.Init();
        m_AudioMgr = GetComponent<AudioMgr>();
        m_AudioMgr.Init();
        m_ResMgr = GetComponent<ResMgr>();
        m_ResMgr.Init();
        m_TaskMgr = GetComponent<TaskMgr>();
        m_TaskMgr.Init();
        // ReadData only needs m_Tools, which is initialised above. Running it here means gameData
        // already exists when GameMgr and the managers after it are initialised.
        ReadData();
        m_GameMgr = GetComponent<GameMgr>();
        m_GameMgr.Init();
        m_PoolMgr = GetComponent<PoolMgr>();
        m_PoolMgr.Init();
        m_PoolCreateMgr = GetComponent<PoolCreateMgr>();
        m_PoolCreateMgr.Init();
        m_UIManager = GetComponent<UIManager>();
        m_UIManager.Init();
        m_BattleManage = GetComponent<BattleManage>();
        m_BattleManage.Init();
        m_MenuMgr = GetComponent<MenuMgr>();
        m_MenuMgr.Init();

        txt_Error = transform.Find("Canvas/ErrorText").GetComponent<UnityEngine.UI.Text>();

        // Runs after every manager has had Init, so loading the menu can rely on any of them.
        m_GameMgr.LoadMenu();
    }
    /// <summary>
    /// Only six managers get OnStart. Tools, TaskMgr and PoolCreateMgr get Init alone, and AudioMgr
    /// gets Init and OnUpdate.
    /// </summary>
    void Start()
    {
        m_UIManager.OnStart();
        m_BattleManage.OnStart();
        m_ResMgr.OnStart();
        m_GameMgr.OnStart();
        m_PoolMgr.OnStart();
        m_MenuMgr.OnStart();
    }

    void Update()
    {
        // The timer ticks before the managers. Tasks that are due, such as the delayed recycling
        // in PoolCreateMgr, therefore run before this frame's manager updates.
        peTimer.Update();
        m_UIManager.OnUpdate();
        m_BattleManage.OnUpdate();
        m_ResMgr.OnUpdate();
        m_GameMgr.OnUpdate();
        m_PoolMgr.OnUpdate();
        m_MenuMgr.OnUpdate();
        m_AudioMgr.OnUpdate();

        // Adds frame time until ShowAbsTime (600 s) is passed. Then isShowAbs turns true and
        // counting stops until ShowVideoAd resets absTime to 0.
        if (absTime < ShowAbsTime)
        {
            absTime += Time.deltaTime;
            if (absTime > ShowAbsTime)
            {
                isShowAbs = true;
            }
        }
    }

    /// <summary>
    /// 读取数据
    /// </summary>
    public void ReadData()
    {
        //初始化游戏数据
        gameData = new GameData();

        //读取游戏数据
        gameData.Coin = m_Tools.GetInt("Coin", 0);
        // Each value falls back to its default when nothing is saved. A new profile therefore
        // starts at level 1 with 0 coin and a base coin bonus of 10.
        gameData.Exp = m_Tools.GetInt("Exp", 0);
        gameData.Lv = m_Tools.GetInt("Lv", 1);
        gameData.Name = m_Tools.GetString("Name", "玩家");
        gameData.Diamonds = m_Tools.GetInt("Diamonds", 0);
        //读取数据
        gameData.AddBaseCoin = m_Tools.GetInt("AddBaseCoin", 10);
        gameData.AddSpeed = m_Tools.GetInt("AddSpeed", 0);
        gameData.AddEnegy = m_Tools.GetInt("AddEnegy", 0);
        gameData.AddCoin = m_Tools.GetInt("AddCoin", 0);
        gameData.AddExp = m_Tools.GetInt("AddExp", 0);
        gameData.CurCoinUpLv = m_Tools.GetInt("CurCoinUpLv", 0);
        gameData.CurRandomLv = m_Tools.GetInt("CurRandomLv", 0);
        gameData.BoxCreateTime = m_Tools.GetString("BoxCreateTime", string.Empty);

        //设置游戏信息
        //背景音乐状态
        var v = m_Tools.GetInt("IsPlayMusic", 1);
        // The music flag is stored as an int. Convert.ToBoolean maps 0 to false and anything else
        // to true, so the default 1 means music on.
        gameData.IsPlayMusic = System.Convert.ToBoolean(v);
        //奖励UI界面的属性类型
        string temp = m_Tools.GetString("CurRandomUpType", string.Empty);

        // On a first run a type is drawn with Random.Range(0, 3), which gives 0, 1 or 2. It is
        // turned into its name so the single Enum.Parse below handles both cases. A saved string
        // must name a RandomUpType member, or Enum.Parse throws.
        if (string.IsNullOrEmpty(temp))
        {
            //第一次，随机一个类型
            var cur = (RandomUpType)System.Enum.ToObject(typeof(RandomUpType), UnityEngine.Random.Range(0, 3));
            temp = cur.ToString();
        }
        RandomUpType type = (RandomUpType)System.Enum.Parse(typeof(RandomUpType), temp);
        gameData.CurRandomUpType = type;

        //玩家外服装
        gameData.OutClothPath = m_Tools.GetString("OutClothPath", "Image/OutImage/0");
        //玩家内服装
        gameData.InnterClothPath = m_Tools.GetString("InnterClothPath", "Image/InnterImage/0");
        gameData.RecevieCoin = m_Tools.GetInt("RecevieCoin", 10);
        gameData.AdmRecevieCount = m_Tools.GetInt("AdmRecevieCount", 3);
        gameData.AdmRecevieTime = m_Tools.GetString("AdmRecevieTime", string.Empty);
        gameData.AllKillCount = m_Tools.GetInt("AllKillCount", 0);
        gameData.LoginDay = m_Tools.GetString("LoginDay", string.Empty);

        // Stored as text rather than an int. bool.Parse accepts true or false in any letter case
        // and throws on anything else.
        gameData.IsShake = bool.Parse(m_Tools.GetString("IsShake","true"));
    }

    /// <summary>
    /// 获得等级数值
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public int GetExpLimit(int lv)
    {
        // Clamps the level to 1..5 before scaling. Level 0 therefore needs 1000, and every level
        // from 5 up needs 5000.
        if (lv < 1)
        {
            lv = 1;
        }
        if (lv > 5)
        {
            lv = 5;
        }

        return lv * 1000;
    }

    /// <summary>
    /// 计算经验
    /// </summary>
    /// <param name="addExp"></param>
    public void CalcExp(int addExp)
    {
        int exp = addExp;
        // Spends the gain one level at a time. Example: Lv 1, Exp 800, addExp 1500. The need is
        // 1000 - 800 = 200, so Lv becomes 2, Exp 0, and 1300 remains. Level 2 needs 2000, so the
        // loop stops with Exp 1300.
        while (true)
        {
            int need = GetExpLimit(gameData.Lv) - gameData.Exp;
            if (exp >= need)
            {
                //说明经验够升级
                gameData.Lv += 1;
                gameData.Exp = 0;
                exp -= need;
            }
            else
            {
                //升一级不够
                gameData.Exp += exp;
                break;
            }
        }
        // Reports the resulting level once per call, even when no level was gained.
        m_TaskMgr.CheckClick(TaskType.Level, gameData.Lv);
    }

    /// <summary>
    /// 添加金币
    /// </summary>
    /// <param name="value"></param>
    public void AddCoin(int value)
    {
        gameData.Coin += value;
    }

    /// <summary>
    /// 管理加速度
    /// </summary>
    /// <param name="value"></param>
    public void AddSpeed(int value)
    {
        gameData.AddSpeed += value;
    }

    /// <summary>
    /// 加载最大范围
    /// </summary>
    /// <param name="value"></param>
    public void AddEnegy(int value)
    {
        gameData.AddEnegy += value;
    }
    public void AddSettCoin(int value)
    {
        gameData.AddCoin += value;
    }

    /// <summary>
    /// 地图经验
    /// </summary>
    /// <param name="value"></param>
    public void AddSettExp(int value)
    {
        gameData.AddExp += value;
    }

    /// <summary>
    /// 金币箱里面基础值增加
    /// </summary>
    /// <param name="value"></param>
    public void AddBaseCoin(int value)
    {
        gameData.AddBaseCoin += value;
    }

    /// <summary>
    /// 结算界面金币
    /// </summary>
    /// <param name="value"></param>
    public void AddMenuCoin(int value)
    {
        // Only adds to allAddCoin for the settlement screen. gameData.Coin is not changed.
        allAddCoin += value;
    }

    /// <summary>
    /// 随机开启金币箱属性
    /// </summary>
    public void  RandomGetUpType()
    {
        // The int overload of Random.Range excludes 3, so only the first three RandomUpType values
        // can come up, as in ReadData.
        gameData.CurRandomUpType = (RandomUpType)System.Enum.ToObject(typeof(RandomUpType), UnityEngine.Random.Range(0, 3));
    }

    [HideInInspector]
    public UnityEngine.UI.Text txt_Error;

    /// <summary>
    /// 震动
    /// </summary>
    public void ClickShake()
    {
        // Does nothing while vibration is off in gameData. An exception from the Java call is
        // caught, and its message is shown in the ErrorText label found in Awake.
        if (gameData.IsShake)
        {
            try
            {
                //手机震动
                JavaObject.Call("UnityCallShake", 30);//时间类型是long b是单位
            }
            catch (System.Exception e)
            {
                txt_Error.text = e.Message.ToString();
            }
        }
    }

    public AndroidJavaObject JavaObject;

    [HideInInspector]
    public VideoType videoType;

    /// <summary>
    /// 播放广告
    /// </summary>
    public void ShowVideoAd(VideoType type)
    {
        // Keeps the type in videoType and asks the activity for an interstitial. It then restarts
        // the 600-second countdown that Update uses to raise isShowAbs.
        videoType = type;
        JavaObject.Call("ShowInterstitialAd");
        isShowAbs = false;
        absTime = 0;
    }
    
    /// <summary>
    /// 刷新每日登陆奖励
    /// </summary>
    public void RefishDay()
    {
        // An empty LoginDay means no login was ever recorded. The first call therefore counts one
        // login day and stores the current time.
        if (string.IsNullOrEmpty(gameData.LoginDay))
        {
            //第一次
            m_TaskMgr.CheckClick(TaskType.LoginDay, 1);
            gameData.LoginDay = System.DateTime.Now.ToString();
        }
        else
        {
            System.DateTime one = System.DateTime.Parse(gameData.LoginDay);
            System.DateTime two = System.DateTime.Now;
            // Only calendar dates are compared. 23:50 one day and 00:10 the next differ by one day
            // and count as a new login, while repeat calls on the same day count once.
            if ((two.Date - one.Date).Days > 0)
            {
                //不是第一次登陆
                m_TaskMgr.CheckClick(TaskType.LoginDay, 1);
                gameData.LoginDay = System.DateTime.Now.ToString();
            }
        }
    }


    private int TwoExp;
    private int TwoCoin;

    [HideInInspector]
    public int allAddCoin;

    /// <summary>
    /// 临时存一下双倍奖励
    /// </summary>
    public void AddTwoExpCoin(int exp , int coin)
    {
        TwoExp = exp;
        TwoCoin = coin;
    }

    /// <summary>
    /// 双倍奖励
    /// </summary>
    public void RewardExpCoin()
    {
        //滚动任务数值
        SingleMono<UIManager>.Instance.m_SettPanel.AddRCoin(TwoExp , TwoCoin);
        // Applies the pending coin and experience, then zeroes them and PlayerAbs, so a second
        // call grants nothing more.
        gameData.Coin += TwoCoin;
        CalcExp(TwoExp);
        TwoCoin = 0;
        TwoExp = 0;
        PlayerAbs = 0;
    }

    /// <summary>
    /// 带透明度颜色
    /// </summary>
    /// <returns></returns>
    public string GetColor32()
    {
        // colorList must hold at least one colour. Alpha is forced to 255, so the returned hex
        // always ends in FF.
        Color32 col = colorList[UnityEngine.Random.Range(0, colorList.Count)];
        col.a = 255;
        string color = ColorToHex(col);
        return color;
    }

    /// <summary>
    /// Color类型颜色转换为Hex
    /// </summary>
    public static string ColorToHex(Color color)
    {
        // Scales each 0..1 channel to 0..255 and rounds it. Output is RRGGBBAA in upper-case hex;
        // for example, Color(1, 0, 0, 1) gives FF0000FF.
        int r = Mathf.RoundToInt(color.r * 255.0f);
        int g = Mathf.RoundToInt(color.g * 255.0f);
        int b = Mathf.RoundToInt(color.b * 255.0f);
        int a = Mathf.RoundToInt(color.a * 255.0f);

        string hex = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b, a);
        return hex;
    }
    #region 广告效果

    public float absTime;
    public bool isShowAbs;

    //防止用户多次点击链接，每次进入告知Android不播放广告
    private float ShowAbsTime = 600f;

    #endregion
}
