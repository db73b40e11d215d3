/*
 * Exercises the menus and sound: the line mini-game, the phone name picker, the main menu's new
 * game, continue, clear save, language and volume controls, the credits, and the sound manager.
 * Each test either loads a full scene with Load and finds its components, or builds a minimal one
 * inside Engine.Build with the MiniGui, Rect and Track helpers. It then drives time with
 * Engine.Frame, Run and RunUntil and asserts on object state, prefs, mixer values and Lua
 * variables.
 */
using System;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class MenuTests : GameTest
{
    /// <summary>
    /// Read fresh on every access, so RunUntil conditions see scene loads that happen partway
    /// through a run.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Sends Console output to a buffer while act runs and returns what was written; the finally
    /// restores the previous writer even if act throws, so later output is not swallowed.
    /// </summary>
    static string Log(Action act)
    {
        var was = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { act(); } finally { Console.SetOut(was); }
        return log.ToString();
    }

    /// <summary>
    /// Builds the smallest GUIManager the menu components need: an EventSystem, whose selected
    /// object the tests check, and four screen objects whose active state they read.
    /// </summary>
    static GUIManager MiniGui()
    {
        var gui = Add<GUIManager>(Obj("GUI"), g =>
        {
            g.eventSystem = Add<EventSystem>(Obj("EventSystem"));
            g.pauseScreen = Obj("Pause"); g.restartScreen = Obj("Restart"); g.finalScreen = Obj("Final"); g.shopScreen = Obj("Shop");
        });
        return gui;
    }

    /// <summary>
    /// Makes a UI child whose rect spans x to x + width horizontally and is 10 high; the line game
    /// only uses the horizontal span, e.g. Safe at 40 with width 20 covers 40..60.
    /// </summary>
    static GameObject Rect(string name, Transform parent, float x, float width)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        ((RectTransform)go.transform).rect = new Rect(x, 0, width, 10);
        return go;
    }

    // The line mini-game counts a try per press, a good one inside the safe zone, once per pass.
    [Fact]
    public void LineGameCountsTriesAndHitsInTheSafeZone()
    {
        MiniGameLine game = null;
        GUIManager gui = null;
        Engine.Build(() =>
        {
            gui = MiniGui();
            var panel = Obj("LineGame");
            game = Add<MiniGameLine>(panel, g =>
            {
                // The marker is 1 wide and starts at x 0, the red zone spans -100..100 and the
                // safe zone 40..60; the positions waited for below fall inside or outside the safe
                // zone by these numbers.
                g.begunok = Rect("Marker", panel.transform, 0, 1);
                g.SafeZone = Rect("Safe", panel.transform, 40, 20);
                g.RedZone = Rect("Red", panel.transform, -100, 200);
                g.buttonOK = Obj("OK", panel.transform);
                g.tryesText = Add<Text>(Obj("Tries", panel.transform));
            });
        });
        Engine.Frame();
        // After one frame the game has selected its OK button in the event system.
        Assert.Same(game.buttonOK, gui.eventSystem.currentSelectedGameObject);
        // Past 44 the marker is inside 40..60. The second press in the same pass must not count
        // again, so tries stays 1 and the text reads 1 of 3 at 33.33%.
        Engine.RunUntil(() => game.begunok.transform.localPosition.x > 44, 2f);
        game.CalcSafeZone();
        game.CalcSafeZone();
        Assert.Equal(1, game.tryes);
        Assert.StartsWith("1/3    33.33", game.tryesText.text);
        // Past 90 the marker is outside the safe zone, so this second try is a miss. The marker
        // must then turn back, and a press between 45 and 55 is the second hit: 3 tries, 2 good,
        // 66.66%.
        Engine.RunUntil(() => game.begunok.transform.localPosition.x > 90, 2f);
        game.CalcSafeZone();
        Engine.RunUntil(() => game.begunok.transform.localPosition.x < 55, 2f);
        Assert.True(game.begunok.transform.localPosition.x > 45);
        game.CalcSafeZone();
        Assert.Equal(3, game.tryes);
        Assert.Equal(2f, game.goodTryes);
        Assert.StartsWith("3/3    66.66", game.tryesText.text);
    }

    // The phone's name picker: a name opens the scroller, back returns to the names, back again closes the screens.
    [Fact]
    public void NamePickerGoesBackStepByStep()
    {
        MobileUI ui = null;
        GUIManager gui = null;
        Engine.Build(() =>
        {
            gui = MiniGui();
            var phone = Obj("Phone");
            ui = Add<MobileUI>(phone, m =>
            {
                m.namesBut = new[] { Obj("Name1", phone.transform), Obj("Name2", phone.transform) };
                m.scrollObj = Obj("Scroll", phone.transform);
            });
        });
        Engine.Frame();
        // The scroller starts hidden; choosing a name shows it and hides every name button.
        Assert.False(ui.scrollObj.activeSelf);
        ui.SelectName();
        Assert.True(ui.scrollObj.activeSelf);
        Assert.All(ui.namesBut, n => Assert.False(n.activeSelf));
        // The first back hides the scroller, returns focus to the first name and leaves the pause
        // screen active. The second back closes the pause screen and shows the names again.
        ui.GoBack();
        Assert.False(ui.scrollObj.activeSelf);
        Assert.Same(ui.namesBut[0], gui.eventSystem.currentSelectedGameObject);
        Assert.True(gui.pauseScreen.activeSelf);
        ui.GoBack();
        Assert.False(gui.pauseScreen.activeSelf);
        Assert.True(ui.namesBut[1].activeSelf);
    }

    // New Game keeps the settings, wipes the progress, fades out and loads the intro.
    [Fact]
    public void NewGameKeepsSettingsWipesProgressAndLoadsIntro()
    {
        // Stores a save slot, an unlocked arena, a music volume and a Lua inventory, so the test
        // can tell which of them New Game keeps.
        PlayerPrefs.SetString("savedgame0", "Variable={[\"SavedLevelName\"]=\"Level1\", }; ");
        PlayerPrefs.SetInt("IfArenaOpen", 1);
        PlayerPrefs.SetString("music_volume_PT", "0.5");
        DialogueLua.SetVariable("inventory", "3,");
        Load("MainMenu");
        var menu = Find<MainMenu>();
        // With a save present, Continue shows and is preselected, and the IfArenaOpen pref makes
        // the arena button interactable.
        Assert.True(menu.continueBut.activeSelf);
        Assert.Same(menu.continueBut, menu.eventSystem.currentSelectedGameObject);
        Assert.True(menu.arenaBut.interactable);
        menu.ChangeDifficulty();
        Assert.Equal("NORMAL", menu.textDiff.text);

        menu.StartGame();
        // 0.75 s into the fade the gamma brightness is expected to be near -50.
        Engine.Run(0.75f);
        Assert.InRange(menu.gammaScript.brightness, -55f, -45f);
        // Credits requested during the fade are ignored: the from-menu flag stays false and the
        // intro still loads.
        menu.ShowCredits();
        Assert.False(SoundManager.Instance.ifCreditsFromMenu);
        Assert.True(Engine.RunUntil(() => Scene == "intro", 4f));
        // The intro is active 3.4 to 3.7 s after the start, so the fade and load take about that
        // long.
        Assert.InRange(Time.time, 3.4f, 3.7f);
        // The difficulty pref, the arena flag and the volume setting survive; the save slot is
        // deleted and the Lua inventory is emptied.
        Assert.Equal(1, PlayerPrefs.GetInt("HardMode_PT"));
        Assert.Equal(1, PlayerPrefs.GetInt("IfArenaOpen"));
        Assert.Equal("0.5", PlayerPrefs.GetString("music_volume_PT"));
        Assert.False(PlayerPrefs.HasKey("savedgame0"));
        Assert.Equal("", DialogueLua.GetVariable("inventory").AsString);
        Assert.Empty(Engine.Errors);
    }

    // Continue loads the saved level after the fade and applies the saved data there.
    [Fact]
    public void ContinueLoadsTheSavedLevelWithItsData()
    {
        // The save names Level1 and holds an inventory, which should reach the GameManager once
        // the level has loaded.
        PlayerPrefs.SetString("savedgame0", "Variable={[\"SavedLevelName\"]=\"Level1\", [\"inventory\"]=\"3,12,\", }; Item={}; Quest={}; ");
        Load("MainMenu");
        Find<MainMenu>().LoadGame();
        Assert.True(Engine.RunUntil(() => Scene == "Level1", 4f));
        // Three frames let the loaded level apply the save data before it is read.
        Engine.RunFrames(3);
        Assert.Equal("3,12,", GameManager.Instance.inventoryItems);
    }

    // Clear Save wipes every pref, hides Continue, locks the arena and grants the "miss" achievement.
    [Fact]
    public void ClearSaveWipesEverythingAndHidesContinue()
    {
        PlayerPrefs.SetString("savedgame0", "Variable={[\"SavedLevelName\"]=\"Level1\", }; ");
        PlayerPrefs.SetInt("IfArenaOpen", 1);
        Load("MainMenu");
        var menu = Find<MainMenu>();
        // Writes music_volume_PT, so the test can see that ClearSave also removes settings, unlike
        // New Game.
        menu.ChangeVolumeMus(-1);
        menu.ClearSave();
        // Without a save, focus moves to New Game and the arena button is locked.
        Assert.False(menu.continueBut.activeSelf);
        Assert.Same(menu.newGameBut, menu.eventSystem.currentSelectedGameObject);
        Assert.False(menu.arenaBut.interactable);
        Assert.False(PlayerPrefs.HasKey("music_volume_PT"));
        Assert.False(PlayerPrefs.HasKey("IfArenaOpen"));
        // ClearSave is expected to set the achive_miss_0 achievement.
        SteamUserStats.GetAchievement("achive_miss_0", out bool got);
        Assert.True(got);
    }

    // A saved language comes back at start and the arrows step on from it; the carousel wraps.
    [Fact]
    public void LanguageCarouselStartsFromTheSavedLanguageAndWraps()
    {
        // The stored language es is applied on load, and the difficulty label is shown in that
        // language too.
        PlayerPrefs.SetString("lang_PT", "es");
        Load("MainMenu");
        var menu = Find<MainMenu>();
        Assert.Equal("es", Localization.Language);
        Assert.Equal("Español", menu.textLang.text);
        Assert.Equal("DIFÍCIL", menu.textDiff.text);
        // By these asserts the carousel runs Default, es, zh-CN … ko. +1 from es gives zh-CN, two
        // steps back give Default, one more wraps to ko, and +1 from ko wraps to Default. Each
        // change is saved to lang_PT.
        menu.ChangeLanguage(1);
        Assert.Equal("zh-CN", Localization.Language);
        Assert.Equal("zh-CN", PlayerPrefs.GetString("lang_PT"));
        menu.ChangeLanguage(-1);
        menu.ChangeLanguage(-1);
        Assert.Equal("Default", Localization.Language);
        Assert.Equal("HARD", menu.textDiff.text);
        menu.ChangeLanguage(-1);
        Assert.Equal("ko", Localization.Language);
        menu.ChangeLanguage(1);
        Assert.Equal("Default", Localization.Language);
    }

    // The volume screen: steps of 0.1 clamped to 0..1, drawn as line widths; back returns to the main screen.
    [Fact]
    public void VolumeScreenStepsAndClamps()
    {
        Load("MainMenu");
        var menu = Find<MainMenu>();
        // Opening swaps MainScreen for the volume screen and selects its first button.
        menu.ChangeVolumeOpen();
        Assert.True(menu.ChangeVolumeScreen.activeSelf);
        Assert.False(menu.MainScreen.activeSelf);
        Assert.Same(menu.ChangeVolumeScreenFirstBut, menu.eventSystem.currentSelectedGameObject);
        // Three 0.1 steps down end at 0.7, so music started at the top of the range. SFX +1 stays
        // clamped at 1. Each line's x scale equals its volume.
        for (int i = 0; i < 3; i++) menu.ChangeVolumeMus(-1);
        menu.ChangeVolumeSfx(1);
        Assert.Equal(0.7f, menu.volumeMusLine.transform.localScale.x, 4);
        Assert.Equal(1f, menu.volumeSfxLine.transform.localScale.x);
        // The mixer values asserted here and in the next test fit dB = (volume - 1) * 50: 0.7
        // gives -15, 0.5 gives -25, 0.2 gives -40 and 1 gives 0.
        SoundManager.Instance.musicMixer.GetFloat("MusicVolume", out float db);
        Assert.Equal(-15f, db, 3);
        Assert.Equal(0.7f, float.Parse(PlayerPrefs.GetString("music_volume_PT")), 4);
        menu.ChangeVolumeBack();
        Assert.True(menu.MainScreen.activeSelf);
        Assert.False(menu.ChangeVolumeScreen.activeSelf);
    }

    // Credits from the menu: the credits roll without an ending and lead back to the menu.
    [Fact]
    public void CreditsFromTheMenuSkipTheEnding()
    {
        // Marks Tree_death successful, so the check below shows that ending objects stay hidden
        // even with quest progress.
        DialogueLua.SetQuestField("Tree_death", "State", "success");
        Load("MainMenu");
        Find<MainMenu>().ShowCredits();
        Assert.True(SoundManager.Instance.ifCreditsFromMenu);
        Assert.True(Engine.RunUntil(() => Scene == "credits", 4f));
        // After 1.5 s of credits none of end_1, end_3 or end_4 is active, and the roll then
        // returns to MainMenu within 25 s.
        Engine.Run(1.5f);
        var credits = Find<Credits>();
        Assert.False(credits.end_3.activeSelf || credits.end_4.activeSelf || credits.end_1.activeSelf);
        Assert.True(Engine.RunUntil(() => Scene == "MainMenu", 25f));
    }

    // Volumes from the prefs in dB, idle music in a level, sounds only within 14 units, unknown names logged.
    [Fact]
    public void SoundManagerSetsVolumesPlaysMusicAndNearSounds()
    {
        // Music at 0.5 maps to -25 dB; with no stored sound volume the SFX group sits at 0 dB.
        PlayerPrefs.SetString("music_volume_PT", "0.5");
        Load("Level1");
        var sm = SoundManager.Instance;
        sm.musicMixer.GetFloat("MusicVolume", out float mus);
        sm.musicMixer.GetFloat("SoundVolume", out float sfx);
        Assert.Equal(-25f, mus);
        Assert.Equal(0f, sfx);
        // Exactly one source plays a mus_ clip in Level1. It is the idle track and it does not
        // loop.
        var music = sm.GetComponentsInChildren<AudioSource>().Single(a => a.clip.name.StartsWith("mus_"));
        Assert.Equal("mus_idle", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.False(music.loop);

        // 0.2 gives -40 dB and is saved as the string 0.2.
        sm.ChangeSfxVolume(0.2f);
        sm.musicMixer.GetFloat("SoundVolume", out sfx);
        Assert.Equal(-40f, sfx, 3);
        Assert.Equal("0.2", PlayerPrefs.GetString("sound_volume_PT"));

        Vector3 p = GameManager.Instance.Player.transform.position;
        // A sound 10 units from the player along x plays at the given spot, while one 15 units
        // away along z is dropped, which fits a 14-unit limit.
        sm.PlaySoundByName("snd_explosion", p + new Vector3(10, 0, 0));
        sm.PlaySoundByName("snd_explosion", p + new Vector3(0, 0, 15));
        var booms = sm.GetComponentsInChildren<AudioSource>().Where(a => a.clip.name == "snd_explosion").ToArray();
        Assert.Single(booms);
        Assert.Equal(p.x + 10, booms[0].transform.position.x);
        // An unknown name writes "No sound:" plus the name to the console instead of playing.
        Assert.Contains("No sound: snd_nothing", Log(() => sm.PlaySoundByName("snd_nothing", p)));
        // The explosion source removes itself within 1.1 s.
        Engine.Run(1.1f);
        Assert.DoesNotContain(sm.GetComponentsInChildren<AudioSource>(), a => a.clip.name == "snd_explosion");
    }

    /// <summary>
    /// Builds a prefab holding one AudioSource with a clip of the given name and length, plus a
    /// DestroySound, in the form the manager's music and sound arrays take.
    /// </summary>
    static GameObject Track(string name, float length)
    {
        var go = Engine.Prefab(Obj(name));
        Add<AudioSource>(go, a => a.clip = new AudioClip { name = name, length = length });
        Add<DestroySound>(go);
        return go;
    }

    // Idle tracks chain in real time until the music is stopped, looping music does not; groups play in turn; a second manager goes away.
    [Fact]
    public void MusicChainsGroupsRotateAndOneManagerStays()
    {
        SoundManager sm = null;
        Engine.Build(() => sm = Add<SoundManager>(Obj("SoundManager"), s =>
        {
            s.musicMixer = new UnityEngine.Audio.AudioMixer();
            s.mus_idle = new[] { Track("idleA", 1f), Track("idleB", 1f) };
            s.mus_menu = Track("menu", 1f);
            s.snd_ggRuns = new[] { Track("run1", 5f), Track("run2", 5f) };
            s.snd_allOneTimeSounds = new GameObject[0];
        }));
        // A second SoundManager built later is gone after one frame, and the first one remains.
        Engine.Build(() => Add<SoundManager>(Obj("SoundManager 2"), s => s.musicMixer = new UnityEngine.Audio.AudioMixer()));
        Engine.Frame();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<SoundManager>());

        AudioSource Music() => sm.GetComponentsInChildren<AudioSource>().Single(a => a.clip.name.StartsWith("idle") || a.clip.name == "menu");
        // Idle music is started; each idle track lasts 1 s.
        sm.PlayBgMusicSilent();
        Engine.Frame();
        var first = Music();
        // With time scale 0 the next idle track still starts after 1.05 s, so chaining runs on
        // unscaled time.
        Time.timeScale = 0f;
        Engine.Run(1.05f);
        var next = Music();
        Assert.NotSame(first, next);
        Assert.StartsWith("idle", next.clip.name);
        Time.timeScale = 1f;
        // Once the music is stopped no track follows, and nothing plays after another 1.05 s.
        sm.StopBackgroundMusic();
        Engine.Run(1.05f);
        Assert.DoesNotContain(sm.GetComponentsInChildren<AudioSource>(), a => a.isPlaying);

        // Menu music loops on one source, so 2 s later the same 1 s clip is still playing.
        sm.PlayMainMenu();
        Engine.Frame();
        var menu = Music();
        Engine.Run(2f);
        Assert.Same(menu, Music());
        Assert.True(menu.loop);

        // Three calls with the group name snd_ggRun play its members in turn and wrap: run1, run2,
        // run1.
        for (int i = 0; i < 3; i++) sm.PlaySoundByName("snd_ggRun", new Vector3(100, 0, 100));
        Assert.Equal(new[] { "run1", "run2", "run1" },
            sm.GetComponentsInChildren<AudioSource>().Where(a => a.clip.name.StartsWith("run")).Select(a => a.clip.name));
    }
}
