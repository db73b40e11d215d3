/*
 * Builds an arena level in code: two timed-spawn zones, each with a column that spawns its enemy,
 * an ArenaManager that lists both zones, a helper, a gate that swaps level art and an end trigger.
 * The manager is made first because the zones, the helper and the gate all keep a reference to it.
 * The zone array is filled in afterwards.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>A column or switch that weapons hit: its body, its nav obstacle and its animator.</summary>
    public static T Column<T>(string name, Transform parent, Vector3 position, System.Action<T> set = null) where T : Component
    {
        var go = Obj(name, parent, position);
        Add<CapsuleCollider>(go);
        Add<NavMeshObstacle>(go);
        Add<Animator>(go);
        // The collider, obstacle and animator are added first. Then the T component, configured by
        // set, is added and returned.
        return Add(go, set);
    }

    static ArenaZoneWithSpawn ArenaZone(string name, Transform room, Vector3 position, ArenaManager manager, GameObject enemy)
    {
        var go = Obj(name, room, position);
        Box(go, new Vector3(10, 4, 10));
        // 1 << PlayerLayer is a mask with only the player layer's bit set; for example, layer 8
        // gives 256.
        Add<ArenaEnterZoneTrigger>(go, t => t.CollisionMask = 1 << PlayerLayer);
        Add<AbbysRoomSpawnPoints>(go);
        Add<EnemySpawnPoint>(Obj("SpawnPoint1", go.transform, new Vector3(3, 0, 3)));
        Add<EnemySpawnPoint>(Obj("SpawnPoint2", go.transform, new Vector3(-3, 0, -3)));
        // The zone is created before the column, so the column's lambda can capture it.
        var zone = Add<ArenaZoneWithSpawn>(go, z => { z.arenaManager = manager; z.enemyesTypes = new[] { enemy }; z.spawnTime = 2f; });
        Column<ArenaColonna>("Column", go.transform, new Vector3(0, 0, 4), c => { c.EnemyToSpawn = enemy; c.arenaZoneWithSpawn = zone; });
        return zone;
    }

    // ---- Arena: two zones of timed spawns with a column each, the gate to the next level and the end ----
    static void Arena()
    {
        var room = Room("ArenaRoom", Vector3.zero, true);
        LevelBase(Vector3.zero);
        // FindObjectOfType returns null when no GameManager exists, so this line needs one in the
        // scene after LevelBase, or it throws a NullReferenceException.
        Object.FindObjectOfType<GameManager>().ifArenaMode = true;
        var grunt = GruntPrefab();
        var manager = Add<ArenaManager>(Obj("ArenaManager"), m =>
        {
            m.enemyesInWawes = new[] { 3 };
            m.particles_VFX = new[] { Obj("VFX1"), Obj("VFX2") };
            m.LeaderBoard = Add<Text>(Obj("LeaderBoard"));
        });
        // The zones sit at x 10 and 40. The gate at x 25 lies between them, and the end at x 55
        // lies past the second zone.
        manager.arenaZoneWithSpawn = new[]
        {
            ArenaZone("Zone1", room.transform, new Vector3(10, 0, 0), manager, grunt),
            ArenaZone("Zone2", room.transform, new Vector3(40, 0, 0), manager, grunt),
        };
        manager.arenaHelper = Add<ArenaCrockHelper>(Obj("CrockHelper", room.transform, new Vector3(10, 0, -6)), h =>
        {
            h.arenamManager = manager; h.tweenCurve = AnimationCurve.Linear(0, 0, 1, 1);
        });
        var gate = Obj("NextLevel", room.transform, new Vector3(25, 0, 0));
        Box(gate, new Vector3(2, 4, 2));
        Add<ArenaNestLevelZone>(gate, n =>
        {
            n.CollisionMask = 1 << PlayerLayer; n.arenaManager = manager;
            n.enableObject = Obj("Level2Art", gate.transform); n.disableObject = Obj("Level1Art", gate.transform);
        });
        var end = Obj("ArenaEnd", room.transform, new Vector3(55, 0, 0));
        Box(end, new Vector3(2, 4, 2));
        Add<SequenceTrigger>(end, s => s.sequence = "LoadLevel(MainMenu)");
        Add<ArenaEnd>(end, e => e.CollisionMask = 1 << PlayerLayer);
    }
}
