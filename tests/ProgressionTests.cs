/*
 * Tests weapon xp and levels, combo unlocks, the inventory kept in a Lua string, coin pickups, the
 * limits on money, health and mana, and achievements and the leaderboard reaching Steam. Each test
 * loads a scene and takes GameManager.Instance. It drives frames through Engine.Build, Frame, Run
 * and RunUntil, then asserts on manager fields, HUD objects, Dialogue System Lua variables and
 * Steam user stats. Arena provides an arena-mode scene for the tests that need one, and most tests
 * end by checking that Engine.Errors stayed empty.
 */
using System.Linq;
using PixelCrushers.DialogueSystem;
using Steamworks;
using UnityEngine;
using Xunit;

public class ProgressionTests : GameTest
{
    /// <summary>
    /// True only when the Steam lookup succeeds and reports the achievement done, so a failed
    /// lookup reads as not achieved.
    /// </summary>
    static bool Achieved(string name) => SteamUserStats.GetAchievement(name, out bool done) && done;

    static GameManager Arena()
    {
        // The registered loader builds a level base at the origin and sets ifArenaMode on the
        // scene's GameManager while the scene is being built, so Load yields a scene already in
        // arena mode.
        UnityEngine.SceneManagement.SceneManager.Register("Arena", () => { Scenes.LevelBase(Vector3.zero); Object.FindObjectOfType<GameManager>().ifArenaMode = true; });
        Load("Arena");
        return GameManager.Instance;
    }

    // Hits that take the gold weapon's xp past its price raise its level and name the combo unlocked; no throw in a story level, no pin at 7
    [Fact]
    public void WeaponHitsLevelUpAndNameTheNewCombo()
    {
        Load("Level1");
        var gm = GameManager.Instance;
        // This is the first weapon's HUD xp bar; its x scale is read later as current xp over the
        // price of the level.
        var bar = GUIManager.Instance.giu_HP.GetComponent<HealthBar>().expaBar_Attack1;
        Engine.Build(() =>
        {
            // A 1000 HP wall just in front of the player gives the X attack something to hit, so
            // each press earns xp.
            var wall = Scenes.Obj("Wall", null, new Vector3(1.5f, 0, 0));
            wall.layer = Scenes.WallLayer;
            Scenes.Box(wall, Vector3.one, false);
            Scenes.Add<WallHP>(wall, w => w.MaxHealth = 1000);
        });
        // At level 0, 60 xp is already past the price, so the next hit levels the weapon up; the
        // surplus is dropped, leaving xp at 0 rather than carrying it over.
        gm.expa_Attack1 = 60;
        CoreTests.Press("X");
        Engine.Run(0.5f);
        Assert.Equal(1, gm.levelOf_Attack1);
        Assert.Equal(0, gm.expa_Attack1);
        Assert.True(gm.XXA);
        var popUp = Find<LvlUP>();
        Assert.Equal("LvlUP_b(Clone)", popUp.name);
        Assert.Equal(2f, popUp.transform.position.z);
        Assert.Equal("XXA", popUp.comboText.text);
        // Level 1 unlocks only XXA, so the second combo text stays empty.
        Assert.Equal("", popUp.anotherComboText.text);
        CoreTests.Press("X");
        Engine.Run(0.5f);
        Assert.Equal(1, gm.expa_Attack1);
        // The bar shows xp over price: 1 xp against a level-1 price of 108 gives 1/108, checked to
        // five decimals.
        Assert.Equal(1f / 108, bar.localScale.x, 5);
        // In a story level the cap is not at 7: from level 7 with 400 xp, one hit reaches level 8.
        gm.levelOf_Attack1 = 7;
        gm.expa_Attack1 = 400;
        CoreTests.Press("X");
        Engine.Run(0.5f);
        Assert.Equal(8, gm.levelOf_Attack1);
        Assert.Equal(0, gm.expa_Attack1);
        Assert.Empty(Engine.Errors);
    }

