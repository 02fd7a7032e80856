/*
 * Runs one battle round. It builds the grid and its pooled scenery, spawns the player and the AI
 * entities, drives keyboard input and per-frame entity updates, counts down the match clock and
 * keeps a live ranking. EnterGame schedules map creation on a timer, StartGame starts the clock
 * and the AI states, and StopGameOver or RemoveController ends the round; GameOver then recycles
 * the pooled objects and empties every list. Each spawned entity pairs a controller with a
 * StateMgr component added to this object and is stored in m_EntityBaseList, which targeting,
 * ranking and teardown all walk. Rankings list dead entities first in m_DeadList order, then
 * survivors by rising volume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;
using UnityEngine.EventSystems;

public class BattleManage : SingleMono<BattleManage>
{
    //地图的索引
    public int mapIndex = 0;
    public  int WallCount = 5;
    /// <summary>
    /// Base sorting order; SetSpriteLayer subtracts world y from it.
    /// </summary>
    public int PropLayer = 5000;
    /// <summary>
    /// Holds the last height passed to RandomCreateProp.
    /// </summary>
    public int PropHight = 0;
    public bool isWall;
    //方格的最小X坐标
    public float minX = 0f;
    //方格的最小Y坐标
    public float minY = 0f;
    //方格的最大X坐标
    public float maxX = 0f;
    //方格的最大Y坐标
    public float maxY = 0f;
    //最大精确AI的数量
    private int MaxTwoAI = 0;
    //怪物集合
    private List<GameObject> m_AllEnemyList = new List<GameObject>();

    /// <summary>
    /// Every player and enemy entity of the round, in spawn order; recycled entities stay in it
    /// until GameOver clears it.
    /// </summary>
    public List<EntityBase> m_EntityBaseList = new List<EntityBase>();

    /// <summary>
    /// Assigned the very same list instance as m_EntityBaseList when the map is built, so a removal
    /// in RemoveController also shrinks m_EntityBaseList.
    /// </summary>
    private List<EntityBase> m_AllControllerList = new List<EntityBase>();

    /// <summary>
    /// Controllers already out of the round; ranking places them below every survivor, and
    /// PlayerIsDead searches it by UserName.
    /// </summary>
    public List<BaseContorller> m_DeadList = new List<BaseContorller>();

    //墙集合
    public List<GameObject> m_ShuList = new List<GameObject>();

    //物品集合
    public List<GameObject> m_EnemyObj = new List<GameObject>();

    //泥土
    public List<GameObject> m_GroundList = new List<GameObject>();

    //草丛
    public List<GameObject> m_GrassList = new List<GameObject>();
    //游戏是否开始
    public bool isGame = false;

    //游戏时间
    public float gameTime = -1;

    //玩家
    public BaseContorller playerContorller;

    //打击高亮白色
    public Material attackMal;

    /// <summary>
    /// Grid builder component, added in Awake and run by EnterGame's timer callback.
    /// </summary>
    private Create create;

    /// <summary>
    /// Seconds until the next ranking refresh; it starts at zero, so the first refresh happens on
    /// the first update frame after isGame turns on.
    /// </summary>
    private float rankingTime;

    /// <summary>
    /// Scratch index for the selection sort in SetSettPanel.
    /// </summary>
    private int min;

    /// <summary>
    /// Backing field for IsShowEnd.
    /// </summary>
    private bool isShowEnd;

    /// <summary>
    /// Scratch index for the selection sort in UpdateGameRanking.
    /// </summary>
    private int min1;

    public override void Init()
    {
        base.Init();
        
    }
    private void Awake()
    {
        // The grid is the map length plus 4 on each side, e.g. MapLength 20 gives 24 rows by 24
        // columns, with indexing starting at 1.
        create = this.gameObject.AddComponent<Create>();
        create.rowCount = GameStart.Instance.MapLength+4;
        create.columnCount = GameStart.Instance.MapLength + 4;
        create.m_IndexX = 1;
        create.m_IndexY = 1;
    }
    public void EnterGame()
    {

        //播放战斗的背景音乐
        SingleMono<AudioMgr>.Instance.PlayBG(Constans.BGBattle+UnityEngine.Random.Range(0,Constans.BGIndex));
        gameTime = -1;
        GameStart.Instance.PlayerAbs++;
        //随机获取0到最大精确AI的数量 60%概率精确
        if (UnityEngine.Random.Range(0,100)>40)
        {
            // Unity's integer Range excludes its maximum, so this yields 0 to EnemyTwoCount - 1
            // precise AIs; only roll values 41 to 99 reach here.
            MaxTwoAI = UnityEngine.Random.Range(0,GameStart.Instance.EnemyTwoCount);
        }
        else
        {
            MaxTwoAI = 0;
        }
        Debug.Log("生成"+MaxTwoAI+"个AI");
        #region 创建场景
        SingleMono<UIManager>.Instance.m_HPPanel.SetWndState(true);
        SingleMono<UIManager>.Instance.m_MainPanel.SetWndState(true);
        SingleMono<UIManager>.Instance.m_TipsPanel.SetWndState(true);
        // Delay before map creation: 100 ms when the main camera has a FollowCamera, otherwise
        // 1000 ms.
        int length = 100;
        if (Camera.main != null && Camera.main.GetComponent<FollowCamera>()!=null)
        {
            length = 100;
        }
        else
        {
            length = 1000;
        }
        GameStart.Instance.peTimer.AddTimeTask((int id) =>
        {
            // Any exception during map creation is caught and its message appended to txt_Error
            // instead of escaping the timer callback.
            try
            {
                SingleMono<UIManager>.Instance.m_LoadingPanel.SetPrg(0.82f);
                SingleMono<UIManager>.Instance.HidePanel();
                SingleMono<UIManager>.Instance.m_LoadingPanel.SetWndState(false);
                SingleMono<UIManager>.Instance.m_HPPanel.SetWndState(true);
                SingleMono<UIManager>.Instance.m_MainPanel.SetWndState(true);
                GameStart.Instance.txt_Error.text = "：开始创建地图";
                //创建方格
                create.CreateMap();
                // isGame turns on only here, which lets UpdateGameTime and the ranking refresh in
                // OnUpdate start running.
                isGame = true;
                // This aliases the list rather than copying it.
                m_AllControllerList = m_EntityBaseList;
                if (Camera.main != null && Camera.main.gameObject != null && Camera.main.gameObject.GetComponent<FollowCamera>() != null)
                {
                    // Needs playerContorller to be assigned already, as CreatePlayer does; if it
                    // is null, the catch block records the error.
                    Camera.main.gameObject.GetComponent<FollowCamera>().playerGo = playerContorller.gameObject;
                }
                GameStart.Instance.txt_Error.text += "：完成创建地图";
            }
            catch (Exception s)
            {
                GameStart.Instance.txt_Error.text += "：出现错误" + s.Message;
            }
        },length,PETimeUnit.Millisecond);
        #endregion
    }

    /// <summary>
    /// 生成敌人
    /// </summary>
    public void CreateEnemy(Vector3 pos)
    {
        //生成 并且设置状态
        GameObject enemy = PoolMgr.Instance.m_EnemyPool.Allocate();
        enemy.SetActive(true);
        // The name is the spawn index, e.g. the third enemy is named 2; the state machine and the
        // entity reuse it.
        enemy.name = m_AllEnemyList.Count+"";
        enemy.transform.position = pos;
        BaseContorller contorller =  enemy.GetComponent<BaseContorller>();
        contorller.StartContorller();
        // Count is read before the Add below, so the first MaxTwoAI enemies become EnemyType.Two;
        // with MaxTwoAI 2, enemies 0 and 1 are Two and the rest are One.
        if (m_AllEnemyList.Count< MaxTwoAI)
        {
            contorller.m_EnemyType = EnemyType.Two;
        }
        else
        {
            contorller.m_EnemyType = EnemyType.One;
        }
        m_AllEnemyList.Add(enemy);
        //生成状态机
        StateMgr stateMgr = this.gameObject.AddComponent<StateMgr>();
        stateMgr.Name = enemy.name;
        contorller.UserName = ResMgr.Instance.GetName();
        stateMgr.Init();
        //生成单元
        EntityBase entity = new EntityBase() { stateMgr = stateMgr, contorller = contorller ,Name = enemy.name};
        contorller.enemyPointTrs = PoolCreateMgr.Instance.CreateEnemyPointGo().GetComponent<RectTransform>();
        contorller.m_entityBase = entity;
        contorller.SetOutInnitSprite(MenuMgr.Instance.RandomGetCloth(SelectType.Out), MenuMgr.Instance.RandomGetCloth(SelectType.Innter));
        m_EntityBaseList.Add(entity);
    }
    //生成玩家
    public void CreatePlayer(Vector3 pos)
    {
        try
        {
            // Any error below is appended with its stack trace to txt_Error; the markers appended
            // along the way show how far creation got.
            GameObject player = PoolMgr.Instance.m_PlayerPool.Allocate();
            player.SetActive(true);
            player.transform.position = pos;
            GameStart.Instance.txt_Error.text += "1-";
            playerContorller = player.GetComponent<BaseContorller>();
            GameStart.Instance.txt_Error.text += "创建了PlayerController";
            playerContorller.StartContorller();
            GameStart.Instance.txt_Error.text += "2-";
            if (Camera.main != null && Camera.main.gameObject!=null && Camera.main.gameObject.GetComponent<FollowCamera>() != null)
            {
                Camera.main.gameObject.GetComponent<FollowCamera>().playerGo = player;
            }
            GameStart.Instance.txt_Error.text += "3-";
            // Unlike the enemies, the player's StateMgr and entity get no Name.
            StateMgr stateMgr = this.gameObject.AddComponent<StateMgr>();
            stateMgr.Init();
            EntityBase entity = new EntityBase() { stateMgr = stateMgr, contorller = playerContorller};
            playerContorller.m_entityBase = entity;
            // UserName is the saved profile name, which is what PlayerIsDead and the ranking rows
            // match on.
            playerContorller.UserName = GameStart.Instance.gameData.Name;
            m_EntityBaseList.Add(entity);
            playerContorller.SetOutInnitSprite(ResMgr.Instance.LoadSprite(GameStart.Instance.gameData.OutClothPath,false), ResMgr.Instance.LoadSprite(GameStart.Instance.gameData.InnterClothPath,false));
        }
        catch (Exception e)
        {
            GameStart.Instance.txt_Error.text += string.Format("创建Player: {0}:\n{1}",e.Message,e.StackTrace);
        }
        
    }

    //设置玩家的移动方向
    public void SetPlayerMove(Vector2 dir)
    {
        //播放状态
        playerContorller.SetMove(dir);
    }
    //设置角色疾跑
    public void SetPlayerRos(bool isRos)
    {
        playerContorller.SetRos(isRos);
    }

    //设置角色技能移动
    public void SetPlayerSkillMove(bool isMove, float speed)
    {
        playerContorller.setSkillMove(isMove, speed);
    }

    //增加能量
    public void SetPlayerEnergy(int value)
    {
        playerContorller.SetEnergy(value);
    }
    /// <summary>
    /// 增加技能一的伤害
    /// </summary>
    public bool SetPlayerSkill1Down(bool isDown)
    {
        return playerContorller.SetSkill1Energy(isDown);
    }

    //设置防御
    public void SetPlayerDefense(bool isDefense)
    {
        playerContorller.SetDefense(isDefense);
    }
    /// <summary>
    /// Keyboard controls mirror the UI setters above; entity updates and the ranking refresh
    /// follow. playerContorller must already be set when this runs.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
       
        if (Input.GetKeyDown(KeyCode.Space))
        {
            playerContorller.SetRos(true);
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            playerContorller.SetRos(false);
        }
        // Keys are read in the order W, A, S, D, so S overrides W and D overrides A when both are
        // held; diagonals give (±1, ±1) without normalizing.
        Vector2 dir = Vector2.zero;

        if (Input.GetKey(KeyCode.W))
        {
            dir.y = 1;
        }
        if (Input.GetKey(KeyCode.A))
        {
            dir.x = -1;
        }
        if (Input.GetKey(KeyCode.S))
        {
            dir.y = -1;
        }
        if (Input.GetKey(KeyCode.D))
        {
            dir.x = 1;
        }
        // P ends the round at once through the normal settlement path.
        if (Input.GetKeyDown(KeyCode.P))
        {
            StopGameOver();
        }
        // B clears every enemy's state, stops its sprint and puts it into defense.
        if (Input.GetKeyDown(KeyCode.B))
        {
            foreach (var item in m_AllEnemyList)
            {
                BaseContorller bas = item.GetComponent<BaseContorller>();
                bas.m_entityBase.stateMgr.curAniState = AniState.None;
                bas.SetRos(false);
                bas.SetDefense(true);
                
            }
        }
        UpdateGameTime();
        if (dir!=Vector2.zero)
        {
            playerContorller.SetMove(dir);
            Debug.Log(playerContorller.MoveSpeed);
        }
        // Only active controllers are updated; recycled ones stay in the list but are skipped.
        for (int i = 0; i < m_EntityBaseList.Count; i++)
        {
            if (m_EntityBaseList[i].contorller.gameObject.activeSelf)
            {
                m_EntityBaseList[i].contorller.OnUpdate();
            }
        }
        // While the round is live, the ranking is refreshed about once a second.
        if (isGame)
        {
            rankingTime -= UnityEngine.Time.deltaTime;
            if (rankingTime<=0)
            {
                UpdateGameRanking();
                rankingTime = 1;
            }
        }
    }

    //创建HpItem
    public void CreateHPItem(BaseContorller contorller)
    {
        SingleMono<UIManager>.Instance.m_HPPanel.CreateHPItem(contorller);

    }
    //生成道具
    public GameObject RandomCreateProp(int height)
    {
        PropHight = height;
        GameObject props = null;
        if (PropHight == 4 && WallCount <= 5)
        {
        }
        // Every call allocates a box from the pool, whatever the height; the list keeps each
        // pooled object only once so GameOver can recycle it.
        props = PoolMgr.Instance.m_BoxPool.Allocate();
        props.GetComponent<EnemyObj>().InitPool();
        if (!m_EnemyObj.Contains(props))
        {
            m_EnemyObj.Add(props);
        }
        props.SetActive(true);
        return props;
    }
    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartGame()
    {
        // Starting the clock moves gameTime off the -1 value that UpdateGameTime treats as not
        // started.
        gameTime = Constans.GameTime;
        // The player keeps its own state; each AI starts in Move if it is EnemyType.Two, otherwise
        // in EnemyAI.
        for (int i = 0; i < m_EntityBaseList.Count; i++)
        {
            if (m_EntityBaseList[i].contorller ==  playerContorller)
            {
                continue;
            }
            //精确AI追击攻击，其余AI收集水晶和道具
            m_EntityBaseList[i].stateMgr.ChangeStatus(m_EntityBaseList[i], m_EntityBaseList[i].contorller.m_EnemyType == EnemyType.Two ? AniState.Move : AniState.EnemyAI);
        }
    }

    //获得目标的Tranform
    public Transform GetTragetEntity(EntityBase entity)
    {
        // Returns the nearest active entity, other than the given one, whose Volume is not larger
        // than its own, or null if none qualifies; distance is measured in the XY plane.
        Transform tragetTra = null;
        float min = 0;
        for (int i = 0; i < m_EntityBaseList.Count; i++)
        {
            if (!m_EntityBaseList[i].contorller.gameObject.activeSelf)
            {
                continue;
            }
            // Equal volumes count as targets, so two entities of the same size can pick each
            // other.
            if (m_EntityBaseList[i] != entity && m_EntityBaseList[i].contorller.Volume <= entity.contorller.Volume)
            {
                float value = Vector2.Distance(entity.contorller.transform.position, m_EntityBaseList[i].contorller.transform.position);
                if (tragetTra == null)
                {
                    tragetTra = m_EntityBaseList[i].contorller.transform;
                    min = value;
                }
                else
                {
                    if (value < min)
                    {
                        tragetTra = m_EntityBaseList[i].contorller.transform;
                        min = value;
                    }
                }
            }
        }
        return tragetTra;
    }
    //创建碎片
    public void CreateCrystal(Vector3 pos,BaseContorller contorller,int value)
    {
        GameObject crystal = PoolMgr.Instance.m_CrystalPool.Allocate();
        crystal.SetActive(true);
        crystal.transform.position = pos;
        Crystal crystalCon = crystal.GetComponent<Crystal>();
        crystalCon.SetVluome(value);
        crystalCon.SetPlayerPos(contorller);
    }

    //生成草丛
    public void CreateGrass(Vector3 pos)
    {
        // The integer Range excludes 6, so about one call in six places grass, shifted up to half
        // a unit on each axis.
        int value = UnityEngine.Random.Range(0,6);
        if (value==0)
        {
            GameObject go = PoolMgr.Instance.GrassItemPool.Allocate();
            float x = UnityEngine.Random.Range(-0.5f,0.5f);
            float y = UnityEngine.Random.Range(-0.5f, 0.5f);
            go.transform.position = pos + new Vector3(x,y,0);
            go.SetActive(true);
            if (!m_GrassList.Contains(go))
            {
                m_GrassList.Add(go);
            }
            Grass grass  = go.GetComponent<Grass>();
            grass.Show(mapIndex);
        }
    }
   // 创建墙体
    public GameObject CreateWall()
    {
        GameObject wall = PoolMgr.Instance.m_ShuPool.Allocate();
        wall.SetActive(true);
        wall.GetComponent<Wall>().Show();
        if (!m_ShuList.Contains(wall))
        {
            m_ShuList.Add(wall);
        }
        return wall;
    }

    //生成伤害文字
    public void CreateHPText(int value,Vector3 pos)
    {
        // Damage text is spawned only when the world position projects inside the screen
        // rectangle; off-screen hits produce nothing.
        Vector2 posSc = Camera.main.WorldToScreenPoint(pos);
        //判断是不是在相机内 如果不是就不生成了
        if (posSc.x > Screen.width || posSc.x < 0 || posSc.y > Screen.height || posSc.y < 0)
        {
            ;
        }
        else
        {
            GameObject go = PoolMgr.Instance.HPTextPosPool.Allocate();
            go.transform.parent = this.transform;
            go.transform.position = pos;
            HPTextPos hPText = go.GetComponent<HPTextPos>();
            hPText.CreateHP(value.ToString());
        }
    }
    public bool IsShowEnd
    {
        get
        {
            return isShowEnd;
        }
        set
        {
            // Setting the flag also toggles the end-countdown page on the main panel.
            isShowEnd = value;
            SingleMono<UIManager>.Instance.m_MainPanel.ShowEndTimePage(value);
        }
    }
    //显示时间
    public void UpdateGameTime()
    {
        // A gameTime of -1 means StartGame has not run yet; the clock then shows the full
        // Constans.GameTime.
        if (isGame && gameTime != -1)
        {
            gameTime -= UnityEngine.Time.deltaTime;
            SingleMono<UIManager>.Instance.m_MainPanel.SetTextTime((int)gameTime);
            // In the last six seconds the normal clock gets -1 and the countdown page shows the
            // truncated seconds, e.g. 5.7 shows 5.
            if (gameTime<=6)
            {
                SingleMono<UIManager>.Instance.m_MainPanel.SetTextTime(-1);
            }
            if (gameTime <= 6)
            {
                if (!IsShowEnd)
                {
                    IsShowEnd = true;
                }
                SingleMono<UIManager>.Instance.m_MainPanel.SetTextEndTime(((int)gameTime).ToString());
            }
            // At zero the round ends; StopGameOver clears isGame, so this branch stops on later
            // frames while gameTime keeps its last value.
            if (gameTime <= 0)
            {
                StopGameOver();
                IsShowEnd = false;
            }
        }
        if (gameTime == -1)
        {
            SingleMono<UIManager>.Instance.m_MainPanel.SetTextTime(Constans.GameTime);
        }
        
    }
    //停止游戏--结算
    public void StopGameOver()
    {
        // isGame goes false at once, which stops the clock and the ranking refresh; the settlement
        // follows in the coroutine.
        isGame = false;
        StartCoroutine(StartGmaeOver());
    }
    public IEnumerator StartGmaeOver()
    {
        // Freezes every entity and hides the main panel, then waits two seconds before building
        // and showing the settlement.
        foreach (EntityBase item in m_EntityBaseList)
        {
            item.stateMgr.curAniState = AniState.None;
            item.contorller.SetRos(false);
            item.contorller.skillMove = false;
            item.contorller.SetMove(Vector2.zero);
        }
        SingleMono<UIManager>.Instance.m_MainPanel.SetWndState(false);
        yield return new WaitForSeconds(2f);
        SetSettPanel();
        SingleMono<UIManager>.Instance.m_SettPanel.SetWndState(true);
        SingleMono<UIManager>.Instance.m_BGPanel.SetWndState(true);
        SingleMono<UIManager>.Instance.m_HPPanel.GameOver();
    }

    //游戏结束
    public void GameOver()
    {
        // Full teardown: destroys every StateMgr and recycles active controllers and pooled
        // scenery, then clears all lists; objects already inactive skip the recycle call but are
        // still dropped from the lists.
        SingleMono<UIManager>.Instance.m_TipsPanel.SetWndState(false);
        isGame = false;
        SingleMono<UIManager>.Instance.m_HPPanel.GameOver();
        //找到组件销毁
        StateMgr[] stateArrs = this.gameObject.GetComponents<StateMgr>();
        for (int i = 0; i < stateArrs.Length; i++)
        {
            Destroy(stateArrs[i]);
        }
        for (int i = 0; i < m_EntityBaseList.Count; i++)
        {
            if (m_EntityBaseList[i].contorller.gameObject.activeSelf)
            {
                m_EntityBaseList[i].contorller.RecyleGameObj();
            }
        }
        // The entity lists are cleared only after the recycle loop above has used them.
        m_AllEnemyList.Clear();
        m_EntityBaseList.Clear();
        m_DeadList.Clear();
        //墙壁
        for (int i = 0; i < m_ShuList.Count; i++)
        {
            if (m_ShuList[i].activeSelf)
            {
                PoolMgr.Instance.m_ShuPool.Recyle(m_ShuList[i]);
            }

        }
        for (int i = 0; i < m_EnemyObj.Count; i++)
        {
            if (m_EnemyObj[i].activeSelf)
            {
                PoolMgr.Instance.m_BoxPool.Recyle(m_EnemyObj[i]);
            }
        }
        for (int i = 0; i < m_GroundList.Count; i++)
        {
            if (m_GroundList[i].activeSelf)
            {
                PoolMgr.Instance.m_GroundPool.Recyle(m_GroundList[i]);
            }
        }

        for (int i = 0; i < m_GrassList.Count; i++)
        {
            if (m_GrassList[i].activeSelf)
            {
                PoolMgr.Instance.GrassItemPool.Recyle(m_GrassList[i]);
            }
        }
        m_ShuList.Clear();
        m_EnemyObj.Clear();
        m_GroundList.Clear();
        m_GrassList.Clear();
        PoolCreateMgr.Instance.OnDispose();
    }

    //游戏结束
    public void StopGame()
    {
        // Freezes the entities and fades the audio, but leaves isGame and the UI as they are.
        SingleMono<AudioMgr>.Instance.SetFadeOut();
        foreach (EntityBase item in m_EntityBaseList)
        {
            item.stateMgr.curAniState = AniState.None;
            item.contorller.SetMove(Vector2.zero);
            item.contorller.SetRos(false);
        }
    }

    //更新游戏排行
    public void UpdateGameRanking()
    {
        // Builds one list with the dead first, in m_DeadList order, then the living controllers by
        // ascending Volume, so the last element is the biggest survivor.
        List<BaseContorller> deadConList = new List<BaseContorller>();
        for (int i = 0; i < m_DeadList.Count; i++)
        {
            deadConList.Add(m_DeadList[i]);
        }
        List<BaseContorller> conList = new List<BaseContorller>();
        for (int i = 0; i < m_EntityBaseList.Count; i++)
        {
            if (!m_DeadList.Contains(m_EntityBaseList[i].contorller))
            {
                conList.Add(m_EntityBaseList[i].contorller);
            }
        }
        //排序
        if (conList.Count >= 2)
        {
            // Selection sort by ascending Volume: each pass swaps the smallest remaining
            // controller into position i.
            for (int i = 0; i < conList.Count-1; i++)
            {
                min1 = i;
                for (int j = i+1; j < conList.Count; j++)
                {
                    if (conList[j].Volume < conList[min1].Volume)
                    {
                        min1 = j;
                    }
                }
                //和开始逆转
                BaseContorller tempCon = conList[min1];
                conList[min1] = conList[i];
                conList[i] = tempCon;
            }
        }

        for (int i = 0; i < conList.Count; i++)
        {
            deadConList.Add(conList[i]);
        }
        //重新排序后
        List<BattlePanking> battlePankings = new List<BattlePanking>();
        //最后一名是1
        for (int i = deadConList.Count - 1; i >= 0; i--)
        {
            BattlePanking battlePanking = new BattlePanking();
            // Rank counts down from the end of the list: with EnemyCount 3 and four entries, index
            // 3 gets rank 1 and index 0 gets rank 4.
            battlePanking.ranking = Mathf.Abs(GameStart.Instance.EnemyCount + 1 - i);
            battlePanking.name = deadConList[i].UserName;
            battlePanking.propKillCount = deadConList[i].PropKillCount;
            battlePanking.killCount = deadConList[i].KillCount;
            battlePanking.maxKillCount = deadConList[i].maxKillCount;
            battlePanking.maxVolume = deadConList[i].MaxVolume;
            battlePanking.volume = deadConList[i].Volume;
            battlePankings.Add(battlePanking);
            // The player's row uses the profile name and is also sent to the panel's own player
            // slot.
            if (deadConList[i] == playerContorller)
            {
                battlePanking.name = GameStart.Instance.gameData.Name;
                SingleMono<UIManager>.Instance.m_MainPanel.SetPlayerRankingItem(battlePanking);
            }
        }
        // battlePankings was filled from the top rank down, so slot 0 holds rank 1; each row is
        // flagged dead by name.
        for (int i = 0; i < battlePankings.Count; i++)
        {
           
            SingleMono<UIManager>.Instance.m_MainPanel.SetRankingItem(i,battlePankings[i],PlayerIsDead(battlePankings[i].name), false);
        }
    }


    /// <summary>
    /// Removes the entity from the aliased list and ends the round once only one entity remains.
    /// </summary>
    public void RemoveController(EntityBase entity)
    {
        m_AllControllerList.Remove(entity);
        if (m_AllControllerList.Count == 1)
        {
            StopGameOver();
        }
    }

    //集中排名
    public void SetSettPanel()
    {
        // Repeats UpdateGameRanking's ordering and rank formula to fill the settlement panel,
        // after clearing it and resetting curRanking.
        SingleMono<UIManager>.Instance.m_SettPanel.ClearSettlement();
        SingleMono<UIManager>.Instance.m_SettPanel.curRanking = -1;
        List<BaseContorller> deadConList = new List<BaseContorller>();
        for (int i = 0; i < m_DeadList.Count; i++)
        {
            deadConList.Add(m_DeadList[i]);
        }
        List<BaseContorller> conList = new List<BaseContorller>();
        for (int i = 0; i < m_EntityBaseList.Count; i++)
        {
            if (!m_DeadList.Contains(m_EntityBaseList[i].contorller))
            {
                conList.Add(m_EntityBaseList[i].contorller);
            }
        }
        //排序
        if (conList.Count >= 2)
        {
            for (int i = 0; i < conList.Count - 1; i++)
            {
                min = i;
                for (int j = i + 1; j < conList.Count; j++)
                {
                    if (conList[j].Volume < conList[min].Volume)
                    {
                        min = j;
                    }
                }
                //和开始逆转
                BaseContorller tempCon = conList[min];
                conList[min] = conList[i];
                conList[i] = tempCon;
            }
        }

        for (int i = 0; i < conList.Count; i++)
        {
            deadConList.Add(conList[i]);
        }
        //重新排序后
        for (int i = deadConList.Count - 1; i >= 0; i--)
        {
            BattlePanking battlePanking = new BattlePanking();
            battlePanking.ranking = Mathf.Abs(GameStart.Instance.EnemyCount + 1 - i);
            battlePanking.name = deadConList[i].UserName;
            battlePanking.propKillCount = deadConList[i].PropKillCount;
            battlePanking.killCount = deadConList[i].KillCount;
            battlePanking.maxKillCount = deadConList[i].maxKillCount;
            battlePanking.volume = deadConList[i].Volume;
            battlePanking.maxVolume = deadConList[i].MaxVolume;

            //插入 任务管理器中
            if (deadConList[i] == playerContorller)
            {
                // Task progress is reported only for the player's row: the kill count, the rank
                // for both win tasks, and the saved lifetime kill total.
                SingleMono<TaskMgr>.Instance.CheckClick(TaskType.CtyKill, battlePanking.killCount);
                SingleMono<TaskMgr>.Instance.CheckClick(TaskType.Win, battlePanking.ranking);
                SingleMono<TaskMgr>.Instance.CheckClick(TaskType.CtyWin, battlePanking.ranking);
                SingleMono<TaskMgr>.Instance.CheckClick(TaskType.KillCount, GameStart.Instance.gameData.AllKillCount);
                battlePanking.name = GameStart.Instance.gameData.Name;
                SingleMono<UIManager>.Instance.m_SettPanel.SetNo(battlePanking);
            }
            // Rows are added from rank 1 downward.
            SingleMono<UIManager>.Instance.m_SettPanel.AddSettlementItem(battlePanking);
        }
    }

    public void SetSpriteLayer(GameObject go)
    {
        SpriteRenderer item = go.GetComponent<SpriteRenderer>();
        if (item!=null)
        {
            // A higher world y gives a lower sorting order, so objects lower on screen draw on
            // top; with PropLayer 5000, y 3.7 gives 4997, since the cast truncates toward zero.
            item.sortingOrder = PropLayer - (int)go.transform.position.y;
        }

    }

    //玩家是否死亡
    public bool PlayerIsDead(string name)
    {
        // Matches by UserName, so two entities sharing a name both read as dead once either of
        // them dies.
        if (m_DeadList.Count > 0)
        {
            for (int i = 0; i < m_DeadList.Count; i++)
            {
                if (m_DeadList[i].UserName == name)
                {
                    return true;
                }
            }
        }
        return false;
    }

}
