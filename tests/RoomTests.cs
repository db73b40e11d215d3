/*
 * Drives rooms, doors, fight zones, colour switches and death drops through scripted frames. Each
 * test loads Level1, then finds or builds objects with the Scenes helpers. It pushes input through
 * Walk, Kill and Strike, and advances time with Engine.Run, RunFrames or RunUntil before asserting
 * on live scene state. Gm, Zone, ToB and Grunts look up scene objects on every call, so they only
 * work after Load. Walk releases its axes once its condition holds, so the next step starts with
 * the player at rest.
 */
using System;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static Scenes;

/// <summary>
/// GameTest's constructor resets the world, player prefs, persistent data and the random seed
/// before each test, so no test sees objects or quest values left by another.
/// </summary>
public class RoomTests : GameTest
{
    internal static GameManager Gm => GameManager.Instance;
    /// <summary>
    /// True while the player is being carried through a door; most door tests use it as the stop
    /// condition for Walk.
    /// </summary>
    internal static bool InDoor => Gm.Player.BehaviorState.InDoor;
    /// <summary>
    /// Door tests compare only this x: DoorToB's RoomA side leaves the player at x 13 and its RoomB
    /// side at x 39.
    /// </summary>
    internal static float PlayerX => Gm.Player.transform.position.x;
    /// <summary>
    /// First throws InvalidOperationException when no DreamRoomManager has that name, so a renamed
    /// zone fails at the lookup. The result is compared by reference with Gm.roomManager in several
    /// tests.
    /// </summary>
    internal static DreamRoomManager Zone(string name) => UnityEngine.Object.FindObjectsOfType<DreamRoomManager>().First(r => r.name == name);
    /// <summary>
    /// A sound counts as heard when a child named after it plus "(Clone)" exists under the
    /// SoundManager; this says nothing about whether its AudioSource is still playing.
    /// </summary>
    internal static bool Heard(string sound) => SoundManager.Instance.transform.Find(sound + "(Clone)") != null;
    /// <summary>
    /// Engine.Build takes an Action, so the value made inside it is captured through the closure
    /// and returned once Build has returned.
    /// </summary>
    internal static T Built<T>(Func<T> build) { T made = default; Engine.Build(() => made = build()); return made; }

    /// <summary>
    /// Sets Horizontal from direction.x and Vertical from direction.z (y is ignored), so
    /// Vector3.back gives 0 and -1. It asserts that until holds within maxSeconds and then zeroes
    /// both axes. A failing assert throws before the axes are zeroed.
    /// </summary>
    internal static void Walk(Vector3 direction, Func<bool> until, float maxSeconds = 5f)
    {
        Input.SetAxis("Horizontal", direction.x);
        Input.SetAxis("Vertical", direction.z);
        Assert.True(Engine.RunUntil(until, maxSeconds));
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
    }

    /// <summary>
    /// Waits up to 2 s for the spawn to finish, because a grunt hit before it is spawned is not
    /// assumed to take damage. It then deals 1000, far above the 60 health the grunts have in these
    /// tests, and requires TakeDamage to report true.
    /// </summary>
    internal static void Kill(EnemyControllerBase enemy)
    {
        Assert.True(Engine.RunUntil(() => enemy.State.IsSpawned, 2f));
        Assert.True(enemy.healthEnemy.TakeDamage(1000, UnityEngine.Random.value, 0));
    }

    // A weapon skips hit objects that are not usable and hands the others its colour.
    internal static bool Strike(Component target, int colour = -1) =>
        (!(target is HitObject h) || h.ifUsable) && ((CanTakeDamage)target).TakeDamage(10, UnityEngine.Random.value, 0, colour);

    // A body on the player's layer without the player's health.
    internal static void Decoy(Vector3 at) => Engine.Build(() => { var d = Obj("Decoy", null, at); d.layer = PlayerLayer; Add<CapsuleCollider>(d); });

    /// <summary>
    /// Builds a door with colour 3 at z -20, with an Animator, a box and a "Block" child as its nav
    /// mesh object, and starts it closed. It is called inside Built so its parts exist before the
    /// wall that opens it.
    /// </summary>
    internal static DoorWithAnima KeyDoor()
    {
        var go = Obj("KeyDoor", null, new Vector3(0, 0, -20));
        var box = Box(go, new Vector3(2, 4, 1), false);
        return Add<DoorWithAnima>(go, d => { d.anima = Add<Animator>(go); d.boxCol = box; d.navMeshObj = Obj("Block", go.transform); d.ifDoorOpened = false; d.doorColor = 3; });
    }

    /// <summary>
    /// GameObject.Find returns null for an unknown name, and GetComponent on that null would then
    /// throw NullReferenceException.
    /// </summary>
    static Door ToB => GameObject.Find("DoorToB").GetComponent<Door>();
    /// <summary>
    /// The first wave of FightZone. These tests expect two grunts: the first active as the fight
    /// starts, the second about a second later.
    /// </summary>
    static EnemyControllerBase[] Grunts => Zone("FightZone").Waves[0].enemyes;

