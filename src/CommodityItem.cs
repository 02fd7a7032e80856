/*
 * Shows one outfit as a toggle in the menu's shared toggle group, with a background that reflects
 * ownership and the outfit's own sprite in front. Init finds the child parts on its first call,
 * then turns the checkmark and toggle on when the cloth's path matches either the inner or the
 * outer slot saved in game data, and reloads the sprites. Turning the toggle on previews the
 * sprite on the menu panel for the current select type. For an owned cloth it also stores the path
 * in the matching game data slot and shows the checkmark. It then passes the cloth's task and
 * ownership to the menu panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommodityItem : MonoBehaviour
{
    public Cloth cloth;

    private Toggle tgl_Item;
    //背景
    private Image img_BG;
    //衣服
    private Image img_FG;
    //选择框
    public Image img_Selcet;

    void GameInit()
    {
        tgl_Item = transform.Find("tgl_Item").GetComponent<Toggle>();
        img_BG = transform.Find("tgl_Item/Background").GetComponent<Image>();
        img_FG = transform.Find("tgl_Item/Background/Image").GetComponent<Image>();
        img_Selcet = transform.Find("tgl_Item/Background/Checkmark").GetComponent<Image>();

        tgl_Item.onValueChanged.AddListener(OnTglItemClick);
        // Joining the menu's group lets only one item in that group stay on, so turning this one
        // on turns the previous one off.
        tgl_Item.group = SingleMono<UIManager>.Instance.m_MenuPanel.comTglGroup;
    }
    //初始化
    public void Init(Cloth cloth)
    {
        //第一次初始化
        if (img_Selcet == null)
        {
            GameInit();
        }
        this.cloth = cloth;        

        img_Selcet.gameObject.SetActive(false);
        // Setting isOn raises onValueChanged when the value actually changes, so these assignments
        // also run OnTglItemClick. The true case below therefore previews the outfit and writes
        // game data again.
        tgl_Item.isOn = false;

        // Either slot counts, whatever the menu's current select type is.
        if (GameStart.Instance.gameData.InnterClothPath == cloth.path || GameStart.Instance.gameData.OutClothPath == cloth.path)
        {
            img_Selcet.gameObject.SetActive(true);
            tgl_Item.isOn = true;
        }
        RefieshUI();
    }
    public void RefieshUI()
    {
        if (cloth.isHave)
        {
            img_BG.sprite = SingleMono<ResMgr>.Instance.LoadSprite("Image/UI/BG2");
        }
        else
        {
            img_BG.sprite = SingleMono<ResMgr>.Instance.LoadSprite("Image/UI/BG1");
        }

        img_FG.sprite = SingleMono<ResMgr>.Instance.LoadSprite(cloth.path);
    }
    //选择Item点击事件
    public void OnTglItemClick(bool isOn)
    {
        if (isOn)
        {
            SetSprite();
            if (cloth.isHave)
            {
                img_Selcet.gameObject.SetActive(true);
                //0 表示衣服 1 内在
                if (SingleMono<UIManager>.Instance.m_MenuPanel.m_SelectType == SelectType.Out)
                {
                    GameStart.Instance.gameData.OutClothPath = cloth.path;
                }
                else
                {
                    GameStart.Instance.gameData.InnterClothPath =cloth.path;
                }
            }
            SingleMono<UIManager>.Instance.m_MenuPanel.ChangeClothPro(SingleMono<TaskMgr>.Instance.GetTask(cloth.ID), cloth.isHave);            
        }
        else
        {
            // Unowned cloths never show the checkmark, so only owned ones need to hide it again.
            if (cloth.isHave)
            {
                img_Selcet.gameObject.SetActive(false);
            }
        }
    }
    //设置换装图片
    public void SetSprite()
    {
        Sprite sp = SingleMono<ResMgr>.Instance.LoadSprite(cloth.path);
        if (SingleMono<UIManager>.Instance.m_MenuPanel.m_SelectType == SelectType.Out)
        {
            SingleMono<UIManager>.Instance.m_MenuPanel.SetOutImage(sp);
        }
        else
        {
            SingleMono<UIManager>.Instance.m_MenuPanel.SetInnterImage(sp);
        }
    }
}
