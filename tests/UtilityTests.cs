/*
 * Gameplay tests that load a scene, build objects with GameTest helpers inside Engine.Build,
 * advance simulated time with Engine.Frame, Engine.Run or Engine.RunFrames, and assert on the
 * shared GameManager state such as health, player position, coop flags and camera targets. Input
 * is faked by setting named axes, so the player moves only while an axis is non-zero and time is
 * advanced. Each test follows the same order: build the objects, step at least one frame so they
 * start, act, then step the time the rule under test needs before asserting. Several tests also
 * check that Engine.Errors stayed empty.
 */
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static Scenes;

public class UtilityTests : GameTest
{
    /// <summary>
    /// Both properties read GameManager.Instance on every access, so after Load they return the
    /// scene's current manager and player, not ones cached from an earlier test.
    /// </summary>
    static GameManager GM => GameManager.Instance;
    static PlayerCotroller Player => GameManager.Instance.Player;

    /// <summary>
    /// Builds a named object whose box is 4 units tall with a square footprint of the given size,
    /// for example 2 x 2 by default and 6 x 6 for the death floor, so it works as a trigger area
    /// around the player.
    /// </summary>
    static GameObject Zone(string name, Vector3 position, float size = 2f)
    {
        var go = Obj(name, null, position);
        Box(go, new Vector3(size, 4, size));
        return go;
    }

    /// <summary>
    /// Resets the axis to zero after running, so later Engine.Run calls advance time without the
    /// player drifting.
    /// </summary>
    static void Walk(string axis, float v, float seconds)
    {
        Input.SetAxis(axis, v);
        Engine.Run(seconds);
        Input.SetAxis(axis, 0);
    }

    // A vent switched on again burns the player in it, again each 0.5 s, and no more once he leaves.
    [Fact]
    public void FireVentBurnsThePlayerStandingInIt()
    {
        Load("Level1");
        GroundGorelka vent = null;
        Engine.Build(() =>
        {
            // The vent sits at z = -3. The walk below has to land the player inside its 2-unit
            // box, which the InRange check on z confirms.
            var go = Zone("Vent", new Vector3(0, 0, -3));
            Add<NavMeshObstacle>(go);
            vent = Add<GroundGorelka>(go, g => { g.CollisionMask = 1 << PlayerLayer; g.Damage = 10; });
        });
        Engine.Frame();
        int hp = GM.healthNow;
        // UseIt(false) switches the vent off first. The 0.6 s wait that follows proves that
        // standing in an idle vent costs no health.
        vent.UseIt(false);
        Walk("Vertical", -1, 0.35f);
        Assert.InRange(Player.transform.position.z, -3.2f, -2.4f);
        Engine.Run(0.6f);
        Assert.Equal(hp, GM.healthNow);
        vent.UseIt(true);
        Engine.Frame();
        // Switching it on burns on the next frame. A further 0.45 s is still under the 0.5 s
        // interval, so health stays at hp - 10. The next 0.1 s crosses it and gives hp - 20.
        Assert.Equal(hp - 10, GM.healthNow);
        Engine.Run(0.45f);
        Assert.Equal(hp - 10, GM.healthNow);
        Engine.Run(0.1f);
        Assert.Equal(hp - 20, GM.healthNow);
        // Walking on for another 0.4 s takes the player out of the box. The 1.5 s that follow
        // would cover three more ticks if he were still inside, yet health must stay at hp - 20.
        Walk("Vertical", -1, 0.4f);
        Engine.Run(1.5f);
        Assert.Equal(hp - 20, GM.healthNow);
        Assert.Empty(Engine.Errors);
    }

