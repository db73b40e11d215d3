/*
 * Drives the player through Level1 with simulated input and checks the results in game state. It
 * covers use zones, the action ring, weapon shrines and pickups, melee combos and hits, spells,
 * key doors, checkpoints and saved games. Each test loads a scene and builds extra objects with
 * the static helpers. It then moves the player with Put, presses buttons with Press, and advances
 * time through Engine. Finally it asserts on GameManager, animator bools, Dialogue System Lua and
 * PlayerPrefs, and most tests end by requiring Engine.Errors to be empty. Every helper reads
 * GameManager.Instance, so Load must come before any of them.
 */
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Scenes;

/// <summary>
/// Each Fact builds its own objects after Load. The helpers are static and keep no state between
/// tests, apart from whatever they write into the templates and prefabs they edit.
/// </summary>
public class PlayerTests : GameTest
{
    /// <summary>
    /// These are expression-bodied, so each access re-reads GameManager.Instance. After a scene
    /// reload, as in the Continue test, they follow the new manager rather than a stale one.
    /// </summary>
    static GameManager Gm => GameManager.Instance;
    static PlayerCotroller P => Gm.Player;
    static CharacterMelee Melee => Gm.Player._melee;

    /// <summary>
    /// The button is held for exactly one Engine.Frame and released in the next, so the game sees a
    /// separate down frame and up frame. Passing after = 0 skips the settle time, which lets a test
    /// assert on the state left by the release frame itself.
    /// </summary>
    static void Press(string button, float after = 0.3f)
    {
        Input.SetButton(button, true);
        Engine.Frame();
        Input.SetButton(button, false);
        Engine.Frame();
        if (after > 0) Engine.Run(after);
    }

    /// <summary>
    /// The player is teleported at height 0 and one frame is run so zones can react before the
    /// caller asserts. To get a fresh exit and re-entry, tests step to a point a few units away and
    /// back, for example z -20 then -12.
    /// </summary>
    static void Put(float x, float z)
    {
        P.transform.position = new Vector3(x, 0, z);
        Engine.Frame();
    }

