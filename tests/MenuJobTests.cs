/*
 * Jobs 1-7: the menu, driven by taps, keys and typing through the start's host.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the menu through taps, keys and typing and checks saved data and on-screen text; tests
/// reboot mid-way with BootToMenu to show that changes survive a restart.
/// </summary>
public class MenuJobTests : GameTest
{
    private const string Cloth = Menu + "ButtomPin/ClothPage/";
    private const string Items = Cloth + "Scroll View/Viewport/Content/";
    private const string Strong = Menu + "ContentRigthPin/BG/";
    private const string Set = "GameStart/Canvas/SetPanel/BG/img_BG/";
    private const string Coins = Menu + "RigthTopPin/CoinItem/txt_Coin";
    private const string AddCoin = Menu + "RigthPin/btn_Coin/txt_AddCoin";
    private const string Wear = Menu + "ContentPin/PlayerPage/ChiLun/";
    private const string Adm = Cloth + "btn_Adm";

    /// <summary>
    /// Counts clothes marked isHave; a rise of one after a draw marks a new item, no change marks a
    /// repeat.
    /// </summary>
    private int Owned()
    {
        return SingleMono<MenuMgr>.Instance.ClothList.FindAll(c => c.isHave).Count;
    }

    /// <summary>
    /// Opens the wardrobe and waits 0.1 s before its items are read.
    /// </summary>
    private void OpenCloth()
    {
        Do("tap " + Menu + "RigthPin/btn_Cloth");
        host.Frames(0.1f);
    }

    [Fact]
    public void BootShowsMenuWithSavedPlayerAndCountsFirstLoginOfTheDay()
    {
        // Boots without waiting, so the loading panel can be seen before it hides within three
        // seconds.
        host.Boot();
        Assert.True(Engine.Find("GameStart/Canvas/LoadingPanel").activeSelf);
        host.Frames(3);
        Assert.False(Engine.Find("GameStart/Canvas/LoadingPanel").activeSelf);
        Assert.Equal("1", SingleMono<TaskMgr>.Instance.TaskList.Find(t => t.TaskType == TaskType.LoginDay).curCount);
        // These values are written before the reboot below and shown by the menu after it.
        Data.Coin = 1234;
        Data.Diamonds = 7;
        Data.Lv = 2;
        Data.Exp = 500;
        Data.OutClothPath = "Image/OutImage/2";
        BootToMenu();
        Assert.Equal("玩家", TextAt(Menu + "LeftPin/txt_Name"));
        Assert.Equal(" LV: 2", TextAt(Menu + "LeftPin/txt_Lv"));
        // 500 exp fills a quarter of the level-2 bar.
        Assert.Equal(0.25f, Get<RectTransform>(Menu + "LeftPin/img_ExpProBG/img_ExpPro").anchorMax.x, 3);
        Assert.Equal("1234", TextAt(Coins));
        Assert.Equal("7", TextAt(Menu + "RigthTopPin/DiamondsItem/txt_Diamonds"));
        Assert.Equal("Image/OutImage/2", Get<Image>(Wear + "Out").sprite.name);
        AudioSource bg = Engine.Find("GameStart/AudioGo").GetComponents<AudioSource>()[0];
        Assert.True(bg.isPlaying && bg.clip.name == "Audio/BGMenu");
        // A second boot on the same day leaves the login count at 1.
        Assert.Equal("1", SingleMono<TaskMgr>.Instance.TaskList.Find(t => t.TaskType == TaskType.LoginDay).curCount);
        // A login late yesterday is under 24 hours ago, yet today is a new day.
        Data.LoginDay = DateTime.Today.AddMinutes(-1).ToString();
        BootToMenu();
        Assert.Equal("2", SingleMono<TaskMgr>.Instance.TaskList.Find(t => t.TaskType == TaskType.LoginDay).curCount);
        NoExceptions();
    }

    [Fact]
    public void IdleMeterFillsEvery15SecondsAndCoinButtonCollects()
    {
        BootToMenu();
        Data.AddBaseCoin = 600;
        // With BootToMenu's 3 s, the meter is still empty at 14.9 s after boot and fills at 15 s,
        // then restarts from near zero.
        host.Frames(11.9f);
        Assert.Equal("0", TextAt(AddCoin));
        host.Frames(0.2f);
        Assert.Equal("600", TextAt(AddCoin));
        Assert.True(Get<Image>(Menu + "RigthPin/btn_Coin/CoinSlider").fillAmount < 0.1f);
        host.Frames(15);
        // A second fill makes 1200, shown as 1K, and nothing reaches Coin until the button is
        // tapped.
        Assert.Equal("1K", TextAt(AddCoin));
        Assert.Equal(0, Data.Coin);
        Do("tap " + Menu + "RigthPin/btn_Coin");
        host.Frames(0.4f);
        Assert.Equal(1200, Data.Coin);
        Assert.Equal("1200", TextAt(Coins));
        Assert.Equal("0", TextAt(AddCoin));
        NoExceptions();
    }

    [Fact]
    public void StrengthenAppliesEachBonusRaisesIncomeAndNeedsEnoughCoins()
    {
        BootToMenu();
        Do("tap " + Menu + "RigthPin/btn_Strengthen");
        Assert.Equal("52", TextAt(Strong + "btn_RandomUp/Text"));
        Assert.Equal("52", TextAt(Strong + "btn_CoinUp/Text"));
        // host.Run skips Do's output checks; with no coins both taps are refused, as the zero sum
        // below shows.
        host.Run("tap " + Strong + "btn_RandomUp");
        host.Run("tap " + Strong + "btn_CoinUp");
        Assert.Equal(0, Data.CurRandomLv + Data.CurCoinUpLv + Data.Coin);
        // Random ups cost 52 times the next level, so three of them cost 52 + 104 + 156; one
        // coin-up costs 52, and 50 is left over.
        Data.Coin = 52 + 104 + 156 + 52 + 50;
        Do("tap " + Menu + "RigthPin/btn_Strengthen");
        // Forcing the type before each tap applies each bonus once, 2 apiece, and the next random
        // price becomes 52 * 4 = 208.
        foreach (RandomUpType type in new[] { RandomUpType.SpeedType, RandomUpType.SettCoinType, RandomUpType.SettExpType })
        {
            Data.CurRandomUpType = type;
            Do("tap " + Strong + "btn_RandomUp");
        }
        Assert.Equal(new[] { 2, 2, 2 }, new[] { Data.AddSpeed, Data.AddCoin, Data.AddExp });
        Assert.Equal("随机强化(等级3)", TextAt(Strong + "txt_Random"));
        Assert.Equal("208", TextAt(Strong + "btn_RandomUp/Text"));
        // The expected label follows whichever type is current after the last tap.
        string tilt = Data.CurRandomUpType == RandomUpType.SpeedType ? "移速+2" : Data.CurRandomUpType == RandomUpType.SettCoinType ? "结算金币+2%" : "结算经验+2%";
        Assert.Equal(tilt, TextAt(Strong + "txt_RandomTilt"));
        Do("tap " + Strong + "btn_CoinUp");
        Assert.Equal(11, Data.AddBaseCoin);
        Assert.Equal("挂机金币(等级1)", TextAt(Strong + "txt_CoinUp"));
        Assert.Equal("104", TextAt(Strong + "btn_CoinUp/Text"));
        Assert.Equal("50", TextAt(Coins));
        // The next coin-up costs 104, more than the 50 left, so nothing changes.
        host.Run("tap " + Strong + "btn_CoinUp");
        Assert.Equal(50, Data.Coin);
        Assert.Equal(11, Data.AddBaseCoin);
        // With both bonuses at 100, the first settlement page pays 18 coins, and btn_TwoReward
        // pays 18 more along with twice the exp.
        Data.AddCoin = Data.AddExp = 100;
        EnterBattle();
        Player.Volume = 40000;
        // gameTime at 0.01 brings the settlement panel up within the 2.1 s of frames that follow.
        Battle.gameTime = 0.01f;
        host.Frames(2.1f);
        // Read before settling, since the reward below credits twice this amount.
        int exp = Player.GetExp();
        Do("tap " + Sett + "RightPin/OnePage/BG/btn_Next");
        Assert.Equal(50 + 18, Data.Coin);
        host.Frames(2.1f);
        int gained = Data.Exp, level = Data.Lv;
        Do("tap " + Sett + "RightPin/TwoPage/btn_TwoReward");
        host.Frames(0.05f);
        Assert.Equal(50 + 36, Data.Coin);
        Assert.Equal(level + 1, Data.Lv);
        // Twice the exp raises one level, and the part beyond the old level's limit carries over.
        Assert.Equal(gained + 2 * exp - GameStart.Instance.GetExpLimit(level), Data.Exp);
        NoExceptions();
    }

    [Fact]
    public void WardrobeListsOwnedFirstWearsOwnedAndShowsTaskOfUnowned()
    {
        BootToMenu();
        // Marks outer outfit 3 as owned in the stored ints; the reboot loads it.
        Tools.Instance.SetInt("Image/OutImage/3", 1);
        BootToMenu();
        OpenCloth();
        // Owned items sort first, on the BG2 background; unowned item #2 sits on BG1.
        Assert.Equal("Image/OutImage/3", Get<Image>(Items + "#1/tgl_Item/Background/Image").sprite.name);
        Assert.Equal("Image/UI/BG2", Get<Image>(Items + "#1/tgl_Item/Background").sprite.name);
        Assert.Equal("Image/UI/BG1", Get<Image>(Items + "#2/tgl_Item/Background").sprite.name);
        Do("tap " + Items + "#1/tgl_Item");
        Assert.Equal("Image/OutImage/3", Data.OutClothPath);
        Assert.Equal("Image/OutImage/3", Get<Image>(Wear + "Out").sprite.name);
        Do("tap " + Cloth + "SeletTgl/tgl_Innter");
        Assert.Equal("Image/InnterImage/3", Get<Image>(Items + "#3/tgl_Item/Background/Image").sprite.name);
        // Tapping an unowned item shows its unlock task with login progress 1 of 3 and leaves the
        // worn inner outfit at 0.
        Do("tap " + Items + "#3/tgl_Item");
        Assert.Equal("登录<Color=#00FF12>1</Color>/3天解锁", TextAt(Cloth + "BG/Text"));
        Assert.Equal("Image/InnterImage/0", Data.InnterClothPath);
        // Switching tabs and back rebuilds each list in the same order.
        Do("tap " + Cloth + "SeletTgl/tgl_Out");
        Assert.Equal("Image/OutImage/3", Get<Image>(Items + "#1/tgl_Item/Background/Image").sprite.name);
        Do("tap " + Cloth + "SeletTgl/tgl_Innter");
        Assert.Equal("Image/InnterImage/3", Get<Image>(Items + "#3/tgl_Item/Background/Image").sprite.name);
        // After a reboot, the worn outer outfit is still 3.
        BootToMenu();
        Assert.Equal("Image/OutImage/3", Get<Image>(Wear + "Out").sprite.name);
        NoExceptions();
    }

    [Fact]
    public void BoxDrawsByPriceRefundsHalfOnRepeatDoublesAndResetsAfter12Hours()
    {
        BootToMenu();
        OpenCloth();
        // With no coins, the draw is refused and the price stays 10.
        Do("tap " + Cloth + "btn_Receive");
        Assert.Equal(0, Data.Coin);
        Assert.Equal("10", TextAt(Cloth + "btn_Receive/txt_Coin"));
        Data.Coin = 1000;
        bool sawNew = false, sawRepeat = false;
        // Prices 10, 20, 40, 80 and 160 total 310, within the 1000 coins, so all five draws go
        // through; the seeded generator yields both new and repeat results.
        for (int price = 10; price <= 160; price *= 2)
        {
            int coin = Data.Coin, owned = Owned();
            Do("tap " + Cloth + "btn_Receive");
            bool isNew = Owned() == owned + 1;
            sawNew |= isNew;
            sawRepeat |= !isNew;
            // A new item costs the full price; a repeat refunds half, for example 5 of 10, and
            // shows the repeat notice.
            Assert.Equal(coin - price + (isNew ? 0 : price / 2), Data.Coin);
            Assert.Equal(Data.Coin.ToString(), TextAt(Coins));
            Assert.Equal(!isNew, Engine.Find(Menu + "ReceivePin/txt_R").activeSelf);
            Assert.Equal((price * 2).ToString(), TextAt(Cloth + "btn_Receive/txt_Coin"));
        }
        Assert.True(sawNew && sawRepeat);
        Assert.Equal("已拥有\n(返还一半齿轮币)", TextAt(Menu + "ReceivePin/txt_R"));
        Do("tap " + Menu + "TopPin/btn_Return");
        // Reopening the wardrobe keeps the doubled price of 320.
        OpenCloth();
        Assert.Equal("320", TextAt(Cloth + "btn_Receive/txt_Coin"));
        // A box time 13 hours back, past the 12-hour window, resets the price to 10 on the next
        // open.
        Data.BoxCreateTime = DateTime.Now.AddHours(-13).ToString();
        Do("tap " + Menu + "TopPin/btn_Return");
        OpenCloth();
        Assert.Equal("10", TextAt(Cloth + "btn_Receive/txt_Coin"));
        Assert.Equal(10, Data.RecevieCoin);
        NoExceptions();
    }

    [Fact]
    public void AdDrawsWhileViewsLastRefundsFiveRefillsNextDayAndFailShowsError()
    {
        BootToMenu();
        // Owning every cloth makes each ad draw a repeat that refunds 5 coins.
        foreach (Cloth c in SingleMono<ResMgr>.Instance.m_ClothDic.Values)
        {
            Tools.Instance.SetInt(c.path, 1);
        }
        BootToMenu();
        OpenCloth();
        Do("tap " + Adm);
        host.Frames(0.1f);
        Assert.Equal(1, UnityPlayerActivity.AdsWatched);
        Assert.Equal(5, Data.Coin);
        Assert.Equal("5", TextAt(Coins));
        Assert.Equal("已拥有\n(返还5个齿轮币)", TextAt(Menu + "ReceivePin/txt_R"));
        Assert.Equal("今日剩余次数<color=#FF0000>2</color>次", TextAt(Adm + "/txt_Adm"));
        Assert.Equal("1", SingleMono<TaskMgr>.Instance.TaskList.Find(t => t.TaskType == TaskType.Abs).curCount);
        // Of three more taps, only two play ads, bringing the total to three and the remaining
        // views to zero.
        for (int i = 0; i < 3; i++)
        {
            Do("tap " + Adm);
            host.Frames(0.1f);
        }
        Assert.Equal(3, UnityPlayerActivity.AdsWatched);
        Assert.Equal(15, Data.Coin);
        Assert.Equal(0, Data.AdmRecevieCount);
        // A view time one day back refills the count to 3 when the wardrobe reopens.
        Data.AdmRecevieTime = DateTime.Now.AddDays(-1).ToString();
        Do("tap " + Menu + "TopPin/btn_Return");
        OpenCloth();
        Assert.Equal(3, Data.AdmRecevieCount);
        Assert.Equal("今日剩余次数<color=#FF0000>3</color>次", TextAt(Adm + "/txt_Adm"));
        // With the fail variable set, no ad is counted and no view is spent; the error stays up
        // after 1.95 s and is gone by 2.15 s.
        Environment.SetEnvironmentVariable("UNITY_ADS_FAIL", "1");
        Do("tap " + Adm);
        host.Frames(0.05f);
        Assert.Equal(3, UnityPlayerActivity.AdsWatched);
        Assert.Equal(3, Data.AdmRecevieCount);
        Assert.True(Engine.Find("GameStart/Canvas/ErrorText").activeSelf);
        Assert.Equal("视频显示失败", TextAt("GameStart/Canvas/ErrorText"));
        host.Frames(1.9f);
        Assert.True(Engine.Find("GameStart/Canvas/ErrorText").activeSelf);
        host.Frames(0.2f);
        Assert.False(Engine.Find("GameStart/Canvas/ErrorText").activeSelf);
        NoExceptions();
    }

    [Fact]
    public void SettingsSwitchMusicAndVibrationAndRenameWithinSixCharacters()
    {
        BootToMenu();
        AudioSource[] audio = Engine.Find("GameStart/AudioGo").GetComponents<AudioSource>();
        // Opening the settings vibrates once while vibration is on.
        Do("tap " + Menu + "RigthTopPin/btn_Set");
        Assert.Equal(1, UnityPlayerActivity.Vibrations);
        Do("tap " + Set + "Toggle");
        Assert.False(Data.IsPlayMusic);
        // Music off zeroes both sources; music on restores 0.5 and 0.9.
        Assert.Equal(new[] { 0f, 0f }, new[] { audio[0].volume, audio[1].volume });
        Do("tap " + Set + "Toggle");
        Assert.True(Data.IsPlayMusic);
        Assert.Equal(new[] { 0.5f, 0.9f }, new[] { audio[0].volume, audio[1].volume });
        Do("tap " + Set + "Toggle1");
        Assert.False(Data.IsShake);
        Do("type " + Set + "ipt_Name 小明");
        Assert.Equal("小明", TextAt(Menu + "LeftPin/txt_Name"));
        // An empty name and a seven-character name are both refused, which keeps the earlier name;
        // six characters are accepted.
        Do("type " + Set + "ipt_Name");
        Do("type " + Set + "ipt_Name 1234567");
        Assert.Equal("小明", Data.Name);
        Do("type " + Set + "ipt_Name 123456");
        Assert.Equal("123456", TextAt(Menu + "LeftPin/txt_Name"));
        Do("tap GameStart/Canvas/SetPanel/BG");
        Assert.False(Engine.Find("GameStart/Canvas/SetPanel").activeSelf);
        Do("tap " + Menu + "RigthTopPin/btn_Set");
        // Vibration is now off, so reopening the settings adds no vibration.
        Assert.Equal(1, UnityPlayerActivity.Vibrations);
        // The new name is written to the save file in the test's own folder.
        Assert.Contains("\"123456\"", File.ReadAllText(Path.Combine(saveFolder, "StreamingFile/GameData1.txt")));
        NoExceptions();
    }
}
