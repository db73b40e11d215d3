/*
 * Builds the objects of a level in code. Gui assembles a canvas with the HUD, the map and the
 * hidden screens. LevelBase adds services, a camera, the GUI, a GameManager holding inactive
 * prefab templates, and a player clone. Room, Door and FightZone lay out room floors with their
 * doors and fight zones, and Level1 composes them, linking its two doors to each other and giving
 * the zone the door it controls. Children normally get local positions from Obj, but doors and
 * zones are placed in world space after parenting.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Creates a child like Obj but switched off, for screens, icons and bars that must not show
    /// when the level starts.
    /// </summary>
    static GameObject Hidden(string name, Transform parent)
    {
        var go = Obj(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>The HUD and menu screens of a level.</summary>
    static GUIManager Gui()
    {
        var events = Add<EventSystem>(Obj("EventSystem"));
        Add<StandaloneInputModule>(events.gameObject);
        var canvas = Obj("GUI");
        var hud = Obj("HUD", canvas.transform);
        // The HealthBar gets three experience-bar transforms and three weapon icons, and every
        // icon starts hidden.
        Add<HealthBar>(hud, h =>
        {
            h.expaBar_Attack1 = Obj("ExpaBar1", hud.transform).transform;
            h.expaBar_Attack2 = Obj("ExpaBar2", hud.transform).transform;
            h.expaBar_Attack3 = Obj("ExpaBar3", hud.transform).transform;
            h.weaponIcons = new[] { Hidden("Weapon1", hud.transform), Hidden("Weapon2", hud.transform), Hidden("Weapon3", hud.transform) };
            h.bloodCorners = Obj("BloodCorners", hud.transform);
        });
        var map = Add<GUIMap>(Obj("Map", canvas.transform), m =>
        {
            m.marks = new RectTransform[3];
            // Each mark is created with a RectTransform, so the cast of its transform succeeds.
            // SetParent with false keeps its local values, and all three marks start inactive.
            for (int i = 0; i < 3; i++) { var mark = new GameObject("Mark" + i, typeof(RectTransform)); mark.transform.SetParent(m.transform, false); mark.SetActive(false); m.marks[i] = (RectTransform)mark.transform; }
        });
        return Add<GUIManager>(canvas, g =>
        {
            g.eventSystem = events; g.giu_HP = hud; g.gUIMap = map;
            g.pauseScreen = Hidden("Pause", canvas.transform); g.restartScreen = Hidden("Restart", canvas.transform);
            g.finalScreen = Hidden("Final", canvas.transform); g.shopScreen = Hidden("Shop", canvas.transform);
            g.bossHpBar = Hidden("BossHpBar", canvas.transform); g.bossHpFill = Add<Image>(Obj("Fill", g.bossHpBar.transform));
            g.rabbitBuff = Hidden("RabbitBuff", canvas.transform); g.crockoBuff = Hidden("CrockoBuff", canvas.transform);
            g.arenaTimeText = Label("ArenaTime", canvas.transform);
        });
    }

    static GameObject LvlUpPrefab(string name)
    {
        var go = Template(name);
        Add<LvlUP>(go, l => { l.comboText = Label("Combo", go.transform); l.anotherComboText = Label("AnotherCombo", go.transform); });
        return go;
    }

    /// <summary>The objects every level holds: services, camera, HUD, the GameManager with its prefabs, and the player.</summary>
    public static GameObject LevelBase(Vector3 playerStart)
    {
        Services();
        // The camera sits 10 units above the start on y, so a start at (0,0,0) puts it at
        // (0,10,0).
        var camera = Camera(playerStart + new Vector3(0, 10, 0));
        Gui();
        var gm = Add<GameManager>(Obj("GameManager"), g =>
        {
            g.GameSaverObj = GameSaverPrefab();
            g.CoopPlayer_obj = PlayerPrefab(true);
            g.TargetCursor = Template("TargetCursor");
            g.lvlUP_r = LvlUpPrefab("LvlUP_r"); g.lvlUP_g = LvlUpPrefab("LvlUP_g"); g.lvlUP_b = LvlUpPrefab("LvlUP_b");
            g.colorsStates = new[] { Template("FlyObject") };
            // With a null parent, the local position Obj sets is also the world position, so the
            // debug teleport point lands exactly on playerStart.
            g.DebugTeleportPoss = new[] { Obj("TeleportPos", null, playerStart).transform };
        });
        Add<SequenceTrigger>(gm.gameObject, s => s.sequence = "LoadLevel(MainMenu)");
        Add<BetweenSceneData>(Obj("BetweenSceneData"));
        // The player is a clone of a freshly built player template, placed at playerStart and
        // given to the camera as its target. LevelBase returns this clone.
        var player = Object.Instantiate(PlayerPrefab(), playerStart, Quaternion.identity);
        camera.AddCameraTarget(player.transform);
        return player;
    }

    /// <summary>A room floor: its RoomManager (the parent room) holds the doors and fight zones inside.</summary>
    public static DreamRoomManager Room(string name, Vector3 position, bool startRoom) =>
        Add<DreamRoomManager>(Obj(name, null, position), r => { r.ifParentRoom = true; r.ifStartRoom = startRoom; r.Waves = new EnemyWaves[0]; });

    public static Door Door(string name, Transform room, Vector3 position, Vector3 exitOffset)
    {
        var go = Obj(name, room);
        // Obj leaves the local position at zero, so the world position is set here. For example, a
        // door at (36,0,0) in a room at (40,0,0) ends up at local (-4,0,0).
        go.transform.position = position;
        Box(go, new Vector3(2, 4, 2));
        // Only the player layer triggers the door, and its exit point is a child at exitOffset
        // relative to the door.
        return Add<Door>(go, d => { d.CollisionMask = 1 << PlayerLayer; d.ExitPoint = Obj("Exit", go.transform, exitOffset).transform; });
    }

    /// <summary>A fight zone: entering it closes its doors and spawns its waves.</summary>
    public static DreamRoomManager FightZone(string name, Transform room, Vector3 position, Vector3 size, params GameObject[][] waves)
    {
        var go = Obj(name, room);
        go.transform.position = position;
        Box(go, size);
        Add<EnterZoneTrigger>(go, t => t.CollisionMask = 1 << PlayerLayer);
        return Add<DreamRoomManager>(go, r =>
        {
            // Escape points sit at (size.x/2, 0, size.z/2) and at -size/2, which also lowers y. A
            // size of (6,4,6) gives (3,0,3) and (-3,-2,-3).
            r.AI_escapePoints = new[] { Obj("Escape1", go.transform, new Vector3(size.x / 2, 0, size.z / 2)).transform, Obj("Escape2", go.transform, -size / 2).transform };
            r.Waves = new EnemyWaves[waves.Length];
            for (int i = 0; i < waves.Length; i++)
            {
                var wave = Add<EnemyWaves>(Obj("Wave" + i, go.transform));
                // Each enemy moves under the zone but keeps its world position, and its
                // EnemyControllerBase goes into the wave; an object without one leaves a null
                // entry. Wave i of the arguments becomes Waves[i].
                wave.enemyes = System.Array.ConvertAll(waves[i], e => { e.transform.SetParent(go.transform, true); return e.GetComponent<EnemyControllerBase>(); });
                r.Waves[i] = wave;
            }
        });
    }

    public static GameObject Spawn(GameObject prefab, Vector3 position) => Object.Instantiate(prefab, position, Quaternion.identity);

    // ---- Level1: a start room with a checkpoint, a weapon, a fight zone of two grunts, and a door to a second room ----
    static void Level1()
    {
        // RoomA is the start room at the origin, and RoomB lies 40 units along x. Both are built
        // before the level base.
        var roomB = Room("RoomB", new Vector3(40, 0, 0), false);
        var roomA = Room("RoomA", Vector3.zero, true);
        LevelBase(Vector3.zero);
        var checkpoint = Obj("CheckPoint", roomA.transform);
        Box(checkpoint, new Vector3(2, 4, 2));
        Add<CheckPoint>(checkpoint, c =>
        {
            c.CollisionMask = 1 << PlayerLayer; c.ifStartPoint = true;
            c.enableObj = Obj("On", checkpoint.transform); c.disableObj = Obj("Off", checkpoint.transform); c.notFindObj = Obj("NotFound", checkpoint.transform);
        });
        var pickup = Obj("WeaponPickup", roomA.transform, new Vector3(0, 0, 5));
        Box(pickup, new Vector3(2, 4, 2));
        Add<GetWeaponFast>(pickup, w =>
        {
            w.CollisionMask = 1 << PlayerLayer; w.weaponToGet = 1; w.item_weaponCount = 1;
            w.iconAnima = Add<Animator>(Obj("Icon", pickup.transform)); w.popUp_obj = Template("WeaponPopUp"); w.objToDisable = Obj("Art", pickup.transform);
        });
        var grunt = GruntPrefab();
        // The zone centred at (8,0,0) with size (6,4,6) spans x 5 to 11 and z -3 to 3, so both
        // grunt clones at (10,0,±2) start inside it.
        var zone = FightZone("FightZone", roomA.transform, new Vector3(8, 0, 0), new Vector3(6, 4, 6),
            new[] { Spawn(grunt, new Vector3(10, 0, 2)), Spawn(grunt, new Vector3(10, 0, -2)) });
        // DoorToB at x 16 exits at local (-3,0,0), which is world x 13 in RoomA. DoorToA at x 36
        // exits at world x 39 in RoomB.
        var doorAB = Door("DoorToB", roomA.transform, new Vector3(16, 0, 0), new Vector3(-3, 0, 0));
        var doorBA = Door("DoorToA", roomB.transform, new Vector3(36, 0, 0), new Vector3(3, 0, 0));
        doorAB.SecondDoor = doorBA;
        doorBA.SecondDoor = doorAB;
        // The doors name each other as SecondDoor, and only DoorToB belongs to the fight zone.
        zone.Doors = new DoorBase[] { doorAB };
    }
}
