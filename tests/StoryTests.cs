/*
 * Checks story flow: the intro sequence, credits and endings, hub and level NPC groups, and
 * one-shot scripted zones. Tests write quest fields, items and variables into Dialogue System Lua,
 * then load scenes or build objects, advance time and read results back through the same
 * accessors. Story resets persistent data and writes the three fields the ending rules read, and
 * Credits builds on it by loading the credits scene for one second. Apply round-trips the current
 * save data so objects that are already built re-read quests changed afterwards.
 */
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Scenes;

public class StoryTests : GameTest
{
    static string Scene => SceneManager.GetActiveScene().name;
    static PlayerCotroller Player => GameManager.Instance.Player;
    static ProCamera2DGameEffects Effects => GameManager.Instance.Camera.GetComponent<ProCamera2DGameEffects>();
    /// <summary>
    /// Takes the last AudioSource under the SoundManager whose clip name starts with "mus_". Last
    /// throws InvalidOperationException when there is none.
    /// </summary>
    static string Music => SoundManager.Instance.GetComponentsInChildren<AudioSource>().Last(a => a.clip.name.StartsWith("mus_")).clip.name;
    /// <summary>
    /// Reads a Lua quest field as a string. An unset field reads as "", which the Mail check relies
    /// on.
    /// </summary>
    static string Quest(string q, string f = "State") => DialogueLua.GetQuestField(q, f).AsString;
    static bool Var(string v) => DialogueLua.GetVariable(v).AsBool;
    /// <summary>
    /// Saves and immediately reapplies the current data, so listeners for applied save data run
    /// without a scene reload.
    /// </summary>
    static void Apply() => PersistentDataManager.ApplySaveData(PersistentDataManager.GetSaveData());

    /// <summary>
    /// A 2×4×2 box at the given position with no parent, used as a trigger area.
    /// </summary>
    static GameObject Zone(string name, Vector3 position)
    {
        var go = Obj(name, null, position);
        Box(go, new Vector3(2, 4, 2));
        return go;
    }

    /// <summary>
    /// Created and then deactivated, so the tests can observe a later activation.
    /// </summary>
    static GameObject Hidden(string name)
    {
        var go = Obj(name);
        go.SetActive(false);
        return go;
    }

