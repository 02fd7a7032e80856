/*
 * Loading screen that finds its fill image and two texts once in Init, resets them each time it is
 * shown, and displays a 0 to 1 progress value through SetPrg.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : BasePanel
{
    private Image img_LoadingFG;
    private Text txt_Tips;
    private Text txt_Prg;

    public override void Init()
    {
        base.Init();
        // Init must run before the panel is first shown, because InitWnd uses these fields.
        img_LoadingFG = transform.Find("LoadingBG/Loadingfg").GetComponent<Image>();
        txt_Tips = transform.Find("LoadingBG/Tips").GetComponent<Text>();
        txt_Prg = transform.Find("LoadingBG/txtPrg").GetComponent<Text>();
    }

    protected override void InitWnd()
    {
        base.InitWnd();
        img_LoadingFG.fillAmount = 0;
        txt_Tips.text = "这是一条Tips";
        txt_Prg.text = "0";
    }

    public void SetPrg(float prg)
    {
        img_LoadingFG.fillAmount = prg;
        // The percentage is truncated, so 0.456 shows as 45%.
        txt_Prg.text = ((int)(prg * 100)) + "%";
    }
    protected override void ClearWnd()
    {
        base.ClearWnd();
    }
}