    // Damage per colour, xp must exceed the price, surplus lost, popup by colour, two combos named, last level, swordmaster
    [Fact]
    public void WeaponXpRules()
    {
        Load("Level1");
        var gm = GameManager.Instance;
        Assert.Equal(new[] { 30, 1, 20, 1 }, new[] { 0, 1, 2, 3 }.Select(gm.GetWeaponDamage));
        // Colour 0 feeds the third weapon. 50 xp at level 0 stays put because xp must exceed the
        // price of 50; one more makes 51, which levels it, resets xp to 0 and unlocks BBA.
        gm.AddWeaponExpa(0, 50);
        Assert.Equal((0, 50), (gm.levelOf_Attack3, gm.expa_Attack3));
        gm.AddWeaponExpa(0, 1);
        Assert.Equal((1, 0), (gm.levelOf_Attack3, gm.expa_Attack3));
        Assert.True(gm.BBA);
        // Colour 1 feeds the second weapon; 100 xp levels it once and the rest is lost, leaving
        // (1, 0).
        gm.AddWeaponExpa(1, 100);
        Assert.Equal((1, 0), (gm.levelOf_Attack2, gm.expa_Attack2));
        gm.AddWeaponExpa(7, 100);
        Engine.Frame();
        // The names are sorted so the check does not depend on the order FindObjectsOfType
        // returns; exactly one g popup and one r popup must exist after the frame.
        Assert.Equal(new[] { "LvlUP_g(Clone)", "LvlUP_r(Clone)" }, Object.FindObjectsOfType<LvlUP>().Select(l => l.name).OrderBy(n => n));

        // With levels 5, 7 and 7, the first weapon is one level short of XBY and XBB and two short
        // of YXX, so CheckComboLevels must leave all three locked.
        gm.levelOf_Attack1 = 5; gm.levelOf_Attack2 = 7; gm.levelOf_Attack3 = 7;
        gm.CheckComboLevels();
        Assert.False(gm.XBY || gm.XBB || gm.YXX);
        // Colour 2 feeds the first weapon: 400 xp takes it from 5 to 6, and its b popup names both
        // combos that open at 6, XBB and XBY.
        gm.AddWeaponExpa(2, 400);
        var popUp = Object.FindObjectsOfType<LvlUP>().Single(l => l.name == "LvlUP_b(Clone)");
        Assert.Equal(("XBB", "XBY"), (popUp.comboText.text, popUp.anotherComboText.text));
        Assert.False(DialogueLua.GetVariable("achive_swordmaster_6").AsBool);
        // A second 400 reaches level 7 and unlocks YXX; only then are the swordmaster Lua flag and
        // the Steam achievement set.
        gm.AddWeaponExpa(2, 400);
        Assert.True(gm.YXX);
        Assert.True(DialogueLua.GetVariable("achive_swordmaster_6").AsBool);
        Assert.True(Achieved("achive_swordmaster_6"));

        // Level 14 is the last one: even 100000 xp leaves the level and the xp unchanged at (14,
        // 5).
        gm.levelOf_Attack1 = 14;
        gm.expa_Attack1 = 5;
        gm.AddWeaponExpa(2, 100000);
        Assert.Equal((14, 5), (gm.levelOf_Attack1, gm.expa_Attack1));
        Assert.Empty(Engine.Errors);
    }

    // The combo unlock table, each combo at its levels and not one level below
    [Fact]
    public void CombosUnlockAtTheirLevels()
    {
        Load("Level1");
        var gm = GameManager.Instance;
        (string combo, int a1, int a2, int a3)[] table =
        {
            ("XXA", 1, 0, 0), ("BBA", 0, 0, 1), ("XXY", 3, 2, 0), ("XXB", 4, 0, 3),
            ("BXX", 5, 0, 4), ("XBY", 6, 6, 6), ("XBB", 6, 0, 7), ("YXX", 7, 7, 0),
        };
        // Each table row gives a combo's required levels for weapons 1 to 3, where 0 means no
        // requirement; reflection reads and clears the combo flags by their property names.
        var managerType = typeof(GameManager);
        foreach (var (combo, a1, a2, a3) in table)
        {
            var levels = new[] { a1, a2, a3 };
            for (int weapon = 0; weapon < 3; weapon++)
            {
                if (levels[weapon] == 0) continue;
                foreach (bool below in new[] { true, false })
                {
                    // Every combo flag is cleared before each check, so a flag set by an earlier
                    // row cannot make the assertion pass.
                    foreach (var c in table) managerType.GetProperty(c.combo).SetValue(gm, false);
                    // In the below pass only the tested weapon drops by one. For XXY and weapon 2,
                    // the levels 3, 1, 0 must leave it locked, and 3, 2, 0 must unlock it.
                    gm.levelOf_Attack1 = a1 - (below && weapon == 0 ? 1 : 0);
                    gm.levelOf_Attack2 = a2 - (below && weapon == 1 ? 1 : 0);
                    gm.levelOf_Attack3 = a3 - (below && weapon == 2 ? 1 : 0);
                    gm.CheckComboLevels();
                    Assert.True((bool)managerType.GetProperty(combo).GetValue(gm) == !below, combo + (below ? " below" : ""));
                }
            }
        }
    }