    // Walking into an open door carries the player into the next room under a glitch; the door re-arms after it
    [Fact]
    public void DoorCarriesThePlayerIntoTheNextRoom()
    {
        Load("Level1");
        var door = ToB;
        // Each door's room is its parent. SecondDoor is the door on the far side, so roomB is the
        // room DoorToB leads into.
        var (roomA, roomB) = (door.transform.parent.gameObject, door.SecondDoor.transform.parent.gameObject);
        // RoomB starts inactive, which lets the next asserts prove that the crossing swapped the
        // active room.
        Assert.False(roomB.activeSelf);
        // x 13 is also where the return crossing lands, so the two walks mirror each other.
        Gm.Player.transform.position = new Vector3(13, 0, 0);
        Walk(Vector3.right, () => InDoor);
        Assert.True(roomB.activeSelf && !roomA.activeSelf && door.ifUsed);
        // Player and camera are both expected at x 39 as soon as InDoor turns true, so the camera
        // moves with the crossing rather than catching up later.
        Assert.Equal(39f, PlayerX, 1);
        Assert.Equal(39f, Gm.Camera.transform.position.x, 1);
        Assert.Same(roomB.GetComponent<RoomManager>(), Gm.roomManager);
        // The crossing starts a 0.5 s glitch. The 0.6 s run that follows goes just past it, after
        // which the door has to be re-armed.
        Assert.Equal(0.5f, Gm.Camera.GetComponent<ProCamera2DGameEffects>().glitchTime, 1);
        Engine.Run(0.6f);
        // Both InDoor and ifUsed have to be clear before the walk left can carry the player back
        // through the far door.
        Assert.False(InDoor || door.ifUsed);
        Walk(Vector3.left, () => InDoor);
        Assert.True(roomA.activeSelf && !roomB.activeSelf);
        // Walking back from x 39 lands at x 13, RoomA's side of the same door pair.
        Assert.Equal(13f, PlayerX, 1);
        Assert.Empty(Engine.Errors);
    }

    // A closed door or another event keeps the player out, a body without player health does not pass, "openDoor" opens
    [Fact]
    public void DoorTakesOnlyThePlayerAndOnlyWhileOpen()
    {
        Load("Level1");
        var door = ToB;
        // The door is set with openDoor(false) and then sent "closeDoor" while the player stands
        // on it. The asserts expect no crossing, ifDoorOpened false and its BoxCollider disabled.
        door.openDoor(false);
        Gm.Player.transform.position = door.transform.position;
        Engine.RunFrames(2);
        door.doEvent("closeDoor");
        Engine.Frame();
        Assert.False(InDoor || door.ifDoorOpened || door.GetComponent<BoxCollider>().enabled);
        // The player moves away to x 12 so that only the decoy stands in the doorway when
        // "openDoor" arrives.
        Gm.Player.transform.position = new Vector3(12, 0, 0);
        // The decoy has the player's layer and a collider but no player health. The asserts after
        // two frames expect the door open, unused and the room manager still RoomA.
        Decoy(door.transform.position);
        door.doEvent("openDoor");
        Engine.RunFrames(2);
        Assert.True(door.ifDoorOpened && !door.ifUsed);
        Assert.Same(Zone("RoomA"), Gm.roomManager);
        // The real player then walks right from x 12 and reaches InDoor, which shows that the open
        // door still takes the player.
        Walk(Vector3.right, () => InDoor);
    }

    // A fade door darkens the screen, changes the room in the dark, plays its sound after its pause and re-arms when the screen is back
    [Fact]
    public void FadeDoorChangesTheRoomInTheDark()
    {
        Load("Level1");
        var roomA = Zone("RoomA").gameObject;
        // Built as a child of RoomA at z -5 and sharing DoorToB's far side, so it leads to the
        // same arrival point at x 39.
        var door = Built(() => Add<DoorFadeInOut>(Obj("FadeDoor", roomA.transform, new Vector3(0, 0, -5)), d =>
        {
            Box(d.gameObject, new Vector3(2, 4, 2));
            // 1 << PlayerLayer sets only the player's layer bit; a layer of 8, for example, would
            // give a mask of 256.
            d.CollisionMask = 1 << PlayerLayer; d.SecondDoor = ToB.SecondDoor; d.soundName = "snd_open_door"; d.pauseBeforeSound = 0.5f;
        }));
        // Walking back along negative z reaches the door at z -5.
        Walk(Vector3.back, () => InDoor);
        var screen = Gm.Camera.GetComponent<ProCamera2DGameEffects>();
        // Timeline from the moment InDoor turns true: at 0.55 s the fade is partway and the sound,
        // due after the 0.5 s pause, has played while RoomA is still active. At 1.05 s the screen
        // is fully dark, RoomA is off and the player is at x 39. At 2.95 s the player is still in
        // the door. At 4.15 s the fade is 0 and the door is re-armed.
        Engine.Run(0.55f);
        Assert.InRange(screen.fade, 0.4f, 0.7f);
        Assert.True(Heard("snd_open_door") && roomA.activeSelf);
        Engine.Run(0.5f);
        Assert.Equal(1f, screen.fade);
        Assert.False(roomA.activeSelf);
        Assert.Equal(39f, PlayerX, 1);
        Engine.Run(1.9f);
        Assert.True(InDoor);
        Engine.Run(1.2f);
        Assert.Equal(0f, screen.fade);
        Assert.False(InDoor || door.ifUsed);
    }

