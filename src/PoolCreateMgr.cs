/*
 * Front end to the pools held by PoolMgr, for menu items, battle markers, crystals and short-lived
 * effects. Each Create method allocates from its pool, activates and places the object, and adds
 * tracked kinds to a list once. The matching Destroy method deactivates the object and recycles
 * it. The Dispose methods return every tracked object that is still active and clear the lists,
 * and OnDispose runs all of them. Effects and the dead marker recycle themselves through tasks on
 * GameStart's peTimer, so they depend on GameStart.Update ticking it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PoolCreateMgr : SingleMono<PoolCreateMgr>
{
    PoolMgr m_PoolMgr;

    List<GameObject> PropDeadList = new List<GameObject>();

    List<GameObject> EnemyPointGoList = new List<GameObject>();

    List<GameObject> EnemyRosGoList = new List<GameObject>();

    List<GameObject> CrystalGoList = new List<GameObject>();

    public List<GameObject> CommodityItemList = new List<GameObject>();

    public List<GameObject> m_PlayeCrystalList = new List<GameObject>();

    public override void Init()
    {
        base.Init();
        m_PoolMgr = SingleMono<PoolMgr>.Instance;
    }
    /// <summary>
    /// 创建商品信息界面
    /// </summary>
    /// <param name="cloth"></param>
    public GameObject CreateCommodityItem(Cloth cloth)
    {
        GameObject go = m_PoolMgr.CommodityItemPool.Allocate();
        go.transform.parent = SingleMono<UIManager>.Instance.m_MenuPanel.trs_ComContent;
        go.SetActive(true);
        // A pool hands back the same GameObject on reuse, so this check keeps the list free of
        // duplicates.
        if (!CommodityItemList.Contains(go))
        {
            CommodityItemList.Add(go);
        }
        CommodityItem commodityItem = go.GetComponent<CommodityItem>();
        commodityItem.Init(cloth);
        return go; 
    }
    /// <summary>
    /// 销毁所有衣服界面
    /// </summary>
    public void DestroyAllCommodityItem()
    {
        // Items are moved under trs_ButtomPin and recycled. They are not deactivated here or
        // removed from CommodityItemList, and CreateCommodityItem skips re-adding them.
        if (CommodityItemList.Count > 0)
        {
            foreach (var item in CommodityItemList)
            {
                //设置返回池之前的父物体
                item.transform.parent = SingleMono<UIManager>.Instance.m_MenuPanel.trs_ButtomPin;
                m_PoolMgr.CommodityItemPool.Recyle(item);
            }
        }
    }

    /// <summary>
    /// 创建玩家对象
    /// </summary>
    /// <returns></returns>
    public GameObject CreateEnemyRosGo(Vector3 pos)
    {
        GameObject go = m_PoolMgr.EnemyRosObjGoPool.Allocate();

        go.SetActive(true);
        go.transform.position = pos;
        if (!EnemyRosGoList.Contains(go))
        {
            EnemyRosGoList.Add(go);
        }

        return go;
    }

    public void DestroyEnemyRosGo(GameObject go)
    {
        go.SetActive(false);
        m_PoolMgr.EnemyRosObjGoPool.Recyle(go);
    }

    public void DisposeEnemyRosGo()
    {
        // Inactive entries are skipped because they were already returned through
        // DestroyEnemyRosGo. The list is cleared afterwards in any case.
        for (int i = 0; i < EnemyRosGoList.Count; i++)
        {
            if (EnemyRosGoList[i].activeSelf)
            {
                DestroyEnemyRosGo(EnemyRosGoList[i]);
            }
        }
        EnemyRosGoList.Clear();
    }

    /// <summary>
    /// 创建死亡红球
    /// </summary>
    /// <returns></returns>
    public GameObject CreatePropDead(Vector3 pos)
    {
        GameObject go = m_PoolMgr.PropDeadPool.Allocate();
        go.SetActive(true);
        go.transform.position = pos;
        if (!PropDeadList.Contains(go))
        {
            PropDeadList.Add(go);
        }

        // Recycles itself 500 ms later through the shared timer; the lambda captures this
        // particular object.
        GameStart.Instance.peTimer.AddTimeTask((int id) => {DestroyPropDead(go);}, 500, PETimeUnit.Millisecond, 1);

        return go;
    }

    public void DestroyPropDead(GameObject go)
    {
        go.SetActive(false);
        m_PoolMgr.PropDeadPool.Recyle(go);
    }

    public void DisposePropDead()
    {
        for (int i = 0; i < PropDeadList.Count; i++)
        {
            if (PropDeadList[i].activeSelf)
            {
                DestroyPropDead(PropDeadList[i]);
            }
        }
        PropDeadList.Clear();
    }

    /// <summary>
    /// 创建等级排名Item
    /// </summary>
    /// <returns></returns>
    public RankingItem CreateRankingItem()
    {
        // Ranking items are not tracked in any list. They must be returned with
        // DestroyRankingItem, and OnDispose does not reach them.
        GameObject go = m_PoolMgr.RankingPool.Allocate();
        go.SetActive(true);
        return go.GetComponent<RankingItem>();
    }
    /// <summary>
    /// 释放回收排名Item
    /// </summary>
    /// <param name="go"></param>
    public void DestroyRankingItem(GameObject go)
    {
        go.SetActive(false);
        m_PoolMgr.RankingPool.Recyle(go);
    }

    /// <summary>
    /// 创建点状对象
    /// </summary>
    /// <returns></returns>
    public GameObject CreateEnemyPointGo()
    {
        GameObject go = m_PoolMgr.EnemyPointGoPool.Allocate();
        go.SetActive(true);
        if (!EnemyPointGoList.Contains(go))
        {
            EnemyPointGoList.Add(go);
        }

        // Tints the point with a random colorList entry at full alpha, so colorList must not be
        // empty.
        int temp = UnityEngine.Random.Range(0, GameStart.Instance.colorList.Count);
        Color32 col = GameStart.Instance.colorList[temp];
        col.a = 255;
        go.GetComponent<Image>().color = col;

        return go;
    }

    public void DestroyEnemyPointGo(GameObject go)
    {
        go.SetActive(false);
        m_PoolMgr.EnemyPointGoPool.Recyle(go);
    }

    public void DisposeEnemyPointGo()
    {
        for (int i = 0; i < EnemyPointGoList.Count; i++)
        {
            if (EnemyPointGoList[i].activeSelf)
            {
                DestroyEnemyPointGo(EnemyPointGoList[i]);
            }
        }
        EnemyPointGoList.Clear();
    }

    public void AddCrystalGoList(GameObject go)
    {
        if (!CrystalGoList.Contains(go))
        {
            CrystalGoList.Add(go);
        }
    }

    /// <summary>
    /// Crystals enter CrystalGoList only through AddCrystalGoList. Here the active ones are
    /// recycled straight into m_CrystalPool.
    /// </summary>
    public void DisposeCrystalGo()
    {
        for (int i = 0; i < CrystalGoList.Count; i++)
        {
            if (CrystalGoList[i].activeSelf)
            {
                m_PoolMgr.m_CrystalPool.Recyle(CrystalGoList[i]);
            }
        }
        CrystalGoList.Clear();
    }

    public void CreateColEffect(Vector3 pos, float ros, Vector3 scale)
    {
        GameObject go = m_PoolMgr.ColEffectGoPool.Allocate();
        go.SetActive(true);

        go.transform.position = pos;
        // ros is used as the Z angle in degrees. The effect is recycled 140 ms later.
        go.transform.localEulerAngles = new Vector3(0, 0, ros);
        go.transform.localScale = scale;

        GameStart.Instance.peTimer.AddTimeTask((int id) => { DestroyColEffect(go); }, 140, PETimeUnit.Millisecond, 1);
    }

    public void DestroyColEffect(GameObject go)
    {
        go.SetActive(false);
        m_PoolMgr.ColEffectGoPool.Recyle(go);
    }

    public void CreateContorllerDead(Vector3 pos, Vector3 scale)
    {
        GameObject go = m_PoolMgr.ContorllerDeadGoPool.Allocate();
        go.SetActive(true);

        go.transform.position = pos;
        go.transform.localScale = scale;

        GameStart.Instance.peTimer.AddTimeTask((int id) => { DestroyContorllerDead(go); }, 500, PETimeUnit.Millisecond, 1);
    }
    public void DestroyContorllerDead(GameObject go)
    {
        go.SetActive(false);
        m_PoolMgr.ContorllerDeadGoPool.Recyle(go);
    }

    public Crystal CreatePlayerCrystal()
    {
        GameObject go = m_PoolMgr.m_PlayeCrystalPool.Allocate();
        // An object that comes out already active is treated as still in use, and null is
        // returned. Callers must check for null.
        if (go.activeSelf)
        {
            return null;
        }
        go.SetActive(true);
        if (!m_PlayeCrystalList.Contains(go))
        {
            m_PlayeCrystalList.Add(go);
        }
        var c = go.GetComponent<Crystal>();
        c.isPlayer = true;
        return c;
    }

    public void RemovePlayerCrystal(GameObject go)
    {
        // Recycles first, then removes the object from the list, so DisposePlayerCrystal no longer
        // visits it.
        m_PoolMgr.m_PlayeCrystalPool.Recyle(go);
        if (m_PlayeCrystalList.Contains(go))
        {
            m_PlayeCrystalList.Remove(go);
        }
    }

    public void DisposePlayerCrystal()
    {
        for (int i = 0; i < m_PlayeCrystalList.Count; i++)
        {
            if (m_PlayeCrystalList[i].activeSelf)
            {
                m_PoolMgr.m_PlayeCrystalPool.Recyle(m_PlayeCrystalList[i]);
            }
        }
        m_PlayeCrystalList.Clear();
    }

    public void OnDispose()
    {
        // Clears all five tracked groups. Commodity and ranking items are left to their own
        // methods.
        DisposePropDead();
        DisposeEnemyPointGo();
        DisposeEnemyRosGo();
        DisposeCrystalGo();
        DisposePlayerCrystal();
    }
}