    // An arena starts every weapon at level 7 with a full bar, keeps it there, and grants no swordmaster
    [Fact]
    public void ArenaWeaponsStayAtLevelSeven()
    {
        var gm = Arena();
        var hud = GUIManager.Instance.giu_HP.GetComponent<HealthBar>();
        // Arena mode sets all three weapons to level 7, fills the bar, shows weapon icon 1 and
        // unlocks the level-7 combos, all without granting swordmaster.
        Assert.Equal((7, 7, 7), (gm.levelOf_Attack1, gm.levelOf_Attack2, gm.levelOf_Attack3));
        Assert.Equal(1f, hud.expaBar_Attack3.localScale.x);
        Assert.True(hud.weaponIcons[1].activeSelf);
        Assert.True(gm.XBY && gm.XBB && gm.YXX);
        Assert.False(DialogueLua.GetVariable("achive_swordmaster_6").AsBool);
        // Adding xp in an arena keeps the level at 7 and the third weapon's xp at 400 instead of
        // adding the 5.
        gm.AddWeaponExpa(0, 5);
        Assert.Equal((7, 400), (gm.levelOf_Attack3, gm.expa_Attack3));
        Assert.Empty(Engine.Errors);
    }

    // Items go into the Lua string "inventory" and come back with the level's state
    [Fact]
    public void InventoryIsKeptInLua()
    {
        Load("Level1");
        var gm = GameManager.Instance;
        gm.AddInventoryItem((ItemCodeName)3);
        gm.AddInventoryItem((ItemCodeName)12);
        // Codes are stored as integers, each followed by a comma, so 3 and 12 become "3,12,".
        Assert.Equal("3,12,", DialogueLua.GetVariable("inventory").AsString);
        Assert.Equal("3,12,", gm.GetInventoryObjects());
        // After the save and RestartGame, GameManager.Instance is read again and must give back
        // the same string.
        gm.GameSaver.SaveGame();
        gm.RestartGame();
        Engine.Run(0.5f);
        Assert.Equal("3,12,", GameManager.Instance.GetInventoryObjects());
        Assert.Empty(Engine.Errors);
    }

    // Remove takes the first exact match only; an absent code changes nothing; items are found by code
    [Fact]
    public void InventoryRemovesFirstExactMatchAndFindsItems()
    {
        Load("Level1");
        var gm = GameManager.Instance;
        DialogueLua.SetVariable("inventory", "3,12,3,");
        // Only the first 3 in "3,12,3," is removed, leaving "12,3,".
        gm.RemoveInventoryItem((ItemCodeName)3);
        Assert.Equal("12,3,", DialogueLua.GetVariable("inventory").AsString);
        // Absent codes change nothing, and removing 1 leaves 12 intact, so matching is by whole
        // code and not by substring.
        gm.RemoveInventoryItem((ItemCodeName)2);
        gm.RemoveInventoryItem((ItemCodeName)1);
        Assert.Equal("12,3,", gm.GetInventoryObjects());
        gm.RemoveInventoryItem((ItemCodeName)3);
        Assert.Equal("12,", DialogueLua.GetVariable("inventory").AsString);
        var key = Scenes.Template("Key");
        Scenes.Add<Item>(key, i => i.codeName = (ItemCodeName)12);
        var map = Scenes.Template("Map");
        Scenes.Add<Item>(map, i => i.codeName = (ItemCodeName)4);
        // GetItemFromCodename finds a template by its Item codeName and returns null when none has
        // that code.
        gm.ItemsDictionary.AddRange(new[] { map, key });
        Assert.Same(key, gm.GetItemFromCodename(12));
        Assert.Null(gm.GetItemFromCodename(5));
    }

