/*
 * Exercises arena mode, abyss rooms and fly mode through the GameManager, called Gm here. The
 * arena tests load the Arena scene and walk the player into zones with Walk, then check spawning,
 * columns, the gate to the next level, leaderboard posts and the return to the menu. The abyss
 * test builds a room in Engine.Build with helpers from RoomTests and Scenes and follows it from
 * setup through its fight to the exit door. The fly test loads Level1. Time moves only through the
 * Engine calls, so every timing assert counts from them.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static RoomTests;
using static Scenes;

public class ModeTests : GameTest
{
    /// <summary>
    /// Picks a zone by object name; First throws if the scene has no zone with that name.
    /// </summary>
    static ArenaZoneWithSpawn ArenaZone(string name) => Object.FindObjectsOfType<ArenaZoneWithSpawn>().First(z => z.name == name);

    // An arena zone spawns on its timer up to the level's total and ends once they are down; the end posts the time and leaves
    [Fact]
    public void ArenaZoneSpawnsItsTotalAndTheEndPostsTheTime()
    {
        Load("Arena");
        // In arena mode, attack 3 is set to level 7.
        Assert.True(Gm.ifArenaMode);
        Assert.Equal(7, Gm.levelOf_Attack3);
        var zone = ArenaZone("Zone1");
        // Entering Zone1 activates it, sets DoorsOpened, plays snd_closeRoom and makes the zone
        // the room manager.
        Walk(Vector3.right, () => zone.ifZoneActivated);
        Assert.True(zone.DoorsOpened && Heard("snd_closeRoom"));
        Assert.Same(zone, Gm.roomManager);
        EnemyControllerBase[] Enemies() => zone.GetComponentsInChildren<EnemyControllerBase>();
        // Each frame every spawned, live enemy takes 1000 damage. The zone must deactivate within
        // 30 s after spawning exactly 3 enemies in all.
        Assert.True(Engine.RunUntil(() =>
        {
            foreach (var e in Enemies().Where(e => e.State.IsSpawned && !e.isDead)) e.healthEnemy.TakeDamage(1000, Random.value, 0);
            return !zone.ifZoneActivated;
        }, 30f));
        Assert.Equal(3, Enemies().Length);
        // The end hands the room manager back to ArenaRoom and shows arenaTime in whole seconds.
        Assert.False(zone.DoorsOpened);
        Assert.Same(Zone("ArenaRoom"), Gm.roomManager);
        Assert.Equal(((int)Gm.arenaTime).ToString(), GUIManager.Instance.arenaTimeText.text);
        // From x 51 at half speed, the player walks right until a score reaches the board. The
        // score is arenaTime in whole seconds or one less.
        Gm.Player.transform.position = new Vector3(51, 0, 0);
        Time.timeScale = 0.5f;
        var board = StatsAndAchievements.Instance.leaderboardName = "Arena board";
        Walk(Vector3.right, () => SteamUserStats.GetLeaderboardScore(board) > 0);
        Assert.InRange(SteamUserStats.GetLeaderboardScore(board), (int)Gm.arenaTime - 1, (int)Gm.arenaTime);
        // A decoy at the same spot posts nothing to a new board, and by the next frame the time
        // scale is back at 1.
        StatsAndAchievements.Instance.leaderboardName = "Arena board again";
        Decoy(Gm.Player.transform.position);
        Engine.Frame();
        Assert.Equal(0, SteamUserStats.GetLeaderboardScore("Arena board again"));
        Assert.Equal(1f, Time.timeScale);
        // The scene switches to MainMenu between 6.9 and 7.1 s after the end.
        Engine.Run(6.9f);
        Assert.Equal("Arena", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    // A zone's timer never brings a fifth live enemy
    [Fact]
    public void ArenaZoneKeepsAtMostFourAlive()
    {
        Load("Arena");
        var zone = ArenaZone("Zone1");
        // Spawning every 0.25 s for 3.8 s with 10 enemies allowed in total would give far more
        // than four, so 4 is a cap on live enemies.
        zone.spawnTime = 0.25f;
        Object.FindObjectOfType<ArenaManager>().enemyTotal = 10;
        Walk(Vector3.right, () => zone.ifZoneActivated);
        Engine.Run(3.8f);
        Assert.Equal(4, zone.EnemyesNum);
        Assert.Equal(4, zone.GetComponentsInChildren<EnemyControllerBase>().Length);
    }

    // A column rises on its timer once the zone runs; a hit lowers it and spawns its enemy at a spawn point, but not before the zone starts
    [Fact]
    public void ArenaColumnRisesAndAHitSpawnsAnEnemy()
    {
        Load("Arena");
        var zone = ArenaZone("Zone1");
        var column = zone.GetComponentInChildren<ArenaColonna>();
        var points = zone.GetComponentsInChildren<EnemySpawnPoint>().Select(p => p.transform.position).ToArray();
        // With manual spawn on, a hit before the zone starts spawns nothing.
        zone.IfManualSpawn = true;
        Assert.True(Strike(column));
        Assert.Equal(0, zone.EnemyesNum);
        Walk(Vector3.right, () => zone.ifZoneActivated);
        // 3 s after activation the column is still down (-1); it rises to 1 within another 1.5 s,
        // and its collider becomes solid.
        Engine.Run(3f);
        Assert.Equal(-1, column.GetUpState());
        Assert.True(Engine.RunUntil(() => column.GetUpState() == 1, 1.5f));
        Assert.False(column.GetComponent<CapsuleCollider>().isTrigger);
        // A hit sets the animator's stateUP to -1 and spawns one enemy exactly on a spawn point.
        Assert.True(Strike(column));
        Engine.Frame();
        Assert.Equal(-1, column.GetComponent<Animator>().GetInteger("stateUP"));
        var enemy = zone.GetComponentInChildren<EnemyControllerBase>();
        Assert.Contains(enemy.transform.position, points);
        Assert.Equal(1, zone.EnemyesNum);
    }

    // The gate swaps its art for any masked body but starts the next level only for the player, once; a restart brings back level one
    [Fact]
    public void ArenaGateStartsTheNextLevelForThePlayerOnly()
    {
        Load("Arena");
        var gm = Gm;
        var manager = Object.FindObjectOfType<ArenaManager>();
        var helper = Object.FindObjectOfType<ArenaCrockHelper>();
        var gate = Object.FindObjectOfType<ArenaNestLevelZone>();
        // A decoy on the gate swaps enableObject and disableObject but leaves the gate unused and
        // Zone1 current.
        Decoy(gate.transform.position);
        Engine.Frame();
        Assert.True(gate.enableObject.activeSelf && !gate.disableObject.activeSelf);
        Assert.False(gate.ifUsed);
        Assert.Same(ArenaZone("Zone1"), manager.nowArenaZoneWithSpawn);
        // enemyTotal is raised so that the gate's change to it can be seen.
        manager.enemyTotal = 10;
        gm.Player.transform.position = new Vector3(20, 0, 0);
        // Walking the player from x 20 through the gate moves the manager and the helper to Zone2
        // and sets the helper's base to 40,0,0. It also switches the VFX from index 0 to 1 and
        // sets enemyTotal to 3.
        Walk(Vector3.right, () => gate.ifUsed);
        Assert.Same(ArenaZone("Zone2"), manager.nowArenaZoneWithSpawn);
        Assert.Same(ArenaZone("Zone2"), helper.arenaZoneWithSpawn);
        Assert.Equal(new Vector3(40, 0, 0), helper.basePos);
        Assert.True(manager.particles_VFX[1].activeSelf && !manager.particles_VFX[0].activeSelf);
        Assert.Equal(3, manager.enemyTotal);
        // A restart creates a new GameManager and arena manager, with level one's VFX at index 0
        // active again.
        gm.RestartGame();
        Engine.Frame();
        manager = Object.FindObjectOfType<ArenaManager>();
        Assert.True(manager.particles_VFX[0].activeSelf && !manager.particles_VFX[1].activeSelf);
        Assert.NotSame(gm, GameManager.Instance);
    }

    // An abyss room places its absorb objects and traps on its own points at start, then fights its wave like a room;
    // its exit door holds the player, moves him in the dark to a room of the door's type and frees him
    [Fact]
    public void AbyssRoomStartsOnTheSpawnPointsItsManagerHandsIt()
    {
        AbbysRoomManager room = null;
        DreamRoomManager floor = null;
        Engine.Build(() =>
        {
            floor = Room("AbyssFloor", Vector3.zero, true);
            LevelBase(Vector3.zero);
            var absorb = Template("Absorb");
            Add<AbsorbObject>(absorb, a => a.absorbDistanse = 100f);
            Add<AbbysManager>(floor.gameObject, m =>
            {
                m.enemyDictionary = new[] { GruntPrefab() }; m.trapDictionary = new[] { Template("Fire1"), Template("Fire3") };
                m.absorbDictionary = new[] { absorb }; m.svetofors = new GameObject[0]; m.interactiveObj = new GameObject[0];
            });
            // The room sits at 0,0,-12 inside the floor, and its child points are local offsets
            // from there.
            var go = Obj("AbyssRoom", floor.transform, new Vector3(0, 0, -12));
            Add<AbbysRoomSpawnPoints>(go);
            Add<AbysWawes>(go, w =>
            {
                // Two absorbs for three absorb points, and five fire traps for three trap points.
                // The asserts below expect 2 absorbs and only 3 traps, each on a distinct point.
                w.absorbNum = 2;
                w.abbysTraps = new[] { new AbysWawes.Traps { trapObj = TrapEnum.fire_3, count = 5 } };
                w.allAbbysWaves = new[] { new AbysWawes.AllAbbysWaves { ifSpawnAfterPrevWave = true, oneAbbysWave = new[] { new AbysWawes.OneAbbysWave { enemyObj = EnemyesEnum.melee, count = 2 } } } };
            });
            room = Add<AbbysRoomManager>(go);
            Scenes.Door("AbyssDoor", go.transform, new Vector3(0, 0, -20), Vector3.zero);
            for (int i = 0; i < 3; i++)
            {
                Add<AbsorbPoint>(Obj("Absorb" + i, go.transform, new Vector3(i * 2, 0, 2)));
                Add<TrapPoint>(Obj("Trap" + i, go.transform, new Vector3(i * 2, 0, -2)));
            }
            Add<EnemySpawnPoint>(Obj("Spawn", go.transform, new Vector3(4, 0, 0)));
            var exit = Obj("Exit", go.transform, new Vector3(-4, 0, 0));
            Box(exit, Vector3.one);
            // The exit reacts only to the player layer and leads to a puzzle room; the room at
            // 30,0,-12 below is the only one of type puzzle.
            Add<ExitDoorAbbys>(exit, e => { e.CollisionMask = 1 << PlayerLayer; e.nextAbbys = NextAbbysEnum.puzzle; });
            var puzzle = Obj("PuzzleRoom", floor.transform, new Vector3(30, 0, -12));
            Box(puzzle, Vector3.one);
            Add<AbbysRoomSpawnPoints>(puzzle, p => p.roomType = NextAbbysEnum.puzzle);
        });
        Engine.Frame();
        Assert.Empty(Engine.Errors);
        Assert.True(Gm.ifAbbys);
        // At start the player stands at the room's position.
        Assert.Equal(new Vector3(0, 0, -12), Gm.Player.transform.position);
        var absorbs = room.GetComponentsInChildren<AbsorbObject>();
        Assert.Equal(2, absorbs.Length);
        Assert.Equal(2, absorbs.Select(a => a.transform.localPosition).Distinct().Count());
        Assert.All(absorbs, a => Assert.True(a.transform.localPosition.z == 2));
        var traps = room.transform.Cast<Transform>().Where(t => t.name == "Fire3(Clone)").ToArray();
        Assert.Equal(3, traps.Length);
        Assert.Equal(3, traps.Select(t => t.localPosition).Distinct().Count());
        var door = (Door)Assert.Single(room.Doors);

        // StartZone closes the door, activates the absorbs and places both grunts at the spawn
        // point: 4,0,0 local, which is 4,0,-12 in world space.
        room.StartZone();
        Assert.Same(room, Gm.roomManager);
        Assert.False(door.ifDoorOpened);
        Assert.All(absorbs, a => Assert.True(a.ifActivated));
        var grunts = room.enemyes;
        Assert.All(grunts, g => Assert.Equal(new Vector3(4, 0, -12), g.transform.position));
        Assert.Equal(2, room.EnemyesNum);
        // After the first kill the second grunt is still inactive and the door stays closed. The
        // second grunt can be killed 1.1 s later, and its death opens the door, returns control to
        // the floor and leaves each absorb deactivated with 2 energy.
        Kill(grunts[0]);
        Assert.False(grunts[1].gameObject.activeSelf || door.ifDoorOpened);
        Engine.Run(1.1f);
        Kill(grunts[1]);
        Assert.True(door.ifDoorOpened);
        Assert.Same(floor, Gm.roomManager);
        Assert.All(absorbs, a => Assert.True(a.energyNow == 2 && !a.ifActivated));

        // Touching the exit stops free movement. About 0.5 s later the camera fade is partway, and
        // by 1.1 s the player stands in the puzzle room and can move freely again.
        Walk(Vector3.left, () => !Gm.Player.BehaviorState.CanMoveFreely);
        Engine.Run(0.5f);
        Assert.InRange(Gm.Camera.GetComponent<ProCamera2DGameEffects>().fade, 0.3f, 0.7f);
        Assert.False(Gm.Player.BehaviorState.CanMoveFreely);
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(30, 0, -12), Gm.Player.transform.position);
        Assert.True(Gm.Player.BehaviorState.CanMoveFreely);
    }

    // Fly mode hands the camera to a fly object spawned at the player, which the stick moves instead of him; leaving it puts the player where the fly object went
    [Fact]
    public void FlyModeMovesThePlayerToWhereTheFlyObjectWent()
    {
        Load("Level1");
        var start = Gm.Player.transform.position;
        // Entering fly mode spawns PlayerFly at the player's position and makes it the camera's
        // only target.
        Gm.DoFlyMode();
        Assert.True(Gm.ifFlyMode);
        var fly = Gm.PlayerFly;
        Assert.Equal(start, fly.transform.position);
        Assert.Same(fly.transform, Assert.Single(Gm.Camera.CameraTargets).TargetTransform);
        // Walking input moves the fly object, not the player, and placing the fly object by hand
        // also leaves the player where he was.
        Walk(Vector3.right, () => fly.transform.position.x > start.x + 4);
        Assert.Equal(start, Gm.Player.transform.position);
        fly.transform.position = new Vector3(6, 0, 4);
        Engine.Frame();
        Assert.Equal(start, Gm.Player.transform.position);
        // Leaving fly mode moves the player to the fly object's last position, destroys the fly
        // object and makes the player the camera's target again.
        Gm.DoFlyMode();
        Engine.Frame();
        Assert.False(Gm.ifFlyMode);
        Assert.Equal(new Vector3(6, 0, 4), Gm.Player.transform.position);
        Assert.True(fly == null);
        Assert.Same(Gm.Player.transform, Assert.Single(Gm.Camera.CameraTargets).TargetTransform);
    }
}
