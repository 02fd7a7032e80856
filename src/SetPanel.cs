/*
 * Settings window that binds a music toggle, a shake toggle and a name field to the shared game
 * data, and writes each change straight back. Init looks up the controls, wires the listeners and
 * builds a paused scale tween. InitWnd reloads the saved values each time the window opens. The
 * toggle handlers keep their own background and checkmark images in step with the state.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

public class SetPanel : BasePanel
{
    Toggle toggle;
    Image img_Back;
    Image img_Check;
    InputField ipt_Name;
    Button btn_Return;
    Toggle toggle1;


    public override void Init()
    {
        base.Init();
        toggle = transform.Find("BG/img_BG/Toggle").GetComponent<Toggle>();
        img_Back = toggle.transform.Find("Background").GetComponent<Image>();
        img_Check = img_Back.transform.Find("Checkmark").GetComponent<Image>();
        ipt_Name = transform.Find("BG/img_BG/ipt_Name").GetComponent<InputField>();
        // The return handler is attached to the BG object itself, so a click on that backdrop
        // closes the window.
        btn_Return = transform.Find("BG").GetComponent<Button>();

        toggle1 = transform.Find("BG/img_BG/Toggle1").GetComponent<Toggle>();
        img_Back1 = toggle1.transform.Find("Background").GetComponent<Image>();
        img_Check1 = img_Back1.transform.Find("Checkmark").GetComponent<Image>();


        toggle.onValueChanged.AddListener(OnToggleClick);
        ipt_Name.onValueChanged.AddListener(OnChangeClick);

        toggle1.onValueChanged.AddListener(OnShakeClick);

        SetBtnClick(btn_Return, OnReturnClick);

        toggle.isOn = GameStart.Instance.gameData.IsPlayMusic;
        ipt_Name.text = GameStart.Instance.gameData.Name;

        transform.localScale = Vector3.zero;
        t_SetTrs = transform.DOScale(1f, 0.2f);
        t_SetTrs.SetAutoKill(false);
        t_SetTrs.Pause();
    }

    Tweener t_SetTrs;
    Image img_Back1;
    Image img_Check1;

    protected override void InitWnd()
    {
        base.InitWnd();
        t_SetTrs.PlayForward();
        ipt_Name.text = GameStart.Instance.gameData.Name;
        toggle.isOn = GameStart.Instance.gameData.IsPlayMusic;
        toggle1.isOn = GameStart.Instance.gameData.IsShake;
        // Called directly because setting isOn to the value it already holds raises no
        // onValueChanged event, which would leave the images and the audio state out of step.
        OnToggleClick(GameStart.Instance.gameData.IsPlayMusic);
        OnShakeClick(GameStart.Instance.gameData.IsShake);
    }
    protected override void ClearWnd()
    {
        base.ClearWnd();
        t_SetTrs.PlayBackwards();
    }
    /// <summary>
    /// Shows either the plain background or the checkmark, not both, and passes the setting on to
    /// the audio manager.
    /// </summary>
    private void OnToggleClick(bool isOn)
    {
        GameStart.Instance.gameData.IsPlayMusic = isOn;
        SingleMono<AudioMgr>.Instance.SetAudioSource(isOn);

        if (isOn)
        {
            img_Back.enabled = false;
            img_Check.enabled = true;
        }
        else
        {
            img_Back.enabled = true;
            img_Check.enabled = false;
        }
    }

    public void OnShakeClick(bool isOn)
    {
        GameStart.Instance.gameData.IsShake = isOn;

        if (isOn)
        {
            img_Back1.enabled = false;
            img_Check1.enabled = true;
        }
        else
        {
            img_Back1.enabled = true;
            img_Check1.enabled = false;
        }
    }

    private void OnChangeClick(string str)
    {
        string _name = ipt_Name.text;
        // Accepts only names of one to six characters: a seven-letter entry is ignored, and the
        // stored name and the menu stay as they were.
        if (!string.IsNullOrEmpty(_name) && _name.Length < 7)
        {
            GameStart.Instance.gameData.Name = _name;
            SingleMono<UIManager>.Instance.m_MenuPanel.RefreshUI();
        }
    }

    private void OnReturnClick()
    {
        SetWndState(false);
    }
}