    // A trap holds the player still for clueTime, then thaws and goes; an unused trap expires.
    [Fact]
    public void TrapFreezesThePlayerThenGoes()
    {
        Load("Level1");
        Kapkan trap = null, unused = null;
        Engine.Build(() =>
        {
            // Local factory, so the trap at the origin and the unused one 20 units away share the
            // same settings: clueTime 1 s and kapkanTime 2 s.
            Kapkan Trap(Vector3 at) => Add<Kapkan>(Zone("Trap", at), k =>
            {
                k.CollisionMask = 1 << PlayerLayer; k.clueTime = 1f; k.kapkanTime = 2f;
                k.obj_off = Obj("Open", k.transform); k.obj_ICE = Effect("Ice"); k.freeEffect = Effect("Thaw");
            });
            trap = Trap(Vector3.zero);
            unused = Trap(new Vector3(20, 0, 0));
        });
        Engine.Frame();
        Assert.False(trap.obj_off.activeSelf);
        Walk("Horizontal", -1, 0.8f);
        // Although the player pushes left for 0.8 s, x stays at 0, which shows he is held while
        // the 1 s clueTime runs.
        Assert.Equal(0f, Player.transform.position.x);
        Engine.Run(0.3f);
        // 0.8 s + 0.3 s passes clueTime, so the trap has been destroyed (Unity's bool conversion
        // is false for a destroyed object). The walk that follows then moves the player past x =
        // -3.
        Assert.False(trap);
        Walk("Horizontal", -1, 0.5f);
        Assert.True(Player.transform.position.x < -3f);
        Engine.Run(1f);
        // The unused trap is checked after about 2.6 s in total, which is past its 2 s kapkanTime
        // even though nothing touched it.
        Assert.False(unused);
    }

    // Bullets hurt (a zero stun frees the player again) and go or fly on to a wall; a timer bomb hurts after its fuse and pushes; the floor hurts a dasher; a falling wall snaps to the 2.56 grid.
    [Fact]
    public void ProjectilesBombsAndFloorHurtByTheirRules()
    {
        Load("Level1");
        Bullet first = null, second = null;
        TimerBomb bomb = null;
        Engine.Build(() =>
        {
            Bullet Shot(float x) => Add<Bullet>(Zone("Bullet", new Vector3(x, 0, 0), 0.2f), b =>
            {
                // ShockTime 0 is what lets CanMoveFreely be true right after the hit. speed and
                // velosity drive both shots toward +x and the wall at x = 5.
                b.CollisionMask = 1 << PlayerLayer; b.CollisionWallMask = 1 << WallLayer; b.velosity = Vector3.right; b.speed = 0.1f; b.Damage = 10; b.ShockTime = 0;
            });
            first = Shot(-1.5f);
            second = Shot(-2.5f);
            Zone("Wall", new Vector3(5, 0, 0)).layer = WallLayer;
        });
        int hp = GM.healthNow;
        Engine.Run(0.2f);
        // The shot from -1.5 reaches the player within 0.2 s, deals 10 and is gone. The second
        // shot, starting from -2.5, is past x = 0 by 0.5 s, and health still reads hp - 10 at both
        // later checks.
        Assert.False(first);
        Assert.Equal(hp - 10, GM.healthNow);
        Assert.True(Player.BehaviorState.CanMoveFreely);
        Engine.Run(0.3f);
        Assert.True(second && second.transform.position.x > 0f);
        Engine.Run(0.7f);
        // By 1.2 s the second shot has been removed, after flying on toward the wall layer object
        // at x = 5.
        Assert.False(second);
        Assert.Equal(hp - 10, GM.healthNow);

        // The player is moved next to the 3-unit bomb at -12 so he stands inside its box.
        Player.transform.position = new Vector3(-11, 0, 0);
        Engine.Build(() => bomb = Add<TimerBomb>(Zone("Bomb", new Vector3(-12, 0, 0), 3f), t =>
        {
            t.CollisionMask = 1 << PlayerLayer; t.Damage = 20; t.BoomTimer = 0.3f; t.DemageTime = 0.3f; t.EndTimer = 1f;
            t.objectAfterDestroy = Effect("Smoke"); t.soundName = "snd_explosion";
        }));
        Engine.Frame();
        // One frame after building, health is unchanged at hp - 10, because the 0.3 s BoomTimer
        // has not run out.
        Assert.Equal(hp - 10, GM.healthNow);
        Engine.Run(0.4f);
        // After 0.4 s the fuse has fired: 20 damage gives hp - 30, and the push moves the player
        // from -11 to beyond -10.
        Assert.Equal(hp - 30, GM.healthNow);
        Assert.True(Player.transform.position.x > -10f);
        Engine.Run(0.7f);
        // 1.1 s in total passes EndTimer = 1, so the bomb is gone and has left its Smoke clone
        // behind.
        Assert.False(bomb);
        Assert.NotNull(GameObject.Find("Smoke(Clone)"));

        hp = GM.healthNow;
        Player.transform.position = new Vector3(0, 0, 20);
        // The dash starts before the floor is built. The first frame shows that a dashing player
        // inside the floor still takes damage.
        Player.Dash(Vector3.forward);
        Engine.Build(() => Add<Level5_deathfloor>(Zone("Floor", new Vector3(0, 0, 22), 6f), f => { f.CollisionMask = 1 << PlayerLayer; f.Damage = 10; f.fireTime = 0.5f; }));
        Engine.Frame();
        Assert.True(Player.BehaviorState.Dashing);
        Assert.Equal(hp - 10, GM.healthNow);
        // 0.55 s passes fireTime = 0.5, so a second 10 is taken, giving hp - 20.
        Engine.Run(0.55f);
        Assert.Equal(hp - 20, GM.healthNow);
        FallenWall fall = null;
        // Snapping is rounding to multiples of 2.56. For example, -3.9 / 2.56 is about -1.52,
        // which rounds to -2, giving -5.12 on both x and z.
        Engine.Build(() => fall = Add<FallenWall>(Zone("FallenWall", new Vector3(-3.9f, 0, -3.9f)), w => { w.coll = w.GetComponent<Collider>(); w.navMeshObst = Add<NavMeshObstacle>(w.gameObject); w.wallArt = Obj("Art", w.transform); }));
        Engine.Frame();
        Assert.True(fall.transform.position == new Vector3(-5.12f, 0, -5.12f));
    }

