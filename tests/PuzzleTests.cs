/*
 * Tests three room puzzles: a memory game of columns, a power object that must be destroyed in
 * time, and a pressure plate that drives spikes and a door. Puzzle loads Level1, builds a key door
 * into the shared door field and the zone inside RoomA at z = -10, then runs a frame so everything
 * starts. Spikes instead builds its own door, plate and block into fields. The tests move the
 * player with Walk, hit with Strike and Kill, and assert on zone flags, door state, spawned clones
 * and Engine.Errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static RoomTests;
using static Scenes;

public class PuzzleTests : GameTest
{
    /// <summary>
    /// These fields are set while a puzzle is built and then read by the tests; each test builds
    /// its own.
    /// </summary>
    DoorWithAnima door;
    PowerObj power;

    T Puzzle<T>(string name, System.Func<GameObject, GameObject, T> build)
    {
        Load("Level1");
        var grunt = GruntPrefab();
        // door is assigned inside the lambda before build runs, so the zone builder can wire it up
        // as doorToOpen.
        var zone = Built(() => { door = KeyDoor(); return build(Obj(name, Zone("RoomA").transform, new Vector3(0, 0, -10)), grunt); });
        Engine.Frame();
        return zone;
    }

    MGZone_Colonns Simon() => Puzzle("Simon", (go, grunt) =>
    {
        // The battle zone holds one grunt and starts inactive; a wrong answer brings it in as
        // Battle(Clone).
        var battle = FightZone("Battle", null, Vector3.zero, new Vector3(6, 4, 6), new[] { Spawn(grunt, new Vector3(2, 0, 0)) });
        battle.gameObject.SetActive(false);
        Box(go, new Vector3(4, 4, 4));
        var columns = new[] { -3, 0, 3 }.Select(x => Column<MGColonna>("Column", go.transform, new Vector3(x, 0, -3), c => c.lightsObj = new[] { Template("Light") })).ToArray();
        return Add<MGZone_Colonns>(go, z =>
        {
            // startSteps of 2 makes the first round two flashes long, and the green and blue
            // colours are switched off.
            z.CollisionMask = 1 << PlayerLayer; z.colonns = columns; z.startSteps = 2; z.oneMoveTime = 0.5f; z.ifUseGreen = false; z.ifUseBlue = false;
            z.Key = Template("Key"); z.mgBattle = battle.gameObject; z.doorToOpen = door.gameObject; z.butUp = Obj("Up", go.transform); z.butDown = Obj("Down", go.transform);
        });
    });

    // The columns flash by animator triggers, which the host's clips consume.
    static int[] Flashes(MGColonna[] columns, int count)
    {
        // seen holds column indices in flash order; the 10 second timeout fails the test if fewer
        // flashes come.
        var seen = new List<int>();
        Assert.True(Engine.RunUntil(() =>
        {
            for (int i = 0; i < columns.Length; i++)
                if (columns[i].GetComponent<Animator>().IsTriggerSet("0")) { columns[i].GetComponent<Animator>().ResetTrigger("0"); seen.Add(i); }
            return seen.Count == count;
        }, 10f));
        return seen.ToArray();
    }

    // Stepping in starts the memory game; repeating each round's flashes in order and colour wins the key and opens the door
    [Fact]
    public void MemoryColumnsGiveTheKeyAfterEveryRound()
    {
        var zone = Simon();
        var columns = zone.colonns;
        // Walking back enters the zone, and isCanUse turning false marks the game as started.
        Walk(Vector3.back, () => !zone.isCanUse);
        Assert.True(zone.butDown.activeSelf && !zone.butUp.activeSelf);
        var first = Flashes(columns, 1)[0];
        // A strike made during the flashes is not accepted, and the round's second flash follows
        // it.
        Assert.False(Strike(columns[first], 0));
        var round = new[] { first }.Concat(Flashes(columns, 1)).ToArray();
        Engine.Frame();
        Assert.All(columns, c => Assert.Equal(1, c.GetComponent<Animator>().GetInteger("stateUP")));
        foreach (var i in round) Assert.True(Strike(columns[i], 0));
        // Round two is three flashes, one on each column.
        round = Flashes(columns, 3);
        Assert.Equal(3, round.Distinct().Count());
        Assert.False(zone.ifGameFinished);
        foreach (var i in round) Assert.True(Strike(columns[i], 0));
        Assert.True(Engine.RunUntil(() => zone.ifGameFinished, 1f));
        // The key appears at the zone's own position and the door opens; the door's collider turns
        // off shortly after.
        Assert.Equal(zone.transform.position, GameObject.Find("Key(Clone)").transform.position);
        Assert.True(door.ifDoorOpened);
        Engine.Run(0.3f);
        Assert.False(door.boxCol.enabled);
        Assert.Empty(Engine.Errors);
    }

    // A wrong column freezes the game and calls up a battle; when the battle is won the game can be started again
    [Fact]
    public void WrongColumnCallsABattleAndItsEndRebootsTheGame()
    {
        var zone = Simon();
        var columns = zone.colonns;
        Walk(Vector3.back, () => !zone.isCanUse);
        var right = Flashes(columns, 2)[0];
        // The first strike, on a wrong column, is accepted; the game then freezes, so the right
        // column is refused.
        Assert.True(Strike(columns[(right + 1) % 3], 0));
        Assert.False(Strike(columns[right], 0));
        var battle = GameObject.Find("Battle(Clone)").GetComponent<DreamRoomManager>();
        // The battle reports back to the zone through AfterRoomAction. Killing its one grunt
        // clears it, makes the zone usable again and shows its up button.
        Assert.Same(zone, battle.AfterRoomAction);
        Assert.True(Engine.RunUntil(() => battle.DoorsOpened, 1f));
        Assert.False(zone.butUp.activeSelf);
        Kill(battle.Waves[0].enemyes[0]);
        Assert.True(battle.ifClear && zone.isCanUse && zone.butUp.activeSelf);
        // Stepping out past z = -7 and back in restarts the game with a fresh round of two
        // flashes.
        Walk(Vector3.forward, () => Gm.Player.transform.position.z > -7f);
        Walk(Vector3.back, () => !zone.isCanUse);
        Assert.Equal(2, Flashes(columns, 2).Length);
    }

    MGZone_Power PowerZone() => Puzzle("PowerZone", (go, grunt) =>
    {
        Box(go, new Vector3(6, 4, 6));
        Add<EnterZoneTrigger>(go, t => t.CollisionMask = 1 << PlayerLayer);
        var enemy = Spawn(grunt, new Vector3(2, 0, -10));
        enemy.transform.SetParent(go.transform, true);
        var number = Template("Number");
        Add<DamageNumber>(number, n => n.numberText = Add<Text>(number));
        // The power object has 20 HP and a 2 second window, and the zone can restart 3 seconds
        // after a failure.
        power = Column<PowerObj>("Power", go.transform, new Vector3(-2, 0, 0), p => { p.MaxHealth = 20; p.gameTime = 2f; p.DamageNumber = number; });
        return Add<MGZone_Power>(go, z =>
        {
            z.Waves = new[] { Add<EnemyWaves>(Obj("Wave", go.transform), w => w.enemyes = new[] { enemy.GetComponent<EnemyControllerBase>() }) };
            z.powerObjects = new[] { power }; z.restartTime = 3f; z.doorToOpen = door.gameObject;
            // PosToKey sits 2 units in front of the zone at z = -10, so the key lands at (0, 0,
            // -8).
            z.Key = Template("Key"); z.PosToKey = Obj("KeySpot", go.transform, new Vector3(0, 0, 2)).transform;
            z.butUp = Obj("Up", go.transform); z.butDown = Obj("Down", go.transform);
        });
    });

    // Destroying the power object in time kills the room's enemies, opens the room, gives the key and opens the puzzle door
    [Fact]
    public void PowerObjectDestroyedInTimeWinsTheKeyAndDoor()
    {
        var zone = PowerZone();
        var enemy = zone.Waves[0].enemyes[0];
        // Before the room starts, the power object takes no hits.
        Assert.False(Strike(power));
        Walk(Vector3.back, () => zone.DoorsOpened);
        Assert.True(zone.butDown.activeSelf && !zone.butUp.activeSelf);
        Assert.True(Engine.RunUntil(() => enemy.State.IsSpawned, 1f));
        // Two strikes destroy the 20 HP object; only the second one kills the room's enemy and
        // disables the object.
        Assert.True(Strike(power));
        Assert.False(enemy.isDead);
        Assert.True(Strike(power));
        Assert.True(enemy.isDead && !power.ifUsable);
        Assert.False(zone.DoorsOpened);
        // The zone clears within 0.6 seconds of the win, then drops the key at PosToKey and opens
        // the puzzle door.
        Engine.Run(0.6f);
        Assert.True(zone.ifClear);
        Assert.Equal(new Vector3(0, 0, -8), GameObject.Find("Key(Clone)").transform.position);
        Assert.True(door.ifDoorOpened);
        Assert.Empty(Engine.Errors);
    }

    // When time runs out the room opens once its enemies are down, without a key, and after restartTime it can be played again
    [Fact]
    public void PowerRoomFailedInTimeCanBePlayedAgain()
    {
        var zone = PowerZone();
        var enemy = zone.Waves[0].enemyes[0];
        Walk(Vector3.back, () => zone.DoorsOpened);
        // 2.1 seconds passes the 2 second gameTime, so the power object stops taking hits.
        Engine.Run(2.1f);
        Assert.False(power.ifUsable);
        // Killing the grunt then neither opens nor clears the zone, and the player's room stays
        // RoomA.
        Kill(enemy);
        Assert.False(zone.DoorsOpened || zone.ifClear || zone.butUp.activeSelf);
        Assert.Same(Zone("RoomA"), Gm.roomManager);
        // After the 3 second restartTime the zone can be used again, and no key has been given.
        Engine.Run(3.1f);
        Assert.True(zone.butUp.activeSelf && zone.isCanUse);
        Assert.Null(GameObject.Find("Key(Clone)"));
        // Leaving past z = -6 and coming back restarts the room with the grunt alive and the
        // object usable, and the win then works as before.
        Walk(Vector3.forward, () => Gm.Player.transform.position.z > -6f);
        Walk(Vector3.back, () => zone.DoorsOpened);
        Assert.True(enemy.gameObject.activeSelf && !enemy.isDead && power.ifUsable);
        Assert.True(Engine.RunUntil(() => enemy.State.IsSpawned, 1f));
        Assert.True(Strike(power) && Strike(power));
        Engine.Run(0.6f);
        Assert.True(zone.ifClear && door.ifDoorOpened);
    }

    GroundButton plate;
    MovingObject block;

    // Spikes at spikesAt, worked by a plate at plateAt that counts the player and blocks; a block at blockAt.
    GroundPeak Spikes(Vector3 spikesAt, Vector3 plateAt, Vector3 blockAt) => Built(() =>
    {
        door = KeyDoor();
        var go = Obj("Spikes", null, spikesAt);
        Box(go, new Vector3(2, 4, 2));
        Add<NavMeshObstacle>(go);
        var spikes = Add<GroundPeak>(go, p =>
        {
            // The spikes hit both the player and enemy layers, for 10 to enemies and 15 to the
            // player.
            p.anima = Add<Animator>(go); p.CollisionMask = (1 << PlayerLayer) | (1 << EnemyLayer); p.Damage = 10; p.DamagePlayer = 15; p.HitEffect = Template("SpikeHit");
        });
        go = Obj("Plate", null, plateAt);
        Box(go, new Vector3(2, 1, 2));
        // The plate mask adds layer 0, so objects on the default layer count as well as the
        // player.
        plate = Add<GroundButton>(go, b => { b.targets = new[] { spikes }; b.doorToOpen = door.gameObject; b.butUp = Obj("Up", go.transform); b.butDown = Obj("Down", go.transform); b.CollisionMask = (1 << PlayerLayer) | 1; });
        go = Obj("Block", null, blockAt);
        Box(go, Vector3.one, false);
        Add<Rigidbody>(go);
        block = Add<MovingObject>(go);
        return spikes;
    });

    // Standing on the plate raises the spikes and opens the door, stepping off undoes it, and a block pushed onto it holds it down
    [Fact]
    public void PlateOpensTheDoorWhileSomethingStandsOnIt()
    {
        Load("Level1");
        // The spikes sit off to the side, while the plate lies at z = -6 on the player's way back,
        // with the block behind it at z = -11.
        var spikes = Spikes(new Vector3(6, 0, -10), new Vector3(0, 0, -6), new Vector3(0, 0, -11));
        var spikeBox = spikes.GetComponent<BoxCollider>();
        Engine.Frame();
        Assert.True(plate.butUp.activeSelf && !spikeBox.enabled && !door.ifDoorOpened);
        Walk(Vector3.back, () => door.ifDoorOpened);
        Assert.True(plate.butDown.activeSelf && !plate.butUp.activeSelf && Heard("snd_puzzleButtonDown"));
        // Pressing the plate sets the spikes' open flag, but their collider stays off until the
        // "up" animation event arrives, which is sent here by hand.
        Assert.True(spikes.anima.GetBool("ifOpen") && !spikeBox.enabled);
        spikes.SendMessage("DoSomeAnimaEvent", "up");
        Assert.True(spikeBox.enabled);
        // Stepping off turns off the collider and the open flag; 0.8 seconds later the door is
        // shut and its collider is back on.
        Walk(Vector3.forward, () => plate.butUp.activeSelf);
        Assert.False(spikeBox.enabled || spikes.anima.GetBool("ifOpen"));
        Engine.Run(0.8f);
        Assert.False(door.ifDoorOpened);
        Assert.True(door.boxCol.enabled);
        for (int i = 0; i < 8 && !door.ifDoorOpened; i++)
        {
            // Up to eight impulses, 0.3 seconds apart, push the block forward from z = -11 onto
            // the plate, and the loop stops early once the door opens.
            block.addImpulse(Vector3.forward * 0.5f, Random.value);
            Engine.Run(0.3f);
        }
        Engine.Run(1f);
        Assert.True(door.ifDoorOpened && plate.butDown.activeSelf);
        // The block must end within 1.5 of the plate's z of -6.
        Assert.InRange(block.transform.position.z, -7.5f, -4.5f);
    }

    // Raised spikes hurt an enemy and the player that step in and push them off; before the raise event they hurt no one
    [Fact]
    public void RaisedSpikesHurtAndPushEnemiesAndThePlayer()
    {
        Load("Level1");
        // The grunt stands at x = 1, inside the spikes at the origin, while the plate and block
        // are placed far off so nothing presses the plate.
        var grunt = Spawn(GruntPrefab(), new Vector3(1, 0, -6)).GetComponent<EnemyControllerBase>();
        grunt.ifTerritoryEnemy = true;
        var spikes = Spikes(new Vector3(0, 0, -6), new Vector3(10, 0, -10), new Vector3(10, 0, -10));
        Assert.True(Engine.RunUntil(() => grunt.State.IsSpawned, 1f));
        Assert.True(spikes.anima.GetBool("ifOpen"));
        // Before the "up" event the grunt keeps its 60 HP; after it, one frame deals 10 and pushes
        // the grunt along +x, away from the spikes' centre.
        Assert.Equal(60, grunt.healthEnemy.CurrentHealth);
        spikes.SendMessage("DoSomeAnimaEvent", "up");
        Engine.Frame();
        Assert.Equal(50, grunt.healthEnemy.CurrentHealth);
        Assert.True(grunt.ImpulseForce.x > 0);
        Assert.NotNull(GameObject.Find("SpikeHit(Clone)"));
        // With the grunt dead, walking back into the spikes costs the player 15, and half a second
        // later the push has carried them past z = -3.
        Kill(grunt);
        int hp = Gm.healthNow;
        Walk(Vector3.back, () => Gm.healthNow < hp);
        Assert.Equal(hp - 15, Gm.healthNow);
        Engine.Run(0.5f);
        Assert.True(Gm.Player.transform.position.z > -3f);
    }
}
