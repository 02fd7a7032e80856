/*
 * Boots the game as the start does, on a fresh save folder and a seeded generator, and drives it
 * through the start's commands and frame loop.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected const string Menu = "GameStart/Canvas/MenuPanel/";
    protected const string Main = "GameStart/Canvas/MainPanel/";
    protected const string Sett = "GameStart/Canvas/SettPanel/";
    protected readonly Host host = new Host();
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saveFolder);
        Environment.SetEnvironmentVariable("UNITY_ADS_FAIL", null);
        Engine.Log = log;
        UnityEngine.Random.InitState(12345);
    }

    public void Dispose()
    {
        if (Directory.Exists(saveFolder))
        {
            Directory.Delete(saveFolder, true);
        }
    }

    protected GameData Data { get { return GameStart.Instance.gameData; } }
    protected BattleManage Battle { get { return SingleMono<BattleManage>.Instance; } }
    protected BaseContorller Player { get { return Battle.playerContorller; } }

    /// <summary>
    /// Boots and waits until the menu has loaded.
    /// </summary>
    protected void BootToMenu()
    {
        host.Boot();
        host.Frames(3);
    }

    /// <summary>
    /// Taps start game and waits until the map is built and, when asked, the 3-2-1 countdown is over.
    /// </summary>
    protected void EnterBattle(bool countdown = true)
    {
        Do("tap " + Menu + "RigthPin/btn_StartGame");
        host.Frames(countdown ? 6.5f : 3);
    }

    protected string Do(string command)
    {
        string output = host.Run(command);
        Assert.DoesNotContain("no such", output);
        Assert.DoesNotContain("not ", output);
        return output;
    }

    protected T Get<T>(string path)
    {
        GameObject go = Engine.Find(path);
        Assert.NotNull(go);
        T component;
        Assert.True(go.TryGetComponent(out component), path);
        return component;
    }

    protected string TextAt(string path)
    {
        return Get<Text>(path).text;
    }

    protected void NoExceptions()
    {
        Assert.DoesNotContain("Exception:", log.ToString());
    }
}
