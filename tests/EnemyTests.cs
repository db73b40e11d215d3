/*
 * Builds arenas from enemy prefabs, steps the engine and drives the player with simulated input to
 * check enemy AI, damage rules, drops, and how DreamRoomManager counts, clears and revives its
 * enemies. Arena builds the room and runs one frame, after which the test reads each enemy back
 * from enemyes by the index it was passed in. Strike and StrikeUntil aim at a target, walk toward
 * it while it is more than 1.5 units away and swing only when close, so repeated calls first close
 * in and then attack. Clones and Played count instances by their "(Clone)" name, with Played
 * looking only under the sound manager. The boolean returned by TakeDamage is used as whether a
 * hit counted.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    static DreamRoomManager Arena(params GameObject[] wave)
    {
        DreamRoomManager zone = null;
        // The single frame after Build lets the room register its wave before enemyes is read.
        Engine.Build(() => zone = Scenes.Arena(wave));
        Engine.Frame();
        return zone;
    }

    /// <summary>
    /// Places the prefab on the ground plane, y = 0, at x and an optional z.
    /// </summary>
    static GameObject At(GameObject prefab, float x, float z = 0) => Scenes.Spawn(prefab, new Vector3(x, 0, z));

    static int Clones(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)");

    static int Played(string sound) => SoundManager.Instance.transform.Cast<Transform>().Count(t => t.name == sound + "(Clone)");

    static Transform Player => GameManager.Instance.Player.transform;

    static void Strike(Component target, string button = "X")
    {
        // The offset is flattened to the ground so only x and z steer the aim and movement axes.
        var to = target.transform.position - Player.position;
        to.y = 0;
        bool far = to.magnitude > 1.5f;
        Input.SetAxis("AimHorizontal", to.normalized.x);
        Input.SetAxis("AimVertical", to.normalized.z);
        Input.SetAxis("Horizontal", far ? to.normalized.x : 0);
        Input.SetAxis("Vertical", far ? to.normalized.z : 0);
        // Far away, the move axes walk toward the target and no button goes down; within 1.5 units
        // the player stands still and swings.
        Input.SetButton(button, !far);
        // The button is down for one frame, then 0.25 s of run time lets the swing or step play
        // out; movement is cleared afterwards, but the aim axes are left as they were set.
        Engine.Frame();
        Input.SetButton(button, false);
        Engine.Run(0.25f);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
    }

    static bool StrikeUntil(Component target, System.Func<bool> done, float seconds, string button = "X")
    {
        // Each Strike costs one frame plus 0.25 s, counted here as 0.27 s, so a 20 s budget allows
        // about 75 strikes; the final done() check reports whether the goal was reached.
        for (float t = 0; t < seconds && !done(); t += 0.27f) Strike(target, button);
        return done();
    }

    // A grunt spawned by its room strikes the player, dies under the player's sword; the room clears and it leaves sound, part and head.
    [Fact]
    public void GruntFightsAndDiesInItsRoom()
    {
        var prefab = Scenes.GruntPrefab();
        var grunt = prefab.GetComponent<EnemyController>();
        // The part gets MoveGarpunBase added, and the part and head templates give the drops names
        // that the later Find calls can match.
        grunt.Parameters.PartAfterDeath = Scenes.Template("Part");
        Scenes.Add<MoveGarpunBase>(grunt.Parameters.PartAfterDeath);
        grunt.HeadAfterDeath = Scenes.Template("Head");
        grunt.LootChance = 1;
        var zone = Arena(At(prefab, 3));
        var e = (EnemyController)zone.enemyes[0];
        Assert.Equal(1, zone.EnemyesNum);
        Assert.True(zone.DoorsOpened);
        Assert.True(Engine.RunUntil(() => e.State.IsSpawned, 1));

        // The grunt's blow takes the player from 50 to 40.
        Assert.True(Engine.RunUntil(() => GameManager.Instance.healthNow < 50, 15));
        Assert.Equal(40, GameManager.Instance.healthNow);
        Assert.True(StrikeUntil(e, () => e.isDead, 20));

        Assert.Equal(0, zone.EnemyesNum);
        Assert.True(zone.ifClear);
        Assert.False(zone.DoorsOpened);
        // Once the room is cleared, the manager's current room is its parent room again.
        Assert.Same(GameManager.Instance.parentRoomManager, GameManager.Instance.roomManager);
        Assert.Equal(1, Played("snd_enemyDeath"));
        Assert.False(e.GetComponent<CapsuleCollider>().enabled);
        Assert.False(e.agent.enabled);
        var part = GameObject.Find("Part(Clone)");
        var head = GameObject.Find("Head(Clone)");
        Assert.Equal(e.transform.position, part.transform.position);
        Assert.Same(zone.transform, part.transform.parent);
        Assert.Same(zone.transform, head.transform.parent);
        Assert.Empty(Engine.Errors);
    }

    // Attacks need stamina above 50; a hit shocks for its stun time, frost holds the grunt for frostTime; a push counts once per attack.
    [Fact]
    public void GruntStaminaShockFrostAndKnockBack()
    {
        var prefab = Scenes.GruntPrefab();
        // With regen at 0, stamina changes only when the test sets it or an attack spends it.
        prefab.GetComponent<EnemyController>().Parameters.StaminaRegenSpeed = 0;
        var zone = Arena(At(prefab, 3));
        var e = (EnemyController)zone.enemyes[0];
        var health = e.healthEnemy;
        // This hit lands right after the arena starts, before any wait for the spawn, and does not
        // count.
        Assert.False(health.TakeDamage(10, 0.1f, 0, -1));
        // At 0 stamina the grunt only backs off for 4 s and the player keeps 50 health, which fits
        // the stamina-above-50 rule.
        e.Stamina = 0;
        Engine.Run(4);
        Assert.Equal("BackFromPlayer", e.State.AIStatus);
        Assert.Equal(50, GameManager.Instance.healthNow);
        // 60 allows one attack, which spends 15 and leaves 45, below the threshold again.
        e.Stamina = 60;
        Assert.True(Engine.RunUntil(() => e.State.MeleeAttacking, 8));
        Assert.True(Engine.RunUntil(() => !e.State.MeleeAttacking, 1));
        Assert.Equal(60 - 15, e.Stamina);

        // The third argument is the shock length: 0.5 s, so the grunt is still shocked at 0.45 s
        // and free at 0.55 s.
        Assert.True(health.TakeDamage(5, 0.2f, 0.5f, -1));
        Assert.True(e.State.IsShocked);
        Engine.Run(0.45f);
        Assert.True(e.State.IsShocked);
        Engine.Run(0.1f);
        Assert.False(e.State.IsShocked);

        // The trailing true adds frost, which holds the grunt together with a shock until
        // frostTime has passed.
        Assert.True(health.TakeDamage(5, 0.3f, 0.1f, -1, true));
        Assert.True(e.State.IfFrost && e.State.IsShocked);
        Engine.Run(health.frostTime + 0.1f);
        Assert.False(e.State.IfFrost);
        Assert.False(e.State.IsShocked);

        var from = e.transform.position;
        // Two pushes in the same moment, right at strength 1 and left at strength 3, end 5 to 11
        // units to the right, so only the first push is taken.
        e.addImpulseFromEnemy(Vector3.right, 0.4f);
        e.addImpulseFromEnemy(Vector3.left * 3, 0.4f);
        Engine.Run(1);
        Assert.InRange(e.transform.position.x - from.x, 5, 11);
        // With a third argument of 2.2 the grunt is both stunned and kicked; both flags are
        // cleared 1.5 s later.
        e.addImpulseFromEnemy(Vector3.back, 0.5f, 2.2f);
        Assert.True(e.State.IsStanned && e.ifKicked);
        Engine.Run(1.5f);
        Assert.False(e.State.IsStanned || e.ifKicked);
        Assert.Empty(Engine.Errors);
    }

    // In a coloured room only hits of its colour (or colourless ones) count, a shield asks for its own; a room restart revives the dead grunt.
    [Fact]
    public void GruntColourRuleAndReboot()
    {
        var zone = Arena(At(Scenes.GruntPrefab(), 3));
        var e = (EnemyController)zone.enemyes[0];
        var health = e.healthEnemy;
        Engine.RunUntil(() => e.State.IsSpawned, 1);
        // In a room of colour 0, a colour-2 hit is refused while colour 0 and colourless (-1) hits
        // count.
        zone.ChangeRoomColor(0);
        Assert.False(health.TakeDamage(10, 0.1f, 0, 2));
        Assert.True(health.TakeDamage(10, 0.2f, 0, 0));
        Assert.True(health.TakeDamage(10, 0.3f, 0, -1));
        // A raised shield of colour 1 refuses colour 0 and accepts colour 1; three counted hits of
        // 10 take 60 down to 30.
        e.ifShieldEnemy = true; e.shieldColor = 1; e.State.ifInShield = true;
        Assert.False(health.TakeDamage(10, 0.4f, 0, 0));
        Assert.True(health.TakeDamage(10, 0.5f, 0, 1));
        Assert.Equal(30, health.CurrentHealth);
        e.State.ifInShield = false;
        // With the shield flag dropped but ifShieldEnemy still set, X strikes for 3 s never bring
        // health below 30.
        Assert.False(StrikeUntil(e, () => health.CurrentHealth < 30, 3));
        // -30 is accepted and kills the grunt from 30 health, and a dead grunt refuses further
        // hits.
        Assert.True(health.TakeDamage(-30, 0.6f, 0, 0));
        Assert.True(e.isDead && zone.ifClear);
        Assert.False(health.TakeDamage(10, 0.7f, 0, 0));

        // RebootRoom leaves the grunt inactive and alive at 60 health, with agent and collider
        // back on, until StartZone counts it again.
        zone.RebootRoom();
        Assert.False(e.gameObject.activeSelf);
        Assert.False(e.isDead || e.State.isDead);
        Assert.Equal(60, health.CurrentHealth);
        Assert.True(e.agent.enabled && e.GetComponent<CapsuleCollider>().enabled);
        zone.StartZone();
        Assert.Equal(1, zone.EnemyesNum);
        // This time it is struck with B rather than X until it dies.
        Assert.True(StrikeUntil(e, () => e.isDead, 20, "B"));
        Assert.True(zone.ifClear);
        Assert.Empty(Engine.Errors);
    }

    // The worm waits still then charges with its sound; the line worm's push bounces off a wall leaving trails; the baby's add cannot be killed.
    [Fact]
    public void WormVariants()
    {
        var line = Scenes.Worm<SealLineEnemyController>();
        line.GetComponent<SealLineEnemyController>().weaponTale = Scenes.Template("Trail");
        DreamRoomManager zone = null;
        // The wall centred at x 6 stands behind the line worm at (3, -3), in the direction of the
        // push it gets later.
        Engine.Build(() => { zone = Scenes.Arena(At(Scenes.Worm<SealEnemyController>(), 3, 3), At(line, 3, -3), At(Scenes.Worm<Second_Baby>(), -3)); Scenes.Wall(new Vector3(6, 0, -3), new Vector3(1, 4, 4)); });
        Engine.Frame();
        var seal = (EnemyController)zone.enemyes[0];
        var bouncer = (EnemyController)zone.enemyes[1];
        var baby = (EnemyController)zone.enemyes[2];
        Assert.True(Engine.RunUntil(() => seal.State.IsSpawned && bouncer.State.IsSpawned && baby.State.IsSpawned, 2));
        var start = seal.transform.position;
        Assert.True(Engine.RunUntil(() => seal.State.AIStatus == "GoToAttack", 5));
        // Until its attack begins, the seal has not moved from its spawn point.
        Assert.Equal(start, seal.transform.position);
        Assert.True(Engine.RunUntil(() => Played("snd_worm_move") > 0, 1));
        Assert.True(Engine.RunUntil(() => (seal.transform.position - Player.position).magnitude < 2, 4));

        // A push of 9 along x is stored as plain Vector3.right, so ImpulseForce keeps only the
        // direction.
        bouncer.addImpulseFromEnemy(Vector3.right * 9, 0.1f);
        Assert.Equal(Vector3.right, bouncer.ImpulseForce);
        Engine.Run(0.3f);
        // After 0.3 s the force points back along -x and the worm never got past x 5.5, the wall's
        // near face at 6 - 1 / 2.
        Assert.True(bouncer.ImpulseForce.x < 0);
        Assert.True(bouncer.transform.position.x < 5.5f);
        Assert.True(Clones("Trail") > 0);

        // The add is brought to 1 health, yet reads 10000 a frame later, and even a counted 9999
        // hit leaves it alive.
        baby.healthEnemy.TakeDamage(baby.healthEnemy.CurrentHealth - 1, 0.2f, 0, -1);
        Engine.Frame();
        Assert.Equal(10000, baby.healthEnemy.CurrentHealth);
        Assert.True(baby.healthEnemy.TakeDamage(9999, 0.3f, 0, -1));
        Engine.Frame();
        Assert.False(baby.isDead);
        Assert.Empty(Engine.Errors);
    }

    // The lancer blocks every hit but those landing while it winds up a counter-attack on the player close by; dead, its room clears.
    [Fact]
    public void LancerIsHurtOnlyWhileWindingUp()
    {
        var zone = Arena(At(Scenes.LancerPrefab(), 3));
        var e = (LancerController)zone.enemyes[0];
        var health = e.healthEnemy;
        Assert.True(Engine.RunUntil(() => e.State.IsSpawned, 1));
        Engine.Frame();
        // A blocked hit returns false, sets the IsHitBlock trigger and plays the block sound once.
        Assert.False(health.TakeDamage(10, 0.1f, 0, -1));
        Assert.True(e.m_Animator.IsTriggerSet("IsHitBlock"));
        Assert.Equal(1, Played("snd_ggAttack_NA"));
        // Three seconds later it is backing off with its 40 health untouched.
        Engine.Run(3);
        Assert.Equal("BackFromPlayer", e.State.AIStatus);
        Assert.Equal(40, health.CurrentHealth);

        // Striking close by makes it wind up; during that its immortal flag is off and a hit
        // counts.
        Assert.True(StrikeUntil(e, () => e.State.IsPreparingToAttack, 10));
        Assert.False(e.State.ifImmortal);
        Assert.True(health.TakeDamage(10, 0.2f, 0, -1));
        Assert.True(StrikeUntil(e, () => e.isDead, 20));
        Assert.Equal(1, Played("snd_flying_enemy_death"));
        Assert.True(zone.ifClear);
        Assert.Empty(Engine.Errors);
    }

    // The room makes its caster fire; the beam is cut short by the wall behind the player, hurts, lasts LaserTime; dead, it throws its part away.
    [Fact]
    public void LaserCasterFiresWithItsRoom()
    {
        var prefab = Scenes.LaserCasterPrefab();
        var caster = prefab.GetComponent<LaserCasterController>();
        // Speed and regen at 0 keep the caster at x 4 with fixed stamina, and the support chance
        // is lowered to 0.03.
        caster.Parameters.Speed = 0;
        caster.Parameters.StaminaRegenSpeed = 0;
        caster.Parameters.supportAttackChance = 0.03f;
        caster.Parameters.PartAfterDeath = Scenes.Template("Eye");
        Scenes.Add<Rigidbody>(caster.Parameters.PartAfterDeath);
        Scenes.Add<EnemyPart>(caster.Parameters.PartAfterDeath);
        DreamRoomManager zone = null;
        // The wall centred at x -2 is on the far side of the origin from the caster, so the beam
        // meets it after passing the player.
        Engine.Build(() => { zone = Scenes.Arena(At(prefab, 4)); Scenes.Wall(new Vector3(-2, 0, 0), new Vector3(1, 4, 4)); });
        Engine.Frame();
        // The room allows three lasers at a time and keeps only its first escape point.
        zone.lasersAtTime = 3;
        zone.AI_escapePoints = zone.AI_escapePoints.Take(1).ToArray();
        var e = (LaserCasterController)zone.enemyes[0];
        var melee = e.GetComponentInChildren<LaserCasterMelee>();
        e.DoManualAttack();
        Assert.Equal("OutOfPlayer", e.State.AIStatus);
        Engine.Run(0.5f);
        // The melee child's spawned message is sent by hand; for the next 2.2 s no attack starts
        // yet.
        melee.SendMessage("spawned");
        Engine.Run(2.2f);
        Assert.False(e.State.MeleeAttacking);
        Assert.True(Engine.RunUntil(() => e.State.MeleeAttacking, 1));
        Engine.Run(0.3f);
        Assert.Equal(1, Clones("LaserPrepare"));
        // HitStartEvent shows the beam, scaled to 0.55 on x, and the player drops from 50 to 30.
        melee.SendMessage("HitStartEvent");
        Engine.Frame();
        Assert.True(melee.Magic.activeSelf);
        Assert.Equal(0.55f, melee.Magic.transform.localScale.x, 2);
        Assert.Equal(30, GameManager.Instance.healthNow);
        // The beam is still on at 1.8 s and gone 0.4 s later, along with the attack.
        Engine.Run(1.8f);
        Assert.True(melee.Magic.activeSelf);
        Engine.Run(0.4f);
        Assert.False(melee.Magic.activeSelf || e.State.MeleeAttacking);

        Assert.True(StrikeUntil(e, () => e.isDead, 10));
        Assert.Equal(1, Played("snd_LaserHeadDeath"));
        var eye = GameObject.Find("Eye(Clone)").GetComponent<Rigidbody>();
        // A positive dot product with the player-to-caster vector means the eye flies away from
        // the player.
        Assert.True(Vector3.Dot(eye.velocity, e.transform.position - Player.position) > 0);
        Assert.True(zone.ifClear);
        // In the first revived life the caster is killed right after its beam starts; in the
        // second it is left attacking and does not finish within 2.5 s.
        for (int life = 0; life < 2; life++)
        {
            zone.RebootRoom(); zone.StartZone(); melee.SendMessage("spawned");
            Engine.Frame();
            e.DoManualAttack();
            Assert.True(Engine.RunUntil(() => e.State.MeleeAttacking, 1));
            if (life == 0) { melee.SendMessage("HitStartEvent"); Assert.True(e.healthEnemy.TakeDamage(100, 0.9f, 0, -1)); }
        }
        Assert.False(Engine.RunUntil(() => !e.State.MeleeAttacking, 2.5f));
        Assert.Empty(Engine.Errors);
    }

    // The boomber waits until the player comes near, teleports away unhurt, then throws three bombs after their warnings; damage kills it.
    [Fact]
    public void BoomberTeleportsAndThrowsThreeBombs()
    {
        var zone = Arena(At(Scenes.BoomberPrefab(Scenes.Template("Bomb")), 5));
        var e = (BoomberController)zone.enemyes[0];
        var melee = e.GetComponentInChildren<BoomberMelee>();
        Engine.Run(0.5f);
        melee.SendMessage("spawned");
        Engine.Run(1);
        // After its spawn it has not moved from x 5 while the player stands still.
        Assert.Equal(new Vector3(5, 0, 0), e.transform.position);

        // Walking right brings the player close until the teleport starts; while teleporting the
        // boomber is immortal and refuses hits.
        Input.SetAxis("Horizontal", 1);
        Assert.True(Engine.RunUntil(() => e.State.ifTeleportIn, 3));
        Input.SetAxis("Horizontal", 0);
        Assert.True(e.State.ifImmortal);
        Assert.False(e.healthEnemy.TakeDamage(10, 0.1f, 0, -1));
        var from = e.transform.position;
        Assert.True(Engine.RunUntil(() => !e.State.ifTeleportIn, 2));
        Assert.True((e.transform.position - from).magnitude > 2);
        Assert.False(e.State.ifImmortal);

        Assert.True(Engine.RunUntil(() => e.State.MeleeAttacking, 10));
        // Each round waits 0.35 s for the i-th warning clone, then HitStartEvent throws a bomb and
        // NextAttack moves to the next one.
        for (int i = 1; i <= 3; i++)
        {
            Engine.Run(0.35f);
            Assert.Equal(i, Clones("BombPrepare"));
            melee.SendMessage("HitStartEvent");
            melee.SendMessage("NextAttack");
        }
        Assert.Equal(3, Clones("Bomb"));
        // The thrown bombs hang under the room.
        Assert.Same(zone.transform, GameObject.Find("Bomb(Clone)").transform.parent);
        Assert.Equal("AfterAttack", e.State.AIStatus);
        Assert.False(e.State.MeleeAttacking);
        // Back in its Attack state, a counted hit sends it into another teleport.
        Assert.True(Engine.RunUntil(() => e.State.AIStatus == "Attack", 10));
        Assert.True(e.healthEnemy.TakeDamage(10, 0.15f, 0, -1));
        Assert.True(e.State.ifTeleportIn);
        Assert.True(Engine.RunUntil(() => !e.State.ifTeleportIn, 2));

        // 40 more after the earlier 10 kills it and clears the room.
        Assert.True(e.healthEnemy.TakeDamage(40, 0.2f, 0, -1));
        Assert.True(e.isDead && zone.ifClear);
        Assert.Equal(1, Played("snd_flying_enemy_death"));
        Assert.Empty(Engine.Errors);
    }

    // The archer counts once in its room, shoots along the line fixed when its attack began, and dead, clears the room.
    [Fact]
    public void ArcherShootsAlongTheLineItAimedAt()
    {
        // 1 << PlayerLayer is a layer mask holding only the player layer.
        var prefab = Scenes.ArcherPrefab(Scenes.ArrowPrefab(1 << Scenes.PlayerLayer));
        prefab.GetComponent<ArcherController>().Parameters.Speed = 1;
        var zone = Arena(At(prefab, 5));
        var e = (ArcherController)zone.enemyes[0];
        Engine.Run(1);
        Assert.Equal(1, zone.EnemyesNum);
        Assert.True(Engine.RunUntil(() => e.State.AIStatus == "Attack", 5));
        // The aim is saved when the attack starts; the player then steps 3 units along z, and the
        // arrow still flies along the saved aim and misses, so health stays at 50.
        var aim = e._direction;
        Player.position += new Vector3(0, 0, 3);
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Arrow>() != null, 2));
        var arrow = Object.FindObjectOfType<Arrow>();
        Assert.True(aim.normalized == arrow.velosity);
        var from = arrow.transform.position;
        Engine.Run(0.5f);
        Assert.True(aim.normalized == (arrow.transform.position - from).normalized);
        Assert.Equal(50, GameManager.Instance.healthNow);

        Assert.True(StrikeUntil(e, () => e.isDead, 20));
        Assert.Equal(0, zone.EnemyesNum);
        Assert.True(zone.ifClear);
        Assert.Empty(Engine.Errors);
    }

    // The bull charges along x through the player (80 and a shove), is stunned by the wall behind at speed, and only then takes hits until it dies.
    [Fact]
    public void BullChargesIntoTheWallAndIsHurtOnlyStunned()
    {
        DreamRoomManager zone = null;
        Engine.Build(() => { zone = Scenes.Arena(At(Scenes.BullPrefab(), 9)); Scenes.Wall(new Vector3(-2, 0, 0), new Vector3(1, 4, 6)); });
        Engine.Frame();
        // 500 health lets the charge be measured without killing the player.
        GameManager.Instance.healthNow = 500;
        var e = (BullEnemyController)zone.enemyes[0];
        var health = e.GetComponent<HealthEnemy>();
        Assert.True(Engine.RunUntil(() => e.State.AIStatus == "Run", 6));
        // At timeScale 2 the stun is expected 1 to 1.3 s of Time.time after the run starts, and no
        // hit counts while the bull is running.
        Time.timeScale = 2;
        float started = Time.time;
        Assert.False(health.TakeDamage(10, 0.1f, 0, -1));
        Assert.True(Engine.RunUntil(() => GameManager.Instance.healthNow < 500, 3));
        // The charge deals 80: 500 to 420.
        Assert.Equal(420, GameManager.Instance.healthNow);
        Assert.True(Engine.RunUntil(() => e.State.AIStatus == "WallStanned", 1));
        // The bull's x minus 0.75 stays past -1.51, just short of the wall's near face at -2 + 1 /
        // 2 = -1.5.
        Assert.True(e.transform.position.x - 0.75f > -1.51f);
        Assert.InRange(Time.time - started, 1, 1.3f);
        Time.timeScale = 1;
        Assert.Equal(1, Played("snd_BullWallStan"));
        // The player has been shoved sideways past z 1.
        Assert.True(Player.position.z > 1);
        // Stunned, the bull now counts a hit.
        Assert.True(health.TakeDamage(-10, 0.2f, 0, -1) && health.CurrentHealth == 30);
        Assert.True(StrikeUntil(e, () => e.isDead, 20));
        Assert.True(zone.ifClear);
        Assert.Empty(Engine.Errors);
    }

    // A flyer in view drops bombs on the ground under it, one far away stays idle; killed, it is revived by its endless room later on.
    [Fact]
    public void FlyerDropsBombsAndIsRevivedByItsRoom()
    {
        var bomb = Scenes.Template("FlyBomb");
        DreamRoomManager zone = null;
        // The second flyer sits 25 units away along z; the room is set as an endless wave with
        // rebornTime 12.
        Engine.Build(() => { zone = Scenes.Arena(At(Scenes.FlyerPrefab(bomb), 3), At(Scenes.FlyerPrefab(bomb), 0, 25)); zone.ifInfifinyWave = true; zone.rebornTime = 12; });
        Engine.Frame();
        var e = (RandomFlyEnemy)zone.enemyes[0];
        var far = zone.enemyes[1];
        // The first bomb lands within 4 s at ground level, under the flyer, and the second follows
        // within 1.6 s.
        Assert.True(Engine.RunUntil(() => Clones("FlyBomb") == 1, 4));
        var dropped = GameObject.Find("FlyBomb(Clone)").transform.position;
        Assert.Equal(0, dropped.y);
        Assert.True((dropped - e.transform.position).magnitude < 0.2f);
        Assert.True(Engine.RunUntil(() => Clones("FlyBomb") == 2, 1.6f));
        Assert.Equal(new Vector3(0, 0, 25), far.transform.position);

        Assert.True(StrikeUntil(e, () => e.isDead, 10));
        Assert.Equal(1, Played("snd_flying_enemy_death"));
        // After the kill, only the far flyer is still counted.
        Assert.Equal(1, zone.EnemyesNum);
        Assert.True(Time.time < 9.5f);
        // Running until Time.time reaches 12.1 passes rebornTime 12; the killed flyer is active
        // again, counted, and dropping bombs.
        Engine.Run(12 - Time.time + 0.1f);
        Assert.True(e != null && e.gameObject.activeInHierarchy);
        Assert.False(e.isDead);
        Assert.Equal(2, zone.EnemyesNum);
        int bombs = Clones("FlyBomb");
        Assert.True(Engine.RunUntil(() => Clones("FlyBomb") > bombs, 2));
        Assert.Empty(Engine.Errors);
    }

    // The sunk spawner sends out up to two hopping bombs; one kicked back into it knocks it out, it rises and stands, and dies to the sword.
    [Fact]
    public void KickedBombKnocksOutTheSpawner()
    {
        var zone = Arena(At(Scenes.BombSpawnerPrefab(Scenes.Template("Boom")), 4));
        var e = (BombSpawner)zone.enemyes[0];
        // The player's melee needs a kick prefab for the Kick button to do anything.
        GameManager.Instance.Player.GetComponentInChildren<CharacterMelee>().kick = Scenes.KickPrefab();
        Engine.Frame();
        Assert.Equal(1, zone.EnemyesNum);
        // While sunk the spawner refuses hits, then puts out two bombs within 2.5 s.
        Assert.False(e.GetComponent<HealthEnemy>().TakeDamage(10, 0.1f, 0, -1));
        Assert.True(Engine.RunUntil(() => e.spawnNum == 2, 2.5f));
        Engine.Run(1);
        Assert.Equal(2, Object.FindObjectsOfType<FollovingBombJump>().Length);

        FollovingBombJump Nearest() => Object.FindObjectsOfType<FollovingBombJump>().OrderBy(b => b.transform.position.magnitude).First();
        // Waits until the bomb nearest the origin is within 2.2, then kicks toward +x; the spawner
        // leaves its normal state and one bomb is left.
        Assert.True(Engine.RunUntil(() => Nearest().transform.position.magnitude < 2.2f, 3));
        Input.SetAxis("AimHorizontal", 1);
        Input.SetButton("Kick", true);
        Engine.Frame();
        Input.SetButton("Kick", false);
        Assert.True(Engine.RunUntil(() => !e.ifNormal, 2));
        Assert.Single(Object.FindObjectsOfType<FollovingBombJump>());

        Assert.True(Engine.RunUntil(() => e.State.IsSpawned, 1.5f));
        Assert.True(Engine.RunUntil(() => ((AIStateBomb)e.State).ifGoDown, 4));
        // Once it goes down again, a fresh bomb placed at the spawner and pushed brings it back up
        // within 1.5 s, and sword strikes then finish it within 3 s.
        Scenes.Spawn(e.ObjectsToSpawn[0], e.transform.position).GetComponent<FollovingBombJump>().addImpulseFromEnemy(Vector3.right * 0.5f, 1, 1);
        Assert.True(Engine.RunUntil(() => e.State.IsSpawned, 1.5f));
        Assert.True(StrikeUntil(e, () => e.isDead, 3));
        Assert.Equal(0, zone.EnemyesNum);
        Assert.True(zone.ifClear);
        Assert.Empty(Engine.Errors);
    }

    // The popcorn bites the player within 1 unit at most every 0.5 s, keeps within 3 units of its spawn, and dies to the sword into coins.
    [Fact]
    public void PopCornBitesWandersAndDropsCoins()
    {
        PopCorn pop = null;
        // Spawned 0.5 units from the origin, within its one-unit bite range.
        Engine.Build(() => { Scenes.Arena(); pop = At(Scenes.PopCornPrefab(Scenes.Template("Coin")), 0.5f).GetComponent<PopCorn>(); });
        Engine.Frame();
        // One bite takes 5 (50 to 45), and no second bite lands within the next 0.45 s.
        Assert.True(Engine.RunUntil(() => GameManager.Instance.healthNow < 50, 2.5f));
        Assert.Equal(45, GameManager.Instance.healthNow);
        Engine.Run(0.45f);
        Assert.Equal(45, GameManager.Instance.healthNow);
        float farthest = 0;
        // Over 600 frames its farthest distance from the spawn point stays between 1 and 3.1.
        for (int i = 0; i < 600; i++)
        {
            Engine.Frame();
            farthest = Mathf.Max(farthest, (pop.transform.position - new Vector3(0.5f, 0, 0)).magnitude);
        }
        Assert.InRange(farthest, 1, 3.1f);

        // Two calls with the same 0.1 second argument: the first counts and the repeat is refused.
        Assert.True(pop.TakeDamage(10, 0.1f, 0, 2));
        Assert.False(pop.TakeDamage(10, 0.1f, 0, 2));
        // Once killed, the popcorn is gone, plays its death sound once and leaves three coins.
        Assert.True(StrikeUntil(pop, () => pop == null, 5));
        Assert.Equal(1, Played("snd_popCornDeath"));
        Assert.Equal(3, Clones("Coin"));
        Assert.Empty(Engine.Errors);
    }

    // Stan's helper walks off and goes; the crock swoops on the player and fires three bullets apart, the demon leaves three fire cells on the player, the rabbit one on the 2.56 grid.
    [Fact]
    public void CompanionsSwoopOnThePlayer()
    {
        CrockHelper crock = null;
        StanHelper stan = null;
        Engine.Build(() =>
        {
            Scenes.Arena();
            crock = Scenes.Helper<CrockHelper>(new Vector3(8, 0, 8), Scenes.ArrowPrefab(1 << Scenes.EnemyLayer));
            Scenes.Helper<DemonHelper>(new Vector3(-8, 0, 8), Scenes.Template("DemonCell"));
            Scenes.Helper<RabbitHelper>(new Vector3(8, 0, -8), Scenes.Template("RabbitCell"));
            stan = Scenes.Helper<StanHelper>(new Vector3(0, 0, -8), null);
            stan.speed = 2; stan.moveWay = 3;
        });
        Player.position = new Vector3(-3.5f, 0, -1.5f);
        Engine.Frame();
        Engine.Run(1);
        // After 1 s at speed 2, Stan has moved from z -8 to -10; 0.6 s later it is gone.
        Assert.Equal(-10, stan.transform.position.z, 1);
        Engine.Run(0.6f);
        Assert.True(stan == null);

        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Arrow>().Length == 3, 6));
        var shots = Object.FindObjectsOfType<Arrow>().Select(a => a.velosity).ToArray();
        // The three arrows are 120 degrees apart, and the crock then returns to its base position.
        Assert.Equal(120, Vector3.Angle(shots[0], shots[1]), 1);
        Assert.Equal(120, Vector3.Angle(shots[1], shots[2]), 1);
        Assert.True(Played("snd_CrockHelper_shoot") > 0);
        Assert.True(Engine.RunUntil(() => (crock.transform.position - crock.basePos).magnitude < 0.1f, 1.5f));

        Assert.True(Engine.RunUntil(() => Clones("DemonCell") == 3 && Clones("RabbitCell") == 1, 8));
        // Each demon cell sits exactly on the player's position.
        Assert.All(Object.FindObjectsOfType<Transform>().Where(t => t.name == "DemonCell(Clone)"), t => Assert.True(t.position == Player.position));
        // The player is at (-3.5, 0, -1.5); rounding -3.5 / 2.56 ≈ -1.37 and -1.5 / 2.56 ≈ -0.59
        // to the nearest whole number gives -1 on both axes, which fits the cell at (-2.56, 0,
        // -2.56).
        Assert.True(GameObject.Find("RabbitCell(Clone)").transform.position == new Vector3(-2.56f, 0, -2.56f));
        Assert.Empty(Engine.Errors);
    }
}
