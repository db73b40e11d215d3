using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The other enemies, critters and companions, built like GruntPrefab: a template with the controller, AI state,
/// agent, body and health on the root and the animated melee child (its animation events) under it.
/// </summary>
public static partial class Scenes
{
    /// <summary>A level whose start room holds a 12 x 12 fight zone around the player with the given enemies as its one wave.</summary>
    public static DreamRoomManager Arena(params GameObject[] wave)
    {
        var room = Room("Room", Vector3.zero, true);
        LevelBase(Vector3.zero);
        return FightZone("Zone", room.transform, Vector3.zero, new Vector3(12, 4, 12), wave);
    }

    public static GameObject Wall(Vector3 position, Vector3 size)
    {
        var wall = Obj("Wall", null, position);
        wall.layer = WallLayer;
        Box(wall, size, false);
        return wall;
    }

    static GameObject Body<TState, THealth>(string name, int health) where TState : AIState where THealth : HealthEnemy
    {
        var enemy = Template(name);
        enemy.layer = EnemyLayer;
        Add<CapsuleCollider>(enemy);
        Add<TState>(enemy);
        Add<NavMeshAgent>(enemy);
        Add<THealth>(enemy, h => h.MaxHealth = health);
        return enemy;
    }

    /// <summary>The animated child; with clips, Clips plays its spawn and attack events.</summary>
    static T Melee<T>(GameObject enemy, bool clips = true) where T : EnemyMeleeBase
    {
        var melee = Obj("Melee", enemy.transform);
        Add<Animator>(melee);
        if (clips) Add<Clips>(melee, c => c.kind = "enemy");
        return Add<T>(melee);
    }

    static GameObject Blade(GameObject enemy, Transform melee, int damage)
    {
        var blade = Obj("Blade", melee);
        Box(blade, new Vector3(2.5f, 2f, 2.5f));
        Add<EnemyWeapon>(blade, w =>
        {
            w.CollisionMask = 1 << PlayerLayer; w.Damage = damage; w.Owner = enemy; w.RushFrontForce = 0.1f;
            w.SlashEffect = Effect("Slash"); w.DustEffect = Effect("Dust");
        });
        return blade;
    }

    /// <summary>The grunt's body with another EnemyController: SealEnemyController, SealLineEnemyController, Second_Baby.</summary>
    public static GameObject Worm<T>() where T : EnemyController
    {
        var worm = Body<AIState, HealthEnemy>(typeof(T).Name, 60);
        Add<T>(worm, e => { e.CollisionWallMask = 1 << WallLayer; e.deathSoundName = "snd_enemyDeath"; e.Parameters.Speed = 3f; });
        var melee = Melee<EnemyMelee>(worm);
        melee.MeleeColliderSmall = Blade(worm, melee.transform, 10);
        return worm;
    }

    public static GameObject LancerPrefab()
    {
        var lancer = Body<AIState, HealthEnemy>("Lancer", 40);
        Add<LancerController>(lancer, e => { e.CollisionWallMask = 1 << WallLayer; e.Parameters.Speed = 3f; });
        var melee = Melee<LancerMelee>(lancer);
        melee.MeleeColliderSmall = Blade(lancer, melee.transform, 15);
        return lancer;
    }

    /// <summary>The beam is a child of the body (not of the mirrored melee child): 10 units long at scale 1.</summary>
    public static GameObject LaserCasterPrefab()
    {
        var caster = Body<AIState, HealthEnemy>("LaserCaster", 40);
        Add<LaserCasterController>(caster, e => { e.CollisionWallMask = 1 << WallLayer; e.Parameters.Speed = 2f; e.Parameters.DistanceToAttack = 6f; });
        var beam = Obj("Beam", caster.transform);
        Add<BoxCollider>(beam, b => { b.isTrigger = true; b.center = new Vector3(5, 0, 0); b.size = new Vector3(10, 1, 0.5f); });
        Add<LaserWeapon>(beam, w => { w.CollisionMask = 1 << PlayerLayer; w.CollisionWallMask = 1 << WallLayer; w.Damage = 20; w.Owner = caster; w.KnockBackForce = 0.2f; });
        var melee = Melee<LaserCasterMelee>(caster, false);
        melee.Magic = beam; melee.MagicPrepare = Effect("LaserPrepare");
        return caster;
    }

    public static GameObject BoomberPrefab(GameObject bomb)
    {
        var boomber = Body<AIState, HealthEnemy>("Boomber", 40);
        Add<BoomberController>(boomber, e => { e.CollisionWallMask = 1 << WallLayer; e.Parameters.Speed = 2f; e.Parameters.DistanceToAttack = 6f; });
        var melee = Melee<BoomberMelee>(boomber, false);
        melee.Magic = bomb; melee.MagicPrepare = Effect("BombPrepare");
        return boomber;
    }

    public static GameObject ArcherPrefab(GameObject arrow)
    {
        var archer = Body<AIState, HealthEnemy>("Archer", 40);
        var melee = Melee<ArcherMelee>(archer);
        melee.Magic = arrow;
        Add<ArcherController>(archer, e =>
        {
            e.CollisionWallMask = 1 << WallLayer; e.Parameters.Speed = 2f; e.Parameters.DistanceToAttack = 6f;
            e._EnemyMelee = melee; e.m_Animator = melee.GetComponent<Animator>();
        });
        return archer;
    }