    static GameObject Coin<T>(int cost) where T : Coin
    {
        var coin = Scenes.Obj(typeof(T).Name);
        Scenes.Add<T>(coin, c => { c.cost = cost; c.tweenCurve = AnimationCurve.Linear(0, 0, 1, 1); });
        return coin;
    }

    // Coins scatter, home on the player and pay money, health (up to the max) or weapon xp
    [Fact]
    public void PickupsPayOnReachingThePlayer()
    {
        Load("Level1");
        var gm = GameManager.Instance;
        // Health starts at 90, so the 25 HP coin shows the clamp at the maximum of 100.
        gm.healthNow = 90;
        GameObject money = null, health = null, xp = null;
        Engine.Build(() =>
        {
            money = Coin<Coin>(5);
            health = Coin<CoinHP>(25);
            xp = Coin<CoinMP>(9);
            xp.GetComponent<CoinMP>().expaColor = 1;
        });
        Engine.Frame();
        // After one frame each coin has picked a scatter target 2.5 to 4.5 units from the origin.
        Assert.InRange(money.GetComponent<Coin>().targetPos.magnitude, 2.5f, 4.5f);
        // A coin is gone once it reaches the player and pays out; RunUntil waits up to 5 seconds
        // for all three.
        Assert.True(Engine.RunUntil(() => !money && !health && !xp, 5f));
        Assert.Equal(5, gm.dreamMoney);
        Assert.Equal(100, gm.healthNow);
        Assert.Equal(1, gm.expa_Attack2);
        Assert.Empty(Engine.Errors);
    }

