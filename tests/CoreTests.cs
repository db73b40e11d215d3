/*
 * Drives the game from xUnit facts through a scripted Engine clock and Input, and checks what the
 * game manager, GUI manager and sound manager show afterwards. Each fact first seeds Dialogue
 * System Lua fields or PlayerPrefs, then loads a scene, advances frames or seconds and reads the
 * singletons back. The facts cover session state, aim, pause, slow motion, death, restart and the
 * switch between worlds. Press and Music are the shared helpers. Every fact ends by requiring
 * Engine.Errors to be empty.
 */
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CoreTests : GameTest
{
    /// <summary>
    /// Gives the button one down frame and then one up frame, so two Press calls in a row count as
    /// two separate presses rather than one held button.
    /// </summary>
    internal static void Press(string button)
    {
        Input.SetButton(button, true);
        Engine.Frame();
        Input.SetButton(button, false);
        Engine.Frame();
    }

    /// <summary>
    /// Walks the sound manager's children in sibling order and returns the last name starting with
    /// mus_, or null when no music has been spawned.
    /// </summary>
    static string Music() => SoundManager.Instance.transform.Cast<Transform>().Select(t => t.name).LastOrDefault(n => n.StartsWith("mus_"));

    // A level start reads difficulty, weapons, inventory and buffs after its seven frames; rabbit buff shown by SetBuff(true)
    [Fact]
    public void LevelStartReadsTheSessionState()
    {
        // The pref is set to 1, yet the assertions after the frames expect hard mode off in
        // Level1.
        PlayerPrefs.SetInt("HardMode_PT", 1);
        DialogueLua.SetItemField("item_weapon", "count", 2);
        DialogueLua.SetVariable("inventory", "3,12,");
        DialogueLua.SetQuestField("9_RabbitBuff", "State", "success");
        Load("Level1");
        var gm = GameManager.Instance;
        var gui = GUIManager.Instance;
        // Before the start-up frames run, the manager has not yet read the weapon count.
        Assert.Equal(0, gm.weaponsToUse);
        // Eight frames cover the seven-frame start-up delay with one to spare.
        Engine.RunFrames(8);
        Assert.False(gm.ifHardMode);
        Assert.Equal(2, gm.weaponsToUse);
        Assert.Equal("3,12,", gm.inventoryItems);
        Assert.True(gm.ifRabbitBuff);
        Assert.False(gm.ifCrockoBuff);
        Assert.True(gui.rabbitBuff.activeSelf);
        Assert.False(gui.crockoBuff.activeSelf);
        var icons = gui.giu_HP.GetComponent<HealthBar>().weaponIcons;
        // A weapon count of 2 lights the first two of the three health-bar icons.
        Assert.Equal(new[] { true, true, false }, icons.Select(i => i.activeSelf));
        Assert.Equal("mus_idle(Clone)", Music());
        Assert.Same(Find<GameSaver>(), gm.GameSaver);
        Assert.NotNull(gm.Player);
        Assert.Empty(Engine.Errors);
    }

    // Music by scene name, hard mode kept without the pref, the crocko buff alone, and the reload on applied save data
    [Fact]
    public void SceneSetupFollowsTheSceneAndTheSaveData()
    {
        // Both names get the same plain level base at the origin, so the different music can only
        // come from the scene name.
        SceneManager.Register("Hub", () => Scenes.LevelBase(Vector3.zero));
        SceneManager.Register("Level6", () => Scenes.LevelBase(Vector3.zero));
        DialogueLua.SetQuestField("9_CrockoBuff", "State", "success");
        Load("Level6");
        Assert.Equal("mus_boat(Clone)", Music());
        Load("Hub");
        Assert.Equal("mus_Hub(Clone)", Music());
        var gm = GameManager.Instance;
        // After the start-up frames hard mode is on here, although no pref was set in this fact.
        Engine.RunFrames(8);
        Assert.True(gm.ifHardMode);
        Assert.True(gm.ifCrockoBuff);
        Assert.False(gm.ifRabbitBuff);
        Assert.True(GUIManager.Instance.crockoBuff.activeSelf);
        Assert.False(GUIManager.Instance.rabbitBuff.activeSelf);
        // No frames run between these changes and the asserts, so the new weapon count and
        // inventory must be picked up inside the ApplySaveData call itself.
        DialogueLua.SetItemField("item_weapon", "count", 3);
        DialogueLua.SetVariable("inventory", "7,");
        PersistentDataManager.ApplySaveData(PersistentDataManager.GetSaveData());
        Assert.Equal(3, gm.weaponsToUse);
        Assert.Equal("7,", gm.inventoryItems);
        Assert.Empty(Engine.Errors);
    }

    // The cursor hangs on the player; aim input turns it, a flipped player mirrors it, no input keeps the last aim
    [Fact]
    public void AimTurnsTheCursorAndKeepsTheLastAim()
    {
        Load("Level1");
        var gm = GameManager.Instance;
        var cursor = gm.TargetCursorObj;
        Assert.Same(gm.Player.transform, cursor.transform.parent);
        // With no aim input yet, the target points along +x.
        Assert.Equal(Vector3.right, gm.TargetVector);
        // AimVertical -1 gives a target angle of -90, and the cursor turns to Euler(90, 0, -90):
        // tilted 90 on x, with the aim angle on z.
        Input.SetAxis("AimVertical", -1);
        Engine.Frame();
        Assert.Equal(-90f, gm.TargetAngle, 3);
        Assert.True(Quaternion.Angle(Quaternion.Euler(90, 0, -90), cursor.transform.rotation) < 0.1f);
        Input.SetAxis("AimVertical", 0);
        // Two frames of Horizontal -1 flip the player's x scale to -1; with no aim input the
        // target then follows the facing to (-1, 0, 0) and -180 degrees, and the cursor's own x
        // scale is also -1.
        Input.SetAxis("Horizontal", -1);
        Engine.RunFrames(2);
        Assert.Equal(-1f, gm.Player.transform.localScale.x);
        Assert.Equal(new Vector3(-1, 0, 0), gm.TargetVector);
        Assert.Equal(-180f, gm.TargetAngle, 3);
        Assert.Equal(-1f, cursor.transform.localScale.x);
        // Releasing movement leaves the last target vector in place.
        Input.SetAxis("Horizontal", 0);
        Engine.Frame();
        Assert.Equal(new Vector3(-1, 0, 0), gm.TargetVector);
        Assert.Empty(Engine.Errors);
    }

    // The second player's cursor and aim are its own
    [Fact]
    public void SecondPlayerAimsOnItsOwn()
    {
        Load("Level1");
        var gm = GameManager.Instance;
        // One frame is run after StartCoopMode before the second cursor is checked.
        gm.StartCoopMode();
        Engine.Frame();
        Assert.Same(gm.Player_2.transform, gm.TargetCursorObj_2.transform.parent);
        // AimVertical_2 = 1 gives (0, 0, 1) and 90 degrees for the second player only; the first
        // player's vector stays at its default right.
        Input.SetAxis("AimVertical_2", 1);
        Engine.Frame();
        Assert.Equal(new Vector3(0, 0, 1), gm.TargetVector_2);
        Assert.Equal(90f, gm.TargetAngle_2, 3);
        Assert.Equal(Vector3.right, gm.TargetVector);
        Assert.Empty(Engine.Errors);
    }

    // The pause button stops time behind the pause screen and a second press resumes
    [Fact]
    public void PauseButtonStopsAndResumesTime()
    {
        Load("Level1");
        var gm = GameManager.Instance;
        var screen = GUIManager.Instance.pauseScreen;
        // A timeScale of 0 freezes scaled time while the engine still steps frames.
        Press("Pause");
        Assert.True(gm.Paused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(screen.activeSelf);
        Press("Pause");
        Assert.False(gm.Paused);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(screen.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    // No pause in a dialogue zone; slow motion holds its factor, ignores a second request and fires the held shake at its end
    [Fact]
    public void SlowMotionHoldsItsShakeAndPauseWaitsOutDialogue()
    {
        Load("Level1");
        var gm = GameManager.Instance;
        // Flagged as standing in a dialogue zone, the player's pause press is ignored and time
        // stays at 1.
        gm.Player.BehaviorState.InDialogueZone = true;
        Press("Pause");
        Assert.False(gm.Paused);
        Assert.Equal(1f, Time.timeScale);
        var effects = gm.Camera.gameObject;
        // With no slow motion running, the shake fires at once and the count becomes 1.
        gm.AddShakeAfterTimeSlow();
        Assert.Equal(1, effects.GetComponent<ProCamera2DGameEffects>().shakeCount);
        // The expected timeScale of 0.2 shows that the second argument is the slow factor.
        gm.StartTimeSlow(0.3f, 0.2f);
        Engine.Frame();
        Assert.Equal(0.2f, Time.timeScale);
        // This second request, 5 s at 0.9, must not replace the slow that is running, and the
        // shake added now must wait for the slow to end.
        gm.StartTimeSlow(5f, 0.9f);
        gm.AddShakeAfterTimeSlow();
        // The timings fit a 0.3 s slow counted in scaled time: at 0.2 it spans 0.3 / 0.2 = 1.5 s
        // of run time, so it is still on after 1 s and over after 1.6 s, with the held redHit
        // shake taking the count to 2.
        Engine.Run(1f);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal(1, effects.GetComponent<ProCamera2DGameEffects>().shakeCount);
        Engine.Run(0.6f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, effects.GetComponent<ProCamera2DGameEffects>().shakeCount);
        Assert.Equal("redHit", effects.GetComponent<ProCamera2DGameEffects>().shakeName);
        Assert.Empty(Engine.Errors);
    }

    // A deadly hit shows the restart screen and turns the room off; restart loads the level-start save
    [Fact]
    public void DeathThenRestartLoadsTheLevelStart()
    {
        Load("Level1");
        Engine.Run(1.5f);
        var gm = GameManager.Instance;
        var room = gm.parentRoomManager.gameObject;
        DialogueLua.SetItemField("item_weapon", "count", 1);
        // A weapon count of 1 is saved mid-level, but after RestartLevel the new manager reports
        // 0, so this restart goes back to the level start and not to this save.
        gm.GameSaver.SaveGame();
        // Death screen, dead flag and room switch-off are all checked right after the hit, with no
        // frames between.
        gm.Player._HealthPlayer.TakeDamage(500, 1f, 0.1f);
        Assert.True(gm.isDead);
        Assert.False(room.activeSelf);
        Assert.True(GUIManager.Instance.restartScreen.activeSelf);
        gm.RestartLevel();
        Engine.Run(0.5f);
        var again = GameManager.Instance;
        // A different GameManager instance shows the scene was reloaded.
        Assert.NotSame(gm, again);
        Assert.False(again.isDead);
        Assert.Equal(0, again.weaponsToUse);
        Assert.False(GUIManager.Instance.restartScreen.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    // Restart takes the last checkpoint (slot 0) at normal speed, arena restarts the arena, leaving a pause goes to the menu
    [Fact]
    public void RestartAndLeavePickTheirScene()
    {
        Load("Level1");
        Engine.Run(1.5f);
        var gm = GameManager.Instance;
        DialogueLua.SetItemField("item_weapon", "count", 1);
        gm.GameSaver.SaveGame();
        // timeScale is forced to 0 here to check that RestartGame puts it back to 1.
        Time.timeScale = 0;
        gm.RestartGame();
        Engine.Run(0.5f);
        Assert.Equal(1f, Time.timeScale);
        // Unlike RestartLevel, RestartGame keeps the saved count of 1.
        Assert.Equal(1, GameManager.Instance.weaponsToUse);

        // Arena is registered just before ifArenaMode is set, so the restart has that scene to
        // load.
        SceneManager.Register("Arena", () => Scenes.LevelBase(Vector3.zero));
        gm = GameManager.Instance;
        gm.ifArenaMode = true;
        gm.RestartGame();
        Engine.Frame();
        Assert.Equal("Arena", SceneManager.GetActiveScene().name);

        // Pause sets timeScale to 0; ExitToMenu must restore 1 as well as loading MainMenu.
        Press("Pause");
        Assert.Equal(0f, Time.timeScale);
        GameManager.Instance.ExitToMenu();
        Engine.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    // A door into the hospital turns the real world on: no map, no HUD, hospital skin, no attacks; back to the dream shows them
    [Fact]
    public void HospitalDoorSwitchesToTheRealWorld()
    {
        Load("Level1");
        var gm = GameManager.Instance;
        var gui = GUIManager.Instance;
        int switches = 0;
        // Counting ChangeWorld events shows that each switch is raised exactly once.
        EventManager.StartListening("ChangeWorld", () => switches++);
        var door = Object.FindObjectsOfType<Door>().First(d => d.name == "DoorToB");
        door.ifToHospital = true;
        // Standing on the door flagged for the hospital triggers the switch within 0.2 s.
        gm.Player.transform.position = door.transform.position;
        Engine.Run(0.2f);
        Assert.True(gm.IfRealWorld);
        Assert.False(gui.gUIMap.gameObject.activeSelf);
        Assert.False(gui.giu_HP.activeSelf);
        Assert.False(gm.Player.m_Animator.GetBool("DreamWorld"));
        Assert.True(gm.Player.m_Animator.GetBool("Hospital"));
        Assert.Equal(1, switches);
        Engine.Run(1f);
        // In the real world X does not start a melee attack; after ChangeWorld(true) the same
        // press does.
        Press("X");
        Assert.False(gm.Player.BehaviorState.MeleeAttacking);
        gm.ChangeWorld(true);
        Assert.False(gm.IfRealWorld);
        Assert.True(gui.gUIMap.gameObject.activeSelf);
        Assert.True(gui.giu_HP.activeSelf);
        // Back in the dream world the HUD is shown again, but its blood corners stay hidden.
        Assert.False(gui.giu_HP.GetComponent<HealthBar>().bloodCorners.activeSelf);
        Assert.True(gm.Player.m_Animator.GetBool("DreamWorld"));
        Assert.Equal(2, switches);
        Press("X");
        Assert.True(gm.Player.BehaviorState.MeleeAttacking);
        Assert.Empty(Engine.Errors);
    }
}
