/*
 * Builds one object pool per kind of scene or UI object. Each pool draws on a prefab that Init
 * loads and caches through ResMgr. Init loads every prefab before constructing the pools, because
 * each pool's create function instantiates from those fields later. Every pool pairs a create
 * function with a reset function. The create function instantiates a copy under a fixed parent and
 * usually activates it, while the reset function at least deactivates it. Parents are read from
 * UIManager panels or GameStart's map when an object is created, so those singletons must exist
 * before a pool first builds anything.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using System;

/// <summary>
/// Each private prefab field is only a template and is never shown itself; the public pool beside
/// it hands out its instances.
/// </summary>
public class PoolMgr : SingleMono<PoolMgr>
{
    private GameObject CrystalGo;
    public SimpleObjectPool<GameObject> m_CrystalPool; 
    private GameObject PlayerCrystalGo;
    public SimpleObjectPool<GameObject> m_PlayeCrystalPool;
    //Prop1
    private GameObject ShuGo;
    public SimpleObjectPool<GameObject> m_ShuPool;
    private GameObject BoxGo;
    public SimpleObjectPool<GameObject> m_BoxPool;

    //Prop2
    private GameObject GroundGo;
    public SimpleObjectPool<GameObject> m_GroundPool;

    //Character
    private GameObject playerGo;
    public SimpleObjectPool<GameObject> m_PlayerPool;

    private GameObject enemyGo;
    public SimpleObjectPool<GameObject> m_EnemyPool;

    //Text
    private GameObject HPTextGo;
    private GameObject HPTextPosGo;
    public SimpleObjectPool<GameObject> HPTextPool;
    public SimpleObjectPool<GameObject> HPTextPosPool;

    private GameObject HPItemGo;
    public SimpleObjectPool<GameObject> HPItemPool;


    private GameObject SettlementItemGo;
    public SimpleObjectPool<GameObject> SettlementItemPool;

    private GameObject GrassItemGo;
    public SimpleObjectPool<GameObject> GrassItemPool;

    private GameObject PropDeadGo;
    public SimpleObjectPool<GameObject> PropDeadPool;

    private GameObject rankingItem;
    public SimpleObjectPool<GameObject> RankingPool;

    private GameObject EnemyPointGo;
    public SimpleObjectPool<GameObject> EnemyPointGoPool;

    private GameObject EnemyRosObjGo;
    public SimpleObjectPool<GameObject> EnemyRosObjGoPool;

    private GameObject ColEffectGo;
    public SimpleObjectPool<GameObject> ColEffectGoPool;

    private GameObject ContorllerDeadGo;
    public SimpleObjectPool<GameObject> ContorllerDeadGoPool;

    private GameObject CommodityItem;
    public SimpleObjectPool<GameObject> CommodityItemPool;
  public override void Init()
    {
        base.Init();

        // Passing true caches each prefab in ResMgr by path, so later GetPrefab calls for the same
        // path, such as the box path prefix reused in CreateBoxPool, return the stored object
        // without reloading.
        CrystalGo = SingleMono<ResMgr>.Instance.GetPrefab(Constans.CrystalPath, true);
        ShuGo = SingleMono<ResMgr>.Instance.GetPrefab(Constans.ShuPath, true);
        BoxGo= SingleMono<ResMgr>.Instance.GetPrefab(Constans.BoxPath, true);
        GroundGo = SingleMono<ResMgr>.Instance.GetPrefab(Constans.GroundPath, true);
        playerGo = SingleMono<ResMgr>.Instance.GetPrefab(Constans.PlayerPath, true);
        enemyGo= SingleMono<ResMgr>.Instance.GetPrefab(Constans.EnemyPath, true);
        HPTextGo = SingleMono<ResMgr>.Instance.GetPrefab(Constans.HPTextPath, true);
        HPTextPosGo = SingleMono<ResMgr>.Instance.GetPrefab(Constans.HPTextPosPath, true);
        HPItemGo= SingleMono<ResMgr>.Instance.GetPrefab(Constans.HPItemPath, true);
        SettlementItemGo = SingleMono<ResMgr>.Instance.GetPrefab(Constans.SettlementItemPath, true);
        GrassItemGo= SingleMono<ResMgr>.Instance.GetPrefab(Constans.GrassPath, true);
        PropDeadGo= SingleMono<ResMgr>.Instance.GetPrefab(Constans.PropDeadPath, true);
        rankingItem= SingleMono<ResMgr>.Instance.GetPrefab(Constans.RankingItemPath, true);
        EnemyPointGo= SingleMono<ResMgr>.Instance.GetPrefab(Constans.EnemyPointGoPath, true);
        EnemyRosObjGo= SingleMono<ResMgr>.Instance.GetPrefab(Constans.EnemyRosGoPath, true);
        ColEffectGo= SingleMono<ResMgr>.Instance.GetPrefab(Constans.ColEffectGoPath, true);
        ContorllerDeadGo= SingleMono<ResMgr>.Instance.GetPrefab(Constans.ContorllerDeadPath, true);
        CommodityItem= SingleMono<ResMgr>.Instance.GetPrefab(Constans.CommodityItemPath, true);
        // Each pool gets its create function first and its reset function second.
        m_CrystalPool = new SimpleObjectPool<GameObject>(CreateCrystalPool, ResetCrystalPool);
        m_ShuPool = new SimpleObjectPool<GameObject>(CreateShuPool, ResetShuPool);
        // The box pool reuses ResetShuPool, so returned boxes are deactivated and moved under the
        // map just like shu objects.
        m_BoxPool = new SimpleObjectPool<GameObject>(CreateBoxPool, ResetShuPool);
        m_GroundPool = new SimpleObjectPool<GameObject>(CreateGroundPool, ResetGroundPool);
        m_PlayerPool = new SimpleObjectPool<GameObject>(CreatePlayerPool, ResetPlayerPool);
        // Enemies return through the plain ResetPool, which only deactivates, while players go
        // through ResetPlayerPool, which also calls ResetContorller.
        m_EnemyPool = new SimpleObjectPool<GameObject>(CreateEnemyPool, ResetPool);
        HPTextPool = new SimpleObjectPool<GameObject>(CreateHPTextPool, ResetPool);
        HPTextPosPool = new SimpleObjectPool<GameObject>(CreateHPTextPosPool, ResetPool);
        HPItemPool = new SimpleObjectPool<GameObject>(CreateHPItemPool, ResetPool);
        SettlementItemPool = new SimpleObjectPool<GameObject>(CreateSettlementItemPool, ResetPool);
        GrassItemPool = new SimpleObjectPool<GameObject>(CreateGrassItemPool,ResetPool);
        PropDeadPool= new SimpleObjectPool<GameObject>(CreatePropDeadPool, ResetPool);
        RankingPool = new SimpleObjectPool<GameObject>(CreateRankingPool, ResetPool);
        EnemyPointGoPool = new SimpleObjectPool<GameObject>(CreateEnemyPointGoPool, ResetPool);
        EnemyRosObjGoPool = new SimpleObjectPool<GameObject>(CreateEnemyRosObjGoPool, ResetPool);
        ColEffectGoPool= new SimpleObjectPool<GameObject>(CreateColEffectGoPool, ResetPool);
        ContorllerDeadGoPool= new SimpleObjectPool<GameObject>(CreateContorllerDeadGoPool, ResetPool);
        CommodityItemPool = new SimpleObjectPool<GameObject>(CreateCommodityItemPool, ResetPool);
        // The player crystal pool is a second, separate pool built from the same crystal factory
        // and reset, so its instances are tracked apart from m_CrystalPool even though both come
        // from one prefab.
        m_PlayeCrystalPool = new SimpleObjectPool<GameObject>(CreateCrystalPool, ResetCrystalPool);
    }

    GameObject CreateCommodityItemPool() {
        // Shop items are parented to the menu panel's commodity content transform, so UIManager's
        // menu panel must be set before this pool first creates an item.
        GameObject go = GameObject.Instantiate<GameObject>(CommodityItem, SingleMono<UIManager>.Instance.m_MenuPanel.trs_ComContent);
        go.SetActive(true);
        return go;
    }

    GameObject CreateContorllerDeadGoPool()
    {
        // Objects from the dead, collision effect, enemy rose, prop dead and grass factories are
        // all created as children of GameStart's map transform rather than at the scene root.
        GameObject go = GameObject.Instantiate<GameObject>(ContorllerDeadGo, GameStart.Instance.m_Map);
        go.SetActive(true);
        return go;
    }

    GameObject CreateColEffectGoPool()
    {
        GameObject go = GameObject.Instantiate<GameObject>(ColEffectGo, GameStart.Instance.m_Map);
        go.SetActive(true);
        return go;
    }

    GameObject CreateEnemyRosObjGoPool()
    {
        GameObject go = GameObject.Instantiate<GameObject>(EnemyRosObjGo, GameStart.Instance.m_Map);
        go.SetActive(true);
        return go;
    }

    GameObject CreateEnemyPointGoPool()
    {
        // Enemy point markers go into the main panel's enemy point container, a UI parent rather
        // than the map.
        GameObject go = GameObject.Instantiate<GameObject>(EnemyPointGo, SingleMono<UIManager>.Instance.m_MainPanel.trs_EnemyPoint);
        go.SetActive(true);
        return go;
    }

    GameObject CreateRankingPool()
    {
        // Ranking rows are created inside the main panel's content transform, so each new row is
        // appended as a child of that list.
        GameObject go = GameObject.Instantiate<GameObject>(rankingItem, SingleMono<UIManager>.Instance.m_MainPanel.trs_Content);
        go.SetActive(true);
        return go;
    }

    GameObject CreatePropDeadPool()
    {
        GameObject go = GameObject.Instantiate<GameObject>(PropDeadGo, GameStart.Instance.m_Map);
        go.SetActive(true);
        return go;
    }
    GameObject CreateGrassItemPool() {
        GameObject go = GameObject.Instantiate<GameObject>(GrassItemGo, GameStart.Instance.m_Map);
        go.SetActive(true);
        return go;
    }
    /// <summary>
    /// Shared reset for most pools: it only deactivates the object and leaves its parent, position
    /// and components untouched, so any state the object had carries over to its next use.
    /// </summary>
    void ResetPool(GameObject go)
    {
        go.SetActive(false);
    }
    GameObject CreateSettlementItemPool() {
        // Settlement rows are created under the settlement panel's single-item transform.
        GameObject go = GameObject.Instantiate<GameObject>(SettlementItemGo, SingleMono<UIManager>.Instance.m_SettPanel.trs_OneItem);
        go.SetActive(true);
        return go;
    }
    GameObject CreateHPItemPool()
    {
        // HP items and HP texts are both children of the HP panel's own transform.
        GameObject go = GameObject.Instantiate<GameObject>(HPItemGo, SingleMono<UIManager>.Instance.m_HPPanel.transform);
        go.SetActive(true);
        return go;
    }
    GameObject CreateHPTextPool()
    {
        GameObject go = GameObject.Instantiate<GameObject>(HPTextGo, SingleMono<UIManager>.Instance.m_HPPanel.transform);
        go.SetActive(true);
        return go;
    }
    GameObject CreateHPTextPosPool()
    {
        // Unlike the HP text, the position marker is instantiated with no parent, so it lands at
        // the scene root.
        GameObject go = GameObject.Instantiate<GameObject>(HPTextPosGo);
        go.SetActive(true);
        return go;
    }
    //Character
    GameObject CreatePlayerPool() {
        // Player and enemy copies are activated before StartContorller is called, so the
        // controller starts on an active object; within this class that call runs only when the
        // pool creates a new instance, not when one is reused.
        GameObject go = GameObject.Instantiate<GameObject>(playerGo);
        go.SetActive(true);
        go.GetComponent<BaseContorller>().StartContorller();
        return go;
    }
    GameObject CreateEnemyPool()
    {
        GameObject go = GameObject.Instantiate<GameObject>(enemyGo);
        go.SetActive(true);
        go.GetComponent<BaseContorller>().StartContorller();
        return go;
    }
    /// <summary>
    /// Used only by the player pool; it deactivates and then calls ResetContorller, so the
    /// controller reset runs on an inactive object.
    /// </summary>
    void ResetPlayerPool(GameObject go) {
        go.SetActive(false);
        go.GetComponent<BaseContorller>().ResetContorller();

    }
    //Prop
    GameObject CreateCrystalPool() {

        // No SetActive call and no parent here, so a new crystal keeps whatever active state the
        // prefab was saved with and sits at the scene root.
        GameObject go = GameObject.Instantiate<GameObject>(CrystalGo);
        return go;
    }
    /// <summary>
    /// Shared by both crystal pools; it logs and then deactivates each returned crystal.
    /// </summary>
    void ResetCrystalPool(GameObject go) {
        Debug.Log("晶体消失");
        go.SetActive(false);
    }
    GameObject CreateShuPool()
    {
        // Shu objects start at the scene root, and ResetShuPool moves them under the map only once
        // they are returned.
        GameObject go = GameObject.Instantiate<GameObject>(ShuGo);
        go.SetActive(true);
        return go;
    }
    GameObject CreateBoxPool()
    {
        // count is the number of box prefab variants for the current map and height; it stays 0
        // when PropHight is outside 1 to 3.
        int count = 0;
        // Map 0 uses its own per-height counts, and every other map index uses the Scene1 counts;
        // height 3 shares Scene_Prop2Count across maps.
        if (SingleMono<BattleManage>.Instance.mapIndex == 0)
        {
            switch (SingleMono<BattleManage>.Instance.PropHight)
            {
                case 1:
                    count = Constans.Scene0_Prop0Count;
                    break;
                case 2:
                    count = Constans.Scene0_Prop1Count;
                    break;
                case 3:
                    count = Constans.Scene_Prop2Count;
                    break;
            }
        }
        else
        {
            switch (SingleMono<BattleManage>.Instance.PropHight)
            {
                case 1:
                    count = Constans.Scene1_Prop0Count;
                    break;
                case 2:
                    count = Constans.Scene1_Prop1Count;
                    break;
                case 3:
                    count = Constans.Scene_Prop2Count;
                    break;
            }
        }
        GameObject go =null;
        // Heights below 3 build the path from map index and height minus one. For example,
        // mapIndex 0 and PropHight 2 pick count Scene0_Prop1Count and load BoxPath followed by
        // 0_1_ and a random index from 0 to count minus 1, since Random.Range with ints excludes
        // its upper bound.
        if (SingleMono<BattleManage>.Instance.PropHight < 3)
        {
            int index = UnityEngine.Random.Range(0, count);
            go = GameObject.Instantiate<GameObject>(SingleMono<ResMgr>.Instance.GetPrefab(Constans.BoxPath + SingleMono<BattleManage>.Instance.mapIndex + "_" + (SingleMono<BattleManage>.Instance.PropHight - 1) + "_" + index, true));
            go.SetActive(true);
            EnemyObj obj = go.GetComponent<EnemyObj>();
            // InitPool runs on each new box's EnemyObj before the box is handed out, so every box
            // prefab variant needs that component.
            obj.InitPool();
        }
        else if (SingleMono<BattleManage>.Instance.PropHight == 3)
        {
            int index = UnityEngine.Random.Range(0, Constans.Scene_Prop2Count);
             go = GameObject.Instantiate<GameObject>(SingleMono<ResMgr>.Instance.GetPrefab(Constans.BoxPath + 1 + "_" + 2 + "_" + index, true));
            go.SetActive(true);
            EnemyObj obj = go.GetComponent<EnemyObj>();
            obj.InitPool();
        }
        else 
        {
            int index = UnityEngine.Random.Range(0, Constans.Scene_Prop2Count);
             go = GameObject.Instantiate<GameObject>(SingleMono<ResMgr>.Instance.GetPrefab(Constans.BoxPath + 1 + "_" + 2 + "_" + index, true));
            go.SetActive(true);
            EnemyObj obj = go.GetComponent<EnemyObj>();
            obj.InitPool();
        }

        return go;
    }
    void ResetShuPool(GameObject go)
    {
        // Deactivation happens before the reparent, so the object is already hidden when it moves
        // under the map.
        go.SetActive(false);
        //回池的障碍物移出地图，切换场景时不被销毁
        go.transform.parent = GameStart.Instance.m_Map;
    }
    GameObject CreateGroundPool()
    {
        // Ground pieces are instantiated at the scene root with no parent and are only deactivated
        // on return.
        GameObject go = GameObject.Instantiate<GameObject>(GroundGo);
        go.SetActive(true);
        return go;
    }
    void ResetGroundPool(GameObject go)
    {
        go.SetActive(false);
    }
}