    // Player 2 joins with his own input and full shared health, is snapped back beyond 22 units, and leaves.
    [Fact]
    public void CoopSecondPlayerJoinsPlaysAndLeaves()
    {
        Load("Level1");
        // A joystick name is registered before coop starts, which is what the ifGamepad assertion
        // depends on.
        Input.joystickNames = new[] { "pad" };
        // Health is lowered first, so the later equality with GetMaxHeath shows that joining
        // refills it.
        GM.healthNow = 30;
        GM.StartCoopMode();
        var p2 = GM.Player_2;
        Assert.True(p2.ifSecondPlayer);
        Assert.NotSame(Player, p2);
        Assert.Equal(Player.transform.position, p2.transform.position);
        Assert.Equal(GM.GetMaxHeath(), GM.healthNow);
        Assert.True(GM.ifGamepad);
        // Joining adds a second camera target whose horizontal influence is 0.6.
        var targets = GM.Camera.CameraTargets;
        Assert.Equal(2, targets.Count);
        Assert.Equal(0.6f, targets[1].TargetInfluenceH);

        // Only the "_2" axis is driven. Player 1 stays at x = 0 while player 2 ends between -4.5
        // and -3.5 after 0.5 s.
        Walk("Horizontal_2", -1, 0.5f);
        Assert.Equal(0f, Player.transform.position.x);
        Assert.InRange(p2.transform.position.x, -4.5f, -3.5f);
        Input.SetAxis("AimHorizontal_2", -1);
        Engine.Frame();
        Input.SetAxis("AimHorizontal_2", 0);
        Assert.Equal(Vector3.left, GM.FreeTargetVector_2);
        // x = 30 is more than 22 units from player 1, so one frame snaps player 2 back onto player
        // 1's position.
        p2.transform.position = new Vector3(30, 0, 0);
        Engine.Frame();
        Assert.Equal(Player.transform.position, p2.transform.position);
        p2.transform.position = new Vector3(5, 0, 5);
        // With true, the call moves player 1 to player 2, here to (5, 0, 5).
        GM.TeleportAnotherPlayerToPlayer(true);
        Assert.Equal(new Vector3(5, 0, 5), Player.transform.position);

        GM.StopCoopMode();
        Engine.Frame();
        Assert.False(p2);
        Assert.False(GM.ifCoopMode);
        Assert.Single(GM.Camera.CameraTargets);
        Assert.Same(Player.transform, GM.Camera.CameraTargets[0].TargetTransform);
        // A second StopCoopMode on an already-stopped game must not fail. Walking on
        // "Horizontal_2" afterwards must leave player 1 at x = 5.
        GM.StopCoopMode();
        Walk("Horizontal_2", 1, 0.2f);
        Assert.Equal(5f, Player.transform.position.x);
        GM.StartCoopMode();
        Engine.Frame();
        GM.healthNow = 40;
        // Ending the game with coop off must remove player 2 and the extra camera target while
        // keeping the health value of 40 set just before.
        GM.SetEndOfTheGame_coopOff(true);
        Engine.Frame();
        Assert.False(GM.ifCoopMode || GM.Player_2);
        Assert.Equal(40, GM.healthNow);
        Assert.Single(GM.Camera.CameraTargets);
        Assert.Empty(Engine.Errors);
    }

