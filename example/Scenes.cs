/*
 * Builds scenes in code, and Register binds each scene name to the method that builds it. Obj,
 * Add, Template, Box and Label are the primitives every builder uses. Services and Camera set up
 * what each scene needs. MainMenu and Intro wire their controllers to child objects named after
 * the fields they fill, and Intro places its kitchen and boat scene at fixed offsets, tying the
 * boat, portal and conversation to the IntroController.
 */
using System;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: the scenes the game loads, built in code with the objects and inspector values a Unity scene
/// would hold. Prefabs are inactive templates; missing art is an empty object.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Layer numbers are looked up by name once. Masks elsewhere are built as 1 &lt;&lt; layer,
    /// giving a mask with just that layer's bit set.
    /// </summary>
    public static readonly int PlayerLayer = LayerMask.NameToLayer("Player");
    public static readonly int EnemyLayer = LayerMask.NameToLayer("Enemy");
    public static readonly int WallLayer = LayerMask.NameToLayer("Wall");
    public static readonly int WeaponLayer = LayerMask.NameToLayer("PlayerWeapon");

    /// <summary>
    /// These names must match the strings passed to SceneManager.LoadScene and the LoadLevel
    /// sequences, such as Level1 and MainMenu.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("MainMenu", MainMenu);
        SceneManager.Register("intro", Intro);
        SceneManager.Register("Level1", Level1);
        SceneManager.Register("credits", CreditsScene);
        SceneManager.Register("Arena", Arena);
    }

    // ---- building blocks ----
    public static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        // SetParent with false keeps local values, and the position is then set as local. With no
        // parent it is the world position, which is zero by default.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        // The setter runs right after the component is added and before it is returned; a null
        // setter is skipped.
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    public static GameObject Template(string name)
    {
        // Templates start inactive and have no parent. Builders keep them as prefabs to clone or
        // to hand to components.
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Boxes are triggers unless trigger is false, as for the intro boat's solid box.
    /// </summary>
    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = true) =>
        Add<BoxCollider>(go, c => { c.size = size; c.isTrigger = trigger; });

    static Text Label(string name, Transform parent, string text = "") => Add<Text>(Obj(name, parent), t => t.text = text);

    static GameObject Sound(string name, float length)
    {
        var go = Template(name);
        // Each sound is an inactive template with a DestroySound, and its AudioSource clip carries
        // the given name and length in seconds.
        Add<AudioSource>(go, a => a.clip = new AudioClip { name = name, length = length });
        Add<DestroySound>(go);
        return go;
    }

    /// <summary>
    /// Each name here becomes one 1-second sound in snd_allOneTimeSounds, in this order.
    /// </summary>
    static readonly string[] SoundNames =
    {
        "Hero_strafe", "glitch_tv1", "snd_6boss_handBoom", "snd_6boss_handGoBack", "snd_6boss_handHit", "snd_6boss_handLine",
        "snd_6thboss_explosion01", "snd_6thboss_explosion02", "snd_6thboss_explosion03", "snd_BBA", "snd_BBA_stay", "snd_BXX",
        "snd_BabyBossStart", "snd_BullBrease", "snd_BullGiveRedWeapon", "snd_BullKillUs", "snd_BullPrepareToRun", "snd_BullStopping",
        "snd_BullTurn", "snd_BullWallStan", "snd_CrockHelper_shoot", "snd_DemonHelper_shoot", "snd_HitStan", "snd_MineTruckGold",
        "snd_MineTruckStartMove", "snd_MineTruckStop", "snd_MineTruckTurnOn", "snd_OpenMineDoor", "snd_RabbitHelper_shoot",
        "snd_StanStoneBroke", "snd_StanStoneLineHit", "snd_Stan_fall", "snd_StaratelDig", "snd_StaratelLasers", "snd_StaratelMove",
        "snd_StaratelThrowLoot", "snd_StartDialog", "snd_TreeDeath", "snd_TuraCenterBoom", "snd_XBB", "snd_XBY", "snd_XXA",
        "snd_XXA_stay", "snd_XXB", "snd_XXB_move", "snd_absorbBoom", "snd_absorbSoul", "snd_babyCircle", "snd_babyCircleFire",
        "snd_babyFireBall", "snd_baby_cry", "snd_baby_death", "snd_baby_lost_shield", "snd_baby_prepare_cry", "snd_baby_whimper",
        "snd_checkPoint", "snd_closeRoom", "snd_colonnaHit", "snd_colonnaLight", "snd_colonnaUp", "snd_coock", "snd_crabDeath",
        "snd_crabJump", "snd_crabShieldsOff", "snd_crabShieldsOn", "snd_crabTakeHit", "snd_explosion", "snd_floorBoom_end2_4",
        "snd_flying_attack_prepare", "snd_flying_enemy_death", "snd_flying_enemy_drop_bomb", "snd_flying_enemy_reload",
        "snd_flying_enemy_shield", "snd_flying_peack_attack", "snd_frukt_boom", "snd_getRedWeapon", "snd_ggAttack1",
        "snd_ggAttack1_green", "snd_ggAttack1_red", "snd_ggAttack2", "snd_ggAttack2_green", "snd_ggAttack2_red", "snd_ggAttack3",
        "snd_ggAttack3_green", "snd_ggAttack3_red", "snd_ggAttack_NA", "snd_ggCircleFrost", "snd_ggFrostAttack",
        "snd_green_bow_activate", "snd_green_bow_shot", "snd_openRoom", "snd_open_door", "snd_popCornDeath", "snd_puzzleButtonDown",
        "snd_puzzleButtonUp", "snd_shahmat_death", "snd_shahmat_deathlong", "snd_shahmat_premove", "snd_shahmat_wallHit",
        "snd_staratelBullet", "snd_swordOrbSpawn", "snd_tronHandBack", "snd_tronHandHit", "snd_tronHandPre", "snd_tronHappy",
        "snd_tronHitBombBoom", "snd_tronHitWalls", "snd_tronMoveFast", "snd_uiNewGame", "snd_wordsChange", "snd_worm_move",
        "snd_enemyDeath", "snd_enemyHit",
    };

    /// <summary>The scene services every scene holds: the sound manager (kept across loads), the dialogue system and the event bus.</summary>
    static void Services()
    {
        // The SoundManager is added only when none exists yet. The dialogue controller, event bus
        // and stats objects are added on every call.
        if (UnityEngine.Object.FindObjectOfType<SoundManager>() == null)
            Add<SoundManager>(Obj("SoundManager"), s =>
            {
                s.musicMixer = new AudioMixer();
                // Music tracks get a 120-second clip. One wraps a single 1-second sound in an
                // array for fields that take several variants.
                GameObject Music(string n) => Sound(n, 120f);
                GameObject[] One(string n) => new[] { Sound(n, 1f) };
                s.mus_menu = Music("mus_menu"); s.mus_kitchen = Music("mus_kitchen"); s.mus_boat = Music("mus_boat"); s.mus_Hub = Music("mus_Hub");
                s.mus_idle = new[] { Music("mus_idle") }; s.mus_battle = new[] { Music("mus_battle") };
                s.mus_boss1 = Music("mus_boss1"); s.mus_boss2 = Music("mus_boss2"); s.mus_boss3 = Music("mus_boss3"); s.mus_boss4 = Music("mus_boss4");
                s.snd_ggRuns = One("snd_ggRun"); s.snd_ggRuns_real = One("snd_ggRuns_real"); s.snd_ggGetCoins = One("snd_ggGetCoin");
                s.snd_BigHeadAttacks = One("snd_BigHeadAttack"); s.snd_BigHeadDeaths = One("snd_BigHeadDeath"); s.snd_BigHeadGetHits = One("snd_BigHeadGetHit");
                s.snd_LaserHeadAttacks = One("snd_LaserHeadAttack"); s.snd_LaserHeadDeaths = One("snd_LaserHeadDeath");
                s.snd_LaserHeadGetHits = One("snd_LaserHeadGetHit"); s.snd_LaserHeadPreAttacks = One("snd_LaserHeadPreAttack");
                s.snd_Spawns = One("snd_Spawn"); s.snd_BombBooms = One("snd_BombBoom"); s.snd_BombPreBooms = One("snd_BombPreBoom");
                s.snd_BombGroundeds = One("snd_BombGrounded"); s.snd_BombJumps = One("snd_BombJump"); s.snd_BomHiteds = One("snd_BomHited");
                s.snd_ggGetDamages = One("snd_ggGetDamage");
                s.snd_allOneTimeSounds = SoundNames.Select(n => Sound(n, 1f)).ToArray();
            });
        Add<DialogueSystemController>(Obj("Dialogue Manager"), d =>
        {
            // The table gives three fields a Default text and an es text. langName is the field
            // that the main menu's language label shows through LocalizeUIText.
            var table = new LocalizedTextTable();
            table.fields["HARD"] = new System.Collections.Generic.Dictionary<string, string> { ["Default"] = "HARD", ["es"] = "DIFÍCIL" };
            table.fields["NORMAL"] = new System.Collections.Generic.Dictionary<string, string> { ["Default"] = "NORMAL", ["es"] = "NORMAL" };
            table.fields["langName"] = new System.Collections.Generic.Dictionary<string, string> { ["Default"] = "English", ["es"] = "Español" };
            d.displaySettings.localizationSettings.localizedText = table;
        });
        Add<EventManager>(Obj("EventManager"));
        Add<StatsAndAchievements>(Obj("StatsAndAchievements"));
    }

    static GameObject GameSaverPrefab()
    {
        // Each call makes a separate inactive saver template with a LevelManager child, so the
        // menu, the intro and a level each get their own.
        var saver = Template("GameSaver");
        Add<GameSaver>(saver);
        Add<LevelManager>(Obj("LevelManager", saver.transform));
        return saver;
    }

    static ProCamera2D Camera(Vector3 position)
    {
        // Returns the ProCamera2D; the brightness component stays reachable through GetComponent,
        // which is how MainMenu gets it.
        var cam = Obj("Main Camera", null, position);
        Add<CC_BrightnessContrastGamma>(cam);
        return Add<ProCamera2D>(cam);
    }

    // ---- MainMenu ----
    static void MainMenu()
    {
        Services();
        // The menu reads the brightness-contrast-gamma component off its camera and passes it to
        // MainMenu.
        var gamma = Camera(new Vector3(0, 10, 0)).GetComponent<CC_BrightnessContrastGamma>();
        var events = Add<EventSystem>(Obj("EventSystem"));
        Add<StandaloneInputModule>(events.gameObject);
        var canvas = Obj("Canvas");
        var main = Obj("MainScreen", canvas.transform);
        var volume = Obj("ChangeVolumeScreen", canvas.transform);
        var langText = Label("textLang", main.transform);
        Add<LocalizeUIText>(langText.gameObject, l => l.fieldName = "langName");
        Add<MainMenu>(Obj("MainMenu", canvas.transform), m =>
        {
            m.MainScreen = main;
            // Continue and NewGame are plain objects, and Program logs whether continueBut is
            // active.
            m.continueBut = Obj("Continue", main.transform);
            m.newGameBut = Obj("NewGame", main.transform);
            m.arenaBut = Add<Button>(Obj("Arena", main.transform));
            m.ChangeVolumeScreen = volume;
            m.ChangeVolumeScreenFirstBut = Obj("MusicVolume", volume.transform);
            m.volumeMusLine = Obj("MusicLine", volume.transform);
            m.volumeSfxLine = Obj("SfxLine", volume.transform);
            m.textLang = langText;
            m.textDiff = Label("textDiff", volume.transform);
            m.gammaScript = gamma;
            m.eventSystem = events;
            m.GameSaverObj = GameSaverPrefab();
            m.cheatButtons = Obj("Cheats", canvas.transform);
        });
    }

    // ---- intro: quote, kitchen conversation, boat ride, portal to the first level ----
    static void Intro()
    {
        Services();
        var camera = Camera(new Vector3(0, 10, 0));
        Add<GameManager>(Obj("GameManager"), g => { g.GameSaverObj = GameSaverPrefab(); });
        var root = Obj("Intro");
        var controller = Add<IntroController>(Obj("IntroController", root.transform));
        // The root sits at the origin, so the kitchen is at world x 20 and the boat scene at world
        // x 40.
        var kitchen = Obj("Kitchen", root.transform, new Vector3(20, 0, 0));
        var boatScene = Obj("BoatScene", root.transform, new Vector3(40, 0, 0));
        var stan = Add<Animator>(Obj("Stan", kitchen.transform));
        Add<IntroKitchenScript>(kitchen, k =>
        {
            k.stanAnima = stan; k.pamAnima = Add<Animator>(Obj("Pam", kitchen.transform)); k.introController = controller;
            k.ActID_StanFall = 3; k.ActID_PamLook = 1; k.ActID_PamScare = 2;
        });
        var boat = Add<IntroBoat>(Obj("Boat", boatScene.transform), b =>
        {
            // BoatEnd lies at local (6,0,0) of the boat scene, which is world x 46.
            b.finalPoint = Obj("BoatEnd", boatScene.transform, new Vector3(6, 0, 0)).transform;
            b.speed = 2f;
            b.introController = controller;
        });
        // The boat is on the player layer with a solid box and a kinematic Rigidbody, so the
        // portal's player-layer mask matches it.
        boat.gameObject.layer = PlayerLayer;
        Box(boat.gameObject, Vector3.one, false);
        Add<Rigidbody>(boat.gameObject, r => r.isKinematic = true);
        var portal = Obj("Portal", boatScene.transform, new Vector3(8, 0, 0));
        // The portal at world x 48 has an 8-wide box spanning x 44 to 52, which contains the
        // boat's end point at x 46.
        Box(portal, new Vector3(8, 4, 8));
        Add<SequenceTrigger>(portal, s => s.sequence = "LoadLevel(Level1)");
        Add<EnterZoneEvent>(portal, e => e.CollisionMask = 1 << PlayerLayer);
        // The portal starts switched off, and the controller gets a reference to it below.
        portal.SetActive(false);
        controller.introText1 = Label("Quote1", root.transform, "...");
        controller.introText2 = Label("Quote2", root.transform, "...");
        controller.introKitchen = kitchen;
        // The kitchen's ConversationTrigger names the Intro kitchen conversation, with the stan
        // Animator's transform as actor. Program waits for a conversation to become active in this
        // scene.
        controller.introKitchen_trigger = Add<ConversationTrigger>(kitchen, c => { c.conversation = "Intro kitchen"; c.conversationActor = stan.transform; });
        controller.introBoat = boatScene;
        controller.boat = boat;
        controller.camera2d = camera;
        // The three points are the origins of the root, the kitchen and the boat scene: world x 0,
        // 20 and 40.
        controller.p1 = Obj("p1", root.transform).transform;
        controller.p2 = Obj("p2", kitchen.transform).transform;
        controller.p3 = Obj("p3", boatScene.transform).transform;
        controller.portal = portal;
    }
}