    // Quote, kitchen and its conversation closed by the player, boat ride, portal into the first level.
    [Fact]
    public void IntroRunsQuoteKitchenBoatAndPortal()
    {
        Load("intro");
        var intro = Find<IntroController>();
        // At 0.5 s the first quote is about half faded in.
        Engine.Run(0.5f);
        Assert.InRange(intro.introText1.color.a, 0.4f, 0.6f);
        // The kitchen appears between 7.7 and 7.9 s. By then the quote is off and kitchen music
        // plays.
        Assert.True(Engine.RunUntil(() => intro.introKitchen.activeSelf, 8f));
        Assert.InRange(Time.time, 7.7f, 7.9f);
        Assert.False(intro.introText1.gameObject.activeSelf);
        Assert.Equal("mus_kitchen", Music);
        // The kitchen conversation starts about 3 s later, between 10.7 and 10.9 s.
        Assert.True(Engine.RunUntil(() => DialogueManager.isConversationActive, 4f));
        Assert.Equal("Intro kitchen", DialogueManager.LastConversationStarted);
        Assert.InRange(Time.time, 10.7f, 10.9f);
        var kitchen = intro.introKitchen.GetComponent<IntroKitchenScript>();
        // A hand-built subtitle for entry id 3 is sent as a conversation line. The kitchen script
        // then sets stanAnima's ifFall and leaves pamAnima's ifLook false.
        intro.introKitchen.SendMessage("OnConversationLine", new Subtitle { dialogueEntry = new DialogueEntry { id = 3 } });
        Assert.True(kitchen.stanAnima.GetBool("ifFall"));
        Assert.False(kitchen.pamAnima.GetBool("ifLook"));

        // Stopping the conversation plays the player's close. 2.05 s later the boat scene is on,
        // the kitchen off, the zoom 4 and boat music playing.
        DialogueManager.StopConversation();
        Engine.Run(2.05f);
        Assert.True(intro.introBoat.activeSelf && !intro.introKitchen.activeSelf);
        Assert.Equal(4f, intro.camera2d.GetComponent<ProCamera2DGameEffects>().zoom);
        Assert.Equal("mus_boat", Music);
        // The portal shows within 6 s and Level1 loads within 5 s after that.
        Assert.True(Engine.RunUntil(() => intro.portal.activeSelf, 6f));
        Assert.True(Engine.RunUntil(() => Scene == "Level1", 5f));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Resets first so that only these three fields differ from a fresh game. bigBosses defaults to
    /// empty.
    /// </summary>
    static void Story(string tree, int ants, string bigBosses = "")
    {
        PersistentDataManager.Reset();
        DialogueLua.SetQuestField("Tree_death", "State", tree);
        DialogueLua.SetItemField("Ant_Items", "count", ants);
        DialogueLua.SetQuestField("WinedOneOrTwoStanBosses", "State", bigBosses);
    }

    /// <summary>
    /// Writes the story fields, loads credits and runs 1 s before returning the Credits component.
    /// </summary>
    static Credits Credits(string tree, int ants, string bigBosses = "")
    {
        Story(tree, ants, bigBosses);
        Load("credits");
        Engine.Run(1f);
        return Find<Credits>();
    }

    // After the story the credits show the earned ending, grant its achievement and lead back to the menu.
    [Fact]
    public void CreditsShowTheEarnedEndingAndReturnToTheMenu()
    {
        // Tree dead and three ants give ending 4, its achievement and menu music. MainMenu follows
        // about 2 s after the credits load.
        var credits = Credits("success", 3);
        Assert.True(credits.end_4.activeSelf);
        Assert.True(Var("achive_newadventure_4"));
        Assert.Equal("mus_menu", Music);
        Assert.True(Engine.RunUntil(() => Scene == "MainMenu", 3f));
        Assert.InRange(Time.time, 1.9f, 2.2f);
        Assert.Empty(Engine.Errors);
    }

    // Endings 2 (with the happy-end panel), 3 and 1 (whose panel stays); the level-6 and the called ending managers; a key leaves the credits.
    [Fact]
    public void EndingRules()
    {
        // No tree death, three ants and a won big-boss quest give ending 2 with the happy-end
        // panel. Tree dead with one ant gives ending 3. Neither, with no ants, gives ending 1,
        // still in credits 2.5 s after load.
        var happy = Credits("", 3, "success");
        Assert.True(happy.end_2.activeSelf && happy.happyEnd.activeSelf && Var("achive_madness_2"));
        Assert.True(Credits("success", 1).end_3.activeSelf && Var("achive_bestshow_3"));
        var credits = Credits("", 0);
        Engine.Run(1.5f);
        Assert.True(credits.end_1.activeSelf && Scene == "credits");

        // EndingManager_lvl6 cases: no tree death with 3 ants shows end_2, while 2 ants or a dead
        // tree show end_4. Exactly one panel is active each time.
        foreach (var (tree, ants, end2) in new[] { ("", 3, true), ("", 2, false), ("success", 3, false) })
        {
            Story(tree, ants);
            EndingManager_lvl6 m = null;
            Engine.Build(() => m = Add<EndingManager_lvl6>(Obj("Ending"), e => { e.end_2 = Hidden("E2"); e.end_4 = Hidden("E4"); }));
            Engine.Frame();
            Assert.Equal(end2, m.end_2.activeSelf);
            Assert.Equal(!end2, m.end_4.activeSelf);
        }

        EndingManager em = null;
        // The four ending objects start active. The asserts below check only the one each
        // calculation selects.
        Engine.Build(() => em = Add<EndingManager>(Obj("Ending"), e => { e.end_1 = Obj("E1"); e.end_2 = Obj("E2"); e.end_3 = Obj("E3"); e.end_4 = Obj("E4"); }));
        Engine.Frame();
        Story("", 0);
        StatsAndAchievements.Instance.leaderboardName = "EndingTest";
        GameManager.Instance.ifArenaMode = true;
        // 125.9 s of arena time is posted to the leaderboard as 125, the fraction dropped.
        GameManager.Instance.arenaTime = 125.9f;
        em.CalculateEnding();
        Assert.Equal(125, Steamworks.SteamUserStats.GetLeaderboardScore("EndingTest"));
        Assert.True(em.end_1.activeSelf && Var("achive_miss_0"));
        // Changing only Tree_death while ants stay 0 moves the next calculation to end_3.
        DialogueLua.SetQuestField("Tree_death", "State", "success");
        em.CalculateEnding();
        Assert.True(em.end_3.activeSelf);

        Credits("", 0);
        // Space held over two frames leaves credits for MainMenu.
        Input.SetKey(KeyCode.Space, true);
        Engine.RunFrames(2);
        Assert.Equal("MainMenu", Scene);
    }

    // Ending 1 slides home, then stops the music, grants "alone" and opens the mind conversation.
    [Fact]
    public void LonelyEndingSlidesHomeThenTalks()
    {
        Load("Level1");
        End_1_script end = null;
        // End1 starts at x 10 with a linear curve. At 0.5 s it is near x 5 and by 1.1 s at the
        // origin.
        Engine.Build(() => end = Add<End_1_script>(Obj("End1", null, new Vector3(10, 0, 0)), e =>
        {
            e.tweenCurve = AnimationCurve.Linear(0, 0, 1, 1);
            e.mindTrigger = Add<ConversationTrigger>(e.gameObject, c => c.conversation = "Mind");
        }));
        Engine.Run(0.5f);
        Assert.InRange(end.transform.position.x, 4.5f, 5.5f);
        Engine.Run(0.6f);
        Assert.True(end.transform.position.magnitude < 0.01f);
        // No conversation yet at 1.1 s. By 3.1 s Mind has started, the alone achievement is set
        // and no music source plays.
        Assert.False(DialogueManager.isConversationActive);
        Engine.Run(2f);
        Assert.Equal("Mind", DialogueManager.LastConversationStarted);
        Assert.True(Var("achive_alone_1"));
        Assert.DoesNotContain(SoundManager.Instance.GetComponentsInChildren<AudioSource>(), a => a.clip.name.StartsWith("mus_") && a.isPlaying);
    }

    /// <summary>
    /// Builds a hub with start points at the origin and at (20,0,5), and a tree on the wall layer
    /// inside a TreeZone at (21.5,0,5), linked back to the hub.
    /// </summary>
    static NPC_questsStates Hub(out NPC_tree tree)
    {
        NPC_questsStates hub = null;
        // Lambdas cannot capture an out parameter, so the tree is held in this local and copied to
        // tree after Build.
        NPC_tree t = null;
        Engine.Build(() =>
        {
            var root = Obj("Hub");
            var zone = Zone("TreeZone", new Vector3(21.5f, 0, 5));
            Add<CollideAndUseZone>(zone, z => { z.CollisionMask = 1 << PlayerLayer; z.iconAnima = Add<Animator>(Obj("Icon", zone.transform)); });
            var go = Obj("Tree", zone.transform);
            go.layer = WallLayer;
            Box(go, Vector3.one, false);
            Add<SpriteRenderer>(go);
            hub = Add<NPC_questsStates>(root, h =>
            {
                h.player = Player.gameObject;
                // Index 1 is (20,0,5), the start that a NumberOfHub count of 1 selects.
                h.startPositions = new[] { Obj("Start0").transform, Obj("Start1", null, new Vector3(20, 0, 5)).transform };
                h.rabbits = new[] { Obj("Rabbit") }; h.frogs = new[] { Obj("Frog") }; h.daemons = new[] { Obj("Demon") };
                h.Croco = new[] { Obj("Croco") }; h.ants = new GameObject[0]; h.Trees = new[] { zone };
            });
            t = Add<NPC_tree>(go, n =>
            {
                n.dialogs = new[] { Obj("Talk1", go.transform), Obj("Talk2", go.transform), Obj("Talk3", go.transform) };
                n.atrOn = Obj("Alive", go.transform); n.atrDead = Obj("Dead", go.transform); n.npc_questStates = hub; n.ifFirstCamp = true;
            });
        });
        tree = t;
        return hub;
    }

    // The hub puts the player at the saved start; three sword hits kill the tree and its cascade empties the hub.
    [Fact]
    public void HubStartsAtSavedPointAndTreeDeathEmptiesIt()
    {
        // NumberOfHub 1 picks startPositions[1]. After six frames the player is at (20,0,5) and
        // the camera at x 20.
        DialogueLua.SetItemField("NumberOfHub", "count", 1);
        Load("Level1");
        var hub = Hub(out var tree);
        Engine.RunFrames(6);
        Assert.Equal(new Vector3(20, 0, 5), Player.transform.position);
        Assert.Equal(20f, GameManager.Instance.Camera.transform.position.x);
        Assert.True(hub.rabbits[0].activeSelf);

        // Aim right and tap X three times, 0.6 s apart, at the tree 1.5 units away.
        Input.SetAxis("AimHorizontal", 1);
        for (int i = 0; i < 3; i++)
        {
            Input.SetButton("X", true);
            Engine.Frame();
            Input.SetButton("X", false);
            Engine.Run(0.6f);
        }
        // Three hits show all three dialogs and kill the tree. Every hub group is hidden,
        // Tree_death becomes success, Bull_deaths entry 2 becomes done, the achievement is granted
        // and a glitch of over 1 s starts.
        Assert.All(tree.dialogs, d => Assert.True(d.activeSelf));
        Assert.True(tree.ifDead && tree.atrDead.activeSelf && !tree.atrOn.activeSelf);
        Assert.False(hub.rabbits[0].activeSelf || hub.frogs[0].activeSelf || hub.daemons[0].activeSelf || hub.Croco[0].activeSelf);
        Assert.Equal("success", Quest("Tree_death"));
        Assert.Equal("done", Quest("Bull_deaths", "Entry 2 State"));
        Assert.True(Var("achive_startmad_5"));
        Assert.True(Effects.glitchTime > 1f);
        Assert.Empty(Engine.Errors);
    }

    // Saved data runs the hub checks once (the fallback does not run them again); a yellow hit never reaches the tree.
    [Fact]
    public void HubChecksRunOnceFromSaveDataAndYellowHitsAreIgnored()
    {
        // With Bull_deaths entry 2 already success, one Apply hides the demons and keeps the
        // rabbits.
        DialogueLua.SetQuestField("Bull_deaths", "Entry 2 State", "success");
        Load("Level1");
        var hub = Hub(out var tree);
        Engine.Frame();
        Apply();
        Assert.False(hub.daemons[0].activeSelf);
        Assert.True(hub.rabbits[0].activeSelf);
        // The player placed at (3,0,0) is still there six frames later, so the start-point step
        // does not run a second time.
        Player.transform.position = new Vector3(3, 0, 0);
        Engine.RunFrames(6);
        Assert.Equal(new Vector3(3, 0, 0), Player.transform.position);

        // A colour-1 hit returns false and leaves hitsNum 0. A colour-2 hit counts and shows the
        // first dialog.
        Assert.False(tree.TakeDamage(10, 0.5f, 0.1f, 1));
        Assert.Equal(0, tree.hitsNum);
        Assert.True(tree.TakeDamage(10, 0.5f, 0.1f, 2));
        Assert.True(tree.dialogs[0].activeSelf);
    }

    // Level 2-4 groups follow the quests, again when saved data is applied: bull victims, tree death, spoken bull, gold.
    [Fact]
    public void LevelGroupsFollowTheQuests()
    {
        // Bull victims done, bull spoken to, and gold items 1 and 2 at counts 1 and 2 before any
        // level script runs.
        DialogueLua.SetQuestField("Bull_deaths", "Entry 2 State", "success");
        DialogueLua.SetQuestField("2_speakBull", "State", "success");
        DialogueLua.SetItemField("item_gold_1", "count", 1);
        DialogueLua.SetItemField("item_gold_2", "count", 2);
        NPC_states_L2 l2 = null;
        NPC_states_L3 l3 = null;
        NPC_states_L4 l4 = null;
        Engine.Build(() =>
        {
            var l = Obj("Level");
            l2 = Add<NPC_states_L2>(l, s =>
            {
                s.rabbits = Obj("Rabbits"); s.frogs = Obj("Frogs"); s.daemons = Obj("Demons");
                s.Croco = Obj("Croco"); s.Ant = Obj("Ant"); s.Ant_Alone = Obj("AntAlone");
            });
            l3 = Add<NPC_states_L3>(l, s => s.Bull = Obj("Bull"));
            // The Staretel controller sits under an inactive parent, so its own object is inactive
            // in the hierarchy.
            var asleep = Obj("Staretel", Hidden("Dormant").transform);
            l4 = Add<NPC_states_L4>(l, s =>
            {
                s.staretelController = Add<StaretelController>(asleep, c => c.cornerPoint = Obj("Corner").transform);
                s.rightBlockWall = Obj("Wall");
            });
        });
        // Six frames later the demons are hidden, the rabbits and Ant shown, Ant_Alone hidden, the
        // Bull shown and the right wall present.
        Engine.RunFrames(6);
        Assert.False(l2.daemons.activeSelf);
        Assert.True(l2.rabbits.activeSelf && l2.Ant.activeSelf && !l2.Ant_Alone.activeSelf);
        Assert.True(l3.Bull.activeSelf);
        Assert.True(l4.rightBlockWall.activeSelf);

        // Tree death plus item_gold_2 dropping to 1, applied as save data, leave Ant_Alone as the
        // only one of L2's checked groups shown. The Bull and the right wall go too.
        DialogueLua.SetQuestField("Tree_death", "State", "success");
        DialogueLua.SetItemField("item_gold_2", "count", 1);
        Apply();
        Assert.True(l2.Ant_Alone.activeSelf);
        Assert.False(l2.Ant.activeSelf || l2.rabbits.activeSelf || l2.Croco.activeSelf);
        Assert.False(l3.Bull.activeSelf);
        Assert.False(l4.rightBlockWall.activeSelf);
    }

    // Level 5: rabbit buff on the HUD, crocodile for Stan, the blade; a dead tree no longer talks.
    [Fact]
    public void FinalLevelFollowsBuffsFlintsAndDeadTrees()
    {
        Load("Level1");
        // Eight frames let Level1 run before the quest and item are set.
        Engine.RunFrames(8);
        // Rabbit buff success and three DemonFlints: the HUD shows only rabbitBuff, Stan gets
        // ifCrock alone, and the blade appears.
        DialogueLua.SetQuestField("9_RabbitBuff", "State", "success");
        DialogueLua.SetItemField("DemonFlints", "count", 3);
        NPC_states_L5 l5 = null;
        NPC_tree_L5 tree = null;
        Engine.Build(() =>
        {
            var go = Zone("Tree", new Vector3(30, 0, 0));
            Add<SpriteRenderer>(go);
            Add<CollideAndUseZone>(go, z => z.iconAnima = Add<Animator>(Obj("Icon", go.transform)));
            tree = Add<NPC_tree_L5>(go, t =>
            {
                t.dialog = Add<ConversationTrigger>(go, c => c.conversation = "Tree talk");
                t.atrOn = Obj("Alive", go.transform); t.atrDead = Obj("Dead", go.transform); t.camp5Num = 1;
            });
            l5 = Add<NPC_states_L5>(Obj("Level5"), s =>
            {
                s.stan_controller = Add<Stan_Controller>(Obj("Stan", Hidden("Dormant").transform));
                // frogs and Croco share one empty array.
                s.rabbits = new[] { Obj("Rabbit") }; s.frogs = s.Croco = new GameObject[0]; s.daemons = new[] { Obj("Demon") };
                s.Trees = new[] { go }; s.DemonBlade = Obj("Blade");
            });
        });
        Engine.RunFrames(6);
        Assert.True(GUIManager.Instance.rabbitBuff.activeSelf);
        Assert.False(GUIManager.Instance.crockoBuff.activeSelf);
        var stan = l5.stan_controller;
        Assert.True(stan.ifCrock && !stan.ifRabbit && !stan.ifDemon);
        Assert.True(l5.DemonBlade.activeSelf);

        // A colour-2 hit on the live tree starts "Tree talk" and grants the tree-1 achievement for
        // camp5Num 1.
        Assert.True(tree.TakeDamage(10, 0.5f, 0.1f, 2));
        Assert.Equal("Tree talk", DialogueManager.LastConversationStarted);
        Assert.True(Var("achive_nottodaystan_14_tree1"));
        DialogueManager.StopConversation();

        // Once Tree_death success is applied, the tree shows its dead art and the demons are
        // hidden. A hit then returns false and starts no conversation.
        DialogueLua.SetQuestField("Tree_death", "State", "success");
        Apply();
        Assert.True(tree.atrDead.activeSelf && !tree.atrOn.activeSelf);
        Assert.False(l5.daemons[0].activeSelf);
        Assert.False(tree.TakeDamage(10, 0.7f, 0.1f, 2));
        Assert.False(DialogueManager.isConversationActive);
    }

    // A dialogue zone holds the player, opens its conversation after the pause, and the closing click frees him.
    [Fact]
    public void PauseBeforeDialogHoldsThePlayerUntilTheConversationCloses()
    {
        Load("Level1");
        Engine.Build(() =>
        {
            var zone = Zone("MindZone", new Vector3(0, 0, 3));
            Add<PauseBeforeDialog>(zone, p =>
            {
                p.CollisionMask = 1 << PlayerLayer;
                p.mindTrigger = Add<ConversationTrigger>(zone, c => { c.conversation = "Mind"; c.conversationActor = Player.transform; });
            });
        });
        // Holding up walks the player into the zone at z 3, and within 1 s he can no longer move
        // freely.
        Input.SetAxis("Vertical", 1);
        Assert.True(Engine.RunUntil(() => !Player.BehaviorState.CanMoveFreely, 1f));
        float z = Player.transform.position.z;
        // He stays put for 1 s with no conversation. Mind starts within 2.1 s of being held.
        Engine.Run(1f);
        Assert.Equal(z, Player.transform.position.z);
        Assert.False(DialogueManager.isConversationActive);
        Engine.Run(1.1f);
        Assert.Equal("Mind", DialogueManager.LastConversationStarted);
        // After the close, the still-held axis moves him more than 2 units in 0.5 s. Walking back
        // leaves him free, and no conversation restarts.
        DialogueManager.StopConversation();
        Engine.Run(0.5f);
        Assert.True(Player.transform.position.z > z + 2);
        Input.SetAxis("Vertical", -1);
        Engine.Run(0.6f);
        Assert.True(Player.BehaviorState.CanMoveFreely);
        Assert.False(DialogueManager.isConversationActive);
        Assert.Empty(Engine.Errors);
    }

    // Zones that act once on the player (delayed conversation, event, turn, pop-up); the trader toggles the shop.
    [Fact]
    public void ScriptedZonesActOnceOnThePlayer()
    {
        Load("Level1");
        int events = 0;
        EventManager.StartListening("Meet", () => events++);
        EnterDialoge enter = null;
        Engine.Build(() =>
        {
            // Every zone sits at the origin where the player stands, so a single frame triggers
            // them together.
            var here = Zone("Here", Vector3.zero);
            Add<MRT_start>(here, m => { m.CollisionMask = 1 << PlayerLayer; m.mindTrigger = Add<ConversationTrigger>(here, c => c.conversation = "MRT"); });
            Add<PopUpZone>(here, p => { p.CollisionMask = 1 << PlayerLayer; p.popUp_obj = Template("PopUp"); });
            Add<TurnPlayerToSomeone>(Zone("Turn", Vector3.zero), t => t.CollisionMask = 1 << PlayerLayer);
            enter = Add<EnterDialoge>(Zone("Enter", Vector3.zero), e => { e.CollisionMask = 1 << PlayerLayer; e.ZoneEvent = "Meet"; });
            // The trader is reparented under a Shop object after it is added.
            Add<Npc_Trader>(Zone("Trader", Vector3.zero), t => t.CollisionMask = 1 << PlayerLayer).transform.SetParent(Obj("Shop").transform);
        });
        var gui = GUIManager.Instance;
        Engine.Frame();
        // In that frame the player faces left (scale x -1), Meet fires once, the EnterDialoge zone
        // disables itself and the shop opens.
        Assert.Equal(-1f, Player.transform.localScale.x);
        Assert.Equal(1, events);
        Assert.False(enter.gameObject.activeSelf);
        Assert.True(gui.shopScreen.activeSelf);
        // The MRT conversation starts between 2.9 and 3.1 s after entry.
        Engine.Run(2.9f);
        Assert.False(DialogueManager.isConversationActive);
        Engine.Run(0.2f);
        Assert.Equal("MRT", DialogueManager.LastConversationStarted);
        DialogueManager.StopConversation();

        // One frame away and then back: after 3.5 s the shop has closed, no conversation restarts,
        // exactly one pop-up exists and Meet has not fired again.
        Player.transform.position = new Vector3(10, 0, 10);
        Engine.Frame();
        Player.transform.position = Vector3.zero;
        Engine.Run(3.5f);
        Assert.False(gui.shopScreen.activeSelf);
        Assert.False(DialogueManager.isConversationActive);
        Assert.Single(gui.GetComponentsInChildren<Transform>(), t => t.name == "PopUp(Clone)");
        Assert.Equal(1, events);
    }

    // The weapon scene fades and swaps its objects after 2 s; the mole sends its quest only with mail; the boss-2 dialogue end.
    [Fact]
    public void ScriptedMomentsAfterFadeMailAndDialogue()
    {
        Load("Level1");
        Weapon2GETfadeInOut weapon = null;
        MailMole mole = null;
        DialogEndStartStan_2Move stan2 = null;
        Engine.Build(() =>
        {
            // One enable target is a hidden Weapon object and the other is null, and the Bull is
            // the object to disable.
            weapon = Add<Weapon2GETfadeInOut>(Obj("WeaponScene"), w => { w.targetToEnable = new[] { Hidden("Weapon"), null }; w.targetToDisable = new[] { Obj("Bull") }; });
            mole = Add<MailMole>(Obj("Mole"));
            // The QuestTrigger starts disabled and fires on enable to set Mail to success. GoAway
            // alone leaves Mail empty, and after AddMail it sets success.
            Add<QuestTrigger>(mole.gameObject, q => { q.trigger = DialogueTriggerEvent.OnEnable; q.questName = "Mail"; q.questState = "success"; q.enabled = false; });
            stan2 = Add<DialogEndStartStan_2Move>(Obj("Stan2Talk"), d =>
            {
                d.targetToEnable = new[] { Obj("Arena") }; d.targetToDisable = new[] { Obj("Wall") }; d.StanScript = Add<StanBoss_2_mutate>(Obj("Stan2"));
            });
        });
        // After 1 s the fade is above 0.9 and the weapon still hidden. By 2.05 s the weapon shows
        // and the Bull is gone.
        Engine.Run(1f);
        Assert.True(Effects.fade > 0.9f);
        Assert.False(weapon.targetToEnable[0].activeSelf);
        Engine.Run(1.05f);
        Assert.True(weapon.targetToEnable[0].activeSelf && !weapon.targetToDisable[0].activeSelf);

        mole.GoAway();
        Assert.Equal("", Quest("Mail"));
        mole.AddMail();
        mole.GoAway();
        Assert.Equal("success", Quest("Mail"));

        Assert.False(stan2.targetToEnable[0].activeSelf);
        // OnConversationStart holds the player before OnConversationEnd is sent with his
        // transform. The arena then appears, the wall goes, the boss script has ifMove and the
        // player moves freely again.
        Player.OnConversationStart(null);
        stan2.SendMessage("OnConversationEnd", Player.transform);
        Assert.True(stan2.targetToEnable[0].activeSelf && !stan2.targetToDisable[0].activeSelf);
        Assert.True(stan2.StanScript.ifMove && Player.BehaviorState.CanMoveFreely);
    }
}