    // An animation event raises "LiftButton": the lift closes its doors, travels 3 s and opens the other floor.
    [Fact]
    public void AnimationEventDrivesTheLift()
    {
        LIft lift = null;
        GameObject button = null;
        Engine.Build(() =>
        {
            // An EventManager is added by hand, because this test loads no scene. The named event
            // raised through doEvent goes through it.
            Add<EventManager>(Obj("EventManager"));
            lift = Add<LIft>(Obj("Lift"), l =>
            {
                l.Particles = Add<ParticleSystem>(Obj("Sparks", l.transform));
                l.ButEmpty = Obj("Empty", l.transform); l.ButUp = Obj("Up", l.transform); l.ButDown = Obj("Down", l.transform);
                l.doorUp = Obj("DoorUp", l.transform); l.doorBottom = Obj("DoorBottom", l.transform);
            });
            button = Obj("ButtonArt");
            Add<EventInAnima>(button);
        });
        Engine.Frame();
        Assert.False(lift.Particles.isPlaying);
        // SendMessage runs doEvent at once, so the state asserted right after it needs no extra
        // frame.
        button.SendMessage("doEvent", "LiftButton");
        Assert.True(lift.Particles.isPlaying);
        Assert.True(lift.ButDown.activeSelf && !lift.ButEmpty.activeSelf);
        Assert.False(lift.doorUp.activeSelf || lift.doorBottom.activeSelf);
        // At 2.9 s the lift still reports floor 1. By 3.1 s it reports floor 0, so the trip takes
        // about 3 s.
        Engine.Run(2.9f);
        Assert.Equal(1, lift.nowFloorNum);
        Engine.Run(0.2f);
        Assert.Equal(0, lift.nowFloorNum);
        Assert.True(lift.doorBottom.activeSelf && lift.ButEmpty.activeSelf);
        Assert.False(lift.doorUp.activeSelf || lift.Particles.isPlaying);
        // The second press starts the opposite trip, shown by ButUp, and after 3.1 s the upper
        // door is open again.
        button.SendMessage("doEvent", "LiftButton");
        Assert.True(lift.ButUp.activeSelf);
        Engine.Run(3.1f);
        Assert.True(lift.doorUp.activeSelf);
        Assert.False(lift.doorBottom.activeSelf);
    }

    // Animation-event helpers forward, spawn, show and hide; the final screen event shows it once.
    [Fact]
    public void AnimationEventHelpersAndFinalScreenEvent()
    {
        Load("Level1");
        GroundPeak spikes = null;
        DoSomeInAnimaEvent doSome = null;
        GameObject art = null, fx = null;
        Engine.Build(() =>
        {
            var trap = Obj("Spikes");
            // The spikes start with their box collider disabled. The "up" animation message
            // forwarded through MessageAnimaToBase is what enables it.
            Box(trap, Vector3.one).enabled = false;
            Add<NavMeshObstacle>(trap).enabled = false;
            spikes = Add<GroundPeak>(trap, p => p.anima = Add<Animator>(Obj("SpikeArt", trap.transform)));
            art = spikes.anima.gameObject;
            Add<MessageAnimaToBase>(art, m => m.baseScript = spikes);
            doSome = Add<DoSomeInAnimaEvent>(Obj("Thrower"), d =>
            {
                d.objectToAdd = Effect("Rock"); d.pointToAdd = Obj("Hand", null, new Vector3(2, 0, 0)).transform;
                d.objToEnable = Obj("On"); d.objToEnable.SetActive(false); d.objToDisable = Obj("Off"); d.soundName = "snd_explosion";
            });
            fx = Obj("Fx");
            Add<ParticlesOnAnimaEvent>(fx, p => { p.effect = Effect("Dust"); p.effectPos = Obj("DustPoint", null, new Vector3(0, 0, 3)).transform; });
            Add<GameEventsController>(Obj("Events"));
        });
        Engine.Frame();
        art.SendMessage("DoSomeAnimaEvent", "up");
        Assert.True(spikes.GetComponent<BoxCollider>().enabled);
        art.SendMessage("DisableMe");
        Assert.False(art.activeSelf);

        // The three messages are sent in this order to the same component. Each one takes effect
        // at once, with no frame between the asserts.
        foreach (var e in new[] { "AddObject", "EnableObject", "DisableObject" }) doSome.SendMessage(e);
        Assert.Equal(new Vector3(2, 0, 0), GameObject.Find("Rock(Clone)").transform.position);
        Assert.True(doSome.objToEnable.activeSelf);
        Assert.False(doSome.objToDisable.activeSelf);
        // The explosion sound is found as a clip on one of SoundManager's child AudioSources.
        Assert.Contains(SoundManager.Instance.GetComponentsInChildren<AudioSource>(), a => a.clip.name == "snd_explosion");
        fx.SendMessage("AddParticles");
        Assert.Equal(new Vector3(0, 0, 3), GameObject.Find("Dust(Clone)").transform.position);

        EventManager.TriggerEvent("AddFinalScreen");
        Assert.True(GUIManager.Instance.finalScreen.activeSelf);
        GUIManager.Instance.CloseAll();
        // After CloseAll, a second "AddFinalScreen" must leave the screen hidden, so the event
        // shows it only once.
        EventManager.TriggerEvent("AddFinalScreen");
        Assert.False(GUIManager.Instance.finalScreen.activeSelf);
    }

