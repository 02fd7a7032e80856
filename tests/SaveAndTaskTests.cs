/*
 * Jobs 17 and 18 (tasks and saving across launches) and the rules behind them: task kinds, the save
 * store, levelling, coin units and upgrade prices.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test boots to the menu, sometimes more than once, so that saved state goes through a real
/// relaunch before it is checked.
/// </summary>
public class SaveAndTaskTests : GameTest
{
    /// <summary>
    /// This is the save file that the store writes under saveFolder; tests overwrite it to imitate
    /// a damaged save.
    /// </summary>
    private string SaveFile { get { return Path.Combine(saveFolder, "StreamingFile", "GameData1.txt"); } }

    /// <summary>
    /// Returns the first task of the given type, or null when TaskMgr lists none.
    /// </summary>
    private Task TaskOf(TaskType type)
    {
        return SingleMono<TaskMgr>.Instance.TaskList.Find(t => t.TaskType == type);
    }

    /// <summary>
    /// The dictionary indexer throws if the path is not a known cloth entry, so only paths the
    /// resource manager registered may be passed.
    /// </summary>
    private bool Owns(string path)
    {
        return SingleMono<ResMgr>.Instance.m_ClothDic[path].isHave;
    }

    [Fact]
    public void TaskProgressSurvivesLaunchesAndFinishingUnlocksItsOutfit()
    {
        BootToMenu();
        // Moving LoginDay back one day before relaunching makes the next boot count as a new login
        // day; here the count reaches "2".
        Data.LoginDay = DateTime.Now.AddDays(-1).ToString();
        BootToMenu();
        Assert.Equal("2", TaskOf(TaskType.LoginDay).curCount);
        Assert.False(Owns("Image/InnterImage/3"));
        Data.LoginDay = DateTime.Now.AddDays(-1).ToString();
        BootToMenu();
        Assert.True(TaskOf(TaskType.LoginDay).isFinish);
        // The third login day finishes the task and unlocks the inner outfit
        // "Image/InnterImage/3".
        Assert.True(Owns("Image/InnterImage/3"));
        Data.LoginDay = DateTime.Now.AddDays(-1).ToString();
        BootToMenu();
        Assert.True(TaskOf(TaskType.LoginDay).isFinish);
        // A fourth login day leaves the task finished and the count at "3".
        Assert.Equal("3", TaskOf(TaskType.LoginDay).curCount);
        Do("tap " + Menu + "RigthPin/btn_Cloth");
        Do("tap " + Menu + "ButtomPin/ClothPage/SeletTgl/tgl_Innter");
        // The second item (#1) in the inner-cloth list is expected to show the newly owned outfit,
        // and tapping it equips it.
        string item = Menu + "ButtomPin/ClothPage/Scroll View/Viewport/Content/#1/tgl_Item";
        Assert.Equal("Image/InnterImage/3", Get<Image>(item + "/Background/Image").sprite.name);
        Do("tap " + item);
        Assert.Equal("Image/InnterImage/3", Data.InnterClothPath);
        NoExceptions();
    }

    [Fact]
    public void SavedValuesComeBackOnNextLaunchAndDamagedFileStartsAfresh()
    {
        BootToMenu();
        Data.Coin = 321;
        Data.Lv = 4;
        Data.Exp = 77;
        Data.Name = "阿强";
        Data.OutClothPath = "Image/OutImage/4";
        Data.CurRandomLv = 2;
        Data.CurCoinUpLv = 3;
        Data.AddBaseCoin = 13;
        Data.CurRandomUpType = RandomUpType.SettExpType;
        Data.IsPlayMusic = false;
        Data.IsShake = false;
        string hourAgo = DateTime.Now.AddHours(-1).ToString();
        Data.BoxCreateTime = hourAgo;
        Data.RecevieCoin = 40;
        Data.AdmRecevieTime = hourAgo;
        Data.AdmRecevieCount = 1;
        // A KillCount check stores 12 directly, which comes back as "12" after the relaunch.
        TaskOf(TaskType.KillCount).Check(TaskType.KillCount, 12);
        // Setting an int under a cloth path is expected to mark that outfit as owned after the
        // next boot.
        Tools.Instance.SetInt("Image/OutImage/4", 1);
        BootToMenu();
        Assert.Equal(new object[] { 321, 4, 77, "阿强", "Image/OutImage/4", 2, 3, 13, RandomUpType.SettExpType, false, false },
            new object[] { Data.Coin, Data.Lv, Data.Exp, Data.Name, Data.OutClothPath, Data.CurRandomLv, Data.CurCoinUpLv, Data.AddBaseCoin, Data.CurRandomUpType, Data.IsPlayMusic, Data.IsShake });
        Assert.Equal(new object[] { hourAgo, 40, hourAgo, 1, "12" },
            new object[] { Data.BoxCreateTime, Data.RecevieCoin, Data.AdmRecevieTime, Data.AdmRecevieCount, TaskOf(TaskType.KillCount).curCount });
        Assert.True(Owns("Image/OutImage/4"));
        Assert.Equal("321", TextAt(Menu + "RigthTopPin/CoinItem/txt_Coin"));
        // With IsPlayMusic saved as false, the first AudioSource must come back muted.
        Assert.Equal(0f, Engine.Find("GameStart/AudioGo").GetComponents<AudioSource>()[0].volume);
        // The save is cut off in the middle of its JSON, so the next boot must fall back to all
        // defaults and rewrite the file with a coin value of 0.
        File.WriteAllText(SaveFile, "{\"IntDataList\":[{\"type\":\"Coin\",\"index\":321");
        BootToMenu();
        Assert.Equal(new object[] { 0, 1, "玩家", "Image/OutImage/0", "0" },
            new object[] { Data.Coin, Data.Lv, Data.Name, Data.OutClothPath, TaskOf(TaskType.KillCount).curCount });
        Assert.False(Owns("Image/OutImage/4"));
        Assert.Equal("0", TextAt(Menu + "RigthTopPin/CoinItem/txt_Coin"));
        Assert.Contains("\"Coin\",\"index\":0", File.ReadAllText(SaveFile));
        NoExceptions();
    }

    [Fact]
    public void WinCountsTopThreeAndWinStreakResetsOnWorsePlaceThenUnlocksReward()
    {
        BootToMenu();
        Task win = TaskOf(TaskType.Win);
        // Place 3 counts as a win and place 4 does not; a check that names another task type
        // leaves this task unchanged, so the count is "1".
        win.Check(TaskType.Win, 3);
        win.Check(TaskType.Win, 4);
        win.Check(TaskType.CtyWin, 1);
        Assert.Equal("1", win.curCount);
        Task streak = TaskOf(TaskType.CtyWin);
        streak.Check(TaskType.CtyWin, 1);
        // A fourth place after a first-place finish resets the streak to "0".
        streak.Check(TaskType.CtyWin, 4);
        Assert.Equal("0", streak.curCount);
        streak.Check(TaskType.CtyWin, 2);
        Assert.False(streak.isFinish);
        streak.Check(TaskType.CtyWin, 3);
        // Places 2 and 3 in a row finish the streak, unlock "Image/OutImage/4" and set the TaskInt
        // flag for this task to 1.
        Assert.True(streak.isFinish);
        Assert.True(Owns("Image/OutImage/4"));
        Assert.Equal(1, Tools.Instance.GetInt("TaskInt" + streak.ID));
        Assert.Equal(1, Tools.Instance.GetInt("Image/OutImage/4"));
        streak.Check(TaskType.CtyWin, 8);
        // A worse place after the task is finished must not reset the saved count, which stays
        // "2".
        Assert.Equal("2", Tools.Instance.GetString("TaskStr" + streak.ID));
    }

    [Fact]
    public void KillStreakTaskCountsOnlyBattlesWithEnoughKills()
    {
        BootToMenu();
        Task task = TaskOf(TaskType.CtyKill);
        Assert.Equal("3|2", task.Count);
        task.Check(TaskType.CtyKill, 1);
        // With Count "3|2", a 1-kill battle does not count toward the task.
        Assert.Equal("0|0", task.curCount);
        task.Check(TaskType.CtyKill, 2);
        task.Check(TaskType.CtyKill, 7);
        // Battles with 2 and 7 kills both qualify and give "2|0"; a third qualifying battle
        // finishes the task and unlocks "Image/OutImage/1".
        Assert.Equal("2|0", task.curCount);
        Assert.False(Owns("Image/OutImage/1"));
        task.Check(TaskType.CtyKill, 2);
        Assert.True(task.isFinish);
        Assert.True(Owns("Image/OutImage/1"));
    }

    [Fact]
    public void LevelAndKillTotalStoreTheValueOtherKindsAdd()
    {
        BootToMenu();
        Task level = TaskOf(TaskType.Level);
        level.Check(TaskType.Level, 2);
        level.Check(TaskType.Level, 2);
        // Level stores the value it is given rather than adding it, so two checks with 2 give "2".
        Assert.Equal("2", level.curCount);
        Task kills = TaskOf(TaskType.KillCount);
        kills.Check(TaskType.KillCount, 15);
        kills.Check(TaskType.KillCount, 7);
        // KillCount also overwrites, even with a lower number: 15 and then 7 give "7"; a later
        // check with 20 finishes the task.
        Assert.Equal("7", kills.curCount);
        kills.Check(TaskType.KillCount, 20);
        Assert.True(kills.isFinish);
        Task ads = TaskOf(TaskType.Abs);
        ads.Check(TaskType.Abs, 1);
        ads.Check(TaskType.Abs, 1);
        // Abs adds, so two checks of 1 give "2".
        Assert.Equal("2", ads.curCount);
        Task login = TaskOf(TaskType.LoginDay);
        login.Check(TaskType.LoginDay, 2);
        Assert.True(login.isFinish);
        // LoginDay adds, so 2 on top of the existing count gives the stored "3" and finishes the
        // task.
        Assert.Equal("3", Tools.Instance.GetString("TaskStr" + login.ID));
    }

    [Fact]
    public void ToolsStoresAndReloadsKeysAndUnparseableFileGivesDefaults()
    {
        BootToMenu();
        Tools.Instance.SetInt("k", 1);
        Tools.Instance.SetInt("k", 7);
        // The int and string values under "k" are kept apart, and the second SetInt replaces the
        // first.
        Tools.Instance.SetString("k", "seven");
        BootToMenu();
        Assert.Equal(7, Tools.Instance.GetInt("k"));
        Assert.Equal("seven", Tools.Instance.GetString("k"));
        // A missing int key gives -1 when no default is passed; a passed default is returned as
        // given.
        Assert.Equal(-1, Tools.Instance.GetInt("missing"));
        Assert.Equal("d", Tools.Instance.GetString("missing", "d"));
        // Two SetInt calls on "k" must still leave only one int entry for it in the file.
        Assert.Single(Regex.Matches(File.ReadAllText(SaveFile), "\"type\":\"k\",\"index\""));
        File.WriteAllText(SaveFile, "not json at all");
        BootToMenu();
        // After an unparseable file, every read must return the default the caller supplies.
        Assert.Equal(42, Tools.Instance.GetInt("k", 42));
        Assert.Equal("d", Tools.Instance.GetString("k", "d"));
    }

    [Fact]
    public void CalcExpLevelsUpThroughSeveralLevelsWithLimitCappedAtLevelFive()
    {
        BootToMenu();
        GameStart.Instance.CalcExp(999);
        Assert.Equal((1, 999), (Data.Lv, Data.Exp));
        // A level-up needs Lv × 1000 exp. Adding 5251 to 999 makes 6250, which spends 1000, 2000
        // and 3000 on levels 1 to 3 and leaves level 4 with 250.
        GameStart.Instance.CalcExp(1 + 2000 + 3000 + 250);
        Assert.Equal((4, 250), (Data.Lv, Data.Exp));
        Assert.True(TaskOf(TaskType.Level).isFinish);
        Data.Lv = 7;
        Data.Exp = 0;
        // From level 5 upward the requirement stays at 5000, so 4999 exp does not level up.
        GameStart.Instance.CalcExp(4999);
        Assert.Equal((7, 4999), (Data.Lv, Data.Exp));
        // 4999 + 5001 = 10000, which pays for two 5000-exp levels: 7 goes to 9 with 0 exp left.
        GameStart.Instance.CalcExp(5001);
        Assert.Equal((9, 0), (Data.Lv, Data.Exp));
    }

    [Fact]
    public void IntToUnitWritesThousandsAsKAndTenThousandsAsW()
    {
        // Values under 1000 are printed as they are; hundreds are dropped once K is used, so 5300
        // gives "5K".
        Assert.Equal("999", Util.IntToUnit(999));
        Assert.Equal("5K", Util.IntToUnit(5300));
        Assert.Equal("2W5K", Util.IntToUnit(25300));
        // A thousands part of zero is left out, so 30000 gives "3W" and not "3W0K".
        Assert.Equal("3W", Util.IntToUnit(30000));
    }

    [Fact]
    public void UpgradePricesAre52Plus52PerLevel()
    {
        BootToMenu();
        // The price is 52 × (level + 1), so level 4 costs 260 and level 9 costs 520.
        Data.CurRandomLv = 4;
        Data.CurCoinUpLv = 9;
        Do("tap " + Menu + "RigthPin/btn_Strengthen");
        Assert.Equal("260", TextAt(Menu + "ContentRigthPin/BG/btn_RandomUp/Text"));
        Assert.Equal("520", TextAt(Menu + "ContentRigthPin/BG/btn_CoinUp/Text"));
    }
}
