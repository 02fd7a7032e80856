/*
 * Drives a health widget made of three index images and an energy bar. SetIndex lights the images
 * cumulatively: 2 shows index1 and index2 and hides index3. Awake caches the children and starts
 * with all three hidden. Values outside 0 to 3 match no case and leave the images as they were.
 * SetEnergy writes the bar's fill amount directly, so 0.5 fills half the image.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 血量组件
/// </summary>
public class HPItem : MonoBehaviour {
    private Image img_Index1;
    private Image img_Index2;
    private Image img_Index3;
    private Image img_Energy;
    private void Awake()
    {
        img_Index1 = transform.Find("index1").GetComponent<Image>();
        img_Index2 = transform.Find("index2").GetComponent<Image>();
        img_Index3 = transform.Find("index3").GetComponent<Image>();
        img_Energy = transform.Find("img_Energy").GetComponent<Image>();
        SetIndex(0);
    }
    //设置显示
    public void SetIndex(int index)
    {
        switch (index)
        {
            case 0:
                img_Index1.gameObject.SetActive(false);
                img_Index2.gameObject.SetActive(false);
                img_Index3.gameObject.SetActive(false);
                break;
            case 1:
                img_Index1.gameObject.SetActive(true);
                img_Index2.gameObject.SetActive(false);
                img_Index3.gameObject.SetActive(false);
                break;
            case 2:
                img_Index1.gameObject.SetActive(true);
                img_Index2.gameObject.SetActive(true);
                img_Index3.gameObject.SetActive(false);
                break;
            case 3:
                img_Index1.gameObject.SetActive(true);
                img_Index2.gameObject.SetActive(true);
                img_Index3.gameObject.SetActive(true);
                break;
        }
    }
    /// <summary>
    /// 设置 血量
    /// </summary>
    /// <param name="value"></param>
    public void SetEnergy(float value)
    {
        img_Energy.fillAmount = value;
    }
}