    // A danger zone armed by its event shocks the player once and turns solid; unarmed it does nothing.
    [Fact]
    public void DangerZoneShocksOnceWhenArmed()
    {
        Load("Level1");
        DangerZone zone = null;
        Engine.Build(() => zone = Add<DangerZone>(Zone("Danger", new Vector3(0, 0, 0), 3f), d => { d.CollisionMask = 1 << PlayerLayer; d.eventName = "Meteor"; }));
        // Half a second inside the zone before its event is raised must not shock the player.
        Engine.Run(0.5f);
        Assert.False(Player.BehaviorState.IsShocked);
        EventManager.TriggerEvent("Meteor");
        Engine.Frame();
        Assert.True(Player.BehaviorState.IsShocked);
        // Once triggered, the collider stops being a trigger, so the zone turns into a solid
        // block.
        Assert.False(zone.GetComponent<BoxCollider>().isTrigger);
        Engine.Run(1f);
        Assert.False(Player.BehaviorState.IsShocked);
    }

    // Walking through a level: the parallax layer follows the camera, far chunks switch off, the zone glitches once.
    [Fact]
    public void LevelVisualsFollowThePlayer()
    {
        Load("Level1");
        ParallaxElement layer = null;
        VisibleObjectsChunk chunk = null;
        Engine.Build(() =>
        {
            layer = Add<ParallaxElement>(Obj("Far hills", null, new Vector3(0, -5, 0)), p => p.HorizontalSpeed = 0.5f);
            Obj("Hill", layer.transform, new Vector3(4, 0, 0));
            chunk = Add<VisibleObjectsChunk>(Obj("Chunk"), c => { c.visibleDistance = 20; c.updateTime = 0.5f; });
            Obj("Near", chunk.transform, new Vector3(-10, 0, 0));
            Obj("Far", chunk.transform, new Vector3(-30, 0, 0));
            Add<GlitchZone>(Zone("Glitch", new Vector3(-6, 0, 0)), g => { g.CollisionMask = 1 << PlayerLayer; g.glitchTime = 3f; });
        });
        Engine.Frame();
        // Expected world x of the child 4 units along the layer, checked to three decimals after
        // the first frame with the camera still at the start.
        Assert.Equal(2f, layer.transform.GetChild(0).position.x, 3);
        Walk("Horizontal", -1, 1f);
        Engine.Frame();
        var effects = GM.Camera.GetComponent<ProCamera2DGameEffects>();
        float moved = GM.Camera.transform.position.x;
        // One second of walking left puts the camera near x = -8. The layer follows at
        // HorizontalSpeed 0.5, for example -8 becomes -4.
        Assert.InRange(moved, -8.5f, -7.5f);
        Assert.Equal(moved * 0.5f, layer.transform.position.x, 3);
        // Crossing the zone at -6 set glitchTime to 3, which has partly counted down by now.
        // Walking out and back in must not set it again, so it ends at 1.5 or below.
        Assert.InRange(effects.glitchTime, 2f, 3f);
        Assert.True(chunk.transform.GetChild(0).gameObject.activeSelf);
        // From x of about -8, "Near" at -10 is within visibleDistance 20, but "Far" at -30 is
        // about 22 away and is switched off.
        Assert.False(chunk.transform.GetChild(1).gameObject.activeSelf);
        Walk("Horizontal", 1, 1f);
        Walk("Horizontal", -1, 1f);
        Assert.InRange(effects.glitchTime, 0f, 1.5f);
        Player.transform.position = new Vector3(-30, 0, 0);
        // 0.6 s covers one updateTime of 0.5 s, after which the chunk re-enables "Far" near the
        // player's new position.
        Engine.Run(0.6f);
        Assert.True(chunk.transform.GetChild(1).gameObject.activeSelf);
    }

