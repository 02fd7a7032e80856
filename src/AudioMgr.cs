/*
 * Plays looping background music and one-shot UI sounds through two AudioSources on the child
 * "AudioGo", and fades the music out over several frames. Init must run first because it fills
 * both source fields. PlayBG applies the saved music setting before it swaps clips. OnUpdate moves
 * the fade forward each frame once SetFadeOut has raised the flag.
 */
using UnityEngine;

public  class AudioMgr : SingleMono<AudioMgr>
{
    private AudioSource BGAudio;
    private AudioSource UIAudio;

    public bool isFadeOut = false;


    public override void Init()
    {
        base.Init();
        // Relies on component order: the first AudioSource on AudioGo carries music and the second
        // carries UI sounds.
        var players = transform.Find("AudioGo").GetComponents<AudioSource>();
        BGAudio = players[0];
        UIAudio = players[1];
    }

    /// <summary>
    /// 切换音乐播放的状态
    /// </summary>
    /// <param name="isOn"></param>
    public void SetAudioSource(bool isOn)
    {
        if (isOn)
        {
            // These are the same on-state levels that PlayBG applies.
            BGAudio.volume = 0.5f;
            UIAudio.volume = 0.9f;
        }
        else
        {
            BGAudio.volume = 0;
            UIAudio.volume = 0;
        }
    }

    public void PlayBG(string path)
    {
        if (GameStart.Instance.gameData.IsPlayMusic)
        {
            BGAudio.volume = 0.5f;
            UIAudio.volume = 0.9f;
        }
        else
        {
            BGAudio.volume = 0;
            UIAudio.volume = 0;
        }
        path = "Audio/" + path;
        AudioClip ac = SingleMono<ResMgr>.Instance.LoadAudioClip(path, true);
        //检测如果是同一首音乐，则不进行播放
        if(BGAudio.clip == ac)
        {
            return;
        }
        BGAudio.clip = ac;
        BGAudio.loop = true;
        BGAudio.Play();
    }

    public void PlayUI(string path)
    {
        path = "Audio/" + path;
        AudioClip ac = SingleMono<ResMgr>.Instance.LoadAudioClip(path, true);
        UIAudio.clip = ac;
        UIAudio.Play();
    }

    public void SetFadeOut()
    {
        isFadeOut = true;
    }

    float fadeSpeed = 1;

    public void UpdateFadeOut()
    {
        if (BGAudio.volume >= 0.05f && isFadeOut)
        {
            // With fadeSpeed 1 the volume drops one unit per second, so from 0.5 the fade ends
            // near 0.05 after about 0.45 s and the flag clears.
            BGAudio.volume -= fadeSpeed * Time.deltaTime;
            if (BGAudio.volume <= 0.05)
            {
                isFadeOut = false;
            }
        }
    }

    public override void OnUpdate()
    {
        UpdateFadeOut();
        base.OnUpdate();
    }
}