    /// <summary>
    /// Only objects named name plus "(Clone)" are counted, that is, instantiated copies.
    /// FindObjectsOfType without arguments skips inactive objects, so a clone that has been
    /// switched off is not counted.
    /// </summary>
    static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)");

    /// <summary>
    /// The object is built at (x, 0, z) with a box of size by 4 by size. The component is added and
    /// set runs on it. The result is captured by the closure, so it stays null unless Engine.Build
    /// runs the callback before it returns.
    /// </summary>
    static T Make<T>(string name, float x, float z, System.Action<T> set, float size = 2f) where T : Component
    {
        T made = null;
        Engine.Build(() =>
        {
            var go = Obj(name, null, new Vector3(x, 0, z));
            Box(go, new Vector3(size, 4, size));
            made = Add(go, set);
        });
        return made;
    }

    /// <summary>
    /// A 1-unit box on the player's layer that passes any PlayerLayer mask but has no health. The
    /// zone and checkpoint tests use it to show that a layer match alone does not trigger them.
    /// </summary>
    static void Crate(float x, float z) => Make<BoxCollider>("Crate", x, z, c => c.gameObject.layer = PlayerLayer, 1f);

    /// <summary>
    /// The prefab returned by GruntPrefab is edited before each spawn: health set to hp, speed 0
    /// and the territory flag set. The "spawned" message then goes to the EnemyMelee in its
    /// children. Damage checks read CurrentHealth from the returned HealthEnemy, for example 100
    /// down to 90 after a 10-point hit.
    /// </summary>
    static HealthEnemy Target(float x, float z, int hp = 100)
    {
        var prefab = GruntPrefab();
        prefab.GetComponent<HealthEnemy>().MaxHealth = hp;
        prefab.GetComponent<EnemyController>().Parameters.Speed = 0;
        prefab.GetComponent<EnemyController>().ifTerritoryEnemy = true;
        var grunt = Spawn(prefab, new Vector3(x, 0, z));
        grunt.GetComponentInChildren<EnemyMelee>().SendMessage("spawned");
        return grunt.GetComponent<HealthEnemy>();
    }

    /// <summary>
    /// The prefab's GameObject is copied at the given point with no rotation, and the aim goes to
    /// setVelosity on the copy. The caller gets the new instance's component, never the prefab's.
    /// </summary>
    static T Cast<T>(T prefab, Vector3 at, Vector3 aim) where T : BaseMagic
    {
        var spell = Object.Instantiate(prefab.gameObject, at, Quaternion.identity).GetComponent<T>();
        spell.setVelosity(aim);
        return spell;
    }

    /// <summary>
    /// The zone stands at x 0 and only answers bodies on PlayerLayer. Its prompt animator sits on a
    /// child named Icon. EventToDo defaults to empty, and set runs last so a test can override any
    /// of these fields.
    /// </summary>
    static CollideAndUseZone UseZone(float z, System.Action<CollideAndUseZone> set = null) => Make<CollideAndUseZone>("UseZone", 0, z, u =>
    {
        u.CollisionMask = 1 << PlayerLayer;
        u.iconAnima = Add<Animator>(Obj("Icon", u.transform));
        u.EventToDo = "";
        set?.Invoke(u);
    });

    /// <summary>
    /// The shrine tests later find the "(Clone)" of these templates and read emission from the
    /// ParticleSystem added here.
    /// </summary>
    static GameObject Power(string name)
    {
        var go = Template(name);
        Add<ParticleSystem>(go);
        return go;
    }

    /// <summary>
    /// Every shrine grants weapon 2 unless a test overwrites weaponToGet. With bare the setup stops
    /// after the two power effects, so the shrine has no prompt icon, no art and no Lua trigger.
    /// The Lua line sets the variable that the hold test later reads back as 2.
    /// </summary>
    static GetWeapon Shrine(float z, bool bare = false) => Make<GetWeapon>("Shrine", 0, z, s =>
    {
        s.CollisionMask = 1 << PlayerLayer;
        s.weaponToGet = 2;
        s.powerIn = Power("PowerIn");
        s.powerEnd = Power("PowerEnd");
        if (bare) return;
        s.iconAnima = Add<Animator>(Obj("Icon", s.transform));
        s.artLive = Obj("Live");
        s.artBroken = Obj("Broken");
        Add<LuaTrigger>(s.gameObject, l => l.luaCode = "Variable[\"shrine\"] = 2");
    });

    // A use zone prompts on entry; Use plays the player's action with its toggles and event; the clip's end frees the player.
    [Fact]
    public void UseZonePlaysTheActionAndItsEndFreesThePlayer()
    {
        Load("Level1");
        int fired = 0;
        var zone = UseZone(-6, u =>
        {
            u.ActionAnimaName = "Pray";
            u.ObjectToEnable = Obj("Lamp");
            u.ObjectToEnable.SetActive(false);
            u.ObjectToDisable = Obj("Candle");
            u.EventToDo = "Prayed";
        });
        EventManager.StartListening("Prayed", () => fired++);
        // A fresh controller is assigned so the Same check below can prove that the keyboard
        // prompt takes animatorSpace. The gamepad test does the same with animatorA.
        Gm.animatorSpace = new RuntimeAnimatorController();
        // The player stands at x -0.5, left of the zone at x 0. After Use it is expected to step
        // right and face +x. The conversation test mirrors this from x 0.5 and expects the scale
        // to flip.
        Put(-0.5f, -6);
        Assert.Same(zone, Gm.GetInteractiveObject());
        Assert.True(zone.iconAnima.gameObject.activeSelf && zone.iconAnima.GetBool("IfOn"));
        Assert.Same(Gm.animatorSpace, zone.iconAnima.runtimeAnimatorController);

        // With after 0, the checks see the state right at the release frame, before any clip could
        // end.
        Press("Use", 0);
        var anim = P.m_Animator;
        Assert.True(anim.GetBool("Pray") && anim.GetBool("InDialog") && !P.BehaviorState.CanMoveFreely);
        Assert.True(P.transform.position.x > -0.5f && P.transform.localScale.x > 0);
        Assert.True(zone.ObjectToEnable.activeSelf && !zone.ObjectToDisable.activeSelf);
        Assert.Equal(1, fired);
        Assert.False(zone.iconAnima.GetBool("IfOn"));
        // A second Use while the action is still running must not raise the event again, so fired
        // stays at 1.
        Press("Use", 0);
        Assert.Equal(1, fired);

        // The clip's end arrives as the OnAnotherActionEnd message carrying the action name.
        // Sending it by hand ends the action without playing a clip.
        anim.SendMessage("OnAnotherActionEnd", "Pray");
        Assert.False(anim.GetBool("Pray") || anim.GetBool("InDialog"));
        Assert.True(P.BehaviorState.CanMoveFreely);
        Assert.Empty(Engine.Errors);
    }

    // A conversation zone talks, then re-arms one second after the talk ends; a quest zone used once stays spent.
    [Fact]
    public void ConversationZoneReArmsAfterTheTalkAndAOnceZoneStaysSpent()
    {
        Load("Level1");
        // The trigger rides on the zone's own object, and its actor is the player, so using the
        // zone starts the "Shop" conversation.
        var talk = UseZone(-6, u => Add<ConversationTrigger>(u.gameObject, c => { c.conversation = "Shop"; c.conversationActor = P.transform; }));
        var quest = UseZone(-12, u =>
        {
            u.ifOnlyOnce = true;
            Add<QuestTrigger>(u.gameObject, q => { q.questName = "Well"; q.questState = "success"; });
        });
        Put(0.5f, -6);
        Press("Use", 0);
        Assert.Equal("Shop", DialogueManager.LastConversationStarted);
        Assert.False(P.BehaviorState.CanMoveFreely);
        Assert.True(P.transform.localScale.x < 0);
        // Stopping the conversation frees the player at once, but the zone stays in use for about
        // a second. At 0.9 s there is still no interactive object; at 1.1 s the zone is offered
        // again and inUse is false.
        DialogueManager.StopConversation();
        Assert.True(P.BehaviorState.CanMoveFreely);
        Engine.Run(0.9f);
        Assert.Null(Gm.GetInteractiveObject());
        Assert.True(talk.inUse);
        Engine.Run(0.2f);
        Assert.Same(talk, Gm.GetInteractiveObject());
        Assert.False(talk.inUse);

        Put(0, -12);
        Assert.Same(quest, Gm.GetInteractiveObject());
        Press("Use", 0);
        Assert.Equal("success", DialogueLua.GetQuestField("Well", "State").AsString);
        Assert.Null(Gm.GetInteractiveObject());
        // Leaving to z -20 and coming back forces a new exit and entry. A spent once-only zone
        // still offers nothing and keeps its icon off.
        Put(0, -20);
        Put(0, -12);
        Assert.Null(Gm.GetInteractiveObject());
        Assert.False(quest.iconAnima.GetBool("IfOn"));
        Assert.Empty(Engine.Errors);
    }

    // Only a damageable body on the mask counts; a first-touch zone acts once on entry; an anima zone plays once; gamepad prompt.
    [Fact]
    public void ZonesAnswerOnlyThePlayerAndFirstTouchZonesActOnce()
    {
        Load("Level1");
        // With the gamepad flag on, the prompt is expected to use animatorA, as checked on the
        // plain zone below.
        Gm.ifGamepad = true;
        Gm.animatorA = new RuntimeAnimatorController();
        var plain = UseZone(-6, u => u.ActionAnimaName = "Sit");
        var auto = UseZone(-12, u => { u.ifActivateOnFirstCollide = true; u.ActionAnimaName = "Fall"; });
        Make<CollideAndPlayAnimaZone>("AnimaZone", 0, -18, a => { a.CollisionMask = 1 << PlayerLayer; a.ActionAnimaName = "Look"; });
        // The crate sits inside the plain zone and matches its mask, yet the extra frame still
        // leaves no interactive object. Layer alone is not enough.
        Crate(0, -6);
        Engine.Frame();
        Assert.Null(Gm.GetInteractiveObject());

        Put(0, -6);
        Assert.Same(plain, Gm.GetInteractiveObject());
        Assert.Same(Gm.animatorA, plain.iconAnima.runtimeAnimatorController);
        // A first-collide zone plays its action on entry instead of offering a prompt, so
        // GetInteractiveObject stays null while Fall runs.
        Put(0, -12);
        Assert.True(P.m_Animator.GetBool("Fall"));
        Assert.Null(Gm.GetInteractiveObject());
        P.m_Animator.SendMessage("OnAnotherActionEnd", "Fall");
        // After the action ends, stepping out to z -9 and back does not replay Fall. The zone then
        // behaves like a plain prompt zone.
        Put(0, -9);
        Put(0, -12);
        Assert.False(P.m_Animator.GetBool("Fall"));
        Assert.Same(auto, Gm.GetInteractiveObject());

        // The anima zone plays Look and locks movement on entry. After its end message and a fresh
        // exit and entry it does not play again.
        Put(0, -18);
        Assert.True(P.m_Animator.GetBool("Look") && !P.BehaviorState.CanMoveFreely);
        P.m_Animator.SendMessage("OnAnotherActionEnd", "Look");
        Put(0, -24);
        Put(0, -18);
        Assert.False(P.m_Animator.GetBool("Look"));
        Assert.Empty(Engine.Errors);
    }

    // The action ring takes each named button once, puts new ones second, lays them on a circle and focuses the last.
    [Fact]
    public void MindCarouselKeepsOneButtonPerNameOnItsRing()
    {
        Load("Level1");
        // The button template has a Label text child and an ActionButRW whose button field points
        // to a child object. The ring reads the label and focuses that child.
        var prefab = Template("ActionBut");
        Add<Text>(Obj("Label", prefab.transform));
        Add<ActionButRW>(prefab, b => b.button = Obj("Button", prefab.transform));
        // The ring starts with two empty lists, and the asserts below read its buttons and
        // positions from them.
        var ring = Make<MindCarousel>("Ring", 0, -30, r => { r.buttonS = new List<GameObject>(); r.buttonS_pos = new List<Vector3>(); });
        var zone = UseZone(-6);
        // Tracing the four calls gives [talk], then [talk, eat]. "Eat more" reuses the name eat
        // and is dropped, so the label stays "Eat". Sleep goes in at index 1, giving [talk, sleep,
        // eat].
        ring.addButton(prefab, zone, "Talk", "talk");
        ring.addButton(prefab, zone, "Eat", "eat");
        ring.addButton(prefab, zone, "Eat more", "eat");
        ring.addButton(prefab, zone, "Sleep", "sleep");
        Assert.Equal(new[] { "talk", "sleep", "eat" }, ring.buttonS.Select(b => b.GetComponent<ActionButRW>().butName));
        Assert.Equal("Eat", ring.buttonS[2].GetComponentInChildren<Text>().text);
        Assert.Same(zone, ring.buttonS[1].GetComponent<ActionButRW>().ZoneObj);
        // Three buttons sit 120 degrees apart on a radius of 300, so index 1 lies at (300, 0, 0)
        // turned 120 degrees about z.
        Assert.True(Vector3.Distance(Quaternion.Euler(0, 0, 120) * new Vector3(300, 0, 0), ring.buttonS_pos[1]) < 0.01f);
        var events = GUIManager.Instance.eventSystem;
        // Focus lands on the child button of the last list entry, eat, not on the newest entry,
        // sleep.
        Assert.Same(ring.buttonS[2].GetComponent<ActionButRW>().button, events.currentSelectedGameObject);

        // Removing a name that is not on the ring changes nothing. Removing eat leaves two buttons
        // 180 degrees apart, so index 1 moves to (-300, 0, 0) and focus moves to it.
        ring.removeButton(null, "nobody");
        ring.removeButton(null, "eat");
        Assert.Equal(2, ring.buttonS.Count);
        Assert.True(Vector3.Distance(new Vector3(-300, 0, 0), ring.buttonS_pos[1]) < 0.01f);
        Assert.Same(ring.buttonS[1].GetComponent<ActionButRW>().button, events.currentSelectedGameObject);
        // Hiding switches the input module's horizontal axis to the in-dialog axis. Showing again
        // leaves its vertical axis on UIVertical.
        ring.HideAllButtons();
        Assert.False(ring.buttonS[0].activeSelf);
        Assert.Equal("UIHorisontalInDialog", events.GetComponent<StandaloneInputModule>().horizontalAxis);
        ring.ShowAllButtons();
        Assert.True(ring.buttonS[0].activeSelf);
        Assert.Equal("UIVertical", events.GetComponent<StandaloneInputModule>().verticalAxis);
    }

    // Holding Use at a shrine for its time grants the weapon, swaps the art, runs its Lua and removes the shrine.
    [Fact]
    public void HoldingUseAtAShrineGrantsItsWeapon()
    {
        Load("Level1");
        var shrine = Shrine(-6);
        Put(0, -6);
        Assert.Same(shrine, Gm.GetInteractiveObject());
        // The button is held, not pressed. At 0.5 s the hold pose is on and nothing is granted; by
        // 1.1 s weapon 2 is granted. The hold time therefore falls between those two points.
        Input.SetButton("Use", true);
        Engine.Run(0.5f);
        Assert.True(P.BehaviorState.stayNoMove && P.BehaviorState.InDialogueZone && P.m_Animator.GetBool("GetUpgrade"));
        Assert.Equal(0, Gm.weaponsToUse);
        Engine.Run(0.6f);
        Assert.Equal(2, Gm.weaponsToUse);
        Assert.Equal(2, BetweenSceneData.Instance.weaponsToUse);
        Assert.Equal(2, DialogueLua.GetVariable("shrine").AsInt);
        // Unity's overloaded == reports a destroyed object as null, while Assert.Null would only
        // check the C# reference. The shrine's removal is checked this way, as are the later spell
        // and pickup checks.
        Assert.True(shrine == null);
        // GameObject.Find only returns active objects. So Broken is shown, and Live is either
        // switched off or gone.
        Assert.True(GameObject.Find("Broken").activeSelf);
        Assert.Null(GameObject.Find("Live"));
        Assert.False(P.BehaviorState.stayNoMove || P.m_Animator.GetBool("GetUpgrade"));
        Assert.True(P.m_Animator.IsTriggerSet("GetUpgradeEnd"));
        Assert.Null(Gm.GetInteractiveObject());
        Assert.False(GameObject.Find("PowerIn(Clone)").GetComponent<ParticleSystem>().emission.enabled);
        Input.SetButton("Use", false);
        Assert.Empty(Engine.Errors);
    }

    // Releasing Use early cancels the hold; leaving stops it; a shrine with no prompt and no art grants on touch.
    [Fact]
    public void ReleasingOrLeavingCancelsTheHoldAndABareShrineGrantsOnTouch()
    {
        Load("Level1");
        var shrine = Shrine(-6);
        // The bare shrine grants 3 instead of 2, so the last assert can tell which shrine did the
        // granting.
        Shrine(-12, true).weaponToGet = 3;
        Put(0, -6);
        Input.SetButton("Use", true);
        Engine.Run(0.5f);
        // Releasing after 0.5 s, before the grant point, must undo the hold pose and stop
        // PowerIn's emission without ever spawning PowerEnd. A further second shows that no late
        // grant follows.
        Input.SetButton("Use", false);
        Engine.Frame();
        Assert.False(P.BehaviorState.InDialogueZone || P.BehaviorState.stayNoMove || P.m_Animator.GetBool("GetUpgrade"));
        Assert.Equal(0, Count("PowerEnd"));
        Assert.False(GameObject.Find("PowerIn(Clone)").GetComponent<ParticleSystem>().emission.enabled);
        Engine.Run(1f);
        Assert.Equal(0, Gm.weaponsToUse);

        Input.SetButton("Use", true);
        Engine.Run(0.5f);
        // Walking off to z -9 mid-hold cancels the hold in the same way. The shrine survives and
        // no prompt remains, even with Use still held.
        Put(0, -9);
        Engine.Run(1f);
        Assert.Equal(0, Gm.weaponsToUse);
        Assert.Null(Gm.GetInteractiveObject());
        Assert.True(shrine != null);
        Input.SetButton("Use", false);

        // A bare shrine grants on touch alone; the single frame in Put is enough to reach 3.
        Put(0, -12);
        Assert.Equal(3, Gm.weaponsToUse);
    }

    // The quick pickup sets the weapon count in Lua and GameManager, opens the HUD icon and pops up; one without an icon hides its reward; the gift fades and toggles after 2 s.
    [Fact]
    public void QuickPickupSetsTheWeaponCountAndTheFadeGiftTogglesAfterTwoSeconds()
    {
        Load("Level1");
        // This is Level1's own quick pickup, which the player reaches at (0, 4.5).
        var pickup = Object.FindObjectOfType<GetWeaponFast>();
        var icons = GUIManager.Instance.giu_HP.GetComponent<HealthBar>().weaponIcons;
        // With a count of 2 the HUD shows weapon icon index 1 and keeps index 2 off. The same
        // count is expected in both Lua and GameManager.
        pickup.item_weaponCount = 2;
        Put(0, 4.5f);
        Assert.Same(pickup, Gm.GetInteractiveObject());
        Press("Use", 0);
        Assert.Equal(2, DialogueLua.GetItemField("item_weapon", "count").AsInt);
        Assert.Equal(2, Gm.weaponsToUse);
        Assert.True(icons[1].activeSelf && !icons[2].activeSelf);
        Assert.Equal(1, Count("WeaponPopUp"));
        Assert.False(pickup.objToDisable.activeSelf);
        Engine.Run(0.1f);
        Assert.True(pickup == null);
        // A pickup built with no icon switches its reward objects off within one frame.
        var bare = Make<GetWeaponFast>("BarePickup", 0, -20, g => g.objsToEnable = new[] { Obj("Reward") });
        Engine.Frame();
        Assert.False(bare.objsToEnable[0].activeSelf);

        // The null entry in targetToDisable checks that a missing target is passed over; the
        // closing Errors check would catch anything thrown there.
        var gift = Make<Weapon2GETfadeInOut>("Gift", 0, 0, g => { g.targetToEnable = new[] { Obj("Sword") }; g.targetToDisable = new[] { Obj("Bull"), null }; });
        gift.targetToEnable[0].SetActive(false);
        // At 1.1 s the camera fade is full and the sword is still off. By 2.1 s the sword is on,
        // the bull is off and the bull's sound clone exists.
        Engine.Run(1.1f);
        Assert.Equal(1f, Gm.Camera.GetComponent<ProCamera2DGameEffects>().fade);
        Assert.False(gift.targetToEnable[0].activeSelf);
        Engine.Run(1f);
        Assert.True(gift.targetToEnable[0].activeSelf && !gift.targetToDisable[0].activeSelf);
        Assert.Equal(1, Count("snd_BullGiveRedWeapon"));
        Assert.Empty(Engine.Errors);
    }

    // X, X, B builds the rule "XXB" and, once unlocked, throws three claws in a 60-degree fan.
    [Fact]
    public void ThirdPressOfXXBThrowsThreeClaws()
    {
        Load("Level1");
        // The levels are set and then CheckComboLevels is called, so the combo check works from
        // these values when XXB is pressed.
        Gm.levelOf_Attack1 = 4;
        Gm.levelOf_Attack3 = 3;
        Gm.CheckComboLevels();
        Press("X");
        Assert.Equal("X", Melee.combosRuleNow);
        Press("X");
        Assert.Equal("XX", Melee.combosRuleNow);
        // Only 0.15 s passes after B, so the claws are read soon after they spawn.
        Press("B", 0.15f);
        Assert.Equal("XXB", Melee.combosRuleNow);
        var claws = Object.FindObjectsOfType<Kogti>();
        Assert.Equal(3, claws.Length);
        // Each claw's angle comes from atan2 of its z and x velocity, in degrees, rounded and
        // sorted. The expected -30, 0 and 30 form a 60-degree fan centred on +x.
        Assert.Equal(new[] { -30f, 0f, 30f }, claws.Select(k => Mathf.Round(Mathf.Atan2(k.velosity.z, k.velosity.x) * Mathf.Rad2Deg)).OrderBy(a => a));
        Assert.Empty(Engine.Errors);
    }

    // X hits for the gold damage with gold xp and knock-back, now and then a double critical; Y hits for 1 and never crits; god mode hits 200.
    [Fact]
    public void WeaponHitsDealColourDamageCritsAndGodMode()
    {
        Load("Level1");
        Put(0, -6);
        // The huge health pool keeps the dummy alive through about 120 swings. The dummy sits 1.5
        // to the right of the player.
        var dummy = Target(1.5f, -6, 100000);
        Press("X", 0.45f);
        // One X hit takes 20 health and gives 1 attack-1 xp, and the dummy is pushed toward +x.
        Assert.Equal(100000 - 20, dummy.CurrentHealth);
        Assert.Equal(1, Gm.expa_Attack1);
        Assert.True(dummy._AIcontroller.ImpulseForce.x > 0);
        int crits = 0;
        // Crits are random, so X is swung up to 80 times until a BigHitEffect clone appears. The
        // dummy is moved back each swing because the knock-back pushes it away. The crit swing
        // must take 40, twice the normal 20.
        for (int swing = 0; swing < 80 && crits == 0; swing++)
        {
            dummy.transform.position = P.transform.position + Vector3.right * 1.5f;
            int before = dummy.CurrentHealth;
            Press("X", 0.45f);
            crits = Count("BigHitEffect");
            Assert.Equal(crits == 1 ? 40 : 20, before - dummy.CurrentHealth);
        }
        Assert.Equal(1, crits);
        // The crit effect is removed so the Y loop can show that Y never spawns a new one.
        Object.Destroy(GameObject.Find("BigHitEffect(Clone)"));
        for (int swing = 0; swing < 40; swing++)
        {
            dummy.transform.position = P.transform.position + Vector3.right * 1.5f;
            int before = dummy.CurrentHealth;
            Press("Y", 0.45f);
            Assert.Equal(1, before - dummy.CurrentHealth);
        }
        // Forty Y hits of 1 damage each give 40 attack-2 xp, one per hit.
        Assert.Equal(40, Gm.expa_Attack2);
        Assert.Equal(0, Count("BigHitEffect"));

        // The dummy is moved 10 units away so only the 60-health grunt, 1.5 to the player's left,
        // is in reach of B.
        dummy.transform.position += Vector3.forward * 10;
        var grunt = Target(P.transform.position.x - 1.5f, -6, 60);
        Gm.ifGodWeaponMode = true;
        Press("B", 0.45f);
        // With god mode on, B's 200 damage takes the 60-health grunt to 0, not below, and kills
        // it.
        Assert.Equal(0, grunt.CurrentHealth);
        Assert.True(grunt._AIcontroller.isDead);
        Assert.Equal(1, Count("BigHitEffect"));
    }

    // A as third press after a locked XX or an unmatched XY dashes; unlocked XXA throws its line 2.5 ahead and dashes; kick, magic and QTE follow their events.
    [Fact]
    public void ThirdPressARulesKickMagicAndQteStrike()
    {
        Load("Level1");
        Put(0, -6);
        // Both a locked XX and an unmatched XY make the third press A a dash that clears the rule.
        // The second of waiting lets each dash finish before the next round.
        foreach (var second in new[] { "X", "Y" })
        {
            Press("X");
            Press(second);
            Press("A", 0);
            Engine.Frame();
            Assert.True(P.BehaviorState.Dashing);
            Assert.Equal("", Melee.combosRuleNow);
            Engine.Run(1f);
        }
        Assert.Equal(0, Object.FindObjectsOfType<FireLine>().Length);

        // Raising the attack-1 level to 1 unlocks XXA. The line's x must then land 2.45 to 2.6
        // ahead of where the player stood before A.
        Gm.levelOf_Attack1 = 1;
        Gm.CheckComboLevels();
        Press("X");
        Press("X");
        float x = P.transform.position.x;
        Press("A", 0.1f);
        var line = Object.FindObjectOfType<FireLine>();
        Assert.InRange(line.transform.position.x - x, 2.45f, 2.6f);
        Assert.True(P.BehaviorState.Dashing);
        Engine.Run(1.5f);

        // The kick target stands 1.2 ahead. After 0.2 s it must be kicked, stunned and pushed by
        // more than 1 along +x. Half a second later no Kick object is left.
        var dummy = Target(P.transform.position.x + 1.2f, -6);
        Press("Kick", 0.2f);
        Assert.True(dummy._AIcontroller.ifKicked && dummy._AIcontroller.State.IsStanned && dummy._AIcontroller.ImpulseForce.x > 1f);
        Engine.Run(0.5f);
        Assert.Equal(0, Object.FindObjectsOfType<Kick>().Length);

        Press("Magic", 0.25f);
        var ball = Object.FindObjectOfType<FireBall>();
        // The fireball's velocity is exactly the unit +x vector, which shows the player still
        // faces right.
        Assert.Equal(Vector3.right, ball.velosity);
        Engine.Run(0.5f);

        // MeleeQte starts the QTE pose. HitStartEvent shows the QTE attack object, HitEndEvent
        // ends the strike, and the next X leaves QTE and starts a fresh "X" rule.
        Melee.MeleeQte();
        Assert.True(P.BehaviorState.IsQteAttack && P.m_Animator.IsTriggerSet("DoQte"));
        Melee.SendMessage("HitStartEvent");
        Assert.True(Melee.QteAttack.activeSelf);
        Melee.SendMessage("HitEndEvent");
        Press("X", 0);
        Assert.False(P.BehaviorState.IsQteAttack);
        Assert.Equal("X", Melee.combosRuleNow);
        Engine.Run(1f);

        // After ChangeWorld(false), neither an X press nor a direct Melee(0, 0) call moves
        // comboNum off 0.
        Gm.ChangeWorld(false);
        Press("X", 0);
        Melee.Melee(0, 0);
        Assert.Equal(0, Melee.comboNum);
        Assert.Empty(Engine.Errors);
    }

    // The cast fireball flies along the aim, hurts what it passes and turns back from a wall.
    [Fact]
    public void CastFireballHurtsAndBouncesOffAWall()
    {
        Load("Level1");
        Put(0, -6);
        var dummy = Target(4, -6);
        // The wall is centred at x 8 and is 1 thick, so its face is at 7.5. The ball must pass the
        // dummy at x 4 on the way there.
        Engine.Build(() => Wall(new Vector3(8, 0, -6), new Vector3(1, 4, 6)));
        Press("Magic", 0.2f);
        var ball = Object.FindObjectOfType<FireBall>();
        Assert.Equal(Vector3.right, ball.velosity);
        // The wait stops as soon as the ball's x velocity turns negative, with 1.5 s as the limit.
        Engine.RunUntil(() => ball.velosity.x < 0, 1.5f);
        // A single 10-point hit, 100 down to 90, on the pass out.
        Assert.Equal(90, dummy.CurrentHealth);
        Assert.True(ball.velosity.x < 0 && ball.transform.position.x < 7.5f);
        Engine.Run(2f);
        Assert.True(ball == null);
        Assert.Empty(Engine.Errors);
    }

    // Claws fly out, wait at a wall, come home to the player and end; outward hits use Damage, returning ones DamageBack.
    [Fact]
    public void ClawsParkAtAWallAndComeHome()
    {
        Load("Level1");
        Put(0, -6);
        var dummy = Target(0.9f, -6);
        // The wall's face is at x 3.0. The claw should park at 2.65, with the dummy at 0.9 in
        // between.
        Engine.Build(() => Wall(new Vector3(3.5f, 0, -6), new Vector3(1, 4, 4)));
        var claw = Cast(Claw(), P.transform.position, Vector3.right);
        // The claw is aimed along +x again, with a rotation argument of 0, after Cast has set its
        // velocity.
        claw.SetVelosityAndRotate(Vector3.right, 0);
        Engine.Run(0.4f);
        // Checked to two decimal places.
        Assert.Equal(2.65f, claw.transform.position.x, 2);
        Assert.Equal(90, dummy.CurrentHealth);
        // The sprite's alpha dropping below 1 marks that the claw is home. By then it is within
        // 0.5 of the player and has hit the dummy again on the way back for 1, so 90 becomes 89.
        Engine.RunUntil(() => claw.sprite1.color.a < 1, 2f);
        Assert.True(Vector3.Distance(claw.transform.position, P.transform.position) < 0.5f);
        Assert.Equal(89, dummy.CurrentHealth);
        Assert.False(claw.particles[0].emission.enabled);
        Engine.Run(1.1f);
        Assert.True(claw == null);

        var again = Cast(Claw(), P.transform.position, Vector3.right);
        // A claw still in flight is destroyed within one frame of ChangeWorld(false).
        Gm.ChangeWorld(false);
        Engine.Frame();
        Assert.True(again == null);
        Assert.Empty(Engine.Errors);
    }

    // Frost hits only in its window and freezes; ground fire and frost hit once with their colour, then burn in pulses, and stop at their end timer.
    [Fact]
    public void FrostWindowAndGroundZonesPulse()
    {
        Load("Level1");
        // The player waits at z 6, out of the way of the spells cast near z -6 and below.
        Put(0, 6);
        var combos = Melee.combos;
        var frozen = Target(1.8f, -6);
        var frost = Cast(combos[3].GetComponent<Frost>(), new Vector3(0, 0, -6), Vector3.right);
        // Right after Cast, before any frame, the frost already sits at x 1.8, where the target
        // stands.
        Assert.Equal(1.8f, frost.transform.position.x, 3);
        Engine.Frame();
        // The collider is off on the first frame and on at some point before 0.12 s, which freezes
        // the target and takes 10. By 0.37 s it is off again, and by about 1.07 s the frost is
        // gone.
        Assert.False(frost.boxCollider.enabled);
        Engine.Run(0.12f);
        Assert.True(frozen._AIcontroller.State.IfFrost);
        Assert.Equal(90, frozen.CurrentHealth);
        Engine.Run(0.25f);
        Assert.False(frost.boxCollider.enabled);
        Engine.Run(0.7f);
        Assert.True(frost == null);

        var red = Target(0, -12);
        var blue = Target(0, -18);
        // Both ground targets get body colour 2, which sets the damage colour each spell hits
        // with.
        red._AIcontroller.bodyColor = blue._AIcontroller.bodyColor = 2;
        var fire = Cast(combos[2].GetComponent<FireOnGround>(), new Vector3(0, 0, -12), Vector3.right);
        fire.buff = Template("Burning");
        Cast(combos[4].GetComponent<FrostOnGround>(), new Vector3(0, 0, -18), Vector3.right);
        Engine.Run(0.1f);
        // After 0.1 s the fire has taken 5 and the frost 10, and the fire has left exactly one
        // buff. By 0.7 s each target has lost a further 10 and there is still one buff, so the
        // repeat hits do not stack buffs.
        Assert.Equal(95, red.CurrentHealth);
        Assert.Equal(90, blue.CurrentHealth);
        Assert.Single(red._AIcontroller.bufs);
        Engine.Run(0.6f);
        Assert.Equal(85, red.CurrentHealth);
        Assert.Equal(80, blue.CurrentHealth);
        Assert.Single(red._AIcontroller.bufs);
        Engine.Run(1.35f);
        // Health is sampled at about 2.05 s. Blue must not change by 2.8 s, when the fire is
        // already gone. Red must not change through 3.3 s, so both zones have stopped pulsing by
        // the sample.
        int left = red.CurrentHealth, leftBlue = blue.CurrentHealth;
        Engine.Run(0.75f);
        Assert.True(fire == null);
        Assert.Equal(leftBlue, blue.CurrentHealth);
        Engine.Run(0.5f);
        Assert.Equal(left, red.CurrentHealth);
        Assert.Empty(Engine.Errors);
    }

    // The sticky bomb sticks to what it touches in its first 0.1 s, then leaves a blast on the ground; the kick pushes only at first.
    [Fact]
    public void StickyBombRidesItsTargetAndBlows()
    {
        Load("Level1");
        Put(0, 6);
        var dummy = Target(0, -6);
        // The bomb starts at (-1, 1, -6) moving +x. Within one frame it is the dummy's child with
        // its collider off.
        var bomb = Cast(Melee.combos[6].GetComponent<StickyTimerBomb>(), new Vector3(-1, 1, -6), Vector3.right);
        Engine.Frame();
        Assert.Same(dummy.transform, bomb.transform.parent);
        Assert.False(bomb.GetComponent<Collider>().enabled);
        // The dummy moves to x 2 and the bomb rides along. The blast lands at the dummy plus 0.2
        // forward plus 1.5 along Gm.TargetVector.
        dummy.transform.position = new Vector3(2, 0, -6);
        Engine.Run(1f);
        var blast = Object.FindObjectOfType<RadiusBoom>();
        Assert.Equal(new Vector3(2, 0, -6) + Vector3.forward * 0.2f + Gm.TargetVector * 1.5f, blast.transform.position);
        Engine.Run(0.2f);
        Assert.True(bomb == null);

        // With zero velocity, the target spawned on top of the bomb at 0.2 s arrives after its 0.1
        // s sticking window, so the bomb stays unparented.
        var lone = Cast(Melee.combos[5].GetComponent<StickyTimerBomb>(), new Vector3(0, 0, -12), Vector3.zero);
        Engine.Run(0.2f);
        Target(0, -12);
        Engine.Run(0.2f);
        Assert.Null(lone.transform.parent);

        // A target that appears 0.15 s after the kick gets no impulse at all. The kick is gone by
        // 0.55 s.
        var kick = Cast(Melee.kick.GetComponent<Kick>(), new Vector3(0, 0, -20), Vector3.back);
        Engine.Run(0.15f);
        var slow = Target(0, -20);
        Engine.Run(0.1f);
        Assert.Equal(Vector3.zero, slow._AIcontroller.ImpulseForce);
        Engine.Run(0.3f);
        Assert.True(kick == null);
        Assert.Empty(Engine.Errors);
    }

    // Gravity pushes from its centre and ends, ice speeds up and dies at a wall, pre-hit waits 2 ahead, the sphere ignores colour, Fire_1 blows at a wall.
    [Fact]
    public void SmallSpellsFollowTheirOwnRules()
    {
        Load("Level1");
        Put(0, 6);
        var near = Target(0.5f, -6);
        var far = Target(2f, -6);
        var gravi = Cast(Spell<GraviOnGround>("Gravi", g => { g.Damage = 1; g.KnockBackForce = 2f; g.ifBig = true; }), new Vector3(0, 0, -6), Vector3.right);
        // The box is enlarged to 6 by 2 by 6 so it covers both targets. The one at 0.5 from the
        // centre is pushed harder than the one at 2, and both are pushed toward +x.
        gravi.GetComponent<BoxCollider>().size = new Vector3(6, 2, 6);
        Engine.Frame();
        Assert.True(near._AIcontroller.ImpulseForce.x > far._AIcontroller.ImpulseForce.x);
        Assert.True(far._AIcontroller.ImpulseForce.x > 0);

        Engine.Build(() => Wall(new Vector3(1.5f, 0, -12), new Vector3(1, 4, 4)));
        // The wall's face is at x 1.0. Starting at speed 2, the ice is already above 3 after 0.05
        // s and is destroyed within 0.2 s, long before its 3-second lifetime.
        var ice = Cast(Spell<Ice_1>("Ice", i => { i.speed = 2f; i.lifeTime = 3f; }), new Vector3(0, 0, -12), Vector3.right);
        Engine.Run(0.05f);
        Assert.True(ice.speed > 3f && ice.transform.position.x < 0.5f);
        Engine.RunUntil(() => ice == null, 0.2f);
        Assert.True(ice == null);

        // Aimed left, the pre-hit waits 2 units ahead at x -2. One frame after the target appears
        // there, it deals its 7, so 100 becomes 93. It is gone within 0.5 s.
        var pre = Cast(Spell<PreHit>("PreHit", p => p.Damage = 7), new Vector3(0, 0, -18), Vector3.left);
        var struck = Target(-2, -18);
        Engine.Frame();
        Assert.Equal(-2f, pre.transform.position.x);
        Assert.Equal(93, struck.CurrentHealth);
        Engine.Run(0.5f);
        Assert.True(pre == null);

        var coloured = Target(0, -24);
        // Body colour 0 is set on purpose: the sphere still deals its full 12, so 100 becomes 88.
        coloured._AIcontroller.bodyColor = 0;
        Make<MagicHitSphere>("HitSphere", 0, -24, s => { s.CollisionMask = 1 << EnemyLayer; s.Damage = 12; });
        Engine.Frame();
        Assert.Equal(88, coloured.CurrentHealth);

        Engine.Build(() => Wall(new Vector3(3, 0, -30), new Vector3(1, 4, 4)));
        // At speed 5 and with the wall's face at x 2.5, the shot reaches the wall in about 0.5 s.
        // It must be gone within 1 s and leave exactly one Boom clone.
        var shot = Cast(Spell<Fire_1>("Fire1", f => { f.speed = 5f; f.boomEffect = Effect("Boom"); Add<Rigidbody>(f.gameObject); }), new Vector3(0, 0, -30), Vector3.right);
        Engine.RunUntil(() => shot == null, 1f);
        Assert.True(shot == null);
        Assert.Equal(1, Count("Boom"));
        Engine.RunUntil(() => gravi == null, 1f);
        // Gravi ending with the clock between 1.3 and 1.4 pins its lifetime to that window of the
        // test's run time.
        Assert.InRange(Time.time, 1.3f, 1.4f);
        Assert.Empty(Engine.Errors);
    }

    // A green hit grabs the ship: camera on it, time slowed, aimed by the stick; it flies, takes an enemy to 1 HP and ends before the wall.
    [Fact]
    public void GreenHitGrabsTheShipAndLaunchesIt()
    {
        Load("Level1");
        Put(0, -6);
        var grunt = Target(1.5f, -2);
        // The grunt at z -2 lies on the line north of the ship at (1.5, -6). The wall's face is at
        // z 2.5.
        Engine.Build(() => Wall(new Vector3(1.5f, 0, 3), new Vector3(4, 4, 1)));
        var ship = Make<GarpunShip>("Ship", 1.5f, -6, s =>
        {
            s.gameObject.layer = EnemyLayer;
            s.CollisionMask = 1 << EnemyLayer; s.CollisionWallMask = 1 << WallLayer;
            s.TargetCursor = Template("Cursor"); s.CatchEffect = Effect("Catch"); s.HitEffect = Effect("ShipHit");
            s.artStat = Add<SpriteRenderer>(Obj("Stat", s.transform)); s.artMove = Add<SpriteRenderer>(Obj("Move", s.transform));
            s.bgArt = Add<SpriteRenderer>(Obj("Bg", s.transform));
        }, 1f);
        var camera = Gm.Camera;
        Press("B", 0.3f);
        // B alone does not slow time. The grab follows Y with the aim stick pushed up.
        Assert.Equal(1f, Time.timeScale);
        Input.SetAxis("AimVertical", 1);
        Press("Y", 0);
        Engine.RunUntil(() => Time.timeScale < 1, 0.3f);
        // While aiming, time runs at 0.2, the camera follows only the ship, and one cursor is
        // shown.
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal(new[] { ship.transform }, camera.CameraTargets.Select(t => t.TargetTransform));
        Assert.Equal(1, Count("Cursor"));
        // The sprite switching to its moving art marks the launch. Time returns to 1, the player
        // is back among the camera targets, the cursor is gone and the shot sound plays.
        Engine.RunUntil(() => ship.artMove.enabled, 2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains(P.transform, camera.CameraTargets.Select(t => t.TargetTransform));
        Assert.Equal(0, Count("Cursor"));
        Assert.Equal(1, Count("snd_green_bow_shot"));
        Assert.Null(ship.bgArt.transform.parent);
        var last = ship.transform.position;
        // The position is copied each frame while the ship exists, because reading a destroyed
        // object's transform would throw. It ends at x 1.5 and z 1.2 to 1.6, short of the wall,
        // having left the grunt at 1 health.
        Engine.RunUntil(() => { if (ship != null) last = ship.transform.position; return ship == null; }, 3f);
        Assert.True(ship == null);
        Assert.Equal(1.5f, last.x, 3);
        Assert.InRange(last.z, 1.2f, 1.6f);
        Assert.Equal(1, grunt.CurrentHealth);
        Input.SetAxis("AimVertical", 0);
        Assert.Empty(Engine.Errors);
    }

    // A stone snaps to its grid, is aimed in four directions (away from the player, or by the stick), slides to a wall and hurts on its way.
    [Fact]
    public void BowStoneSlidesToTheWallAndHurtsOnItsWay()
    {
        Load("Level1");
        Put(-12.36f, 10.24f);
        var grunt = Target(-6.86f, 10.24f, 20);
        Engine.Build(() => { Wall(new Vector3(-2.36f, 0, 10.24f), new Vector3(2, 4, 4)); Wall(new Vector3(-5.12f, 0, 4.5f), new Vector3(4, 4, 2)); });
        var stone = Make<StoneGarpun>("Stone", -10.36f, 10.3f, s =>
        {
            s.gameObject.layer = EnemyLayer;
            s.CollisionMask = (1 << EnemyLayer) | (1 << PlayerLayer); s.CollisionWallMask = 1 << WallLayer;
            s.TargetCursor = Template("Cursor"); s.CatchEffect = Effect("Catch");
        });
        Engine.Frame();
        // Every asserted stone position is a multiple of 2.56. The placement at (-10.36, 10.3)
        // snaps to (-10.24, 10.24) within a frame.
        Assert.Equal(new Vector3(-10.24f, 0, 10.24f), stone.transform.position);
        Press("B", 0.3f);
        // ifUsable goes false while the stone moves and true again once it rests, so the two waits
        // bracket a single slide.
        Assert.True(stone.ifUsable);
        Press("Y", 0);
        Engine.RunUntil(() => !stone.ifUsable, 0.3f);
        Engine.RunUntil(() => stone.ifUsable, 5f);
        // With the player on the west side, the stone slides east and stops at -5.12, short of the
        // wall face at -3.36. It kills the 20-health grunt on the way and leaves the player's
        // health at 100.
        Assert.Equal(new Vector3(-5.12f, 0, 10.24f), stone.transform.position);
        Assert.True(grunt._AIcontroller.isDead);
        Assert.Equal(100, Gm.healthNow);

        Put(-5.12f, 7.8f);
        // The stick pushed down sends the stone south from the player's spot just below it. It
        // stops at 7.68, one grid step down, takes the player from 100 to 80 and pushes them past
        // x -5.36.
        Input.SetAxis("AimVertical", -1);
        Press("Y", 0);
        Engine.RunUntil(() => !stone.ifUsable, 0.3f);
        Engine.RunUntil(() => stone.ifUsable, 5f);
        Input.SetAxis("AimVertical", 0);
        Assert.Equal(new Vector3(-5.12f, 0, 7.68f), stone.transform.position);
        Assert.Equal(80, Gm.healthNow);
        Assert.True(P.transform.position.x < -5.36f);
        Assert.Empty(Engine.Errors);
    }

    // The player picks up the red key; the red door then opens on touch, its blocker goes at once and its collider 0.2 s later.
    [Fact]
    public void RedKeyOpensTheRedDoor()
    {
        Load("Level1");
        var door = KeyDoor(4, -6, 0);
        Make<KeyForDoor>("Key", 0, -6, k => { k.CollisionMask = 1 << PlayerLayer; k.keyColor = 0; }, 1f);
        // The door is touched first without a key, which must leave it shut.
        Put(4, -6);
        Assert.False(door.ifDoorOpened || door.anima.GetBool("DoorOpen"));
        Put(0, -6);
        Assert.True(Gm.ifHasKeyRed && !Gm.ifHasKeyGreen);
        Assert.Null(Object.FindObjectOfType<KeyForDoor>());
        // The blocker goes at once but the collider stays on, and it turns off by 0.25 s.
        Put(4, -6);
        Assert.True(door.ifDoorOpened && door.anima.GetBool("DoorOpen") && !door.navMeshObj.activeSelf);
        Assert.True(door.boxCol.enabled);
        Engine.Run(0.25f);
        Assert.False(door.boxCol.enabled);
        Assert.Equal(1, Count("snd_open_door"));
        Assert.Empty(Engine.Errors);
    }

    // A key opens only its colour; colour 3 never opens on touch, an uncoloured door opens freely; puzzles open and close by message.
    [Fact]
    public void DoorsFollowTheirColourAndPuzzleMessages()
    {
        Load("Level1");
        // Only the red key is given here, so the green door must stay shut.
        Gm.AddKey(0);
        var green = KeyDoor(0, -6, 1);
        var sealedDoor = KeyDoor(0, -12, 3);
        var free = KeyDoor(0, -18, 5);
        Make<KeyForDoor>("Key", 6, -6, k => { k.CollisionMask = 1 << PlayerLayer; k.keyColor = 1; }, 1f);
        // An enemy standing on the green key does not pick it up, because the key's mask only
        // holds PlayerLayer.
        Target(6, -6);
        Put(0, -6);
        Put(0, -12);
        Put(0, -18);
        Assert.False(green.ifDoorOpened || sealedDoor.ifDoorOpened);
        Assert.True(free.ifDoorOpened);
        Assert.False(Gm.ifHasKeyGreen);

        // doEvent("openDoor") does not open a locked green door, but the puzzle message does.
        green.doEvent("openDoor");
        Assert.False(green.ifDoorOpened);
        green.SendMessage("openDoorFromPuzzle", true);
        Assert.True(green.anima.GetBool("DoorOpen"));
        Engine.Run(0.25f);
        Assert.False(green.boxCol.enabled);
        // After the close message the door stays open at 0.45 s and is shut by 0.55 s with its
        // blocker back. Its collider returns 0.2 s after that.
        green.SendMessage("openDoorFromPuzzle", false);
        Engine.Run(0.45f);
        Assert.True(green.anima.GetBool("DoorOpen"));
        Engine.Run(0.1f);
        Assert.False(green.anima.GetBool("DoorOpen") || green.boxCol.enabled);
        Assert.True(green.navMeshObj.activeSelf);
        Engine.Run(0.2f);
        Assert.True(green.boxCol.enabled);
    }

    /// <summary>
    /// Each door has an animator child, its own box collider and a NavBlock child. The colour
    /// passed in decides which key opens it.
    /// </summary>
    static DoorWithAnima KeyDoor(float x, float z, int color) => Make<DoorWithAnima>("Door" + color, x, z, d =>
    {
        d.CollisionMask = 1 << PlayerLayer;
        d.ifDoorOpened = false;
        d.doorColor = color;
        d.anima = Add<Animator>(Obj("Anima", d.transform));
        d.boxCol = Add<BoxCollider>(d.gameObject);
        d.navMeshObj = Obj("NavBlock", d.transform);
    });

    // The start checkpoint heals on first touch and saves slots 0 and 1; RestartGame and RestartLevel load each back.
    [Fact]
    public void StartCheckpointSavesBothSlotsAndRestartsLoadThemBack()
    {
        Load("Level1");
        var second = Checkpoint(0, -6);
        Assert.Equal(100, Gm.healthNow);
        Engine.Run(1.2f);
        // About 1.2 s after Load, both save slots already hold the level name.
        Assert.Contains("\"Level1\"", PlayerPrefs.GetString("savedgame0"));
        Assert.Contains("\"Level1\"", PlayerPrefs.GetString("savedgame1"));
        Put(0, 4.5f);
        // Using Level1's quick pickup after the saves changes the live weapon state before the
        // restarts.
        Press("Use", 1f);
        Put(0, -6);
        Assert.True(second.enableObj.activeSelf);

        // RestartGame ends with one weapon and icon 0 on. RestartLevel ends with none, in both
        // GameManager and Lua.
        Gm.RestartGame();
        Engine.Frame();
        Assert.Equal(1, Gm.weaponsToUse);
        Assert.True(GUIManager.Instance.giu_HP.GetComponent<HealthBar>().weaponIcons[0].activeSelf);
        Gm.RestartLevel();
        Engine.Frame();
        Assert.Equal(0, Gm.weaponsToUse);
        Assert.Equal(0, DialogueLua.GetItemField("item_weapon", "count").AsInt);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// The checkpoint's state shows through three child markers: On, Off and NotFound.
    /// </summary>
    static CheckPoint Checkpoint(float x, float z) => Make<CheckPoint>("CheckPoint", x, z, c =>
    {
        c.CollisionMask = 1 << PlayerLayer;
        c.enableObj = Obj("On", c.transform); c.disableObj = Obj("Off", c.transform); c.notFindObj = Obj("NotFound", c.transform);
    });

    // Touches in the first two seconds only activate; later ones save; one checkpoint is active; heal and sound only the first time.
    [Fact]
    public void CheckpointsActivateOneAtATimeAndSaveAfterTheStart()
    {
        Load("Level1");
        // Found before the two new checkpoints are made, so this is the checkpoint that comes with
        // Level1.
        var start = Object.FindObjectOfType<CheckPoint>();
        var a = Checkpoint(0, -6);
        var b = Checkpoint(0, -12);
        // The crate on b's spot must not count as the player, so b keeps showing NotFound.
        Crate(0, -12);
        Put(0, -6);
        Assert.True(a.enableObj.activeSelf && start.disableObj.activeSelf && !start.enableObj.activeSelf);
        Assert.True(b.notFindObj.activeSelf);
        // The touch on a happened inside the first two seconds, so it only activated a, and 2.2 s
        // later both slots are still empty.
        Engine.Run(2.2f);
        Assert.Equal("", PlayerPrefs.GetString("savedgame0"));
        Assert.Equal("", PlayerPrefs.GetString("savedgame1"));

        // b's first touch heals 30 up to 100, saves slot 0, switches a off and plays one sound.
        Gm.healthNow = 30;
        Put(0, -12);
        Assert.Equal(100, Gm.healthNow);
        Assert.Contains("SavedLevelName", PlayerPrefs.GetString("savedgame0"));
        Assert.True(b.enableObj.activeSelf && a.disableObj.activeSelf && !a.enableObj.activeSelf);
        Assert.Equal(1, Count("snd_checkPoint"));

        // a's second touch does not heal, but it saves again because the active checkpoint has
        // changed.
        Gm.healthNow = 30;
        PlayerPrefs.DeleteKey("savedgame0");
        Put(0, -6);
        Assert.Equal(30, Gm.healthNow);
        Assert.Contains("SavedLevelName", PlayerPrefs.GetString("savedgame0"));
        PlayerPrefs.DeleteKey("savedgame0");
        // Stepping out and back onto the already active a saves nothing.
        Put(0, -9);
        Put(0, -6);
        Assert.Equal("", PlayerPrefs.GetString("savedgame0"));
        // Four GetPortal calls return a, b, start and then a again.
        Assert.Equal(new[] { a, b, start, a }, new[] { Gm.GetPortal(), Gm.GetPortal(), Gm.GetPortal(), Gm.GetPortal() });
        Assert.Empty(Engine.Errors);
    }

    // Continue in the main menu loads slot 0 and the level's objects get OnApplyPersistentData.
    [Fact]
    public void ContinueLoadsSlotZeroIntoTheLevel()
    {
        Load("Level1");
        // The wait gets past the two-second start window so SaveGame below writes a real slot.
        Engine.Run(2.2f);
        DialogueLua.SetItemField("item_weapon", "count", 2);
        Gm.GameSaver.SaveGame();
        // The reset clears the loaded persistent data, so the weapon count of 2 can only come back
        // from slot 0.
        PersistentDataManager.Reset();
        Load("MainMenu");
        Assert.True(Object.FindObjectOfType<MainMenu>().continueBut.activeSelf);
        Object.FindObjectOfType<MainMenu>().LoadGame();
        // The wait polls for Level1 to be the active scene, for up to 5 s. The extra 0.1 s lets
        // the applied data reach GameManager and the HUD.
        Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Level1", 5f);
        Engine.Run(0.1f);
        Assert.Equal(2, Gm.weaponsToUse);
        Assert.True(GUIManager.Instance.giu_HP.GetComponent<HealthBar>().weaponIcons[1].activeSelf);
        Assert.Empty(Engine.Errors);
    }
}
