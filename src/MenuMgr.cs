/*
 * Runs the menu screen and the outfit collection. EnterMenu shows the menu panels and dresses the
 * preview figure. It then rebuilds ClothList from ResMgr.m_ClothDic, with ownership read from
 * saved ints, fills the scrolling list through PoolCreateMgr and records the daily login.
 * ReceiveEvent draws a rarity, picks an outfit and hands it to GetItem. GetItem either unlocks and
 * saves the outfit or pays coin for a duplicate. RefishReceive and ShowCommodity animate a
 * highlight across the listed items. SetClothHave must fill ClothList before LoadCloth,
 * RandomGetCloth or ReceiveEvent can find anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 菜单管理器
/// </summary>
public class MenuMgr : SingleMono<MenuMgr>
{
    /// <summary>
    /// 时装列表
    /// </summary>
    public List<Cloth> ClothList = new List<Cloth>();

    #region 进入菜单
    /// <summary>
    /// 进入菜单
    /// </summary>
    public void EnterMenu()
    {
        // Hides any open panel before showing the background and menu panels. RefishDay runs last,
        // so each menu entry can count a new day's login.
        SingleMono<UIManager>.Instance.HidePanel();
        SingleMono<UIManager>.Instance.m_BGPanel.SetWndState(true);
        //显示菜单UI界面
        SingleMono<UIManager>.Instance.m_MenuPanel.SetWndState(true);
        SingleMono<UIManager>.Instance.m_MenuPanel.RefreshBG();
        SetMenuPlayer();
        //读取拥有时装
        SetClothHave();
        //加载时装内容到滚动列表中
        LoadCloth();

        SingleMono<AudioMgr>.Instance.PlayBG(Constans.BGMenu);
        GameStart.Instance.RefishDay();
    }

    /// <summary>
    /// 设置菜单界面的玩家形象
    /// </summary>
    public void SetMenuPlayer()
    {
        //外部服装
        if (!string.IsNullOrEmpty(GameStart.Instance.gameData.OutClothPath))
        {
            Sprite outSp = SingleMono<ResMgr>.Instance.LoadSprite(GameStart.Instance.gameData.OutClothPath, false);
            SingleMono<UIManager>.Instance.m_MenuPanel.SetOutImage( outSp );
        }

        //内部衣服
        if (!string.IsNullOrEmpty(GameStart.Instance.gameData.InnterClothPath))
        {
            Sprite innerSp = SingleMono<ResMgr>.Instance.LoadSprite(GameStart.Instance.gameData.InnterClothPath, false);
            SingleMono<UIManager>.Instance.m_MenuPanel.SetInnterImage(innerSp);
        }
    }
    #endregion

    #region 开始游戏
    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartGame() {
        SingleMono<GameMgr>.Instance.LoadBattle();
    }
    #endregion

    #region 时装管理

    /// <summary>
    /// 设置服装是否拥有
    /// </summary>
    public void SetClothHave() {

        // Cleared first because every call re-adds all entries of m_ClothDic. The Cloth objects
        // are the dictionary's own, so isHave is set on them directly.
        ClothList.Clear();
        foreach (var item in SingleMono<ResMgr>.Instance.m_ClothDic.Values)
        {
            // An outfit counts as owned when the int saved under its path is above 0; GetItem
            // saves 1. The default -1 means it was never obtained. The outfit named 0 is owned in
            // every case.
            if (Tools.Instance.GetInt(item.path, -1) > 0)
            {
                item.isHave = true;
            }
            else
            {
                item.isHave = false;
            }
            if (item.name == "0")
            {
                item.isHave = true;
            }
            ClothList.Add(item);
        }
    }

    public void LoadCloth() {

        // All current entries return to the pool before rebuilding. Owned outfits are created
        // before unowned ones, and both passes keep only the type the panel has selected.
        SingleMono<PoolCreateMgr>.Instance.DestroyAllCommodityItem();

        List < Cloth > haveCloth = new List<Cloth>();
        List < Cloth > noHaveCloth = new List<Cloth>();
        foreach (var item in ClothList)
        {
            if (item.isHave)
            {
                haveCloth.Add(item);
            }
            else
            {
                noHaveCloth.Add(item);
            }
        }
        //显示已经拥有的时装（按类型显示）
        foreach (var item in haveCloth)
        {
            //加载外形属性
            if (SingleMono<UIManager>.Instance.m_MenuPanel.m_SelectType == item.selectType)
            {
                SingleMono<PoolCreateMgr>.Instance.CreateCommodityItem(item);
            }
        }
        //显示未拥有的时装（按类型显示）
        foreach (var item in noHaveCloth)
        {
            //加载外形属性
            if (SingleMono<UIManager>.Instance.m_MenuPanel.m_SelectType == item.selectType)
            {
                SingleMono<PoolCreateMgr>.Instance.CreateCommodityItem(item);
            }
        }
    }

    /// <summary>
    /// 随机获得衣服
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public Sprite RandomGetCloth(SelectType type)
    {
        List<Cloth> temp = new List<Cloth>();
        foreach (var item in ClothList)
        {
            if (item.selectType == type)
            {
                temp.Add(item);
            }
        }
        // If no outfit has the given type, temp is empty and Random.Range(0, 0) returns 0, so
        // temp[0] throws. At least one outfit of each requested type must exist.
        int index = UnityEngine.Random.Range(0, temp.Count);
        return SingleMono<ResMgr>.Instance.LoadSprite(temp[index].path, true);
    }

    public void ReceiveEvent(bool isAdm = false)
    {
        Rarity rarity;
        // Picks a rarity by band: below 93.5 is Ordinary (93.5%), 93.5 to 98.5 is Rare (5%), 98.5
        // to 99.5 is Gourmet (1%), and the rest is Epic. For example, 95.2 gives Rare.
        float ra = UnityEngine.Random.Range(0f, 100f);
        if (ra >= 0 && ra < 93.5f)
        {
            rarity = Rarity.Ordinary;
        }
        else if (ra >= 93.5f && ra < 98.5f)
        {
            rarity = Rarity.Rare;
        }
        else if (ra >= 98.5f && ra < 99.5f)
        {
            rarity = Rarity.Gourmet;
        }
        else
        {
            rarity = Rarity.Epic;
        }

        List<Cloth> list = new List<Cloth>();
        foreach (var item in ClothList)
        {
            if (item.rarity == rarity)
            {
                list.Add(item);
            }
        }
        // If no outfit has the drawn rarity, the draw uses the whole ClothList.
        if (list.Count <= 0)
        {
            list = ClothList;
        }
        Cloth t = null;
        if (list.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            t = list[index];
        }
        if (t == null)
        {
            Debug.Log(t.path);
        }
        GetItem(t,isAdm);
        //重写衣服显示状态
        foreach (var item in SingleMono<PoolCreateMgr>.Instance.CommodityItemList)
        {
            // Only the list entry showing the awarded outfit is refreshed, so its owned state
            // updates in place.
            CommodityItem cItem = item.GetComponent<CommodityItem>();
            if (t == cItem.cloth)
            {
                cItem.RefieshUI();
            }
        }

    }
    /// <summary>
    /// 领取服装刷新
    /// </summary>
    /// <param name="cloth"></param>
    public void RefishReceive(Cloth cloth)
    {
        Debug.Log("抽中了" + cloth.selectType.ToString() + cloth.ID);

        // Turns every highlight off first, so the animation starts from an unlit row.
        List<CommodityItem> temp = new List<CommodityItem>();
        foreach (var item in SingleMono<PoolCreateMgr>.Instance.CommodityItemList)
        {
            item.GetComponent<CommodityItem>().img_Selcet.gameObject.SetActive(false);
            temp.Add(item.GetComponent<CommodityItem>());
        }
        //一轮时间
        float allTime = UnityEngine.Random.Range(1.0f, 5.0f);
        //移动次数
        int line = UnityEngine.Random.Range(3, 5);
        //每次移动时间
        float time = allTime / line;
        //格子时间
        float gridTime = time / temp.Count;
        // The total of 1 to 5 s is split over 3 or 4 passes (the int Random.Range excludes 5),
        // then over the items. For example, 4 s over 4 passes and 10 items lights each item for
        // 0.1 s.
        StartCoroutine(ShowCommodity(temp, line, gridTime, cloth));
    }

    public IEnumerator ShowCommodity(List<CommodityItem> commodityItems,int line,float time,Cloth cloth)
    {
        // Runs line + 1 passes. Each item is lit, held for time seconds, then unlit. On the last
        // pass the loop stops at the awarded outfit and leaves it lit. If that outfit is not
        // listed, every item ends unlit.
        for (int i = 0; i <= line; i++)
        {
            for (int index = 0; index < commodityItems.Count; index++)
            {
                commodityItems[index].img_Selcet.gameObject.SetActive(true);
                yield return new WaitForSeconds(time);
                if (i == line && commodityItems[index].cloth == cloth)
                {
                    yield break;
                }
                commodityItems[index].img_Selcet.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 获得物品
    /// </summary>
    /// <param name="cloth"></param>
    public void GetItem(Cloth cloth ,bool isAdm)
    {
        //=需要显示动画（重复获得物品）
        bool isShow = false;
        // A duplicate pays coin instead. A normal draw pays half of RecevieCoin by integer
        // division (10 gives 5), and an ad draw pays a flat 5. isShow marks the repeat for
        // ShowReceiveCloth.
        if (cloth.isHave)
        {
            //拥有衣服，安装规则送奖励
            if (!isAdm)
            {
                var v = GameStart.Instance.gameData.RecevieCoin / 2;
                GameStart.Instance.gameData.Coin += v;
            }
            else
            {
                GameStart.Instance.gameData.Coin += 5;
            }
            //显示窗口
            //显示金币
            isShow = true;
        }
        else
        {
            //不拥有衣服直接获得
            //存储数据
            Tools.Instance.SetInt(cloth.path, 1);
            // SetClothHave reads back the 1 saved under the path. isHave is also set now and the
            // list rebuilt, so the unlock shows at once.
            cloth.isHave = true;

            //重新加载服装界面
            LoadCloth();
        }
        SingleMono<UIManager>.Instance.m_MenuPanel.RefreshUI();
        //动画显示界面
        SingleMono<UIManager>.Instance.m_MenuPanel.ShowReceiveCloth(SingleMono<ResMgr>.Instance.LoadSprite(cloth.path, false), isShow, isAdm);
    }
   
    #endregion
}
