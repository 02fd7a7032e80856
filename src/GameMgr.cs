/*
 * Loads scenes asynchronously while easing a loading bar forward one step per frame, and runs a
 * one-shot callback once the bar has caught up with the load. LoadMenu and LoadBattle start a load
 * and then store EnterMenu or EnterBattle in m_LoadEnd, which Update invokes and clears.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMgr : SingleMono<GameMgr> {

    public override void Init()
    {
        base.Init();
    }
    public override void OnStart()
    {
        base.OnStart();
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    public System.Action m_LoadEnd = null;
    private AsyncOperation m_Async;
    private int m_CurProgress;

    //跳转场景
    public void LoadScene(string name)
    {
        // Starting at -1 makes the bar climb from zero on each new load.
        m_CurProgress = -1;
        SingleMono<UIManager>.Instance.m_LoadingPanel.SetWndState(true);
       
        if (name == Constans.SceneGame)
        {
            SingleMono<UIManager>.Instance.m_MenuPanel.LoadBattle();
        }
        StartCoroutine(LoadingScene(name));
    }

    public void LoadMenuScene(string name)
    {
        m_CurProgress = -1;
        StartCoroutine(LoadingScene(name));
    }
    IEnumerator LoadingScene(string name)
    {
        m_Async = SceneManager.LoadSceneAsync(name);
        yield return m_Async;
    }
    private void Update()
    {
        if (m_Async != null)
        {
            // The target is the async progress as a percentage until it reaches 0.9, then 160;
            // m_CurProgress climbs one step per frame toward it.
            int curProg = 0;
            if (m_Async.progress < 0.9f)
            {
                curProg = (int)(m_Async.progress * 100);
            }
            else
            {
                curProg = 160;
            }
            // Once the counter has caught up with a target of at least 1, the stored callback runs
            // once and polling stops.
            if (m_CurProgress < curProg)
            {
                m_CurProgress++;
            }
            else if (curProg >= 1)
            {
                if (m_LoadEnd != null)
                {
                    m_LoadEnd();
                    m_LoadEnd = null;
                }
                curProg = 200;
                m_Async = null;
            }
            // Integer division halves the counter first, so 160 displays 0.8 and 45 displays 0.22.
            SingleMono<UIManager>.Instance.m_LoadingPanel.SetPrg(m_CurProgress / 2 * 0.01f);
        }
    }
    /// <summary>
    /// 加载菜单界面
    /// </summary>
    public void LoadMenu()
    {
        LoadScene(Constans.SceneMenu);
        m_LoadEnd = EnterMenu;
    }
    
    public void BattleLoadMenu()
    {
        // Enters the menu before the load starts, with no loading panel and no callback.
        EnterMenu();
        LoadMenuScene(Constans.SceneMenu);
    }

    /// <summary>
    /// 加载游戏里面
    /// </summary>
    public void LoadBattle()
    {
        LoadScene(Constans.SceneGame);
        //当游戏加载完后 就开始游戏
        m_LoadEnd = EnterBattle;
    }

    /// <summary>
    /// 进入菜单界面
    /// </summary>
    public void EnterMenu()
    {
        SingleMono<MenuMgr>.Instance.EnterMenu();
        
    }

    /// <summary>
    /// 进入战斗
    /// </summary>
    public void EnterBattle()
    {
         SingleMono<BattleManage>.Instance.EnterGame();
    }
}
