/*
 * Finds each UI panel under this object's Canvas child, initializes it, and passes the per-frame
 * update to all of them. Init must run before OnUpdate or HidePanel, since both dereference the
 * panel fields it fills. After setup only the background panel is left visible.
 */
using UnityEngine;
using DG.Tweening;
public class UIManager : SingleMono<UIManager>{
    public MainPanel m_MainPanel;
    public HPPanel m_HPPanel;
    public SettPanel m_SettPanel;
    public BGPanel m_BGPanel;
    public MenuPanel m_MenuPanel;
    public LoadingPanel m_LoadingPanel;
    public RewardPanel m_RewardPanel;
    public SetPanel m_SetPanel;
    public TipsPanel m_TipsPanel;
    
    /// <summary>
    /// Each Find path must match a child name under Canvas; a missing child makes Find return null
    /// and the following GetComponent call throw.
    /// </summary>
    public override void Init() {
        base.Init();
        this.m_MainPanel = base.transform.Find("Canvas/MainPanel").GetComponent<MainPanel>();
        this.m_MainPanel.Init();
        this.m_HPPanel = base.transform.Find("Canvas/HPPanel").GetComponent<HPPanel>();
        this.m_HPPanel.Init();
        this.m_SettPanel = base.transform.Find("Canvas/SettPanel").GetComponent<SettPanel>();
        this.m_SettPanel.Init();
        this.m_BGPanel = base.transform.Find("Canvas/BGPanel").GetComponent<BGPanel>();
        this.m_BGPanel.Init();
        this.m_MenuPanel = base.transform.Find("Canvas/MenuPanel").GetComponent<MenuPanel>();
        this.m_MenuPanel.Init();
        this.m_LoadingPanel = base.transform.Find("Canvas/LoadingPanel").GetComponent<LoadingPanel>();
        this.m_LoadingPanel.Init();
        this.m_RewardPanel = base.transform.Find("Canvas/RewardPanel").GetComponent<RewardPanel>();
        this.m_RewardPanel.Init();
        this.m_SetPanel = base.transform.Find("Canvas/SetPanel").GetComponent<SetPanel>();
        this.m_SetPanel.Init();
        this.m_TipsPanel = base.transform.Find("Canvas/TipsPanel").GetComponent<TipsPanel>();
        this.m_TipsPanel.Init();
        // Hiding everything first, then showing the background, leaves only BGPanel active
        // whatever state each panel's own Init left it in.
        this.HidePanel();
        this.m_BGPanel.SetWndState(true);
    }

    /// <summary>
    /// Sets every panel hidden, the background included, so callers must re-show whatever they
    /// need.
    /// </summary>
    public void HidePanel()
    {
        this.m_MainPanel.SetWndState(false);
        this.m_HPPanel.SetWndState(false);
        this.m_SettPanel.SetWndState(false);
        this.m_BGPanel.SetWndState(false);
        this.m_MenuPanel.SetWndState(false);
        this.m_LoadingPanel.SetWndState(false);
        this.m_RewardPanel.SetWndState(false);
        this.m_SetPanel.SetWndState(false);
        this.m_TipsPanel.SetWndState(false);
    }

    public override void OnUpdate() {
        base.OnUpdate();

        this.m_MainPanel.OnUpdate();
        this.m_HPPanel.OnUpdate();
        this.m_SettPanel.OnUpdate();
        this.m_BGPanel.OnUpdate();
        this.m_MenuPanel.OnUpdate();
        this.m_LoadingPanel.OnUpdate();
        this.m_RewardPanel.OnUpdate();
        // MenuPanel gets an extra UpdateTime call each frame, in addition to its regular OnUpdate.
        this.m_MenuPanel.UpdateTime();
        this.m_SetPanel.OnUpdate();
        this.m_TipsPanel.OnUpdate();
    }
}
