/*
 * Builds each boss encounter in code: a root object with the boss controller, its parts, the
 * templates its attacks spawn and the zone or trigger around it, with references set through the
 * lambdas passed to Add. Small helpers make the pieces that are shared: damage-number, bullet,
 * ring and loot templates, named point transforms, a boss zone and an entrance trigger. Order
 * matters wherever a part refers back to its boss. The boss component must exist before the
 * health, chain or helper parts that point at it are added, so those come after it or inside its
 * own lambda.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

/// <summary>The boss rooms, built as their scenes hold them: the boss with its parts and prefabs, its zone and its trigger.</summary>
public static partial class Scenes
{
    /// <summary>
    /// Each call makes a new template. HeadHandsBoss and GoldThrone share one across all their
    /// parts, while BabyBoss and StanArena make their own.
    /// </summary>
    static GameObject NumberPrefab()
    {
        var go = Template("DamageNumber");
        Add<DamageNumber>(go, d => d.numberText = Label("Text", go.transform));
        return go;
    }

    static GameObject BulletPrefab(string name)
    {
        var go = Template(name);
        Add<BaseMagic>(go);
        return go;
    }

    /// <summary>
    /// The ring template keeps a reference to the bullet template it fires.
    /// </summary>
    static GameObject RingPrefab(string name, GameObject bullet)
    {
        var go = Template(name);
        Add<ManySideBullets>(go, m => m.bullet = bullet);
        return go;
    }

    /// <summary>
    /// Makes one object per position, all with the same name, and returns their transforms in input
    /// order. Passing new Vector3[n], as the head and the QTE room do, gives n points all at the
    /// zero vector.
    /// </summary>
    static Transform[] Points(string name, Transform parent, params Vector3[] at) =>
        Array.ConvertAll(at, p => Obj(name, parent, p).transform);

    /// <summary>A boss's arena: shuts while the boss lives; spawns only when asked to unless types are given.</summary>
    public static ZoneWithSpawn BossZone(Vector3 position, Vector3 size, params GameObject[] types)
    {
        var go = Obj("BossZone", null, position);
        Box(go, size);
        // IfManualSpawn is true exactly when no enemy types are passed. Every boss in this file
        // calls BossZone with none, so each of their zones is manual. Loot from enemies is
        // switched off.
        return Add<ZoneWithSpawn>(go, z => { z.enemyesTypes = types; z.IfManualSpawn = types.Length == 0; z.ifNoLootFromEnemy = true; });
    }

    /// <summary>The trigger at the arena's entrance that starts the boss and its music.</summary>
    public static BossFinalZone BossTrigger(BossControllerBase boss, Vector3 position, int music = 0)
    {
        var go = Obj("BossFinalZone", null, position);
        Box(go, new Vector3(2, 4, 2));
        return Add<BossFinalZone>(go, z => { z.CollisionMask = 1 << PlayerLayer; z.bossController = boss; z.bossMusNum = music; });
    }

    // ---- the first boss: falling rocks, spawns, two sweeping guns, cover bombing ----
    public static Boss PhaseBoss()
    {
        var root = Obj("Boss1");
        // Three points 4 units apart along x, turned back into GameObjects because the three
        // spawners take them in that form.
        var points = Array.ConvertAll(Points("Point", root.transform, new Vector3(-4, 0, 0), new Vector3(0, 0, 0), new Vector3(4, 0, 0)), t => t.gameObject);
        var bullet = BulletPrefab("GunBullet");
        // This local function captures root and bullet, so both guns share one bullet template.
        BossGun Gun(string name, float x, float side)
        {
            var go = Obj(name, root.transform, new Vector3(x, 0, 0));
            // A side of -1 mirrors the gun on x. The left gun at x -8 keeps scale 1, and the right
            // gun at x 8 gets -1.
            go.transform.localScale = new Vector3(side, 1, 1);
            Box(go, new Vector3(1, 1, 8));
            return Add<BossGun>(go, g => { g.Bullet = bullet; g.speedZ = 0.1f; });
        }
        return Add<Boss>(root, b =>
        {
            // Each spawner gets its own template but the same three points.
            b.spawnFallenObj = Add<SpawnFallenObj>(Obj("Fallen", root.transform), s => { s.ObjectsToSpawn = new[] { Template("Rock") }; s.PointsToSpawn = points; });
            b.spawnObjectsToPoints = Add<SpawnObjectsToPoints>(Obj("Spawner", root.transform), s => { s.ObjectsToSpawn = new[] { Template("Minion") }; s.PointsToSpawn = points; });
            b.coverBombing = Add<CoverBombing>(Obj("Bombing", root.transform), s => { s.ObjectsToSpawn = new[] { Template("Bomb") }; s.PointsToSpawn = points; });
            b.bossGun_L = Gun("GunL", -8, 1);
            b.bossGun_R = Gun("GunR", 8, -1);
        });
    }

    // ---- the head-and-hands boss ----
    public static BossController HeadHandsBoss(Vector3 position)
    {
        var root = Obj("HeadHandsBoss", null, position);
        Add<BossState>(root);
        // One number template is shared by both hands and the head.
        var number = NumberPrefab();
        var boss = Add<BossController>(root, b =>
        {
            b.CurrentHealth = 200;
            b.zoneWithSpawn = BossZone(position, new Vector3(16, 4, 16));
            b.doorToBossEnd = Hidden("DoorToBossEnd", root.transform);
        });
        // Gives a part a 2 x 2 x 2 box and a BossHealth that reports to the boss. boss is assigned
        // before the first call, so the capture holds the controller, not null.
        void Health(GameObject go) { Box(go, new Vector3(2, 2, 2), false); Add<BossHealth>(go, h => { h.bossBase = boss; h.DamageNumber = number; }); }
        // The left hand at x -3 gets toRight 1, and the right hand at x 3 gets -1.
        Hand MakeHand(string name, float x, int toRight)
        {
            var go = Obj(name, root.transform, new Vector3(x, 0, -2));
            Health(go);
            var box = Obj("HitBox", go.transform);
            // Box returns the collider it adds, and that collider is also stored on the hit box.
            // The hit box deals 20 to the player layer.
            var hitBox = Add<HitBox>(box, h => { h.CollisionMask = 1 << PlayerLayer; h.Damage = 20; h.boxCollider = Box(box, new Vector3(3, 2, 3)); });
            return Add<Hand>(go, h =>
            {
                h.baseBoss = boss; h.toRight = toRight; h.hitBox = hitBox;
                h.anima = Add<Animator>(Obj("Art", go.transform));
                // The line start is mirrored and doubled under the root: the left hand at x -3
                // gets x 6, and the right hand at x 3 gets x -6.
                h.lineMovePos = Obj("LineStart", root.transform, new Vector3(-2 * x, 0, 0)).transform;
                h.Bomb = Template("HandBomb"); h.HandColl = Obj("HandColl", go.transform);
                h.hitHorVfx = Template("HitDust"); h.hitHorMoveVfx = Template("MoveDust");
                // Both hit and move points are the hand's own transform.
                h.p_horHit = go.transform; h.p_hor = go.transform;
            });
        }
        boss.handL = MakeHand("HandL", -3, 1);
        boss.handR = MakeHand("HandR", 3, -1);
        var head = Obj("Head", root.transform, new Vector3(0, 0, 2));
        Health(head);
        boss.head = Add<Head>(head, h =>
        {
            h.baseBoss = boss;
            h.anima = Add<Animator>(Obj("Art", head.transform));
            h.lineMovePos = Obj("LaserLeft", root.transform, new Vector3(-6, 0, 0)).transform;
            h.lineMovePos2 = Obj("LaserRight", root.transform, new Vector3(6, 0, 0)).transform;
            h.ManyBullets = RingPrefab("Fan", BulletPrefab("FireBall"));
            h.oneDeathBoom = Template("DeathBoom");
            // Eight boom points, all at the head's origin.
            h.oneDeathBoomPoss = Points("BoomPoint", head.transform, new Vector3[8]);
        });
        return boss;
    }

    /// <summary>The trigger at the player's feet that sends "StartAll" to the boss.</summary>
    public static EnterZoneTrigger StartAllTrigger(GameObject target, Vector3 position)
    {
        var go = Obj("EnterZone", null, position);
        Box(go, new Vector3(2, 4, 2));
        return Add<EnterZoneTrigger>(go, t => { t.CollisionMask = 1 << PlayerLayer; t.objectToMessage = target; });
    }

    // ---- the baby boss among its candles ----
    public static BossBabyController BabyBoss(Vector3 position)
    {
        var root = Obj("BabyBoss", null, position);
        Add<BassBabyState>(root);
        Add<NavMeshAgent>(root, a => a.speed = 4f);
        // The waypoints have no parent, so each one is given as position plus an offset: 2 ahead,
        // 3 right and 3 left.
        var waypoints = Points("Waypoint", null, position + new Vector3(0, 0, 2), position + new Vector3(3, 0, 0), position + new Vector3(-3, 0, 0));
        var candles = Obj("Candles", null, position);
        // Subtracting position turns a waypoint back into its offset, which is then pushed 0.88
        // along z. For example, the waypoint at position + (3,0,0) gives a candle at (3,0,0.88).
        foreach (var w in waypoints) Add<Candle>(Obj("Candle", candles.transform, w.position - position + Vector3.forward * 0.88f));
        // Five more candles on a ring of radius 6, 72 degrees apart. For i = 1, rotating (6,0,0)
        // by 72 degrees about y gives about (1.85,0,-5.71). That makes eight candles with the
        // three above.
        for (int i = 0; i < 5; i++) Add<Candle>(Obj("Candle", candles.transform, Quaternion.Euler(0, 72 * i, 0) * new Vector3(6, 0, 0)));
        var pentagram = Template("Pentagram");
        Add<CandlePentagramFire>(pentagram, p => p.fireBox = Hidden("FireBox", pentagram.transform));
        return Add<BossBabyController>(root, b =>
        {
            b.m_Animator = Add<Animator>(Obj("Art", root.transform));
            b.zoneWithSpawn = BossZone(position, new Vector3(16, 4, 16));
            // The health is added inside the controller's lambda, so it can point at b, the
            // controller being set up.
            b.bossHeath = Add<BossHealth>(root, h => { h.bossBase = b; h.DamageNumber = NumberPrefab(); });
            b.bossCandles = Add<BossCandles>(candles, c => c.bossBabyController = b);
            b.Waypoints = waypoints;
            b.ManyBullets = RingPrefab("BabyRing", BulletPrefab("BabyFire"));
            b.FirePentagramm = pentagram;
            b.screamObj = Template("PreScream"); b.screamBoomObj = Template("ScreamBoom"); b.shieldObj = Template("Shield");
            b.SecondBaby_obj = EnemyPrefab<Second_Baby>("SecondBaby", 100);
            b.EnableObjectAfterDeath = Obj("Reward", null, position);
            b.BoomDoorEffect = Hidden("BoomDoor", root.transform);
            b.cryTime = 2f;
        });
    }

    // ---- the shield crab and its bomb tree, the first wave of a fight zone ----
    public static ShieldCrabController ShieldCrab(Vector3 position, out DreamRoomManager zone)
    {
        // The room sits at the origin whatever position is passed. The tree goes 6 units ahead of
        // the crab, and the pool goes at the crab's position.
        var room = Room("CrabRoom", Vector3.zero, true);
        var tree = Obj("BombTree", room.transform, position + new Vector3(0, 0, 6));
        var pool = Obj("Pool", room.transform, position);
        var bigBomb = Template("BigBomb");
        Add<GarpunFruct>(bigBomb, f => { f.TargetCursor = Template("BombCursor"); f.CatchEffect = Template("Catch"); });
        var bomb = Template("Bomb");
        Add<MoveGarpunBase>(bomb);
        var prefab = EnemyPrefab<ShieldCrabController>("ShieldCrab", 300, c =>
        {
            c.jumpSpawnObj = Template("JumpDust"); c.ShieldUpSpawnObj = GruntPrefab(); c.poolForEnemyes = pool;
            c.Parameters.DistanceToAttack = 0.1f;
        }, false);
        // The tree and the zone need the spawned crab's component, not the prefab's, so
        // GetComponent is called on the instance.
        var crab = Spawn(prefab, position).GetComponent<ShieldCrabController>();
        crab.bigTreeWithBombs = Add<BigTreeWithBombs>(tree, t =>
        {
            t.bomb = bomb; t.bigBomb = bigBomb; t.shieldCrabController = crab;
            // Ten bomb points, all at the tree's origin; the int from the array is ignored.
            t.bombPoints = new System.Collections.Generic.List<Transform>(Points("BombPoint", tree.transform, Array.ConvertAll(new int[10], i => new Vector3(0, 0, 0))));
        });
        // The out parameter is assigned only here, with the crab as the fight zone's one enemy.
        zone = FightZone("CrabZone", room.transform, Vector3.zero, new Vector3(4, 4, 4), new[] { crab.gameObject });
        return crab;
    }

    static GameObject LootPrefab(string name, string lootName)
    {
        var go = Template(name);
        // The three loot kinds differ only in their template name and lootName string. Their wall
        // mask matches the arena's wall layer.
        Add<StaratelLoot>(go, l =>
        {
            l.lootName = lootName; l.art = Obj("Art", go.transform); l.green = Obj("Green", go.transform);
            l.BoomObj = Template("LootBoom"); l.BoomObjBig = Template("LootBoomBig");
            l.TargetCursor = Template("LootCursor"); l.CatchEffect = Template("Catch");
            l.CollisionWallMask = 1 << WallLayer;
        });
        return go;
    }

    // ---- the gold throne, its prospector, its chains and the mine cart, inside the arena (loot lands in it) ----
    public static GoldTronController GoldThrone(Vector3 position)
    {
        var arena = Obj("GoldArena", null, position);
        var wall = Obj("Wall", arena.transform, new Vector3(0, 0, 10));
        // The wall is on WallLayer so the lasers' and loots' wall masks see it.
        wall.layer = WallLayer;
        Box(wall, new Vector3(30, 4, 1), false);
        var throneObj = Obj("GoldThrone", arena.transform, new Vector3(0, 0, 8));
        Add<GoldTronState>(throneObj);
        var number = NumberPrefab();
        var throne = Add<GoldTronController>(throneObj, t =>
        {
            t.anima = Add<Animator>(Obj("Art", throneObj.transform));
            t.speed = 6f;
            t.zoneWithSpawn = BossZone(position, new Vector3(20, 4, 20));
            t.tronHand = Obj("Hand", arena.transform);
            t.handBoom = Template("HandBoom");
            t.leftPoint = Obj("Left", arena.transform, new Vector3(-6, 0, 8)).transform;
            t.rightPoint = Obj("Right", arena.transform, new Vector3(6, 0, 8)).transform;
            t.bullet = BulletPrefab("ThroneBullet");
            t.EnableObjectAfterDeath = Obj("Reward", arena.transform);
            t.stoneFall = Template("FallingStone");
            t.bombPoints = new System.Collections.Generic.List<Transform>(Points("StonePoint", arena.transform, new Vector3(-3, 0, 3), new Vector3(0, 0, 3), new Vector3(3, 0, 3)));
        });
        // The health is added after the controller exists because it refers to throne.
        throne.bossHeath = Add<BossHealth>(throneObj, h => { h.bossBase = throne; h.DamageNumber = number; });
        for (int i = 0; i < 3; i++)
            Add<ChainHealth>(Obj("Chain", throneObj.transform, new Vector3(2 * i - 2, 0, 1)), c => { c.bossBase = throne; c.DamageNumber = number; });
        var digger = Obj("Prospector", arena.transform, new Vector3(-4, 0, 4));
        // Each call adds one more laser child under the prospector.
        LaserWeapon Laser(int i) => Add<LaserWeapon>(Obj("Laser" + i, digger.transform), l => l.CollisionWallMask = 1 << WallLayer);
        throne.staratelController = Add<StaretelController>(digger, s =>
        {
            s.anima = Add<Animator>(Obj("Art", digger.transform));
            s.speed = 10f; s.bulletTime = 1000f;
            // Each waypoint array holds one point: LU (-4,5), LD (-4,3), RU (4,5) and RD (4,3) in
            // x and z.
            s.waypointsLU = Points("LU", arena.transform, new Vector3(-4, 0, 5)); s.waypointsLD = Points("LD", arena.transform, new Vector3(-4, 0, 3));
            s.waypointsRU = Points("RU", arena.transform, new Vector3(4, 0, 5)); s.waypointsRD = Points("RD", arena.transform, new Vector3(4, 0, 3));
            s.laser = Laser(1); s.laser2 = Laser(2); s.laser3 = Laser(3); s.laser4 = Laser(4);
            s.bossController = throne;
            s.stoneLoot = LootPrefab("StoneLoot", "stone"); s.goldLoot = LootPrefab("GoldLoot", "gold"); s.bombLoot = LootPrefab("BombLoot", "bomb");
            s.bullet = BulletPrefab("DiggerBullet");
            s.cornerPoint = Obj("Corner", arena.transform, new Vector3(-8, 0, 8)).transform;
        });
        var cart = Obj("MineCart", arena.transform);
        Box(cart, new Vector3(1, 1, 1));
        // The Dialogue System trigger runs this Lua, setting the goldCart variable to 'taken'.
        Add<PixelCrushers.DialogueSystem.LuaTrigger>(cart, l => l.luaCode = "Variable['goldCart'] = 'taken'");
        Add<MineTrack>(cart, m =>
        {
            m.trackEmpty = Obj("Empty", cart.transform); m.trackFull = Obj("Full", cart.transform); m.greenlight = Obj("Green", cart.transform);
            m.wayPoints = Points("Rail", arena.transform, new Vector3(-8, 0, 2), new Vector3(-8, 0, 5), new Vector3(-3, 0, 5));
            m.GoldPointNum = 1; m.goldTronController = throne;
        });
        return throne;
    }

    // ---- the chess rooms ----
    static GameObject PiecePrefab<T, M>(string name, Action<T> set, Action<M> setMelee) where T : ShahmatController where M : EnemyMeleeBase
    {
        var go = Body<AIState, HealthEnemy>(name, 100);
        // The kinematic rigidbody leaves its movement to code rather than physics.
        Add<Rigidbody>(go, r => r.isKinematic = true);
        Add<T>(go, e => { e.CollisionWallMask = 1 << WallLayer; set(e); });
        var melee = Obj("Melee", go.transform);
        Add<Animator>(melee);
        Add<SpriteRenderer>(melee);
        Add<M>(melee, setMelee);
        return go;
    }

    static GameObject FireSledPrefab()
    {
        var go = Template("FireSled");
        Box(go, new Vector3(1.44f, 1, 1));
        // The sled's lava deals 10 to the player layer, with an end timer of 5 and a sled life
        // time of 2.
        Add<LavaZone>(go, l => { l.CollisionMask = 1 << PlayerLayer; l.Damage = 10; l.EndTimer = 5; });
        Add<FireSled>(go, f => f.lifeTime = 2);
        Add<ParticleSystem>(Obj("Fire", go.transform));
        return go;
    }

    /// <summary>
    /// Returns m so it can be called inside the lambdas that set up the Tura melee.
    /// </summary>
    static TuraMelee TuraMeleeSet(TuraMelee m) { m.MeleeColliderSmall = Obj("MeleeColliderSmall", m.transform); return m; }

    /// <summary>A walled square room of the given half size around the centre, its fight zone at the centre.</summary>
    static DreamRoomManager ChessZone(string name, Vector3 centre, float half, params GameObject[] pieces)
    {
        var room = Room(name + "Room", centre, true);
        for (int i = 0; i < 4; i++)
        {
            // Each wall is (half,0,0) rotated by 90 * i degrees about y. With half 6, i = 0 sits
            // at (6,0,0), i = 1 at (0,0,-6), i = 2 at (-6,0,0) and i = 3 at (0,0,6).
            var wall = Obj("Wall", room.transform, Quaternion.Euler(0, 90 * i, 0) * new Vector3(half, 0, 0));
            wall.layer = WallLayer;
            // Even walls run along z and odd walls run along x; each is 2 * half long and 40 high.
            Box(wall, i % 2 == 0 ? new Vector3(1, 40, 2 * half) : new Vector3(2 * half, 40, 1), false);
        }
        return FightZone(name, room.transform, centre, new Vector3(2, 4, 2), pieces);
    }

    public static ShahmatRules ChessRoom(Vector3 centre)
    {
        var king = PiecePrefab<ControllerKing, KingMelee>("King", k => k.Parameters.Speed = 2f, m => m.jumpSpawnObj = Template("KingDrop"));
        var tura = PiecePrefab<ControllerTura, TuraMelee>("Tura", t =>
        {
            t.MagicPrepare = Template("TuraPrepare"); t.fireSled = FireSledPrefab(); t.SpawnObj = Template("TuraLanding");
            t.DeathStartObj = Template("TuraDeath"); t.DeathEndObj = Template("TuraDeathEnd");
        }, m => TuraMeleeSet(m));
        var queen = PiecePrefab<ControllerQueen, QueenMelee>("Queen", q => q.Parameters.Speed = 2f, m =>
        {
            // The queen's laser is a child of her melee object, and Magic takes its GameObject.
            m.Magic = Add<LaserWeapon>(Obj("Laser", m.transform), l => l.CollisionWallMask = 1 << WallLayer).gameObject;
            m.MagicPrepare = Template("QueenPrepare");
        });
        // King, rook and queen are spawned 4 units ahead of the centre at x -3, 3 and 0, inside a
        // room of half size 6.
        var zone = ChessZone("Chess", centre, 6, Spawn(king, centre + new Vector3(-3, 0, 4)), Spawn(tura, centre + new Vector3(3, 0, 4)), Spawn(queen, centre + new Vector3(0, 0, 4)));
        return Add<ShahmatRules>(zone.gameObject, r => r.shahmatEnemy = new System.Collections.Generic.List<ShahmatController>());
    }

    public static ShahmatRulesBossTura TuraPair(Vector3 centre)
    {
        var post = Template("PostImage");
        Add<PostImage>(post, p => p.spriteRenderer = Add<SpriteRenderer>(post));
        var prefab = PiecePrefab<ControllerTuraPattern, TuraMelee>("TuraPattern", t =>
        {
            t.MagicPrepare = Template("TuraPrepare"); t.fireSled = FireSledPrefab(); t.postImage = post; t.bigHitEffect = Template("BigHit");
            t.DeathStartObj = Template("TuraDeath"); t.DeathStartObj_small = Template("TuraDeathSmall"); t.DeathEndObj = Template("TuraDeathEnd");
            t.DeathPartsObj = Template("TuraParts"); t.DeathPart_stone = Template("TuraStone"); t.DeathPart_booble = Template("TuraBubble");
            t.DamageNumber = NumberPrefab();
        }, m => TuraMeleeSet(m));
        // Both rooks come from the same prefab, one at z +3 and one at z -3. Each later patrols x
        // from -3 to 3 on its own row.
        var a = Spawn(prefab, centre + new Vector3(-3, 0, 3)).GetComponent<ControllerTuraPattern>();
        var b = Spawn(prefab, centre + new Vector3(-3, 0, -3)).GetComponent<ControllerTuraPattern>();
        var zone = ChessZone("TuraZone", centre, 6, a.gameObject, b.gameObject, Spawn(GruntPrefab(), centre + new Vector3(0, 0, 5)));
        zone.ifInfifinyWave = true;
        // The room is taken as the zone's parent, so the objects below are placed with the zone's
        // room.
        var room = zone.transform.parent;
        a.waypoints = Points("WaypointA", room, centre + new Vector3(-3, 0, 3), centre + new Vector3(3, 0, 3));
        b.waypoints = Points("WaypointB", room, centre + new Vector3(-3, 0, -3), centre + new Vector3(3, 0, -3));
        var peak = Obj("Peak", room, centre + new Vector3(-3, 0, 3));
        Box(peak, new Vector3(2, 4, 2));
        // The spikes sit on rook a's start point and deal 500 to the enemy layer.
        var spikes = Add<PeakForBoss>(peak, p => { p.anima = Add<Animator>(Obj("Art", peak.transform)); p.CollisionMask = 1 << EnemyLayer; p.Damage = 500; });
        var column = Obj("Column", room, centre + new Vector3(0, 0, -5));
        Add<CapsuleCollider>(column);
        Add<NavMeshObstacle>(column);
        Add<Animator>(Obj("Art", column.transform));
        // Linking the column to the spikes through targets ties the trap to them.
        Add<ColonnaForTrap>(column, c => c.targets = new[] { spikes });
        var statue = Obj("Gargoyle", room, centre);
        // The 12 x 12 box matches the room, whose walls are 6 from the centre on each side.
        Box(statue, new Vector3(12, 4, 12));
        Add<Gargulya>(statue, g =>
        {
            g.anima = Add<Animator>(Obj("Art", statue.transform)); g.absorbDistanse = 20; g.energyNeed = 1; g.ifActivated = true; g.turningOnTime = 0.5f;
            g.CollisionMask = 1 << EnemyLayer; g.Damage = 500;
            g.energyReadyObj = Template("EnergyReady"); g.boomSpawnObj = Template("StatueBoom"); g.inAbsorbZoneEff = Obj("InZone", statue.transform);
            // Five orbs; the int values from the array are ignored.
            g.energyOrbs = Array.ConvertAll(new int[5], i => Obj("Orb", statue.transform));
        });
        return Add<ShahmatRulesBossTura>(zone.gameObject, r =>
        {
            r.shahmatEnemy = new System.Collections.Generic.List<ShahmatController> { a, b };
            r.snowParticles = Add<FollowLerp>(Obj("Snow", room));
            r.bigHitEffect_turns = new[] { 1 };
        });
    }

    // ---- the Stan finale: the boss, its arena stones with their plate and key, and the dialogue before the second fight ----
    static T Stone<T>(string name, Vector3 position, ZoneWithSpawn zone, params GameObject[] spawn) where T : StoneStanArena
    {
        var go = Obj(name, null, position);
        return Add<T>(go, s =>
        {
            // ifSpawnEnemy is true only if the first spawn object has an EnemyControllerBase. With
            // no spawn objects, the && stops before spawn[0] is read, so the key and line stones
            // get false without an index error.
            s.zoneWithSpawn = zone; s.spawnObjs = spawn; s.ifSpawnEnemy = spawn.Length > 0 && spawn[0].GetComponent<EnemyControllerBase>() != null;
            s.artNormal = Obj("Art", go.transform); s.artBroken = Obj("Broken", go.transform); s.box = Obj("Box", go.transform);
            s.cubeEffect = Template("StoneBits");
        });
    }

    public static Stan_Controller StanArena(Vector3 centre)
    {
        var stanObj = Obj("Stan", null, centre + new Vector3(0, 0, 6));
        Add<Stan_state>(stanObj);
        var zone = BossZone(centre, new Vector3(16, 4, 16));
        var stan = Add<Stan_Controller>(stanObj, s =>
        {
            s.m_Animator = Add<Animator>(Obj("Art", stanObj.transform));
            s.zoneWithSpawn = zone;
            s.StanHelper_obj = Template("StanHelper");
            Add<StanHelper>(s.StanHelper_obj, h => h.moveWay = 10f);
            s.crock = Obj("Crock", null, centre); s.rabbit = Obj("Rabbit", null, centre); s.demon = Obj("Demon", null, centre);
            s.ifCrock = true; s.ifDemon = true;
            s.EnableObjectAfterDeath = Obj("Reward", null, centre); s.EnableObject2AfterDeath = Obj("SecondReward", null, centre);
        });
        // The health is added after the controller because it refers to stan.
        stan.bossHeath = Add<Stan_health>(stanObj, h => { h.bossBase = stan; h.DamageNumber = NumberPrefab(); });
        Stone<StoneStanArena>("SpawnStone", centre + new Vector3(3.9f, 0, 3.9f), zone, GruntPrefab());
        var plateStone = Stone<StoneStanArena>("PlateStone", centre + new Vector3(-5.12f, 0, 5.12f), zone, Template("Heart"));
        var keyStone = Stone<StoneStanArena>("KeyStone", centre + new Vector3(-5.12f, 0, 0), zone);
        var main = Stone<LineStoneStanArena>("LineStone", centre + new Vector3(5.12f, 0, -5.12f), zone);
        // The second line stone sits 2.56 further along x than the main one.
        var second = Stone<LineStoneStanArena>("LineStone", centre + new Vector3(7.68f, 0, -5.12f), zone);
        // The main stone lists itself and its partner in lineStones, and the partner links back to
        // it.
        main.ifMainStoneInLine = true; main.lineStones = new[] { main, second }; second.linkToMainStone = main;
        var plate = Obj("Plate", null, centre + new Vector3(0, 0, -3));
        Box(plate, new Vector3(1, 2, 1));
        // Stepping on the plate targets the plate stone; the key below targets the key stone.
        Add<GroundButtonStan>(plate, b => { b.targets = new[] { plateStone }; b.butUp = Obj("Up", plate.transform); b.butDown = Obj("Down", plate.transform); b.CollisionMask = 1 << PlayerLayer; });
        var key = Obj("Key", null, centre + new Vector3(3, 0, -3));
        Box(key, new Vector3(1, 2, 1));
        Add<KeyStanBattle>(key, k => { k.targets = new[] { keyStone }; k.CollisionMask = 1 << PlayerLayer; });
        var talk = Obj("StanTalk", null, centre + new Vector3(0, 0, 8));
        Add<PixelCrushers.DialogueSystem.ConversationTrigger>(talk, c => c.conversation = "Stan mutates");
        // The enable and disable targets are children of the talk object, next to the conversation
        // trigger.
        Add<DialogEndStartStan_2Move>(talk, d =>
        {
            d.targetToEnable = new[] { Obj("MutantArena", talk.transform) }; d.targetToDisable = new[] { Obj("OldArena", talk.transform) };
            d.StanScript = Add<StanBoss_2_mutate>(Obj("Stan2", talk.transform));
        });
        return stan;
    }

    // ---- the door QTE of the head-and-hands fight, and the boss's own QTE in reach of the player ----
    public static QteRoomController QteRoom(BossControllerBase boss, Vector3 position)
    {
        var go = Obj("QteRoom", null, position);
        Add<Animator>(go);
        var screen = Template("DoorQte");
        Add<QteOneBut>(screen, q => q.ForegroundSprite = Obj("Bar", screen.transform).transform);
        var bossQte = Obj("BossQte", null, position);
        // backScript is the room's GameObject, which links the boss QTE back to the
        // QteRoomController added below.
        Add<QteOneButBoss>(bossQte, q => { q.anima = Add<Animator>(Obj("Art", bossQte.transform)); q.backScript = go; });
        // Five knock points, all at the room's origin.
        return Add<QteRoomController>(go, r => { r.doorQte = screen; r.bossController = boss; r.pointsToKnock = Points("KnockPoint", go.transform, new Vector3[5]); r.knock = Template("Knock"); });
    }
}