    // Spending clamps at 0, HP upgrades add 20 per five up to 60, mana clamps at both ends, grouped drops
    [Fact]
    public void MoneyHealthManaAndDropRules()
    {
        Load("Level1");
        var gm = GameManager.Instance;
        gm.AddMoney(30);
        gm.SpendMoney(12);
        Assert.Equal(18, gm.dreamMoney);
        // Spending more than is held clamps money to 0 rather than going negative.
        gm.SpendMoney(50);
        Assert.Equal(0, gm.dreamMoney);

        var max = new int[21];
        for (int i = 1; i <= 20; i++) { gm.AddUpgradeHP(); max[i] = gm.GetMaxHeath(); }
        // Every fifth upgrade adds 20: 4 upgrades give 100, 5 give 120, 10 give 140, 15 give 160,
        // and 20 still give 160, a cap of 60 over the base.
        Assert.Equal(new[] { 100, 120, 120, 140, 160, 160 }, new[] { 4, 5, 9, 10, 15, 20 }.Select(i => max[i]));
        // An upgrade also clamps current health, so 500 becomes the maximum of 160.
        gm.healthNow = 500;
        gm.AddUpgradeHP();
        Assert.Equal(160, gm.healthNow);

        // AddMP clamps at GetMaxMana, which is 100. ChechIfHasMana is inclusive, so 100 passes and
        // 101 fails, and MinusMana stops at 0.
        gm.AddMP(80);
        Assert.Equal(100, gm.manaNow);
        Assert.Equal(gm.GetMaxMana(), gm.manaNow);
        Assert.True(gm.ChechIfHasMana(100));
        Assert.False(gm.ChechIfHasMana(101));
        gm.MinusMana(130);
        Assert.Equal(0, gm.manaNow);

        var pickup = Scenes.Template("Pickup");
        Scenes.Add<Coin>(pickup, c => c.tweenCurve = AnimationCurve.Linear(0, 0, 1, 1));
        CionsAfterDeath drop = null;
        Engine.Build(() => drop = Scenes.Add<CionsAfterDeath>(Scenes.Obj("DeadEnemy", null, new Vector3(3, 0, 0)), d => { d.spawnObj = pickup; d.spawnObjNum = 23; }));
        drop.DoIt();
        var coins = Object.FindObjectsOfType<Coin>();
        // DoIt splits the 23 into two coins of 10 and three coins of 1, and the 10s are drawn at
        // twice the scale.
        Assert.Equal(new[] { 1, 1, 1, 10, 10 }, coins.Select(c => c.cost).OrderBy(c => c));
        Assert.Equal(2, coins.Count(c => c.transform.localScale == Vector3.one * 2));
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Coin>().Length == 0, 5f));
        Assert.Equal(23, gm.dreamMoney);
        Assert.Empty(Engine.Errors);
    }

    // Counters unlock at their goal and not before, flags gate 7-9, arena time reaches the leaderboard
    [Fact]
    public void AchievementsAndLeaderboardReachSteam()
    {
        Load("Level1");
        var gm = GameManager.Instance;
        // The 20-enemy counter is kept in Lua and unlocks on its twentieth call.
        for (int i = 0; i < 20; i++) gm.SetAch_achive_20enemiescoop_10();
        Assert.True(Achieved("achive_20enemiescoop_10"));
        Assert.Equal(20, DialogueLua.GetVariable("achive_20enemiescoop_10").AsInt);
        // 49 calls leave it locked and the fiftieth unlocks it, so the goal is met only on
        // reaching 50.
        for (int i = 1; i < 50; i++) gm.SetAch_achive_frostdeath_13();
        Assert.False(Achieved("achive_frostdeath_13"));
        gm.SetAch_achive_frostdeath_13();
        Assert.True(Achieved("achive_frostdeath_13"));

        // With its ifgowell Lua variable not set by the test, achievement 7 stays locked even
        // though its flag is true.
        gm.SetVarForAch_7(true);
        gm.SetAch_achive_hatecristals_7();
        Assert.False(Achieved("achive_hatecristals_7"));
        // Achievement 8 stays locked once false has been passed, even though true follows;
        // achievement 9, with only true passed, unlocks.
        DialogueLua.SetVariable("achive_enemyesdead_8_ifgowell", true);
        gm.SetVarForAch_8(false);
        gm.SetVarForAch_8(true);
        gm.SetAch_achive_enemyesdead_8();
        Assert.False(Achieved("achive_enemyesdead_8"));
        DialogueLua.SetVariable("achive_mastermind_9_ifgowell", true);
        gm.SetVarForAch_9(true);
        gm.SetAch_achive_mastermind_9();
        Assert.True(Achieved("achive_mastermind_9"));
        Assert.True(DialogueLua.GetVariable("achive_mastermind_9").AsBool);

        // Only an argument of 1 unlocks achievement 14; 0 and 2 leave it false.
        gm.SetAch_achive_nottodaystan_14(0);
        gm.SetAch_achive_nottodaystan_14(2);
        Assert.False(DialogueLua.GetVariable("achive_nottodaystan_14").AsBool);
        gm.SetAch_achive_nottodaystan_14(1);
        Assert.True(DialogueLua.GetVariable("achive_nottodaystan_14").AsBool);
        Assert.True(Achieved("achive_nottodaystan_14"));

        var arena = Arena();
        Find<StatsAndAchievements>().leaderboardName = "t1_arena";
        for (int i = 0; i < 5; i++) arena.SetAch_achive_coopbosses_12();
        Assert.Equal(0, DialogueLua.GetVariable("achive_coopbosses_12").AsInt);
        // After 2.5 seconds of play, reaching the ArenaEnd trigger at the player's position sends
        // the arena time to the named leaderboard, where it is recorded as 2.
        Engine.Run(2.5f);
        Engine.Build(() =>
        {
            var end = Scenes.Obj("ArenaEnd", null, arena.Player.transform.position);
            Scenes.Box(end, Vector3.one * 2);
            Scenes.Add<ArenaEnd>(end, a => a.CollisionMask = 1 << Scenes.PlayerLayer);
        });
        Engine.Frame();
        Assert.Equal(2, SteamUserStats.GetLeaderboardScore("t1_arena"));
        Assert.Empty(Engine.Errors);
    }
}
