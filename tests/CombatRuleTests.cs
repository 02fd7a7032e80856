/*
 * The battle's combat rules, called on a live battle: ranking order, volume loss and reflection,
 * crystal drops, prop tiers and crystal payouts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots, enters a battle and calls its rule methods directly; NoExceptions then fails
/// the test if any exception was logged while it ran.
/// </summary>
public class CombatRuleTests : GameTest
{
    private List<BaseContorller> Fighters
    {
        get { return Battle.m_EntityBaseList.Select(e => e.contorller).ToList(); }
    }

    /// <summary>
    /// The index-th non-player fighter in entity-list order, so Ai(0) and Ai(1) are two different
    /// opponents.
    /// </summary>
    private BaseContorller Ai(int index)
    {
        return Fighters.Where(c => c != Player).ElementAt(index);
    }

    /// <summary>
    /// Counts active pooled player crystals; the difference before and after a hit is the number of
    /// crystals that hit dropped.
    /// </summary>
    private static int PlayerCrystals
    {
        get { return PoolCreateMgr.Instance.m_PlayeCrystalList.Count(c => c.activeSelf); }
    }

    /// <summary>
    /// Active crystals whose isPlayer is false, such as the one Battle.CreateCrystal makes;
    /// inactive pooled crystals are left out.
    /// </summary>
    private static List<Crystal> HomingCrystals
    {
        get { return GameStart.Instance.GetComponentsInChildren<Crystal>().Where(c => c.gameObject.activeSelf && !c.isPlayer).ToList(); }
    }

    [Fact]
    public void RankingPutsLivingByVolumeDescendingThenTheDeadLatestFirstAndHidesThem()
    {
        BootToMenu();
        EnterBattle(false);
        List<BaseContorller> all = Fighters;
        for (int i = 0; i < all.Count; i++)
        {
            // Opponents get unique names so ranking rows can be matched by name; the player keeps
            // its own.
            all[i].UserName = all[i] == Player ? all[i].UserName : "F" + i;
            // Since 5 and 9 share no factor, i * 5 % 9 runs 0, 5, 1, 6, 2, 7, 3, 8, 4 over the
            // nine fighters the rows imply, giving distinct volumes 100, 150, 110 ... 140 and a
            // tie-free order.
            all[i].Volume = 100 + (i * 5 % 9) * 10;
        }
        BaseContorller first = Ai(0), second = Ai(1);
        // First dies before second, so second is the later death.
        first.ReduceVolume(first.Volume + 1, Player);
        second.ReduceVolume(second.Volume + 200, Player);
        Battle.UpdateGameRanking();

        string row = Main + "RigthTopPin/trs_Ranking/img_BG/Scroll View/Viewport/Content/#";
        // Expected order is built independently: only active fighters, by volume descending, since
        // ReduceVolume has deactivated the dead.
        List<BaseContorller> living = all.Where(c => c.gameObject.activeSelf).OrderByDescending(c => c.Volume).ToList();
        for (int i = 0; i < living.Count; i++)
        {
            Assert.True(Engine.Find(row + i).activeSelf);
            Assert.Equal((i + 1).ToString(), TextAt(row + i + "/Index"));
            Assert.Equal(living[i].UserName, TextAt(row + i + "/txt_Name"));
            Assert.Equal(living[i].Volume.ToString(), TextAt(row + i + "/txt_Count"));
        }
        // After the seven living rows, rows 7 and 8 hold the dead, later death first, and both
        // rows are hidden.
        Assert.Equal(new[] { second.UserName, first.UserName }, new[] { 7, 8 }.Select(i => TextAt(row + i + "/txt_Name")));
        Assert.False(Engine.Find(row + 7).activeSelf);
        Assert.False(Engine.Find(row + 8).activeSelf);
        Assert.Equal((living.IndexOf(Player) + 1).ToString(), TextAt(Main + "RigthTopPin/trs_Ranking/img_BG/Image/txt_Ranking"));
        NoExceptions();
    }

    [Fact]
    public void LostVolumeDropsCrystalsOfAtMost200AndDeathCountsTheKill()
    {
        BootToMenu();
        EnterBattle(false);
        BaseContorller target = Ai(0);
        target.Volume = 1000;
        int crystals = PlayerCrystals;
        // False means the target survives; 450 leaves 550 and, at most 200 per crystal, drops 200
        // + 200 + 50.
        Assert.False(target.ReduceVolume(450, Player));
        Assert.Equal(550, target.Volume);
        Assert.Equal(crystals + 3, PlayerCrystals);
        Assert.False(target.ReduceVolume(400, Player));
        Assert.Equal(crystals + 5, PlayerCrystals);
        // The 400 hit left 150; a zero hit still takes one volume, 150 to 149, and drops one
        // crystal.
        Assert.False(target.ReduceVolume(0, Player));
        Assert.Equal(149, target.Volume);
        Assert.Equal(crystals + 6, PlayerCrystals);
        Assert.DoesNotContain(target, Battle.m_DeadList);

        // A hit equal to the remaining volume kills: it returns true, hides the target, lists it
        // as dead, credits one kill and drops the last 149 as one crystal.
        Assert.True(target.ReduceVolume(149, Player));
        Assert.False(target.gameObject.activeSelf);
        Assert.Contains(target, Battle.m_DeadList);
        Assert.Equal(1, Player.KillCount);
        Assert.Equal(crystals + 7, PlayerCrystals);
        NoExceptions();
    }

    [Fact]
    public void HittingAShieldCostsTheAttackerDefenseCountTimesTheHitAndCanKillIt()
    {
        BootToMenu();
        EnterBattle(false);
        BaseContorller attacker = Ai(0), shielded = Ai(1);
        attacker.Volume = 1000;
        int crystals = PlayerCrystals;
        // The attacker pays the hit times DefenseCount; the later 699 requires DefenseCount of 2
        // here, so 150 costs 300, dropped as 200 + 100.
        attacker.DefenseAttack(shielded, 150);
        Assert.Equal(1000 - 150 * GameStart.Instance.DefenseCount, attacker.Volume);
        Assert.Equal(crystals + 2, PlayerCrystals);
        attacker.DefenseAttack(shielded, 0);
        Assert.Equal(699, attacker.Volume);
        Assert.True(attacker.gameObject.activeSelf);

        // 350 costs 700, more than the 699 left, so the attacker dies and the shielded fighter
        // gets the kill.
        attacker.DefenseAttack(shielded, 350);
        Assert.False(attacker.gameObject.activeSelf);
        Assert.Contains(attacker, Battle.m_DeadList);
        Assert.Equal(1, shielded.KillCount);
        NoExceptions();
    }

    [Fact]
    public void PropsBreakAtTheirTierHpAndSplitVolumeIntoCrystalsOf100ThatPayTheAttacker()
    {
        BootToMenu();
        EnterBattle();
        Do("key B");
        host.Frames(0.05f);
        List<EnemyObj> props = Battle.m_EnemyObj.Select(p => p.GetComponent<EnemyObj>()).ToList();
        // One prop per HP tier, picked by type range and matched in order to the break thresholds
        // 40, 160 and 500.
        EnemyObj[] tiers =
        {
            props.First(p => p.type <= EnemyObjType.Prop3),
            props.First(p => p.type == EnemyObjType.Prop5 || p.type == EnemyObjType.Prop6),
            props.First(p => p.type >= EnemyObjType.Prop12),
        };
        int[] hp = { 40, 160, 500 };

        // Set before InitPool on the first prop; that prop's payouts below add up to this 250.
        GameStart.Instance.OneVolume = 250;
        tiers[0].InitPool();
        Player.transform.position = tiers[0].transform.position;
        int volume = Player.Volume;
        for (int i = 0; i < 3; i++)
        {
            // One hp short of the threshold leaves the prop up; the zero hit after it still takes
            // one hp, breaks the prop and counts a prop kill.
            Assert.False(tiers[i].DamageHP(hp[i] - 1, Player));
            Assert.True(tiers[i].gameObject.activeSelf);
            Assert.True(tiers[i].DamageHP(0, Player));
            Assert.False(tiers[i].gameObject.activeSelf);
            Assert.Equal(i + 1, Player.PropKillCount);
            if (i == 0)
            {
                Assert.Equal(3, HomingCrystals.Count);
                List<int> paid = new List<int>();
                // Steps 1/60 s at a time, at most 300 steps, until no homing crystal remains,
                // logging each volume gain; sorted, the gains are whole crystals of 100 plus the
                // remainder of 50.
                for (int f = 0; f < 300 && HomingCrystals.Count > 0; f++)
                {
                    int before = Player.Volume;
                    host.Frames(1f / 60);
                    if (Player.Volume != before)
                    {
                        paid.Add(Player.Volume - before);
                    }
                }
                Assert.Equal(new[] { 50, 100, 100 }, paid.OrderBy(v => v));
            }
        }
        // No frames run after the later two breaks, so the crystals they leave are still active.
        Assert.Equal(2, HomingCrystals.Count);
        NoExceptions();
    }

    [Fact]
    public void ACrystalPaysOutOnlyOnce()
    {
        BootToMenu();
        EnterBattle(false);
        int volume = Player.Volume;
        Battle.CreateCrystal(new Vector3(40, 40), Player, 30);
        Crystal homing = HomingCrystals.Single();
        // Two pickup paths on the same crystal still pay the 30 only once.
        homing.ContorllerAddVlueme();
        homing.CollisionPlayer(Player);
        Assert.Equal(volume + 30, Player.Volume);
        Assert.False(homing.gameObject.activeSelf);

        // Two fighters can touch one dropped crystal in the same physics step.
        Player.SingleCreateCrystal(new Vector3(40, 40), Vector2.zero, 20);
        Crystal dropped = PoolCreateMgr.Instance.m_PlayeCrystalList.Last().GetComponent<Crystal>();
        // Only the first toucher is paid: the player gains 20 and Ai(0) keeps its 100.
        dropped.CollisionPlayer(Player);
        dropped.CollisionPlayer(Ai(0));
        Assert.Equal(volume + 50, Player.Volume);
        Assert.Equal(100, Ai(0).Volume);
        NoExceptions();
    }

    [Fact]
    public void EnergyDrainsOneATickWhileShieldingOrChargingRefillsTwoOtherwiseAndAnEmptyShieldOrChargeDrops()
    {
        BootToMenu();
        EnterBattle(false);
        Player.SetDefense(false);
        Player.Energy = 40;
        host.Frames(1);
        int refilled = Player.Energy;
        // At two points per tick, this range allows seven to ten ticks to fall in that second.
        Assert.InRange(refilled - 40, 14, 20);
        Player.SetSkill1Energy(true);
        host.Frames(1);
        Assert.InRange(refilled - Player.Energy, 7, 10);
        // Charging stops before the shield starts, so each second measures one drain alone.
        Player.SetSkill1Energy(false);
        Player.SetDefense(true);
        refilled = Player.Energy;
        host.Frames(1);
        Assert.InRange(refilled - Player.Energy, 7, 10);
        Player.Energy = 2;
        host.Frames(0.3f);
        Assert.False(Player.IsDefense);
        // Starting a shield or a charge at zero energy drops it within 0.15 s, and energy does not
        // go negative.
        Player.Energy = 0;
        Player.SetDefense(true);
        host.Frames(0.15f);
        Assert.False(Player.IsDefense);
        Player.Energy = 0;
        Player.SetSkill1Energy(true);
        host.Frames(0.15f);
        Assert.False(Player.isSkill1Down);
        Assert.True(Player.Energy >= 0);
        NoExceptions();
    }
}
