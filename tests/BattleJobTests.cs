/*
 * One test per battle job of JOBS.md (8 to 16 and 19), driven through the start's host commands.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleJobTests : GameTest
{
    /// <summary>
    /// Buttons ends in "btn_", so Press only appends a button's name. Rank and Page end in a
    /// separator, so a child's name is appended directly.
    /// </summary>
    private const string Stick = Main + "LeftButtomPin/imgTouch";
    private const string Buttons = Main + "RigthButtomPin/btn_";
    private const string Rank = Main + "RigthTopPin/trs_Ranking/img_BG/";
    private const string Page = Sett + "RightPin/OnePage/BG/";
    private const string Two = Sett + "RightPin/TwoPage/";
    private const string Exit = Main + "ContentPin/ExitPage";

    /// <summary>
    /// Returns the battle's non-player controllers of the given type, in entity-list order, so [0]
    /// and [1] are the first two of that type in the list.
    /// </summary>
    private List<BaseContorller> Ais(EnemyType type)
    {
        return Battle.m_EntityBaseList.Select(e => e.contorller).Where(c => c != Player && c.m_EnemyType == type).ToList();
    }

    private static bool On(string path)
    {
        // TrimEnd lets a prefix that ends in a separator, such as Rank or Page alone, name the
        // object itself. activeInHierarchy is also false when any parent is inactive.
        return Engine.Find(path.TrimEnd('/')).activeInHierarchy;
    }

    private void Press(string button, bool down)
    {
        // Press("Attack", true) sends "down " + Buttons + "Attack 0 0", a pointer event at screen
        // point 0 0 on that button.
        Do((down ? "down " : "up ") + Buttons + button + " 0 0");
    }

    // The game's debug key B: every AI leaves its state and raises its shield.
    private void FreezeAi()
    {
        Do("key B");
        host.Frames(0.05f);
        Do("unkey B");
    }

    // The digits a countdown page shows, sampled every 0.1 s while its clock runs.
    private string Countdown(string page, System.Func<bool> running)
    {
        string shown = "";
        // At most 80 samples of 0.1 s (about 8 s of game time), so a clock that never stops ends
        // the loop anyway.
        for (int i = 0; i < 80 && running(); i++)
        {
            string digit = On(page) ? TextAt(page + "/Text") : "";
            // EndsWith("") is true, so a hidden page adds nothing, and a digit equal to the last
            // one kept is dropped. Ten samples of 3, then 2s, then 1s give "321".
            shown += shown.EndsWith(digit) ? "" : digit;
            host.Frames(0.1f);
        }
        return shown;
    }

    [Fact]
    public void Job08_BattleStart()
    {
        BootToMenu();
        EnterBattle(false);
        Assert.Equal("02:30", TextAt(Main + "TopPin/txt_Time"));
        // The digits are sampled only while gameTime is still -1, which this test treats as the
        // clock not yet running.
        Assert.Equal("321", Countdown(Main + "ContentPin/StratTimePage", () => Battle.gameTime == -1));
        Assert.Equal(9, Battle.m_EntityBaseList.Count);
        Assert.All(Battle.m_EntityBaseList, e =>
        {
            Assert.False(string.IsNullOrEmpty(e.contorller.UserName));
            Assert.NotNull(e.contorller.rectTransform);
            // Only the AIs carry an enemyPointTrs, and only the player starts with no animation
            // state.
            Assert.Equal(e.contorller != Player, e.contorller.enemyPointTrs != null);
            Assert.Equal(e.contorller == Player, e.stateMgr.curAniState == AniState.None);
        });
        Assert.All(new[] { Battle.m_EnemyObj, Battle.m_GrassList, Battle.m_ShuList }, Assert.NotEmpty);
        // Removing and recreating the player's HP item must leave it a rectTransform again.
        SingleMono<UIManager>.Instance.m_HPPanel.RemoveHPItem(Player);
        Battle.CreateHPItem(Player);
        Assert.NotNull(Player.rectTransform);
        host.Frames(3);
        // 02:26 sits a second under 150 s minus 3 s (02:27), leaving room for time already run
        // when Countdown returned.
        Assert.Equal("02:26", TextAt(Main + "TopPin/txt_Time"));
        NoExceptions();
    }

    [Fact]
    public void Job09_PlayerControls()
    {
        BootToMenu();
        EnterBattle();
        FreezeAi();
        // Puts the player at x = 60 before the stick test, so any x above 61 after the drag shows
        // movement.
        Player.transform.position = new Vector3(60, 0);
        Do("down " + Stick + " 100 100");
        // Down at 100 100 then drag to 200 100 is a purely rightward pull on the stick.
        Do("drag " + Stick + " 200 100");
        host.Frames(0.5f);
        Assert.True(Player.transform.position.x > 61);
        Assert.True(On(Stick + "/imgDirBg"));
        Do("up " + Stick + " 200 100");
        Assert.Equal(Vector2.zero, Player.moveDir);
        Assert.False(On(Stick + "/imgDirBg"));
        Press("Defense", false);
        Press("Attack", true);
        Assert.True(Player.isRos);
        Press("Attack", false);
        Press("Defense", true);
        Assert.True(Player.IsDefense && !Player.isRos);
        Press("Defense", false);

        // Each hold is timed from press to release, and the dash is measured from release over the
        // next 1.2 s. A 0.2 s hold must go about 2 units, a 1.6 s hold about 15.
        float[] hold = { 0.2f, 1.6f }, dash = new float[2];
        for (int i = 0; i < 2; i++)
        {
            Press("Skill1", true);
            host.Frames(hold[i]);
            Assert.True(Player.isSkill1Down);
            float from = Player.transform.position.x;
            Press("Skill1", false);
            host.Frames(1.2f);
            dash[i] = Player.transform.position.x - from;
        }
        Assert.InRange(dash[0], 1.8f, 2.2f);
        Assert.InRange(dash[1], 14.5f, 15.5f);

        Vector2[] dirs = { Vector2.up, new Vector2(-1, 0), new Vector2(0, -1), new Vector2(1, 0) };
        for (int i = 0; i < 4; i++)
        {
            // Appending a char to a string gives "key W", "key A" and so on, checked in order
            // against up, left, down and right.
            Do("key " + "WASD"[i]);
            host.Frames(0.05f);
            Assert.Equal(dirs[i], Player.moveDir);
            Do("unkey " + "WASD"[i]);
        }
        Do("key Space");
        host.Frames(0.05f);
        Do("unkey Space");
        host.Frames(0.05f);
        Assert.False(Player.isRos);
        NoExceptions();
    }

    [Fact]
    public void Job10_Combat()
    {
        BootToMenu();
        EnterBattle();
        FreezeAi();
        // foe and guard are the first two type-One AIs and other the first type-Two. Only foe and
        // other get their shields dropped below; guard keeps the shield FreezeAi raised.
        BaseContorller foe = Ais(EnemyType.One)[0], guard = Ais(EnemyType.One)[1], other = Ais(EnemyType.Two)[0];
        foreach (BaseContorller target in new[] { foe, other })
        {
            target.SetMove(Vector2.zero);
            target.SetDefense(false);
            // Both targets start at 100, so a hit's cost reads straight off Volume.
            target.Volume = 100;
        }
        Player.transform.position = new Vector3(40, 40);
        foe.transform.position = new Vector3(40, 40.3f);
        // Both targets sit 0.3 units from the player, one above and one below, so the same spin
        // reaches both.
        other.transform.position = new Vector3(40, 39.7f);
        Press("Defense", false);
        Press("Attack", true);
        host.Frames(0.55f);
        // After 0.55 s each target has lost 20, 25 or 30, and both the same amount.
        Assert.Contains(foe.Volume, new[] { 70, 75, 80 });
        Assert.Equal(foe.Volume, other.Volume);
        host.Frames(2);
        Assert.Contains(foe, Battle.m_DeadList);
        // Two kills: foe and other, which drop together.
        Assert.Equal(2, Player.KillCount);
        string feed = TextAt("GameStart/Canvas/TipsPanel/TopPin/tipsBG/txt_Tips");
        Assert.True(feed.Contains(foe.UserName) || feed.Contains(other.UserName), feed);

        float view = Camera.main.orthographicSize;
        // D stays held from here, and the player is moved onto each crystal of the list in turn,
        // 0.05 s apiece.
        Do("key D");
        foreach (GameObject crystal in PoolCreateMgr.Instance.m_PlayeCrystalList.ToList())
        {
            Player.transform.position = crystal.transform.position;
            host.Frames(0.05f);
        }
        // Each wall the spin breaks beside the fighters pays 100 more.
        Assert.InRange(Player.Volume - 100 * Player.PropKillCount, 295, 320);
        host.Frames(1);
        // The player must have grown past scale 1.02, and the camera widened its view from the
        // size saved above.
        Assert.True(Player.transform.localScale.x > 1.02f && Camera.main.orthographicSize > view);

        Do("up " + Stick + " 0 0");
        guard.SetMove(Vector2.zero);
        // guard is placed 0.3 units above the player, still behind its shield.
        guard.transform.position = Player.transform.position + new Vector3(0, 0.3f);
        Press("Defense", false);
        Press("Attack", true);
        int mine = Player.Volume, his = guard.Volume, shakes = UnityPlayerActivity.Vibrations;
        host.Frames(0.35f);
        Assert.True(his > guard.Volume);
        // Hitting a raised shield costs the attacker over five times what the guard loses. If
        // guard drops 2, the player must drop more than 10.
        Assert.True(mine - Player.Volume > 5 * (his - guard.Volume));
        Assert.True(UnityPlayerActivity.Vibrations > shakes);
        NoExceptions();
    }

    [Fact]
    public void Job11_Props()
    {
        BootToMenu();
        EnterBattle();
        FreezeAi();
        // Picks the first prop whose type is at or below Prop3 in the enum's order.
        EnemyObj prop = Battle.m_EnemyObj.Select(p => p.GetComponent<EnemyObj>()).First(p => p.type <= EnemyObjType.Prop3);
        SpriteRenderer look = prop.GetComponent<SpriteRenderer>();
        Material own = look.material;
        Player.transform.position = prop.transform.position + new Vector3(0.6f, 0);
        Press("Defense", false);
        Press("Attack", true);
        int volume = Player.Volume, flashes = 0, numbers = 0;
        // Up to 120 frames of 1/60 s (2 s), ending early once the prop is deactivated.
        for (int i = 0; i < 120 && prop.gameObject.activeSelf; i++)
        {
            host.Frames(1f / 60);
            // A frame counts as a flash while the renderer holds a material other than its own.
            // Afterwards the original must be back (checked by Assert.Same).
            flashes += look.material != own ? 1 : 0;
            // A frame counts when the HP panel's dump has a line ending ": 5".
            numbers += host.Run("show GameStart/Canvas/HPPanel").Contains(": 5\n") ? 1 : 0;
        }
        Press("Attack", false);
        Assert.InRange(flashes, 7, 35);
        Assert.Same(own, look.material);
        Assert.True(numbers > 0);
        Assert.NotEqual(0, Player.PropKillCount);
        host.Frames(3);
        // Walls are tier-one props too: one may break beside it on the same tick.
        Assert.Equal(volume + 100 * Player.PropKillCount, Player.Volume);
        NoExceptions();
    }

    [Fact]
    public void Job12_Ai()
    {
        BootToMenu();
        EnterBattle();
        List<BaseContorller> ones = Ais(EnemyType.One), twos = Ais(EnemyType.Two);
        // Too big to be a charge target, so the idle player outlives the watch.
        Player.Volume = 1000;
        // Every type-One AI starts spinning and in the EnemyAI state.
        Assert.All(ones, c => Assert.True(c.isRos && c.m_entityBase.stateMgr.curAniState == AniState.EnemyAI));
        HashSet<AniState> seen = new HashSet<AniState>();
        // 600 frames of 1/60 s is about 10 s of watching the type-Two AIs.
        for (int i = 0; i < 600; i++)
        {
            seen.UnionWith(twos.Select(c => c.m_entityBase.stateMgr.curAniState));
            host.Frames(1f / 60);
        }
        // OrderBy sorts by enum value, so the expected array must list Move before AttackState in
        // that order. Any other state seen fails the check.
        Assert.Equal(new[] { AniState.Move, AniState.AttackState }, seen.OrderBy(s => s));

        BaseContorller seeker = ones[0], runner = ones[1];
        Battle.m_EnemyObj.First(p => p.GetComponent<EnemyObj>().type <= EnemyObjType.Prop3).transform.position = new Vector3(-40, -40);
        // The seeker starts 3 units left of a prop moved to (-40, -40) and must break at least one
        // prop within 3 s.
        seeker.transform.position = new Vector3(-43, -40);
        int broken = seeker.PropKillCount;
        host.Frames(3);
        Assert.True(seeker.PropKillCount > broken);

        // A bigger spinner keeps on the runner until it stops behind its shield, then lets go.
        runner.transform.position = new Vector3(40, -40);
        Player.Volume = 300;
        runner.Volume = 100;
        Press("Defense", false);
        Press("Attack", true);
        for (int i = 0; i < 60 && !runner.IsDefense; i++)
        {
            // The player is re-placed 0.3 units above the runner every frame, for up to 60 frames,
            // until the runner raises its shield.
            Player.transform.position = runner.transform.position + new Vector3(0, 0.3f);
            host.Frames(1f / 60);
        }
        Assert.Equal(Vector2.zero, runner.moveDir);
        Press("Attack", false);
        // After the attack is released, waits up to 70 × 0.05 s = 3.5 s for the runner to move
        // again.
        for (int i = 0; i < 70 && runner.moveDir == Vector2.zero; i++)
        {
            host.Frames(0.05f);
        }
        Vector2 away = (runner.transform.position - Player.transform.position).normalized, dir = runner.moveDir.normalized;
        // A dot product of two unit vectors above 0.95 means the runner heads within about 18
        // degrees of straight away from the player.
        Assert.True(away.x * dir.x + away.y * dir.y > 0.95f);
        NoExceptions();
    }

    [Fact]
    public void Job12_AiChargeDashesByItsTier()
    {
        BootToMenu();
        EnterBattle();
        FreezeAi();
        BaseContorller ai = Ais(EnemyType.Two)[0];
        EntityBase entity = ai.m_entityBase;
        foreach (BaseContorller other in Ais(EnemyType.One).Concat(Ais(EnemyType.Two)).Where(c => c != ai))
        {
            // Every other AI is parked at (-60, -60), so the player, 25 units from the AI, is the
            // only one near.
            other.transform.position = new Vector3(-60, -60);
        }
        ai.SetDefense(false);
        Player.transform.position = new Vector3(60, 0);
        ai.transform.position = new Vector3(85, 0);
        // Seed 3 makes Enter pick a charge of tier 2: a 0.25 s dash at speed 20.
        UnityEngine.Random.InitState(3);
        entity.stateMgr.ChangeStatus(entity, AniState.AttackState);
        Vector3 from = Vector3.zero;
        for (int i = 0; i < 120 && entity.stateMgr.curAniState == AniState.AttackState; i++)
        {
            // from follows the AI until skillMove turns on, then holds the dash's start point.
            from = ai.skillMove ? from : ai.transform.position;
            host.Frames(1f / 60);
        }
        // Tier 2 gives 0.25 s × 20 = 5 units, checked within 4.5 to 5.5.
        Assert.InRange((ai.transform.position - from).magnitude, 4.5f, 5.5f);
        NoExceptions();
    }

    [Fact]
    public void Job13_LiveRanking()
    {
        BootToMenu();
        EnterBattle();
        // A volume of 5000 puts the player first. The wait is just over a second before the rows
        // are read.
        Player.Volume = 5000;
        host.Frames(1.05f);
        Assert.Equal(new[] { "1", Data.Name, "5000" }, new[] { "txt_Ranking", "txt_Name", "txt_Count" }.Select(t => TextAt(Rank + "Image/" + t)));
        string row = Rank + "Scroll View/Viewport/Content/#";
        // Rows "#0" to "#8" hold the nine fighters, and their counts must already run high to low.
        List<int> counts = Enumerable.Range(0, 9).Select(i => int.Parse(TextAt(row + i + "/txt_Count"))).ToList();
        Assert.Equal(counts.OrderByDescending(c => c), counts);
        Assert.True(On(Rank + "Image") && !On(Rank + "Scroll View"));
        for (int i = 0; i < 3; i++)
        {
            Do("tap " + Rank + "Image");
            // The board starts collapsed, and each tap on Image flips the list: open, closed,
            // open.
            Assert.Equal(i != 1, On(Rank + "Scroll View"));
        }
        NoExceptions();
    }

    /// <summary>
    /// Runs end, then checks that the settlement page is still hidden 1.9 s later but shown by 2.1
    /// s, with the battle over.
    /// </summary>
    private void Settle(System.Action end)
    {
        BootToMenu();
        EnterBattle();
        end();
        host.Frames(1.9f);
        Assert.False(On(Sett));
        host.Frames(0.2f);
        Assert.True(On(Sett));
        Assert.False(Battle.isGame);
    }

    private string Badge()
    {
        // The Resources stub names a sprite after its load path, so the badge reads as
        // "Image/Settlement/<rank>".
        return Get<Image>(Page + "LeftAni/ScaleImg/No").sprite.name;
    }

    [Fact]
    public void Job14_BattleEnd()
    {
        Settle(() =>
        {
            Player.Volume = 5000;
            Battle.gameTime = 7;
            // Starting from 7 s left, the end page must count 5 down to 0 while the battle runs.
            Assert.Equal("543210", Countdown(Main + "ContentPin/EndTimePage", () => Battle.isGame));
        });
        Assert.Equal("Image/Settlement/1", Badge());
        Assert.Equal(9, Engine.Find(Page + "Scroll View/Viewport/Content").GetComponentsInChildren<SettlementItem>().Count(t => t.gameObject.activeSelf));

        // The player losing all its volume to an AI ranks it last, badge 9 of nine.
        Settle(() => Player.ReduceVolume(1000, Ais(EnemyType.One)[0]));
        Assert.Equal("Image/Settlement/9", Badge());

        // Every AI dying to the player leaves it first.
        Settle(() => Ais(EnemyType.One).Concat(Ais(EnemyType.Two)).ToList().ForEach(ai => ai.ReduceVolume(1000, Player)));
        Assert.Equal("Image/Settlement/1", Badge());
        NoExceptions();
    }

    [Fact]
    public void Job15_SettlementRewards()
    {
        Settle(() =>
        {
            Ais(EnemyType.One)[0].ReduceVolume(1000, Player);
            Player.Volume = 40000;
            // 0.01 s left ends the battle almost at once, with the player holding one kill and
            // 40000 volume.
            Battle.gameTime = 0.01f;
        });
        int coins = Data.Coin, level = Data.Lv, exp = Player.GetExp();
        Do("tap " + Page + "btn_Next");
        // Next pays 9 coins and one level.
        Assert.Equal(coins + 9, Data.Coin);
        Assert.Equal(level + 1, Data.Lv);
        Assert.All(SingleMono<TaskMgr>.Instance.TaskList.Where(t => t.TaskType == TaskType.Win || t.TaskType == TaskType.KillCount), t => Assert.Equal("1", t.curCount));
        host.Frames(2.1f);
        // The second page reads rank 1, one kill, no props, 40000 volume and a best of one kill.
        Assert.Equal(new[] { "1", "1", "0", "40000", "1" }, new[] { "Ranking", "KillCount", "PropKillCount", "Volum", "MaxKillCount" }.Select(t => TextAt(Two + "BG/Reward/" + t)));
        int gained = Data.Exp;
        Do("tap " + Two + "btn_TwoReward");
        host.Frames(0.05f);
        Assert.Equal(coins + 18, Data.Coin);
        Assert.Equal(level + 2, Data.Lv);
        // The second reward adds the battle's exp once more, and the level gained takes off the
        // limit for level + 1. With gained 50, exp 80 and a limit of 100, Exp ends at 30.
        Assert.Equal(gained + exp - GameStart.Instance.GetExpLimit(level + 1), Data.Exp);
        host.Frames(2.9f);
        Do("tap " + Two + "btn_Exit");
        host.Frames(3);
        Assert.True(On(Menu));
        Assert.Empty(Battle.m_EntityBaseList);
        NoExceptions();
    }

    [Fact]
    public void Job16_InBattlePause()
    {
        BootToMenu();
        EnterBattle();
        Do("tap " + Main + "RigthTopPin/btn_Set");
        host.Frames(0.25f);
        // The settings page must have paused the game within 0.25 s.
        Assert.Equal(0, Time.timeScale);
        bool music = Data.IsPlayMusic, shake = Data.IsShake;
        Do("tap " + Exit + "/BG/Toggle");
        Do("tap " + Exit + "/BG/Toggle1");
        // Each toggle tap flips its own setting.
        Assert.Equal(new[] { !music, !shake }, new[] { Data.IsPlayMusic, Data.IsShake });
        Do("tap " + Exit);
        // Tapping the page itself closes it and resumes at scale 1, as does leaving through
        // btn_Exit below.
        Assert.Equal(1, Time.timeScale);
        Do("tap " + Main + "RigthTopPin/btn_Set");
        host.Frames(0.3f);
        Do("tap " + Exit + "/BG/btn_Exit");
        Assert.Equal(1, Time.timeScale);
        host.Frames(3);
        Assert.True(On(Menu));
        Assert.Empty(Battle.m_EntityBaseList);
        NoExceptions();
    }

    [Fact]
    public void Job19_RewardPanel()
    {
        BootToMenu();
        SettPanel sett = SingleMono<UIManager>.Instance.m_SettPanel;
        string panel = "GameStart/Canvas/RewardPanel";
        int[] opened = new int[4];
        for (int i = 0; i < 4000; i++)
        {
            // i / 1000 + 1 gives ranks 1 to 4, 1000 tries each. Receive buttons alternate between
            // tries, and each tap must close the panel.
            sett.curRanking = i / 1000 + 1;
            sett.ShowRewardPanel();
            if (On(panel))
            {
                opened[i / 1000]++;
                Do("tap " + panel + "/BG/Pin/" + (i % 2 == 0 ? "btn_Receive" : "btn_ReceiveTwo"));
                Assert.False(On(panel));
            }
        }
        // Rank 1 opens the panel in about 30% of tries, rank 2 about 20%, rank 3 about 10%, and
        // rank 4 never.
        Assert.InRange(opened[0], 250, 350);
        Assert.InRange(opened[1], 160, 240);
        Assert.InRange(opened[2], 70, 130);
        Assert.Equal(0, opened[3]);
        NoExceptions();
    }
}