    // A door of a jump system sends the player on through the system's next door, which takes its place
    [Fact]
    public void JumpDoorHandsOverToTheNextDoorOfItsSystem()
    {
        Load("Level1");
        var room = Zone("RoomA").transform;
        Door jump = null, next = null;
        var system = Built(() =>
        {
            // The next door is made first so it can go into the jump system's list. It takes
            // DoorToB's far side, which is why the crossing ends at x 39.
            next = Scenes.Door("Jump1", room, new Vector3(0, 0, -30), Vector3.zero);
            next.SecondDoor = ToB.SecondDoor;
            jump = Scenes.Door("Jump0", room, new Vector3(0, 0, -5), Vector3.zero);
            // Jump0 starts pointing at itself. After use it is expected to share next's
            // SecondDoor, and the two doors to share a position.
            jump.SecondDoor = jump;
            // jumpsObj holds one door, so one crossing moves nowJumpNum from its start to 1.
            return jump.jumpsSystem = Add<JumpsSystem>(Obj("Jumps"), j => j.jumpsObj = new[] { next });
        });
        Walk(Vector3.back, () => InDoor);
        Assert.Equal(1, system.nowJumpNum);
        Assert.Same(next.SecondDoor, jump.SecondDoor);
        Assert.Equal(jump.transform.position, next.transform.position);
        Assert.Equal(39f, PlayerX, 1);
        // The used flag is read on next, which has taken the jump door's place. It clears 0.6 s
        // later, together with InDoor.
        Assert.True(next.ifUsed);
        Engine.Run(0.6f);
        Assert.False(next.ifUsed || InDoor);
    }

    // A room barrier fades in while its room fights, fades out and hides once it is clear, and a reboot hides it at once
    [Fact]
    public void BarrierFadesInDuringTheFightAndOutAfter()
    {
        Load("Level1");
        var zone = Zone("FightZone");
        var bar = Built(() => Add<DoorZone>(Obj("Barrier", zone.transform), d =>
        {
            // Local helper: each call adds a new "Part" child of the barrier carrying one
            // component of type T.
            T Part<T>() where T : Component => Add<T>(Obj("Part", d.transform));
            d.part1 = Part<ParticleSystem>(); d.part2 = Part<ParticleSystem>(); d.sprite1 = Part<SpriteRenderer>(); d.sprite2 = Part<SpriteRenderer>();
        }));
        // Appending to Doors puts the barrier under the zone's control with its other doors. A new
        // array is assigned because arrays cannot grow in place.
        zone.Doors = zone.Doors.Append(bar).ToArray();
        Assert.False(bar.gameObject.activeSelf);
        Walk(Vector3.right, () => zone.DoorsOpened);
        // As the fight starts the barrier becomes active with looping particles, while sprite1 is
        // still fully transparent.
        Assert.True(bar.gameObject.activeSelf && bar.part1.loop);
        Assert.Equal(0f, bar.sprite1.color.a, 2);
        // 51 frames take sprite2 to full alpha. After the clear, the same count takes the barrier
        // to hidden.
        Engine.RunFrames(51);
        Assert.Equal(1f, bar.sprite2.color.a);
        Engine.Run(1f);
        // The 1 s run lets the second grunt appear. Kill then waits for each grunt's spawn before
        // the lethal hit.
        foreach (var grunt in Grunts) Kill(grunt);
        Assert.True(bar.gameObject.activeSelf && bar.ifDoorOpened);
        Engine.RunFrames(51);
        Assert.False(bar.gameObject.activeSelf);
        // A reboot after the clear lets the fight start again from x 0. A second reboot in the
        // middle of that fight hides the barrier at once and sets sprite1's alpha back to 0,
        // without frames in between.
        zone.RebootRoom();
        Gm.Player.transform.position = Vector3.zero;
        Walk(Vector3.right, () => zone.DoorsOpened);
        Assert.True(bar.gameObject.activeSelf);
        zone.RebootRoom();
        Assert.False(bar.gameObject.activeSelf);
        Assert.Equal(0f, bar.sprite1.color.a);
    }