    // The flipbook shows the textures of its Resources folder one after another, and loops.
    [Fact]
    public void VideoPlayerShowsFramesInOrderAndLoops()
    {
        var frames = new[] { new Texture { name = "f0" }, new Texture { name = "f1" } };
        // Resources.Register supplies the two textures as the contents of the "intro_film" folder,
        // in the order f0, f1.
        Resources.Register("intro_film", frames);
        VideoPlayer player = null;
        Engine.Build(() =>
        {
            var go = new GameObject("screen", typeof(MeshRenderer));
            player = go.AddComponent<VideoPlayer>();
            player.imageFolderName = "intro_film";
            player.Film = false;
            player.PictureRateInSeconds = 0.5f;
            player.MakeTexture = true;
            player.loop = true;
        });
        var renderer = player.GetComponent<Renderer>();
        Engine.Frame();
        Assert.Same(frames[0], renderer.material.mainTexture);
        // Each 0.55 s step crosses one 0.5 s picture interval. The first step shows f1, and the
        // second wraps back to f0 because loop is set.
        Engine.Run(0.55f);
        Assert.Same(frames[1], renderer.material.mainTexture);
        Engine.Run(0.55f);
        Assert.Same(frames[0], renderer.material.mainTexture);
    }

    // The shake swings and settles, the platform shuttles, the post image fades, the filter lets others through.
    [Fact]
    public void SmallVisualHelpersMoveAndFade()
    {
        CameraShake shake = null;
        LinearMove mover = null;
        PostImage post = null;
        BoxCollider filter = null, stranger = null;
        Engine.Build(() =>
        {
            shake = Add<CameraShake>(Obj("Cam"));
            mover = Add<LinearMove>(Obj("Platform"), m => { m.endPoint = Obj("End", null, new Vector3(3, 0, 0)).transform; m.speed = 0.5f; });
            post = Add<PostImage>(Obj("Post"), p => { p.spriteRenderer = Add<SpriteRenderer>(p.gameObject); p.floatAlpha = 0.8f; p.speed = 5; });
            var f = Obj("Filter", null, new Vector3(50, 0, 0));
            f.layer = PlayerLayer;
            // Both boxes overlap at x = 50. The filter object is on the player layer, while the
            // rock is not in CollisionMask.
            filter = Box(f, Vector3.one, false);
            Add<CollideOnlySomeOne>(f, c => c.CollisionMask = 1 << PlayerLayer);
            var s = Obj("Rock", null, new Vector3(50, 0, 0));
            stranger = Box(s, Vector3.one, false);
            Add<Rigidbody>(s);
        });
        Assert.Equal(0.8f, post.spriteRenderer.color.a);
        shake.setShake(1f);
        // Four single frames sample y: 1, 0, 0.8, 0. The swing alternates with a rest frame, and
        // its size drops from 1 to 0.8 between swings.
        var ys = Enumerable.Range(0, 4).Select(_ => { Engine.Frame(); return shake.transform.position.y; }).ToArray();
        Assert.Equal(new[] { 1f, 0f, 0.8f, 0f }, ys.Select(y => (float)System.Math.Round(y, 4)));
        // Four frames at speed 5 already take alpha below 0.76, which is 95% of the starting 0.8,
        // and one more second brings it under 0.01.
        Assert.True(post.spriteRenderer.color.a < 0.8f * 0.95f);
        Engine.Run(1f);
        Assert.True(post.spriteRenderer.color.a < 0.01f);
        // Either argument order is accepted, because only the pair matters for whether collisions
        // are ignored.
        Assert.True(Physics.GetIgnoreCollision(stranger, filter) || Physics.GetIgnoreCollision(filter, stranger));

        mover.StartMove();
        // At speed 0.5 a frame, seven frames give x = 3.5, past endPoint's x = 3. Seven more bring
        // it back to 0.
        Engine.RunFrames(7);
        Assert.Equal(3.5f, mover.transform.position.x, 3);
        Engine.RunFrames(7);
        Assert.Equal(0f, mover.transform.position.x, 3);
        mover.transform.position = new Vector3(9, 0, 0);
        // Reboot returns the mover to its starting position at the origin, wherever it has been
        // moved to.
        mover.Reboot();
        Assert.Equal(Vector3.zero, mover.transform.position);
    }
}
