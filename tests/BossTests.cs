/*
 * Drives each boss fight scene built by Scenes through the Engine frame loop, and checks phases
 * through public fields, the GUI boss bar and counts of spawned objects. Each test builds its
 * scene with Engine.Build, then advances time with Engine.Run, Engine.Frame or Engine.RunUntil.
 * Where an animator clip would fire an animation event or message, the test sends it by hand.
 * Damage always goes through Hit, so every target is reached by its CanTakeDamage component. Every
 * test ends by requiring that the engine logged no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
    /// <summary>
    /// Counts transforms named as the prefab plus "(Clone)", the suffix Instantiate adds, so
    /// objects placed in the scene under their own name are not counted.
    /// </summary>
    static int Count(string prefab) => Object.FindObjectsOfType<Transform>().Count(t => t.name == prefab + "(Clone)");

    /// <summary>
    /// Gets the component registered as CanTakeDamage and passes it the damage, a random value, 0.1
    /// and a colour code (2 unless given; tests use 1, 0 and -1 where a target reacts to colour).
    /// The tests read the returned bool as true when the target took the hit and false when it
    /// refused it at that moment.
    /// </summary>
    static bool Hit(Component part, int damage, int color = 2) =>
        ((CanTakeDamage)part.GetComponent(typeof(CanTakeDamage))).TakeDamage(damage, Random.value, 0.1f, color);

    static GUIManager Gui => GUIManager.Instance;

    // Fallen (2 s) -> spawn (4 s) -> guns (10 s) -> cover bombing (6 s) -> fallen again.
    [Fact]
    public void PhaseBossCyclesThroughItsAttacks()
    {
        Boss boss = null;
        Engine.Build(() => { boss = Scenes.PhaseBoss(); boss.transform.position = new Vector3(0, 0, 20); });
        Engine.Run(1f);
        Assert.Equal(Boss.Boss_1_states.fallen, boss.nowState);
        Assert.Equal(3, Count("Rock"));
        Assert.All(Object.FindObjectsOfType<Transform>().Where(t => t.name == "Rock(Clone)"), t => Assert.Equal(20f, t.position.y));
        // Three seconds in all have now passed, beyond the 2 s fallen phase, so spawn (2 to 6 s)
        // is running.
        Engine.Run(2f);
        Assert.Equal(Boss.Boss_1_states.spawn, boss.nowState);
        Assert.Equal(3, Count("Minion"));
        // Eight seconds in total, which falls inside guns (6 to 16 s).
        Engine.Run(5f);
        Assert.Equal(Boss.Boss_1_states.guns, boss.nowState);
        var bullets = Object.FindObjectsOfType<BaseMagic>();
        Assert.Contains(bullets, b => b.velosity == Vector3.right);
        Assert.Contains(bullets, b => b.velosity == Vector3.left);
        // Eighteen seconds in total: guns ended at 16 s, so cover bombing (16 to 22 s) is running.
        Engine.Run(10f);
        Assert.Equal(Boss.Boss_1_states.coverBomb, boss.nowState);
        // Both guns must sit within about 4 of the boss's z of 20 during cover bombing.
        Assert.All(new[] { boss.bossGun_L, boss.bossGun_R }, g => Assert.InRange(g.transform.position.z, 15.9f, 24.1f));
        // Saves the BaseMagic count so the check after cover bombing can require the same number
        // of bullets.
        int shots = Object.FindObjectsOfType<BaseMagic>().Length;
        Assert.Equal(3, Count("Bomb"));
        // Twenty-four seconds in total, past the 22 s end of cover bombing, so the cycle is back
        // at fallen with three new rocks.
        Engine.Run(6f);
        Assert.Equal(Boss.Boss_1_states.fallen, boss.nowState);
        Assert.Equal(shots, Object.FindObjectsOfType<BaseMagic>().Length);
        Assert.Equal(3, Count("Rock"));
        Assert.Empty(Engine.Errors);
    }

    // The boss zone spawns an enemy of its phase's types each spawnTime while fewer than four live; ending it kills them.
    [Fact]
    public void BossZoneSpawnsUpToFourEnemiesOfItsPhase()
    {
        ZoneWithSpawn zone = null;
        Engine.Build(() =>
        {
            Scenes.LevelBase(Vector3.zero);
            zone = Scenes.BossZone(new Vector3(30, 0, 0), new Vector3(8, 4, 8), Scenes.GruntPrefab(), Scenes.EnemyPrefab<EnemyController>("Brute", 60));
            zone.spawnTime = 1;
        });
        // Two seconds pass before StartZone, to show that a zone that has not been started spawns
        // nothing.
        Engine.Run(2f);
        Assert.Equal(0, zone.EnemyesNum);
        zone.StartZone();
        Assert.Same(zone, GameManager.Instance.roomManager);
        // With spawnTime 1, 1.1 s gives one spawn. It is a Grunt placed within 4 of the zone's x
        // of 30, which is half its size of 8.
        Engine.Run(1.1f);
        Assert.Equal(1, zone.EnemyesNum);
        Assert.Equal("Grunt(Clone)", zone.enemyes[0].name);
        Assert.InRange(zone.enemyes[0].transform.position.x, 26f, 34f);
        // After NextFaza, 4.5 more seconds would allow about five spawns at one a second. The
        // count stops at four, all of them parented under the zone.
        zone.NextFaza();
        Engine.Run(4.5f);
        Assert.Equal(4, zone.EnemyesNum);
        Assert.Equal(4, zone.GetComponentsInChildren<EnemyControllerBase>().Length);
        // The enemyes list still holds the dead enemies, while EnemyesNum counts 0 and the doors
        // read closed.
        zone.KillAllAndOpenRoom();
        Assert.All(zone.enemyes, e => Assert.True(e.isDead));
        Assert.False(zone.DoorsOpened);
        Assert.Equal(0, zone.EnemyesNum);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Plays the hands' attacks up to ten times until a hand has its HandOneHit trigger set, and
    /// returns that hand. Each HandHorHit sweep is played through by firing StartSlashLine and
    /// EndSlashLine half a second apart. Returns null if no slam comes.
    /// </summary>
    static Hand PlayHandsUntilSlam(BossController boss)
    {
        Hand Set(string trigger) => new[] { boss.handL, boss.handR }.FirstOrDefault(h => h.anima.IsTriggerSet(trigger));
        for (int i = 0; i < 10; i++)
        {
            Engine.RunUntil(() => Set("HandOneHit") != null || Set("HandHorHit") != null, 10f);
            var slam = Set("HandOneHit");
            // Resetting the trigger keeps the next call from returning at once on the same
            // trigger, which would still be set.
            if (slam != null) { slam.anima.ResetTrigger("HandOneHit"); return slam; }
            var line = Set("HandHorHit");
            line.anima.ResetTrigger("HandHorHit");
            line.DoSomeAnimaEvent("StartSlashLine");
            Engine.Run(0.5f);
            line.DoSomeAnimaEvent("EndSlashLine");
        }
        return null;
    }

    // Each third of the health kills the slamming hand; then the head's laser, its death and the way out.
    [Fact]
    public void HeadAndHandsBossLosesAHandAtEachThirdThenItsHead()
    {
        BossController boss = null;
        Engine.Build(() => { Scenes.LevelBase(Vector3.zero); boss = Scenes.HeadHandsBoss(new Vector3(0, 0, 6)); Scenes.BossTrigger(boss, Vector3.zero, 3); });
        Engine.Frame();
        var zone = boss.zoneWithSpawn;
        Assert.True(zone.DoorsOpened);
        Assert.True(Gui.bossHpBar.activeSelf);

        var first = PlayHandsUntilSlam(boss);
        first.DoSomeAnimaEvent("StartHandOneHitIdle");
        // A hit of 68 does not kill the first hand. A repeat TakeDamage from the same
        // LastHitObject is refused, and one more point kills it, so the hand falls at 69.
        Assert.True(Hit(first, 68));
        var health = first.GetComponent<BossHealth>();
        Assert.False(health.TakeDamage(10, health.LastHitObject, 0, 2));
        Assert.Equal(0, boss.fazaNum);
        Assert.True(Hit(first, 1));
        Assert.True(first.isDead);
        Assert.Equal(1, zone.nowFazaNum);
        // 131/200 is the boss total of 200 minus the 69 the first hand took.
        Assert.Equal(131 / 200f, Gui.bossHpFill.fillAmount, 3);
        first.DoSomeAnimaEvent("AfterDeath");
        Assert.False(first.gameObject.activeSelf);

        var second = PlayHandsUntilSlam(boss);
        Assert.NotSame(first, second);
        second.DoSomeAnimaEvent("StartHandOneHitIdle");
        Assert.True(Hit(second, 70));
        Assert.True(second.isDead);
        Assert.Equal(2, boss.fazaNum);
        var headStart = boss.head.transform.position;
        // In phase 2 the head moves, and at least six fireballs appear within 2.5 s.
        Engine.Run(2.5f);
        Assert.NotEqual(headStart, boss.head.transform.position);
        Assert.True(Count("FireBall") >= 6);

        // 61 kills the head: 69 + 70 + 61 uses up the boss's 200.
        Assert.True(Hit(boss.head, 61));
        Assert.Equal(3, boss.fazaNum);
        Assert.False(Gui.bossHpBar.activeSelf);
        Engine.Run(3f);
        Assert.Equal(8, Count("DeathBoom"));
        Assert.False(boss.doorToBossEnd.activeSelf);
        // The exit door appears only when the head's AfterDeath event fires, not at the head's
        // death itself. The same event leaves the doors closed and the head inactive.
        boss.head.DoSomeAnimaEvent("AfterDeath");
        Assert.True(boss.doorToBossEnd.activeSelf);
        Assert.False(zone.DoorsOpened);
        Assert.False(boss.head.gameObject.activeSelf);
        Engine.Run(1f);
        Assert.Empty(Engine.Errors);
    }

    // The baby is hurt only while it cries in the dark; a second baby at half health; the room opens at its death.
    [Fact]
    public void BabyBossCanBeHurtOnlyWhileItCriesInTheDark()
    {
        BossBabyController baby = null;
        Engine.Build(() => { Scenes.LevelBase(Vector3.zero); baby = Scenes.BabyBoss(new Vector3(0, 0, 6)); Scenes.StartAllTrigger(baby.gameObject, Vector3.zero); });
        // Coop mode starts before any time runs. The coop achievement variable is expected at 1
        // after the baby dies.
        GameManager.Instance.StartCoopMode();
        var candles = baby.bossCandles.GetComponentsInChildren<Candle>();
        var zone = baby.zoneWithSpawn;
        // Timing checked: doors open by 0.3 s, the door effect shows by 1.1 s, and the animator
        // object shows by 1.6 s, still in intro and immune.
        Engine.Run(0.3f);
        Assert.True(zone.DoorsOpened);
        Assert.False(baby.BoomDoorEffect.activeSelf);
        Engine.Run(0.8f);
        Assert.True(baby.BoomDoorEffect.activeSelf);
        Assert.False(baby.m_Animator.gameObject.activeSelf);
        Engine.Run(0.5f);
        Assert.True(baby.m_Animator.gameObject.activeSelf);
        Assert.Equal("intro", baby.someState);
        Assert.False(Hit(baby, 10));

        Assert.True(Engine.RunUntil(() => baby.someState == "scream", 5f));
        Assert.All(candles, c => Assert.True(c.ifOn));
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<CandlePentagramFire>().Any(p => p.fireBox.activeSelf), 10f));
        Assert.True(Count("BabyFire") > 0);

        // Each round breaks every candle but the first. Within 1.2 s the baby falls (immune), then
        // cries, when a hit lands. Round 0 deals 101 and round 1 deals 99, 200 in all.
        for (int round = 0; round < 2; round++)
        {
            foreach (var c in candles.Skip(1)) Hit(c, 10);
            Assert.True(Engine.RunUntil(() => baby.someState == "fall", 1.2f));
            Assert.False(Hit(baby, 10));
            Assert.True(Engine.RunUntil(() => baby.someState == "cry", 1.2f));
            Assert.True(Hit(baby, round == 0 ? 101 : 99));
            if (round == 1) break;
            // After the first round the second baby is the zone's single enemy. The baby goes back
            // through an immune preScream to idle with every candle lit again.
            Assert.Equal(1, Count("SecondBaby"));
            Assert.Equal(1, zone.EnemyesNum);
            Assert.True(Engine.RunUntil(() => baby.someState == "preScream", 2.1f));
            Assert.False(Hit(baby, 10));
            Assert.True(Engine.RunUntil(() => baby.someState == "idle", 3f));
            Assert.All(candles, c => Assert.True(c.ifOn));
        }
        Assert.Equal("dead", baby.someState);
        Assert.Equal(1, Count("SecondBaby"));
        Assert.False(zone.DoorsOpened);
        Assert.True(baby.EnableObjectAfterDeath.activeSelf);
        Assert.False(Gui.bossHpBar.activeSelf);
        Assert.Equal(1, PixelCrushers.DialogueSystem.DialogueLua.GetVariable("achive_coopbosses_12").AsInt);
        // One second after the baby's death, the second baby is dead as well.
        Engine.Run(1f);
        Assert.True(Object.FindObjectOfType<Second_Baby>().isDead);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Runs up to 30 s and stands in for the crab's animations every 30th frame. While the crab
    /// attacks in melee, it fires BigHit and the melee's endOfCut. While the crab runs, it fires
    /// spawnSomeOnJump and EndOfJump. The test fails if until stays false.
    /// </summary>
    static void PlayCrab(ShieldCrabController crab, System.Func<bool> until)
    {
        var melee = crab._EnemyMelee.gameObject;
        Assert.True(Engine.RunUntil(() =>
        {
            if (Time.frameCount % 30 == 0 && crab.State.MeleeAttacking) { crab.SendMessage("DoSomeAnimaEvent", "BigHit"); melee.SendMessage("endOfCut"); }
            else if (Time.frameCount % 30 == 0 && crab.State.ifRun) { melee.SendMessage("spawnSomeOnJump"); crab.SendMessage("EndOfJump"); }
            return until();
        }, 30f));
    }

    // The crab's jumps grow bombs until the tree is full, then its big hit detonates them; the big bomb launched at it hurts it; a room restart gives back the first crab.
    [Fact]
    public void ShieldCrabJumpsGrowBombsUntilItsBigHitAndRestartsAsItBegan()
    {
        ShieldCrabController crab = null;
        DreamRoomManager zone = null;
        Engine.Build(() => { Scenes.LevelBase(Vector3.zero); crab = Scenes.ShieldCrab(new Vector3(0, 0, 8), out zone); });
        Engine.Frame();
        Assert.Equal("Attack", crab.State.AIStatus);
        Assert.True(Gui.bossHpBar.activeSelf);
        Assert.Equal(1, zone.EnemyesNum);
        // The starting agent speed is saved so that the room restart can be checked for restoring
        // it.
        float speed = crab.agent.speed;

        // The wait ends when two bombs of either size exist. By then two jumps have left dust, and
        // the camera shake reads 2.
        PlayCrab(crab, () => Count("Bomb") + Count("BigBomb") == 2);
        Assert.Equal(2, Count("JumpDust"));
        Assert.Equal(2, GameManager.Instance.Camera.GetComponent<ProCamera2DGameEffects>().shakeStrength);
        Assert.False(crab.State.MeleeAttacking);
        // The third jump leaves the bomb count at two, and the crab then turns to its big hit.
        PlayCrab(crab, () => crab.State.MeleeAttacking);
        Assert.Equal(3, Count("JumpDust"));
        Assert.Equal(2, Count("Bomb") + Count("BigBomb"));
        var big = Object.FindObjectOfType<GarpunFruct>();
        // The aim axes point from the big bomb toward the crab, so the colour-1 hit sends it that
        // way. The axes are cleared afterwards so later hits are not aimed.
        Vector3 aim = (crab.transform.position - big.transform.position).normalized;
        Input.SetAxis("AimHorizontal", aim.x); Input.SetAxis("AimVertical", aim.z);
        Assert.True(Hit(big, 0, 1));
        Assert.True(Engine.RunUntil(() => big == null, 3f));
        Input.SetAxis("AimHorizontal", 0); Input.SetAxis("AimVertical", 0);
        Assert.Equal(200, crab.healthEnemy.CurrentHealth);
        Assert.True(Engine.RunUntil(() => crab.State.MeleeAttacking, 30f));
        // The big hit is fired by hand. Within 0.2 s the crab must have left its waiting state
        // before jumping again.
        crab.SendMessage("DoSomeAnimaEvent", "BigHit");
        crab._EnemyMelee.SendMessage("endOfCut");
        Assert.True(Engine.RunUntil(() => !crab.State.IsWaitingToStart, 0.2f));
        PlayCrab(crab, () => Count("JumpDust") == 4);
        Assert.Equal(1, Count("Bomb") + Count("BigBomb"));

        // ShieldRestore puts one enemy in the crab's pool and raises the zone's count to 2. The
        // crab is then hurt only by colour -1, not 0.
        crab.SendMessage("ShieldRestore");
        Assert.Single(crab.poolForEnemyes.GetComponentsInChildren<EnemyController>());
        Assert.Equal(2, zone.EnemyesNum);
        Assert.False(Hit(crab, 100, 0));
        Assert.True(Hit(crab, 100, -1));
        Assert.Equal(1 / 3f, Gui.bossHpFill.fillAmount, 3);
        Assert.True(Hit(crab, 200, -1));
        Assert.True(crab.isDead);
        Assert.False(Gui.bossHpBar.activeSelf);
        Assert.Equal(1, zone.EnemyesNum);

        // After the restart the crab waits idle again with an empty pool and its saved speed, and
        // it refuses colour-0 hits as before.
        zone.RebootRoom();
        Engine.Frame();
        Assert.Equal("IdleWait", crab.State.AIStatus);
        Assert.Empty(crab.poolForEnemyes.GetComponentsInChildren<EnemyController>());
        Assert.Equal(speed, crab.agent.speed);
        Assert.False(Hit(crab, 100, 0));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Counts the AudioSources under the SoundManager that hold a clip with the given name.
    /// </summary>
    static int Playing(string clip) => SoundManager.Instance.GetComponentsInChildren<AudioSource>().Count(a => a.clip != null && a.clip.name == clip);

    // Loot thrown by the prospector is slammed by the throne, which reacts to its kind; a launched bomb and broken chains kill it.
    [Fact]
    public void GoldThroneReactsToLootAndFallsToBombAndChains()
    {
        GoldTronController throne = null;
        Engine.Build(() => { Scenes.LevelBase(Vector3.zero); throne = Scenes.GoldThrone(Vector3.zero); Scenes.BossTrigger(throne, Vector3.zero, 2); });
        // Gives the digger's move sound a length of 5.3 s before the first frame. One source plays
        // it at the start, and none plays it once the drill bool is on.
        SoundManager.Instance.snd_allOneTimeSounds.First(s => s.name == "snd_StaratelMove").GetComponent<AudioSource>().clip.length = 5.3f;
        var digger = throne.staratelController;
        Engine.Frame();
        Assert.Equal("Angry", throne.someState);
        Assert.True(throne.zoneWithSpawn.DoorsOpened);
        Assert.Equal(1, Playing("snd_StaratelMove"));
        Assert.True(Engine.RunUntil(() => digger.anima.GetBool("ifSawOffDrillOn"), 5f));
        Assert.Equal(0, Playing("snd_StaratelMove"));

        var reactions = new System.Collections.Generic.Dictionary<string, string> { ["stone"] = "PsychoMove", ["bomb"] = "Angry", ["gold"] = "Happy" };
        StaratelLoot loot = null;
        bool gold = false;
        // Watches up to ten loot throws. For each, the throne moves within 0.5 of the loot in x
        // and removes it while its arm is back. Within 1.1 s more it takes the mood mapped to the
        // loot's kind. The loop stops at the first bomb thrown after a gold one.
        for (int i = 0; i < 10; i++)
        {
            Assert.True(Engine.RunUntil(() => (loot = Object.FindObjectOfType<StaratelLoot>()) != null, 30f));
            if (gold && loot.lootName == "bomb") break;
            string kind = loot.lootName;
            Assert.True(Engine.RunUntil(() => throne.someState == "ReactStaratel", 10f));
            Assert.InRange(throne.transform.position.x - loot.transform.position.x, -0.5f, 0.5f);
            Assert.True(Engine.RunUntil(() => throne.someState == "ArmBack", 5f));
            Assert.True(loot == null);
            Assert.True(Engine.RunUntil(() => throne.someState != "ArmBack", 1.1f));
            Assert.Equal(reactions[kind], throne.someState);
            if (kind == "gold") Assert.True(digger.laser.gameObject.activeSelf && digger.laser4.gameObject.activeSelf);
            gold |= kind == "gold";
        }
        Assert.Equal("bomb", loot.lootName);
        // Once that bomb is usable it is hit with colour 1 while aim points along +z. It takes 50
        // off the throne's 200 and sets PsychoMove.
        Assert.True(Engine.RunUntil(() => throne.someState == "ReactStaratel" && loot.ifUsable, 10f));
        Input.SetAxis("AimVertical", 1f);
        Assert.True(Hit(loot, 10, 1));
        Assert.True(Engine.RunUntil(() => throne.CurrentHealth < 200, 5f));
        Assert.Equal(150, throne.CurrentHealth);
        Assert.Equal("PsychoMove", throne.someState);

        var chains = throne.GetComponentsInChildren<ChainHealth>();
        // The first chain takes 60 without hurting the throne and breaks at 100 in total. That
        // costs the throne another 50 (150 to 100, half the bar), and the broken chain then
        // refuses hits.
        Assert.True(Hit(chains[0], 60));
        Assert.Equal(150, throne.CurrentHealth);
        Assert.True(Hit(chains[0], 40));
        Assert.Equal(100, throne.CurrentHealth);
        Assert.Equal(0.5f, Gui.bossHpFill.fillAmount, 3);
        Assert.False(Hit(chains[0], 40));
        // Breaking the other two chains kills the throne, turns off the laser started just before,
        // closes the doors and hides the boss bar.
        digger.StartLasers();
        Hit(chains[1], 100);
        Hit(chains[2], 100);
        Assert.Equal("Dead", throne.someState);
        Assert.False(digger.laser.gameObject.activeSelf);
        Assert.False(throne.zoneWithSpawn.DoorsOpened);
        Assert.True(throne.EnableObjectAfterDeath.activeSelf);
        Assert.False(Gui.bossHpBar.activeSelf);
        // After 7 s the digger must stay in place through one more second, with its laser velocity
        // unchanged.
        Engine.Run(7f);
        var rest = digger.transform.position;
        var beam = digger.laser.velosity;
        Engine.Run(1f);
        Assert.Equal(rest, digger.transform.position);
        Assert.Equal(beam, digger.laser.velosity);
        // A fresh gold loot pushed with a force of 24 along x must move more than 1 in x within a
        // second.
        var far = Object.Instantiate(digger.goldLoot, Vector3.zero, Quaternion.identity).GetComponent<StaratelLoot>();
        far.addForce(new Vector3(24, 0, 0));
        Engine.Run(1f);
        Assert.True(far.transform.position.x > 1f);
        Assert.Empty(Engine.Errors);
    }

    // Before the fight green hits push the mine cart from rail to rail; it fills with gold and at the last rail the throne takes it.
    [Fact]
    public void MineCartPushedToTheEndIsTakenByTheThrone()
    {
        GoldTronController throne = null;
        Engine.Build(() => { Scenes.LevelBase(Vector3.zero); throne = Scenes.GoldThrone(Vector3.zero); });
        Engine.Frame();
        var cart = Object.FindObjectOfType<MineTrack>();
        // Before ActivateTruck the cart refuses a colour-1 hit. Afterwards it refuses colour 0,
        // takes colour 1, and refuses a second hit while moving.
        Assert.False(Hit(cart, 10, 1));
        cart.ActivateTruck();
        Assert.False(Hit(cart, 10, 0));
        Assert.True(Hit(cart, 10, 1));
        Assert.False(Hit(cart, 10, 1));
        Engine.Run(0.5f);
        // PauseMove lets the moving cart take another hit.
        cart.PauseMove();
        Assert.True(Hit(cart, 10, 1));
        float far = 0;
        // Tracks the farthest z reached. The cart must stop at its second waypoint, near z 5 and
        // not beyond 5.001, full and lit green.
        Assert.True(Engine.RunUntil(() => { far = Mathf.Max(far, cart.transform.position.z); return !cart.ifMove; }, 3f));
        Assert.InRange(far, 4.9f, 5.001f);
        Assert.Equal(cart.wayPoints[1].position, cart.transform.position);
        Assert.True(cart.ifFull && cart.trackFull.activeSelf && cart.greenlight.activeSelf);
        // One more hit sends the full cart to the last waypoint. There it can no longer be used
        // and the throne turns Happy.
        Assert.True(Hit(cart, 10, 1));
        Assert.True(Engine.RunUntil(() => !cart.ifMove, 3f));
        Assert.Equal(cart.wayPoints[2].position, cart.transform.position);
        Assert.False(cart.ifUsable);
        Assert.Equal("Happy", throne.someState);
        // The goldCart dialogue variable turns to taken within 10 s. The throne stands at the
        // cart's x, and the cart is emptied with its collider off.
        Assert.True(Engine.RunUntil(() => PixelCrushers.DialogueSystem.DialogueLua.GetVariable("goldCart").AsString == "taken", 10f));
        Assert.Equal(cart.transform.position.x, throne.transform.position.x, 1);
        Assert.False(cart.trackFull.activeSelf);
        Assert.False(cart.GetComponent<Collider>().enabled);
        Assert.True(Engine.RunUntil(() => throne.GetComponent<AIState>().AIStatus == "intro", 3f));
        Assert.Empty(Engine.Errors);
    }

    // Chess pieces take turns, never the same twice running; a fallen piece leaves the turns; the room opens when all fall.
    [Fact]
    public void ChessPiecesTakeTurnsUntilAllFall()
    {
        ShahmatRules rules = null;
        Engine.Build(() => { Scenes.LevelBase(Vector3.zero); rules = Scenes.ChessRoom(Vector3.zero); });
        Engine.Frame();
        var pieces = rules.shahmatEnemy;
        // Each piece's melee is sent spawned by hand, standing in for its spawn animation.
        foreach (var p in pieces) p._EnemyMelee.SendMessage("spawned");
        var zone = rules.GetComponent<DreamRoomManager>();
        Assert.True(zone.DoorsOpened);
        Assert.Equal("attack", pieces[0].State.AIStatus);
        Assert.Equal(3, zone.EnemyesNum);
        Engine.Run(1f);
        var king = pieces.OfType<ControllerKing>().Single();
        var tura = pieces.OfType<ControllerTura>().Single();
        var laser = ((QueenMelee)pieces.OfType<ControllerQueen>().Single()._EnemyMelee).Magic;
        float kingFar = king.transform.position.magnitude;
        bool lasered = false;
        var movers = new System.Collections.Generic.HashSet<int>();
        // Eight turns in all. Each waits up to 8 s for nowEnemy to leave the piece that had the
        // turn, firing the queen's HitStartEvent by hand when she attacks with her laser off. The
        // mover must then be back in stay.
        for (int turn = 0, prev = rules.nowEnemy; turn < 8; turn++, prev = rules.nowEnemy)
        {
            var mover = pieces[prev];
            Assert.True(Engine.RunUntil(() =>
            {
                if (mover.State.MeleeAttacking && mover is ControllerQueen && !laser.activeSelf) mover._EnemyMelee.SendMessage("HitStartEvent");
                lasered |= laser.activeSelf;
                return rules.nowEnemy != prev;
            }, 8f));
            Assert.Equal("stay", mover.State.AIStatus);
            movers.Add(prev);
            if (mover == tura)
            {
                Assert.True(Count("FireSled") > 0);
                // A ray from 1.8 above the tura along its direction, masked to the wall layer,
                // must find a wall 1.5 away. This places the tura's stop 1.5 short of the wall.
                Assert.True(Physics.Raycast(tura.transform.position + Vector3.up * 1.8f, tura._direction, out var wall, 20f, 1 << Scenes.WallLayer));
                Assert.Equal(1.5f, wall.distance, 2);
            }
        }
        Assert.Equal(3, movers.Count);
        Assert.True(king.transform.position.magnitude < kingFar);
        Assert.True(Count("KingDrop") > 0);
        Assert.True(lasered);
        // With every Wall object inactive, the tura's next move is checked to go back to stay
        // within 0.1 s of starting.
        foreach (var w in Object.FindObjectsOfType<Transform>().Where(t => t.name == "Wall")) w.gameObject.SetActive(false);
        Assert.True(Engine.RunUntil(() => tura.State.AIStatus == "move", 30f));
        Assert.True(Engine.RunUntil(() => tura.State.AIStatus == "stay", 0.1f));

        // Kills the attacking piece three times, so enemyesNums shrinks from 2 to 0.
        for (int left = 2; left >= 0; left--)
        {
            ShahmatController mover = null;
            Assert.True(Engine.RunUntil(() => (mover = pieces.FirstOrDefault(p => p.State.AIStatus == "attack")) != null, 5f));
            Assert.True(Hit(mover, 100, -1));
            Assert.True(mover.isDead);
            Assert.Equal(left, rules.enemyesNums.Count);
        }
        Assert.False(zone.DoorsOpened);
        Assert.True(zone.ifClear);
        Engine.Run(2f);
        // Two seconds after the last piece falls, every piece's AI status is none.
        Assert.DoesNotContain(pieces, p => p.State.AIStatus != "none");
        Assert.Empty(Engine.Errors);
    }

    // Spikes take half the pair's shared health and one piece; the other goes mad; the charged statue takes the rest.
    [Fact]
    public void TuraPairSharesItsHealthAndTheLastGoesMad()
    {
        ShahmatRulesBossTura rules = null;
        Engine.Build(() => { Scenes.LevelBase(Vector3.zero); rules = Scenes.TuraPair(Vector3.zero); });
        Engine.Frame();
        var a = (ControllerTuraPattern)rules.shahmatEnemy[0];
        var b = (ControllerTuraPattern)rules.shahmatEnemy[1];
        var zone = rules.GetComponent<DreamRoomManager>();
        Assert.True(Gui.bossHpBar.activeSelf);
        Assert.False(rules.snowParticles.gameObject.activeSelf);
        Assert.Equal("attack", a.State.AIStatus);
        Assert.Equal("none", b.State.AIStatus);
        // Piece a moves to its waypoint 1, leaving two post images. With b's FireTime cut to 0.5,
        // b attacks. Then a returns to waypoint 0 while b stands at its waypoint 1.
        Assert.True(Engine.RunUntil(() => a.State.AIStatus == "stay", 2f));
        Assert.Equal(a.waypoints[1].position, a.transform.position);
        Assert.Equal(2, Count("PostImage"));
        b.FireTime = 0.5f;
        Assert.True(Engine.RunUntil(() => b.State.AIStatus == "attack", 1f));
        Assert.Equal("attack", a.State.AIStatus);
        Assert.True(Engine.RunUntil(() => a.State.AIStatus == "stay", 2f));
        Assert.Equal("stay", b.State.AIStatus);
        b.FireTime = 1.5f;
        Assert.Equal(a.waypoints[0].position, a.transform.position);
        Assert.Equal(b.waypoints[1].position, b.transform.position);

        // Hitting the column and firing the spike's PeakUp kills a. bossHP reads 500 at a bar of
        // 0.5, so the full shared health is 1000.
        Assert.True(Hit(Object.FindObjectOfType<ColonnaForTrap>(), 10));
        Object.FindObjectOfType<PeakForBoss>().DoSomeAnimaEvent("PeakUp");
        Engine.Frame();
        Assert.Equal(500, rules.bossHP);
        Assert.Equal(0.5f, Gui.bossHpFill.fillAmount, 3);
        Assert.True(a.isDead);
        Assert.Equal("stay", b.State.AIStatus);
        // b stays in stay through 2.9 s and attacks within 0.2 s once a is inactive.
        Engine.Run(2.9f);
        Assert.Equal("stay", b.State.AIStatus);
        Assert.True(Engine.RunUntil(() => !a.gameObject.activeSelf, 0.2f));
        Assert.Equal("attack", b.State.AIStatus);
        Assert.True(Engine.RunUntil(() => b.State.AIStatus == "stay", 2f));
        // As with the single tura, b ends its move 1.5 short of the wall, here measured from 2.2
        // above.
        Assert.True(Physics.Raycast(b.transform.position + Vector3.up * 2.2f, b._direction, out var wall, 20f, 1 << Scenes.WallLayer));
        Assert.Equal(1.5f, wall.distance, 2);
        Engine.Run(1.9f);
        Assert.Equal("stay", b.State.AIStatus);
        foreach (var w in Object.FindObjectsOfType<Transform>().Where(t => t.name == "Wall")) w.gameObject.SetActive(false);
        Assert.True(Engine.RunUntil(() => b.State.AIStatus == "move", 5f));
        Assert.True(Engine.RunUntil(() => b.State.AIStatus == "stay", 0.1f));

        // Killing the grunt with colour -1 charges the gargoyle. Within 1 s b dies and bossHP
        // reaches 0.
        var grunt = Object.FindObjectOfType<EnemyController>();
        Assert.True(Hit(grunt, 100, -1));
        Assert.True(Object.FindObjectOfType<Gargulya>().anima.GetBool("ifCharged"));
        Assert.True(Engine.RunUntil(() => b.isDead, 1f));
        Assert.Equal(0, rules.bossHP);
        Assert.False(Gui.bossHpBar.activeSelf);
        Assert.True(rules.snowParticles.gameObject.activeSelf);
        // After the pair dies the doors stay open. One more grunt hit and 2.5 s later, the grunt
        // is dead, the doors are closed and the room is clear.
        Assert.False(zone.ifInfifinyWave);
        Assert.True(zone.DoorsOpened);
        Assert.True(Hit(grunt, 100, -1));
        Engine.Run(2.5f);
        Assert.True(grunt.isDead);
        Assert.False(zone.DoorsOpened);
        Assert.True(zone.ifClear);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Holds the movement axes at x and z for up to 5 s until the condition holds, then zeroes them
    /// so later frames get no input.
    /// </summary>
    static void Walk(float x, float z, System.Func<bool> until)
    {
        Input.SetAxis("Horizontal", x);
        Input.SetAxis("Vertical", z);
        Assert.True(Engine.RunUntil(until, 5f));
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
    }

    // Stan loses a point a hit among companions and helpers; stones break by hits, plate or key; the dialogue after moves Stan 2.
    [Fact]
    public void StanFinaleStonesHitsAndTheDialogueAfter()
    {
        Stan_Controller stan = null;
        Engine.Build(() => { Scenes.LevelBase(Vector3.zero); stan = Scenes.StanArena(Vector3.zero); });
        // Helpers appear only once the boss trigger starts the fight: none after 1 s without it,
        // and one 4 s after it.
        Engine.Run(1f);
        Assert.Equal(0, Count("StanHelper"));
        Engine.Build(() => Scenes.BossTrigger(stan, Vector3.zero, 3));
        Engine.Frame();
        var zone = stan.zoneWithSpawn;
        Assert.True(zone.DoorsOpened);
        Assert.True(Gui.bossHpBar.activeSelf);
        Assert.True(stan.crock.activeSelf && stan.demon.activeSelf);
        Assert.False(stan.rabbit.activeSelf);
        Assert.Equal(0, Count("StanHelper"));
        Engine.Run(4f);
        Assert.Equal(1, Count("StanHelper"));

        // A hit takes one of five points whatever its damage, so the bar reads 0.8. A repeat from
        // the same LastHitObject is refused, and four more hits of 1 finish Stan.
        Assert.True(Hit(stan, 100));
        Assert.Equal(0.8f, Gui.bossHpFill.fillAmount, 3);
        Assert.False(stan.bossHeath.TakeDamage(100, stan.bossHeath.LastHitObject, 0, 2));
        Assert.Equal(0.8f, Gui.bossHpFill.fillAmount, 3);

        var stones = Object.FindObjectsOfType<StoneStanArena>();
        var spawner = stones.Single(s => s.name == "SpawnStone");
        Assert.Equal(new Vector3(5.12f, 0, 5.12f), spawner.transform.position);
        Assert.Equal(new Vector3(-5.12f, 0, 5.12f), stones.Single(s => s.name == "PlateStone").transform.position);
        // The spawn stone refuses colour 1. It shows its broken art after one default hit and is
        // gone 0.2 s after the third.
        Assert.False(Hit(spawner, 10, 1));
        Assert.True(Hit(spawner, 10));
        Assert.True(spawner.artBroken.activeSelf && !spawner.artNormal.activeSelf);
        Hit(spawner, 10);
        Assert.True(spawner != null);
        Hit(spawner, 10);
        Engine.Run(0.2f);
        Assert.True(spawner == null);
        Assert.Equal(1, zone.EnemyesNum);
        Assert.Single(zone.GetComponentsInChildren<EnemyController>());

        var line = stones.Where(s => s is LineStoneStanArena).ToArray();
        // A line stone broken by three hits stays in place until the other line stone is broken
        // too; then both vanish.
        for (int i = 0; i < 3; i++) Hit(line[0], 10);
        Assert.True(line[0].artBroken.activeSelf);
        Engine.Run(0.2f);
        Assert.True(line[0] != null);
        for (int i = 0; i < 3; i++) Hit(line[1], 10);
        Engine.Run(0.2f);
        Assert.True(line[0] == null && line[1] == null);

        // Walks down until the ground button is pressed, then right until the key is picked up.
        // One heart appears, and only spawn and line stones may remain.
        Walk(0, -1, () => !Object.FindObjectOfType<GroundButtonStan>().butUp.activeSelf);
        Walk(1, 0, () => Object.FindObjectOfType<KeyStanBattle>() == null);
        Engine.Run(0.2f);
        Assert.Equal(1, Count("Heart"));
        Assert.DoesNotContain(Object.FindObjectsOfType<StoneStanArena>(), s => s.name != "SpawnStone" && s.name != "LineStone");

        for (int i = 0; i < 4; i++) Assert.True(Hit(stan, 1));
        Assert.False(zone.DoorsOpened);
        Assert.True(stan.EnableObjectAfterDeath.activeSelf && stan.EnableObject2AfterDeath.activeSelf);
        Assert.False(stan.crock.activeSelf || stan.demon.activeSelf);
        Assert.False(stan.gameObject.activeSelf);
        Assert.False(Gui.bossHpBar.activeSelf);

        var talk = Object.FindObjectOfType<DialogEndStartStan_2Move>();
        Assert.False(talk.targetToEnable[0].activeSelf);
        // Starting and then stopping the conversation swaps the enabled targets and sets Stan 2
        // moving. One second later it is 3 closer to the player.
        talk.GetComponent<PixelCrushers.DialogueSystem.ConversationTrigger>().OnUse();
        PixelCrushers.DialogueSystem.DialogueManager.StopConversation();
        Assert.True(talk.targetToEnable[0].activeSelf);
        Assert.False(talk.targetToDisable[0].activeSelf);
        Assert.True(talk.StanScript.ifMove);
        var stan2 = talk.StanScript.transform;
        float far = Vector3.Distance(stan2.position, GameManager.Instance.Player.transform.position);
        Engine.Run(1f);
        Assert.Equal(far - 3f, Vector3.Distance(stan2.position, GameManager.Instance.Player.transform.position), 2);
        Assert.True(Object.FindObjectOfType<EnemyController>().isDead);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// One Submit press: held for one frame, then released for one frame.
    /// </summary>
    static void Press()
    {
        Input.SetButton("Submit", true);
        Engine.Frame();
        Input.SetButton("Submit", false);
        Engine.Frame();
    }

    // Mashing fills the door QTE and, after a glitch, moves the boss on; the boss's QTE, armed by its clip, takes QTE strikes; a door QTE's timeout ends the QTE and tells the boss it failed.
    [Fact]
    public void QteMashingFillsTheBarAndMovesTheBossOn()
    {
        BossController boss = null;
        QteRoomController room = null;
        Engine.Build(() =>
        {
            Scenes.LevelBase(Vector3.zero);
            boss = Scenes.HeadHandsBoss(new Vector3(0, 0, 6));
            Scenes.BossTrigger(boss, Vector3.zero);
            room = Scenes.QteRoom(boss, new Vector3(0, 0, 1.5f));
        });
        Engine.Frame();
        var gm = GameManager.Instance;
        var zone = boss.zoneWithSpawn;
        room.StartNextFaza(0);
        Engine.Frame();
        var qte = (QteOneBut)Gui.QteScr;
        Assert.Same(qte, gm.QteGame);
        Assert.False(gm.Player.BehaviorState.CanMoveFreely);
        Assert.Equal(1, Count("Knock"));
        // One press raises barNum to about 4, somewhat less after a frame. The foreground's x
        // scale is barNum/50, so 50 is a full bar.
        Press();
        Assert.InRange(qte.barNum, 3.8f, 4f);
        Assert.Equal(qte.barNum / 50, qte.ForegroundSprite.localScale.x, 3);
        // A second without presses drains the bar to 0 and brings a second Knock.
        Engine.Run(1f);
        Assert.Equal(0, qte.barNum);
        Assert.Equal(2, Count("Knock"));
        int presses = 0;
        while (gm.ifQteGame && presses < 20) { Press(); presses++; }
        // Thirteen presses of about 4 give about 52 and end the QTE, while twelve give only about
        // 48. The QTE object is then destroyed and the camera glitches.
        Assert.Equal(13, presses);
        Assert.True(qte == null);
        Assert.True(gm.Camera.GetComponent<ProCamera2DGameEffects>().glitchTime > 0);
        // The phase advances only about 0.2 s after the QTE ends. The next 4 s add no knock and no
        // further phase.
        Assert.Equal(0, zone.nowFazaNum);
        Engine.Run(0.2f);
        Assert.Equal(1, zone.nowFazaNum);
        Assert.Equal("toIdle", boss.someState);
        Engine.Run(4f);
        Assert.Equal(2, Count("Knock"));
        Assert.Equal(1, zone.nowFazaNum);
        // With fazaNum forced to 2, the restarted door QTE gets no presses and is over within 4 s,
        // leaving the boss at toIdle.
        boss.fazaNum = 2;
        room.StartNextFaza(0);
        Engine.Run(4f);
        Assert.False(gm.ifQteGame);
        Assert.Equal("toIdle", boss.someState);

        var bossQte = Object.FindObjectOfType<QteOneButBoss>();
        // The boss QTE ignores presses until StartQteFromAnima fires. The first press then starts
        // the player's QTE attack and sets Pressing, and the QTE ends after 13 presses like the
        // door's.
        Press();
        Assert.False(gm.ifQteGame);
        bossQte.DoSomeAnimaEvent("StartQteFromAnima");
        Engine.Frame();
        Assert.Same(bossQte, gm.QteGame);
        Press();
        Assert.True(gm.Player.BehaviorState.IsQteAttack);
        Assert.True(bossQte.anima.IsTriggerSet("Pressing"));
        for (presses = 1; gm.ifQteGame && presses < 20; presses++) Press();
        Assert.Equal(13, presses);
        // EndAnima and 0.25 s move the zone on to phase 3.
        room.SendMessage("EndAnima");
        Engine.Run(0.25f);
        Assert.Equal(3, zone.nowFazaNum);
        Assert.Empty(Engine.Errors);
    }
}