    // Three switches, each counted once and only for the player, bring the exit door to the player when all are on
    [Fact]
    public void ThreeSwitchesBringTheExitDoorToThePlayer()
    {
        Load("Level1");
        OneTriggerDoor[] switches = null;
        var exit = Built(() =>
        {
            // The exit starts at z 30. Once all three switches are on it is expected at z 0 and at
            // the player's x.
            var three = Add<ThreeTriggersForDoor>(Obj("Switches"), t => t.ExitDoor = Obj("ExitDoor", null, new Vector3(0, 0, 30)));
            // Switches at x -3, -6 and -9 take triggerNum 0, 1 and 2 from their index, so a walk
            // left meets them in that order.
            switches = new[] { -3, -6, -9 }.Select((x, i) => Add<OneTriggerDoor>(Obj("Switch", null, new Vector3(x, 0, 0)), s =>
            {
                s.triggerNum = i; s.CollisionMask = 1 << PlayerLayer; s.threeTriggersForDoor = three; Box(s.gameObject, Vector3.one);
            })).ToArray();
            return three.ExitDoor.transform;
        });
        // A decoy on the middle switch, with the player's layer but not the player's health,
        // leaves it off after a frame.
        Decoy(new Vector3(-6, 0, 0));
        Engine.Frame();
        Assert.False(switches[1].ifUsed);
        // The walk stops on the middle switch. The exit is still at z 30 because the third switch
        // has not been reached.
        Walk(Vector3.left, () => switches[1].ifUsed);
        Assert.Equal(30f, exit.position.z);
        // Continuing left to the switch at x -9 turns the last one on, and the walk stops once the
        // exit reaches z 0.
        Walk(Vector3.left, () => exit.position.z == 0f);
        Assert.All(switches, s => Assert.True(s.ifUsed));
        // Precision 0 rounds both values to whole units, so the exit only has to land within about
        // half a unit of the player's x.
        Assert.Equal(PlayerX, exit.position.x, 0);
    }

    // A portal puts the player one step past the other portal, on the side away from it, and fires its event
    [Fact]
    public void PortalPutsThePlayerPastTheOtherPortal()
    {
        Load("Level1");
        int fired = 0;
        EventManager.StartListening("PortalUsed", () => fired++);
        Engine.Build(() =>
        {
            // Near at x -4 and Far at x -20 each point to the other and share one ZoneEvent, so
            // the listener counts every use.
            var (near, far) = (Obj("Near", null, new Vector3(-4, 0, 0)), Obj("Far", null, new Vector3(-20, 0, 0)));
            foreach (var (from, to) in new[] { (near, far), (far, near) })
            {
                // Each portal gets a box 0.4 wide along x and 4 deep along y and z.
                Box(from, new Vector3(0.4f, 4, 4));
                Add<EnterPortal>(from, p => { p.CollisionMask = 1 << PlayerLayer; p.secondPortal = to; p.ZoneEvent = "PortalUsed"; });
            }
        });
        // Walking left enters Near at x -4 and lands at about x -21, one unit past Far on the side
        // away from Near, with z kept at 0.
        Walk(Vector3.left, () => fired == 1);
        Assert.Equal(-21f, PlayerX, 0);
        Assert.Equal(0f, Gm.Player.transform.position.z);
        // Walking right from x -21 enters Far and lands at about x -3, one unit past Near.
        Walk(Vector3.right, () => fired == 2);
        Assert.Equal(-3f, PlayerX, 0);
    }