    /// <summary>A projectile that hurts what is on the given layers (the archer's arrow, the crock's bullet).</summary>
    public static GameObject ArrowPrefab(int targets)
    {
        var arrow = Template("Arrow");
        Box(arrow, new Vector3(0.5f, 1, 0.5f));
        Add<Arrow>(arrow, a => { a.CollisionMask = targets; a.CollisionWallMask = 1 << WallLayer; a.Damage = 10; a.speed = 0.2f; a.anima = a.gameObject; });
        return arrow;
    }

    /// <summary>The bull's body is a box; its run collider deals BullHit's blow.</summary>
    public static GameObject BullPrefab()
    {
        var bull = Template("Bull");
        bull.layer = EnemyLayer;
        Box(bull, new Vector3(1.5f, 2, 1), false);
        Add<AIStateBull>(bull);
        Add<BullHealthEnemy>(bull, h => h.MaxHealth = 40);
        var run = Obj("RunCollider", bull.transform);
        Box(run, new Vector3(1.6f, 2, 1.2f));
        Add<BullHit>(run, h => h.CollisionMask = 1 << PlayerLayer);
        Add<EnemyWeapon>(run);
        var melee = Melee<BullEnemyMelee>(bull);
        melee.MeleeColliderSmall = Blade(bull, melee.transform, 20);
        Add<BullEnemyController>(bull, e =>
        {
            e.CollisionWallMask = 1 << WallLayer; e.Parameters.Speed = 1.5f; e.Parameters.StaminaRegenSpeed = 0f;
            e._EnemyMelee = melee; e.m_Animator = melee.GetComponent<Animator>(); e.RunCollider = run;
        });
        return bull;
    }

    public static GameObject FlyerPrefab(GameObject bomb)
    {
        var flyer = Body<AIStateRandomFly, HealthEnemy>("Flyer", 40);
        Add<RandomFlyEnemy>(flyer, e => { e.CollisionWallMask = 1 << WallLayer; e.deathSoundName = "snd_flying_enemy_death"; e.Parameters.Speed = 2f; e.FireTime = 1.5f; });
        Melee<RandomFlyMelee>(flyer).Bomb = bomb;
        return flyer;
    }

    /// <summary>The spawner and the hopping bomb it spawns; both bodies are triggers so a kicked bomb can reach it.</summary>
    public static GameObject BombSpawnerPrefab(GameObject boom)
    {
        var bomb = Template("Bomb");
        bomb.layer = EnemyLayer;
        Add<SphereCollider>(bomb, c => c.isTrigger = true);
        Add<AIState>(bomb);
        Add<HealthEnemy>(bomb, h => h.MaxHealth = 10);
        Add<FollovingBombJump>(bomb, b => { b.CollisionWallMask = 1 << WallLayer; b.Parameters.Speed = 1f; b.BoomObj = boom; });

        var spawner = Template("BombSpawner");
        spawner.layer = EnemyLayer;
        Add<CapsuleCollider>(spawner, c => c.isTrigger = true);
        Box(spawner, new Vector3(1.5f, 2, 1.5f), false);
        Add<AIStateBomb>(spawner);
        Add<HealthEnemy>(spawner, h => h.MaxHealth = 40);
        Animator Art(string name) { var art = Obj(name, spawner.transform); Add<TestScript>(art); return Add<Animator>(art); }
        var body = Art("Body");
        var luk = Art("Luk");
        var melee = Melee<BombSpawnerMelee>(spawner, false);
        Add<BombSpawner>(spawner, s =>
        {
            s.BodyAnima = body; s.LukAnima = luk;
            s._EnemyMelee = melee; s.eatMask = 1 << EnemyLayer; s.ObjectsToSpawn = new[] { bomb }; s.spawnTimer = 1f; s.standUPTimer = 3f;
        });
        return spawner;
    }

    /// <summary>The player's kick: a short-lived trigger around the player that shoves what it touches.</summary>
    public static GameObject KickPrefab()
    {
        var kick = Template("Kick");
        Box(kick, new Vector3(3f, 2, 3f));
        Add<Kick>(kick, k => k.CollisionMask = 1 << EnemyLayer);
        return kick;
    }

    public static GameObject PopCornPrefab(GameObject coin)
    {
        var pop = Template("PopCorn");
        pop.layer = EnemyLayer;
        Add<CapsuleCollider>(pop);
        Add<Animator>(Obj("Art", pop.transform));
        Add<PopCorn>(pop, p => { p.CollisionWallMask = 1 << WallLayer; p.Damage = 5; p.CurrentHealth = 30; });
        Add<CionsAfterDeath>(pop, c => { c.spawnObj = coin; c.spawnObjNum = 3; });
        return pop;
    }

    /// <summary>A companion of Stan's fight that swoops over one second along a straight tween.</summary>
    public static T Helper<T>(Vector3 position, GameObject shot) where T : BaseHelper
    {
        var helper = Obj(typeof(T).Name, null, position);
        return Add<T>(helper, h =>
        {
            h.tweenCurve = AnimationCurve.Linear(0, 0, 1, 1);
            if (h is CrockHelper c) c.bullet = shot;
            if (h is DemonHelper d) d.cellFire = shot;
            if (h is RabbitHelper r) r.cellFire = shot;
        });
    }
}
