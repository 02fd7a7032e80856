/*
 * Keeps one pooled HPItem per controller in hpItemDic. CreateHPItem allocates and registers it,
 * the SetHPItem overloads refresh its fill from Energy / MaxEnergy, and RemoveHPItem returns it to
 * the pool. While an item is registered, the controller's rectTransform points at it, and removal
 * sets it back to null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class HPPanel : BasePanel
{
    Dictionary<BaseContorller, HPItem> hpItemDic = new Dictionary<BaseContorller, HPItem>();
    void Start()
    {

    }
    void Update()
    {

    }



    public void CreateHPItem(BaseContorller contorller)
    {
        GameObject hpItemobj = SingleMono<PoolMgr>.Instance.HPItemPool.Allocate();

        HPItem hpItem = hpItemobj.GetComponent<HPItem>();
        // The fill is Energy / MaxEnergy, so 30 of 60 shows as 0.5.
        hpItem.SetEnergy(contorller.Energy / contorller.MaxEnergy);

        // Dictionary.Add throws for a controller that is already registered, so each controller
        // must be created once or removed first.
        hpItemDic.Add(contorller, hpItem);

        contorller.rectTransform = hpItemobj.GetComponent<RectTransform>();
    }



    public void RemoveHPItem(BaseContorller contorller)
    {
        if (hpItemDic.ContainsKey(contorller))
        {
            // The item is hidden before it goes back to the pool. A controller that is not
            // registered is ignored.
            hpItemDic[contorller].gameObject.SetActive(false);
            SingleMono<PoolMgr>.Instance.HPItemPool.Recyle(hpItemDic[contorller].gameObject);
            contorller.rectTransform = null;
            hpItemDic.Remove(contorller);
        }
    }
    public void SetHPItem(BaseContorller contorller)
    {
        if (hpItemDic.ContainsKey(contorller))
        {
            HPItem hpItem = hpItemDic[contorller];
            hpItem.SetEnergy(contorller.Energy / contorller.MaxEnergy);
        }
    }
    public void SetHPItem(BaseContorller contorller, int index)
    {
        if (hpItemDic.ContainsKey(contorller))
        {
            HPItem hpItem = hpItemDic[contorller];
            hpItem.SetEnergy(contorller.Energy / contorller.MaxEnergy);
            hpItem.SetIndex(index);
        }
    }
    public void GameOver()
    {
        // The keys are copied into a list first, because RemoveHPItem deletes entries from the
        // dictionary during the loop.
        foreach (var item in new List<BaseContorller>(hpItemDic.Keys))
        {
            RemoveHPItem(item);
        }
        hpItemDic.Clear();
    }
}