    // Once quest 3_Ant succeeded the big door opens seven frames after it starts, and the boom door blows up on every enable
    [Fact]
    public void BigDoorsOpenOnlyAfterTheAntQuest()
    {
        Load("Level1");
        // Local builder: p[0] is the lock and stays active, while p[1] (open) and p[2] (parts)
        // start hidden. Open checks the reverse. boom picks BigDoorBoom, which also gets a Boom
        // template.
        GameObject[] Door(bool boom) => Built(() =>
        {
            var p = new[] { Obj("Lock"), Obj("Open"), Obj("Parts") };
            p[1].SetActive(false);
            p[2].SetActive(false);
            if (boom) Add<BigDoorBoom>(Obj("BoomDoor"), d => { d.lockDoor = p[0]; d.openDoor = p[1]; d.doorParts = p[2]; d.BoomEffect = Template("Boom"); });
            else Add<BigDoor>(Obj("BigDoor"), d => { d.lockDoor = p[0]; d.openDoor = p[1]; d.doorParts = p[2]; });
            return p;
        });
        bool Open(GameObject[] p) => !p[0].activeSelf && p[1].activeSelf && p[2].activeSelf;
        int Booms() => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "Boom(Clone)");
        // Both doors are built before the quest succeeds. Nine frames later neither is open and no
        // Boom clone exists.
        var (locked, lockedBoom) = (Door(false), Door(true));
        Engine.RunFrames(9);
        Assert.False(Open(locked) || Open(lockedBoom) || Booms() > 0);
        // Only doors built after 3_Ant is marked success are checked for opening. The first pair
        // is never checked again.
        DialogueLua.SetQuestField("3_Ant", "State", "success");
        var big = Door(false);
        // After 7 frames the new big door is still shut, and after 9 it is open.
        Engine.RunFrames(7);
        Assert.False(Open(big));
        Engine.RunFrames(2);
        Assert.True(Open(big));
        // The boom door is checked right after its build, with no frames run, and is already open
        // with snd_explosion heard.
        Assert.True(Open(Door(true)) && Heard("snd_explosion"));
        var boom = GameObject.Find("BoomDoor");
        // Disabling and re-enabling it adds a second Boom clone, one from the build and one from
        // the re-enable, so the count is 2.
        boom.SetActive(false);
        boom.SetActive(true);
        Assert.Equal(2, Booms());
    }

    // Each "LiftButton" event carries the lift to the other floor in three seconds, both doors shut on the way; a press on the way starts the trip over
    [Fact]
    public void LiftTravelsBetweenFloorsOnItsButton()
    {
        Load("Level1");
        // The lift's five parts are plain children. The button and door fields only point at them.
        var lift = Built(() => Add<LIft>(Obj("Lift"), l =>
        {
            GameObject Part(string name) => Obj(name, l.transform);
            l.Particles = Add<ParticleSystem>(l.gameObject);
            l.ButEmpty = Part("Empty"); l.ButUp = Part("Up"); l.ButDown = Part("Down"); l.doorUp = Part("DoorUp"); l.doorBottom = Part("DoorBottom");
        }));
        // At rest the empty button shows and the particles are stopped.
        Assert.True(lift.ButEmpty.activeSelf && !lift.ButDown.activeSelf && !lift.Particles.isPlaying);
        EventManager.TriggerEvent("LiftButton");
        // A press starts the trip: particles play, the down button replaces the empty one, and
        // both doors are shut.
        Assert.True(lift.Particles.isPlaying && lift.ButDown.activeSelf && !lift.ButEmpty.activeSelf);
        Assert.False(lift.doorUp.activeSelf || lift.doorBottom.activeSelf);
        // nowFloorNum still reads 1 at 2.9 s and 0 at 3.1 s, so the trip takes about three seconds
        // and ends with the bottom door open.
        Engine.Run(2.9f);
        Assert.Equal(1, lift.nowFloorNum);
        Engine.Run(0.2f);
        Assert.Equal(0, lift.nowFloorNum);
        Assert.True(lift.doorBottom.activeSelf && !lift.doorUp.activeSelf && lift.ButEmpty.activeSelf && !lift.Particles.isPlaying);
        // The next press shows the up button, shuts the bottom door and reaches floor 1 with the
        // upper door open after 3.1 s.
        EventManager.TriggerEvent("LiftButton");
        Assert.True(lift.ButUp.activeSelf && !lift.doorBottom.activeSelf);
        Engine.Run(3.1f);
        Assert.True(lift.nowFloorNum == 1 && lift.doorUp.activeSelf);
        // A second press 1 s into this trip still leaves the lift at floor 0 3.1 s after that
        // press, with only the bottom door open.
        EventManager.TriggerEvent("LiftButton");
        Engine.Run(1f);
        EventManager.TriggerEvent("LiftButton");
        Engine.Run(3.1f);
        Assert.True(lift.nowFloorNum == 0 && lift.doorBottom.activeSelf && !lift.doorUp.activeSelf);
    }

    // Entering the fight zone shuts its door and spawns the wave; clearing it opens the door; a reboot restores it
    [Fact]
    public void FightZoneShutsSpawnsClearsAndReboots()
    {
        Load("Level1");
        var zone = Zone("FightZone");
        var door = ToB;
        var grunts = Grunts;
        // The wave's grunts stay inactive until the fight starts.
        Assert.All(grunts, g => Assert.False(g.gameObject.activeSelf));
        // Walk stops as soon as DoorsOpened reports true. At that point DoorToB is expected shut
        // with its collider off, and the zone is the active room manager.
        Walk(Vector3.right, () => zone.DoorsOpened);
        Assert.False(door.ifDoorOpened || door.GetComponent<BoxCollider>().enabled);
        Assert.Same(zone, Gm.roomManager);
        Assert.True(Gm.Player.longLight.activeSelf && Heard("snd_closeRoom") && Heard("mus_battle"));
        Assert.True(grunts[0].gameObject.activeSelf && !grunts[1].gameObject.activeSelf);
        // EnemyesNum is already 2 while only the first grunt is active, so it counts the wave
        // rather than the grunts on screen.
        Assert.Equal(2, zone.EnemyesNum);
        Engine.Run(1.1f);
        Assert.True(grunts[1].gameObject.activeSelf);
        Assert.Equal(2, zone.EnemyesNum);
        Kill(grunts[0]);
        Assert.Equal(1, zone.EnemyesNum);
        Assert.False(zone.ifClear || door.ifDoorOpened);
        Kill(grunts[1]);
        // The second kill clears the zone, reopens DoorToB, gives the room back to RoomA, turns
        // off the long light and switches to idle music.
        Assert.True(zone.ifClear && door.ifDoorOpened && door.GetComponent<BoxCollider>().enabled);
        Assert.Same(Zone("RoomA"), Gm.roomManager);
        Assert.False(Gm.Player.longLight.activeSelf);
        Assert.True(Heard("snd_openRoom") && Heard("mus_idle"));
        zone.RebootRoom();
        // A reboot restores each grunt to inactive, alive and at 60 health, and the count to 0. A
        // new entry from x 0 then starts the wave again.
        Assert.All(grunts, g => Assert.True(!g.gameObject.activeSelf && !g.isDead && g.healthEnemy.CurrentHealth == 60));
        Assert.Equal(0, zone.EnemyesNum);
        Gm.Player.transform.position = Vector3.zero;
        Walk(Vector3.right, () => zone.DoorsOpened);
        Assert.True(grunts[0].gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    // A wave set to follow early starts when few enough are left, a timed wave comes on its timer, the next when all are down; then the room clears
    [Fact]
    public void WavesFollowOnTheLeftCountOnTheirTimerAndWhenAllAreDown()
    {
        Load("Level1");
        var grunt = GruntPrefab();
        // Spawns one grunt per x value at z -11.
        GameObject[] At(params int[] x) => x.Select(i => Spawn(grunt, new Vector3(i, 0, -11))).ToArray();
        // Waves [2,-2], [1], [-1] and [0] give the flat list e: e[0] and e[1] in wave 0, e[2] in
        // wave 1, e[3] in wave 2 and e[4] in wave 3.
        var zone = Built(() => FightZone("WaveZone", Zone("RoomA").transform, new Vector3(0, 0, -10), new Vector3(6, 4, 6), At(2, -2), At(1), At(-1), At(0)));
        // Wave 1 no longer waits for wave 0 to end. It starts once the live count falls to 1.
        zone.Waves[1].ifSpawnAfterPrevWave = false;
        zone.Waves[1].SpawnIfenemyLeftNum = 1;
        // Wave 2 is released by a 2 s timer instead.
        zone.Waves[2].spawnTimer = 2f;
        var e = zone.Waves.SelectMany(w => w.enemyes).ToArray();
        Walk(Vector3.back, () => zone.DoorsOpened);
        Engine.Run(1.1f);
        // Killing e[0] leaves one live enemy, so wave 1 (e[2]) joins and the count goes back to 2.
        Kill(e[0]);
        Assert.True(e[2].gameObject.activeSelf);
        Assert.Equal(2, zone.EnemyesNum);
        // e[3] is still hidden 1.8 s after that kill and shown 2.1 s after it, in line with the 2
        // s timer. The count is then 3.
        Engine.Run(1.8f);
        Assert.False(e[3].gameObject.activeSelf);
        Engine.Run(0.3f);
        Assert.True(e[3].gameObject.activeSelf);
        Assert.Equal(3, zone.EnemyesNum);
        // With e[1], e[2] and e[3] dead, wave 3 brings e[4] and the room is not yet clear. Killing
        // e[4] clears it.
        foreach (var i in new[] { 1, 2, 3 }) Kill(e[i]);
        Assert.True(e[4].gameObject.activeSelf && !zone.ifClear);
        Kill(e[4]);
        Assert.True(zone.ifClear);
    }

    // An endless room brings a dead enemy back every rebornTime until the kill-all switch clears it for good
    [Fact]
    public void EndlessRoomRevivesUntilTheKillAllSwitch()
    {
        Load("Level1");
        var zone = Zone("FightZone");
        // With rebornTime 1 s, a killed grunt is expected back within 1.1 s.
        zone.ifInfifinyWave = true;
        zone.rebornTime = 1f;
        var grunts = Grunts;
        // The kill-all switch is built as a child of the fighting zone.
        var tuner = Built(() => Column<KillAllTuner>("KillAll", zone.transform, new Vector3(0, 0, 2)));
        Walk(Vector3.right, () => zone.DoorsOpened);
        Engine.Run(1.1f);
        Kill(grunts[0]);
        Assert.Equal(1, zone.EnemyesNum);
        // Grunt 0 counts as dead with the count at 1, then comes back within 1.1 s and the count
        // returns to 2.
        Assert.True(Engine.RunUntil(() => !grunts[0].isDead, 1.1f));
        Assert.Equal(2, zone.EnemyesNum);
        Assert.True(Engine.RunUntil(() => grunts.All(g => g.State.IsSpawned), 1f));
        // One strike kills every grunt. The zone is neither open nor clear until 0.6 s later. Then
        // the switch shows stateUP -1 with its collider off, and 2 s more bring no revival.
        Assert.True(Strike(tuner));
        Assert.All(grunts, g => Assert.True(g.isDead));
        Assert.False(zone.DoorsOpened || zone.ifClear);
        Engine.Run(0.6f);
        Assert.True(zone.ifClear);
        Assert.Same(Zone("RoomA"), Gm.roomManager);
        Assert.Equal(-1, tuner.GetComponent<Animator>().GetInteger("stateUP"));
        Assert.False(tuner.GetComponent<CapsuleCollider>().enabled);
        Engine.Run(2f);
        Assert.All(grunts, g => Assert.True(g.isDead));
    }

    // Room music changes only when the room is enabled again, by its first flag; NO_MUSIC stops it, NO_CHANGE keeps it
    [Fact]
    public void RoomMusicPlaysWhenTheRoomComesBack()
    {
        Load("Level1");
        // Both ifHub and ifSad1 are set, but only mus_Hub is checked, the first flag taking
        // effect.
        var music = Built(() => Add<MusicInRoom>(Obj("Room"), m => { m.ifHub = true; m.ifSad1 = true; }));
        // Toggling the object runs its disable and enable handling. The build alone plays no
        // mus_Hub, but a re-enable does.
        void Reenter() { music.gameObject.SetActive(false); music.gameObject.SetActive(true); }
        Assert.False(Heard("mus_Hub"));
        Reenter();
        Assert.True(Heard("mus_Hub"));
        music.NO_MUSIC = true;
        Reenter();
        // With NO_MUSIC the mus_Hub clone stays under the SoundManager but its AudioSource stops,
        // which Heard cannot detect.
        Assert.False(SoundManager.Instance.transform.Find("mus_Hub(Clone)").GetComponent<AudioSource>().isPlaying);
        // Battle music is started by hand. With NO_CHANGE, a re-enable and one frame still leave
        // mus_battle present.
        SoundManager.Instance.PlayBgMusicBattle();
        music.NO_CHANGE = true;
        Reenter();
        Engine.Frame();
        Assert.True(Heard("mus_battle"));
    }

    // A hit on the colour switch recolours the fighting room; its enemies then take only hits of that colour (or colourless ones)
    [Fact]
    public void ColourSwitchLetsOnlyMatchingHitsCount()
    {
        Load("Level1");
        var zone = Zone("FightZone");
        // The switch recolours the fight to colour 1.
        var tuner = Built(() => Column<ChangeColorTuner>("ColourSwitch", zone.transform, new Vector3(0, 0, 2), t => t.changeColorTo = 1));
        Walk(Vector3.right, () => zone.DoorsOpened);
        Engine.Run(1.1f);
        var health = Grunts[1].healthEnemy;
        Assert.True(Engine.RunUntil(() => Grunts[1].State.IsSpawned, 1f));
        // The strike on the switch carries colour 0 and still counts. A frame later the switch
        // shows stateUP -1 and its collider is off.
        Assert.True(Strike(tuner, 0));
        Engine.Frame();
        Assert.Equal(-1, tuner.GetComponent<Animator>().GetInteger("stateUP"));
        Assert.False(tuner.GetComponent<CapsuleCollider>().enabled);
        // Hits of colour 0 and 2 return false and leave 60 health. A colour-1 hit and a colourless
        // -1 hit each take 10, so 60 becomes 40.
        Assert.False(Strike(health, 0) || Strike(health, 2));
        Assert.Equal(60, health.CurrentHealth);
        Assert.True(Strike(health, 1) && Strike(health, -1));
        Assert.Equal(40, health.CurrentHealth);
    }

    // A group of switches recolours only when all are hit; a room switch shows its colour; dead enemies keep the old colour
    [Fact]
    public void SwitchGroupsNeedEveryHitAndSpareTheDead()
    {
        Load("Level1");
        var zone = Zone("FightZone");
        ManyChangeColorTuner[] group = null;
        var roomSwitch = Built(() =>
        {
            // The group parent recolours to 2. Its two columns at z -2 and 2 are the parts that
            // must both be hit.
            var parent = Add<ManyColonsRoomColorTuner>(Obj("Group", zone.transform), g => g.changeColorTo = 2);
            group = new[] { -2, 2 }.Select(z => Column<ManyChangeColorTuner>("Part", parent.transform, new Vector3(8, 0, z))).ToArray();
            // The room switch has both rulesColor and changeColorTo at 0, and its Animator's
            // colorNum shows 0.
            return Column<ChangeColorTunerRoom>("RoomSwitch", zone.transform, new Vector3(0, 0, 4), t => { t.rulesColor = 0; t.changeColorTo = 0; });
        });
        Walk(Vector3.right, () => zone.DoorsOpened);
        Engine.Run(1.1f);
        var (dead, alive) = (Grunts[0], Grunts[1]);
        // Grunt 0 dies before any recolour, so it keeps bodyColor -1 while the living grunt
        // changes.
        Kill(dead);
        Assert.Equal(0, roomSwitch.GetComponent<Animator>().GetInteger("colorNum"));
        // After one part is hit the living grunt is still -1. After the second it becomes 2.
        Assert.True(Strike(group[0]));
        Assert.Equal(-1, alive.bodyColor);
        Assert.True(Strike(group[1]));
        Assert.Equal(2, alive.bodyColor);
        Assert.Equal(-1, dead.bodyColor);
        // The room switch accepts a colour-2 hit and turns the living grunt to 0.
        Assert.True(Strike(roomSwitch, 2));
        Assert.Equal(0, alive.bodyColor);
    }

    /// <summary>
    /// Coin template with a linear tween curve, used as the drop object in both coin tests.
    /// </summary>
    static GameObject CoinPrefab() => Built(() => { var c = Template("Coin"); Add<Coin>(c, k => k.tweenCurve = AnimationCurve.Linear(0, 0, 1, 1)); return c; });

    /// <summary>
    /// Finds every Coin in the scene on each read, so the count falls as coins reach the player.
    /// </summary>
    static Coin[] Coins => UnityEngine.Object.FindObjectsOfType<Coin>();

    // A grunt killed in the fight drops its coins, ten to a big one, which fly to the player and add their worth
    [Fact]
    public void KilledGruntDropsCoinsThatReachThePlayer()
    {
        Load("Level1");
        var zone = Zone("FightZone");
        // The drop component goes straight onto grunt 0, outside Engine.Build, before the fight
        // starts.
        var drop = Grunts[0].gameObject.AddComponent<CionsAfterDeath>();
        drop.spawnObj = CoinPrefab();
        drop.spawnObjNum = 23;
        Walk(Vector3.right, () => zone.DoorsOpened);
        int money = Gm.dreamMoney;
        Kill(Grunts[0]);
        // 23 coins group by ten: two big coins worth 10 at scale 2 plus three coins worth 1,
        // giving 5 objects that total 23.
        Assert.Equal(5, Coins.Length);
        Assert.Equal(23, Coins.Sum(c => c.cost));
        Assert.Equal(2, Coins.Count(c => c.transform.localScale == Vector3.one * 2));
        // Dropped coins are parented to the fighting zone rather than to the dead grunt.
        Assert.All(Coins, c => Assert.Same(zone.transform, c.transform.parent));
        // Within 4 s no coin is left and dreamMoney has risen by exactly 23.
        Assert.True(Engine.RunUntil(() => Coins.Length == 0, 4f));
        Assert.Equal(money + 23, Gm.dreamMoney);
    }

    // Coins drop only on their chance; ungrouped coins come one by one at the given offset, without a worth of ten
    [Fact]
    public void CoinDropsFollowTheirChanceAndGrouping()
    {
        Load("Level1");
        var coin = CoinPrefab();
        // randomChance 0, so the plain DoIt call drops no coins.
        var drop = Built(() => Add<CionsAfterDeath>(Obj("Critter", null, new Vector3(0, 1, -8)), c => { c.spawnObj = coin; c.spawnObjNum = 12; c.randomChance = 0f; }));
        drop.DoIt();
        Assert.Empty(Coins);
        // ifNoGroup gives 12 separate coins worth 1. With offset (2,0,0) from the critter at
        // (0,1,-8), the coins land at (2,0,-8): x shifted by the offset, z kept, y at 0 rather
        // than 1.
        drop.ifNoGroup = true;
        drop.DoItOnPos(new Vector3(2, 0, 0));
        Assert.Equal(12, Coins.Length);
        Assert.All(Coins, c => Assert.True(c.cost == 1 && c.transform.position == new Vector3(2, 0, -8)));
    }

    // A broken wall turns walkable, shows its rubble, drops its piece and upgrade and opens its door; a room reboot puts it back
    [Fact]
    public void BrokenWallRunsItsDeathActionsAndRebootUndoesThem()
    {
        Load("Level1");
        var zone = Zone("FightZone");
        DoorWithAnima door = null;
        var wall = Built(() =>
        {
            // The key door is built first so OpenDoorAfterDeath can reference it.
            door = KeyDoor();
            var go = Obj("Wall", zone.transform, new Vector3(0, 0, 5));
            var piece = Template("Piece");
            // The piece template is turned 90 degrees about y. The spawned piece keeps that angle
            // and appears at the wall's position.
            piece.transform.rotation = Quaternion.Euler(0, 90, 0);
            Add<DisableAfterDeath>(go, d => { d.someCollider = Box(go, Vector3.one, false); d.someNavMesh = Add<NavMeshObstacle>(go); d.someArt = Obj("Art", go.transform); d.spawnObj = Obj("Rubble", go.transform); });
            // The rubble starts hidden, so seeing it shown is one sign the death actions ran.
            go.GetComponent<DisableAfterDeath>().spawnObj.SetActive(false);
            Add<SpawnAfterDeath>(go, s => s.spawnObj = piece);
            Add<UpgradeAfterDeath>(go, u => { u.upgradeObj = Template("Upgrade"); u.spawnPos = Obj("UpgradeSpot", null, new Vector3(3, 0, 3)).transform; });
            Add<OpenDoorAfterDeath>(go, o => o.doorToOpen = door.gameObject);
            // MaxHealth 20, which the reboot later restores.
            return Add<WallHP>(go, w => w.MaxHealth = 20);
        });
        var broken = wall.GetComponent<DisableAfterDeath>();
        bool Opened() => broken.someCollider.isTrigger && !broken.someNavMesh.enabled && !broken.someArt.activeSelf && broken.spawnObj.activeSelf;
        // Hits with 0.5: the first returns true, the second returns false with nothing broken. The
        // third, with 0.7, returns true and runs every death action, including opening the key
        // door.
        Assert.True(wall.TakeDamage(10, 0.5f, 0));
        Assert.False(wall.TakeDamage(10, 0.5f, 0) || Opened() || door.ifDoorOpened);
        Assert.True(wall.TakeDamage(10, 0.7f, 0));
        Assert.True(Opened() && door.ifDoorOpened);
        var piece = GameObject.Find("Piece(Clone)").transform;
        Assert.Equal(wall.transform.position, piece.position);
        Assert.Equal(90f, piece.rotation.eulerAngles.y, 1);
        Assert.Equal(new Vector3(3, 0, 3), GameObject.Find("Upgrade(Clone)").transform.position);
        // A reboot brings back 20 health, the solid collider, the navmesh obstacle and the art,
        // and hides the rubble again.
        zone.RebootRoom();
        Assert.Equal(20, wall.CurrentHealth);
        Assert.True(!broken.someCollider.isTrigger && broken.someNavMesh.enabled && broken.someArt.activeSelf && !broken.spawnObj.activeSelf);
    }
}
