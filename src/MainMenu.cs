/*
 * Drives the main menu: it creates or reuses a GameSaver, picks and stores the language and
 * difficulty, sets the music and effects volumes, and starts a new game, a saved game, a chosen
 * level or the credits, or quits. Language, difficulty, volumes, the arena unlock and the save
 * slot all live in PlayerPrefs, so the menu reads its state back from there. Each scene change
 * first fades brightness down through gammaScript, waits, and then hands over to the LevelManager
 * under the GameSaver. The first such action sets ifGotoScene, which this class never clears, so
 * later clicks on those actions are ignored.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using PixelCrushers.DialogueSystem;
using UnityStandardAssets.CrossPlatformInput;

public class MainMenu : MonoBehaviour
{
    public GameObject ChangeVolumeScreen;
    public GameObject ChangeVolumeScreenFirstBut;
    public GameObject volumeMusLine;
    public GameObject volumeSfxLine;
    public GameObject MainScreen;
    public GameObject continueBut;
    public Button arenaBut;
    public GameObject newGameBut;

    public CC_BrightnessContrastGamma gammaScript;

    private bool ifGotoScene = false;
    public EventSystem eventSystem;
    public GameSaver gameSaver;
    public GameObject GameSaverObj;
    public Text textLang;
    public Text textDiff;

    public GameObject cheatButtons;

    [Space(10f)]
    private int nowLandNum = 0;

    /// <summary>
    /// Reads the localized text table first, because the difficulty label is looked up in it from
    /// Start onward. An existing GameSaver is reused, and the prefab is instantiated under this
    /// object's parent only when none is found.
    /// </summary>
    void Awake()
    {
        localizedTextTable = DialogueManager.DisplaySettings.localizationSettings.localizedText;
        ChangeVolumeScreen.SetActive(false);
        MainScreen.SetActive(true);
        gameSaver = FindObjectOfType<GameSaver>();
        if (gameSaver == null)
        {
            gameSaver = Instantiate(GameSaverObj, Vector3.zero, new Quaternion(0f, 0f, 0f, 0f), transform.parent).GetComponent<GameSaver>();
        }
    }

    /// <summary>
    /// Maps the Dialogue System's current language code to the carousel index. An unrecognised code
    /// is switched to "Default" with index 0.
    /// </summary>
    void GetNowLang()
    {
        switch (Localization.Language)
        {
            case "en":
                nowLandNum = 0;
                break;
            case "es":
                nowLandNum = 1;
                break;
            case "zh-CN":
                nowLandNum = 2;
                break;
            case "de":
                nowLandNum = 3;
                break;
            case "pt-BR":
                nowLandNum = 4;
                break;
            case "fr":
                nowLandNum = 5;
                break;
            case "ru":
                nowLandNum = 6;
                break;
            case "ko":
                nowLandNum = 7;
                break;
            default:
                DialogueManager.SetLanguage("Default");
                nowLandNum = 0;
                break;
        }

        // A language saved in PlayerPrefs takes priority over the detected one, and the carousel
        // index follows it.
        string checkIf = PlayerPrefs.GetString("lang_PT");
        if (!string.IsNullOrEmpty(checkIf))
        {
            DialogueManager.SetLanguage(checkIf);
            // IndexOf returns -1 for a code that is not in the array, and Max turns that into 0.
            // For example, "fr" gives 5, and "en", which is not listed, gives 0, the same slot as
            // Default.
            nowLandNum = Mathf.Max(0, Array.IndexOf(new[] { "Default", "es", "zh-CN", "de", "pt-BR", "fr", "ru", "ko" }, checkIf));
            textDiff.text = localizedTextTable[CheckDiffText()];
        }
        else
        {
            // With no stored choice, the language label is checked again after a short delay.
            StartCoroutine(DoubleCheckLang());
        }
    }

    /// <summary>
    /// After 0.3 s, if the language label still equals the literal "langName", resets the language
    /// to "Default" and index 0. In either case it then refreshes the difficulty label.
    /// </summary>
    IEnumerator DoubleCheckLang()
    {
        yield return new WaitForSeconds(0.3f);
        if (textLang.text == "langName")
        {
            DialogueManager.SetLanguage("Default");
            nowLandNum = 0;
        }

        textDiff.text = localizedTextTable[CheckDiffText()];
    }

    /// <summary>
    /// Steps the carousel by someInt and wraps for steps of one: 7 + 1 gives 8, which becomes 0,
    /// and 0 - 1 gives -1, which becomes 7. It then sets the language, relocalizes every
    /// LocalizeUIText in the scene, updates both labels and stores the code under lang_PT, where
    /// GetNowLang reads it next time.
    /// </summary>
    public void ChangeLanguage(int someInt)
    {
        nowLandNum += someInt;
        if (nowLandNum == 8)
        {
            nowLandNum = 0;
        }
        else if (nowLandNum < 0)
        {
            nowLandNum = 7;
        }

        switch (nowLandNum)
        {
            case 0:
                DialogueManager.SetLanguage("Default");
                break;
            case 1:
                DialogueManager.SetLanguage("es");
                break;
            case 2:
                DialogueManager.SetLanguage("zh-CN");
                break;
            case 3:
                DialogueManager.SetLanguage("de");
                break;
            case 4:
                DialogueManager.SetLanguage("pt-BR");
                break;
            case 5:
                DialogueManager.SetLanguage("fr");
                break;
            case 6:
                DialogueManager.SetLanguage("ru");
                break;
            case 7:
                DialogueManager.SetLanguage("ko");
                break;
            default:
                DialogueManager.SetLanguage("Default");
                break;
        }

        LocalizeUIText[] localizableTexts = FindObjectsOfType<LocalizeUIText>();
        foreach (var item in localizableTexts)
        {
            item.LocalizeText();
        }

        textLang.text = Localization.Language;
        textDiff.text = localizedTextTable[CheckDiffText()];
        
        PlayerPrefs.SetString("lang_PT", Localization.Language);
    }

    /// <summary>
    /// Returns the localizedTextTable key for the difficulty label. It returns "HARD" when
    /// HardMode_PT is 0, which is also what GetInt gives for a missing key, and "NORMAL" for any
    /// other value.
    /// </summary>
    string CheckDiffText()
    {
        if (PlayerPrefs.GetInt("HardMode_PT") == 0)
        {
            return "HARD";
        }
        else
        {
            return "NORMAL";
        }
    }

    /// <summary>
    /// Toggles HardMode_PT between 0 and 1. Any stored value other than 0 counts as set and becomes
    /// 0.
    /// </summary>
    public void ChangeDifficulty()
    {
        if (PlayerPrefs.GetInt("HardMode_PT") == 0)
        {
            PlayerPrefs.SetInt("HardMode_PT", 1);
        }
        else
        {
            PlayerPrefs.SetInt("HardMode_PT", 0);
        }
        
        textDiff.text = localizedTextTable[CheckDiffText()];
    }

    /// <summary>
    /// Starts the menu music, sizes the volume bars and destroys every BetweenSceneData object in
    /// the scene. It then sets up the buttons and language through checkIfHasSave.
    /// </summary>
    void Start()
    {
        SoundManager.Instance.PlayMainMenu();
        RefreshVolumeLines();

        BetweenSceneData[] sceneData = FindObjectsOfType<BetweenSceneData>();
        foreach (BetweenSceneData item in sceneData)
        {
            Destroy(item.gameObject);
        }
        checkIfHasSave();
    }


    /// <summary>
    /// Disables the arena button unless IfArenaOpen is exactly 1. Save slot 0 counts as present
    /// only when its string contains "SavedLevelName", and focus goes to Continue if so, otherwise
    /// to New Game. Start, ClearSave and ChangeVolumeBack call this, so each of them also reruns
    /// GetNowLang.
    /// </summary>
    void checkIfHasSave()
    {
        if (PlayerPrefs.GetInt("IfArenaOpen") != 1)
        {
            arenaBut.interactable = false;
        }
        if (PlayerPrefs.GetString("savedgame0").IndexOf("SavedLevelName") == -1)
        {
            continueBut.SetActive(false);
            eventSystem.SetSelectedGameObject(newGameBut);
        }
        else
        {
            eventSystem.SetSelectedGameObject(continueBut);
        }
        GetNowLang();
    }

    public void StartGame()
    {
        if (ifGotoScene)
            return;

        ifGotoScene = true;
        SoundManager.Instance.ifCreditsFromMenu = false;


        // Only these four values survive the DeleteAll below: the two volumes, the arena unlock
        // and the difficulty. Every other key, including savedgame0 and lang_PT, is erased.
        string music_volume_PT = PlayerPrefs.GetString("music_volume_PT");
        string sound_volume_PT = PlayerPrefs.GetString("sound_volume_PT");
        int IfArenaOpen = PlayerPrefs.GetInt("IfArenaOpen");
        int HardMode_PT = PlayerPrefs.GetInt("HardMode_PT");
        PlayerPrefs.DeleteAll();
        // Resets the Dialogue System's persistent data as well as PlayerPrefs.
        PixelCrushers.DialogueSystem.PersistentDataManager.Reset();
        PlayerPrefs.SetString("music_volume_PT", music_volume_PT);
        PlayerPrefs.SetString("sound_volume_PT", sound_volume_PT);
        PlayerPrefs.SetInt("IfArenaOpen", IfArenaOpen);
        PlayerPrefs.SetInt("HardMode_PT", HardMode_PT);

        SoundManager.Instance.PlaySoundByName("snd_uiNewGame", transform.position);
        StartCoroutine(GotoNewGame());
    }

    /// <summary>
    /// Ramps brightness linearly from 0 toward -100 over 1.5 s of frame time, so 0.75 s in gives
    /// -50. It then waits 2 s more and loads the "intro" level through the LevelManager found under
    /// the GameSaver.
    /// </summary>
    IEnumerator GotoNewGame()
    {
        float someFloat = 0f;
        while (someFloat < 1.5f)
        {
            gammaScript.brightness = (someFloat / 1.5f) * -100f;
            someFloat += Time.deltaTime;
            yield return 0;
        }

        yield return new WaitForSeconds(2f);
        LevelManager levelManager = gameSaver.GetComponentInChildren<LevelManager>();
        levelManager.LoadLevel("intro");
    }

    /// <summary>
    /// Keeps the same four PlayerPrefs values as StartGame, but does not reset Dialogue System data
    /// and plays no start sound.
    /// </summary>
    public void LoadSomeLevel(string someLevelName)
    {
        if (ifGotoScene)
            return;

        ifGotoScene = true;
        SoundManager.Instance.ifCreditsFromMenu = false;
        string music_volume_PT = PlayerPrefs.GetString("music_volume_PT");
        string sound_volume_PT = PlayerPrefs.GetString("sound_volume_PT");
        int IfArenaOpen = PlayerPrefs.GetInt("IfArenaOpen");
        int HardMode_PT = PlayerPrefs.GetInt("HardMode_PT");
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("music_volume_PT", music_volume_PT);
        PlayerPrefs.SetString("sound_volume_PT", sound_volume_PT);
        PlayerPrefs.SetInt("IfArenaOpen", IfArenaOpen);
        PlayerPrefs.SetInt("HardMode_PT", HardMode_PT);

        StartCoroutine(GotoNewGame2(someLevelName));
    }

    /// <summary>
    /// Uses the same fade and delay as GotoNewGame. "Arena" is loaded directly as a scene, and any
    /// other name goes through LevelManager.LoadLevel.
    /// </summary>
    IEnumerator GotoNewGame2(string someLevelName)
    {
        float someFloat = 0f;
        while (someFloat < 1.5f)
        {
            gammaScript.brightness = (someFloat / 1.5f) * -100f;
            someFloat += Time.deltaTime;
            yield return 0;
        }

        yield return new WaitForSeconds(2f);
        if (someLevelName == "Arena")
        {
            SceneManager.LoadScene("Arena");
        }
        else
        {
            LevelManager levelManager = gameSaver.GetComponentInChildren<LevelManager>();
            levelManager.LoadLevel(someLevelName);
        }
    }

    /// <summary>
    /// Unlocks an achievement, wipes every PlayerPrefs key and the dialogue data, then rebuilds the
    /// menu. ifGotoScene does not block it. Afterwards the arena button is disabled, Continue is
    /// hidden and the difficulty reads as HardMode_PT 0.
    /// </summary>
    public void ClearSave()
    {
        StatsAndAchievements.Instance.UnlockAchievement("achive_miss_0");
        SoundManager.Instance.ifCreditsFromMenu = false;
        PlayerPrefs.DeleteAll();
        PixelCrushers.DialogueSystem.PersistentDataManager.Reset();
        checkIfHasSave();
    }

    public void LoadGame()
    {
        if (ifGotoScene)
            return;

        ifGotoScene = true;
        SoundManager.Instance.ifCreditsFromMenu = false;
        SoundManager.Instance.PlaySoundByName("snd_uiNewGame", transform.position);
        StartCoroutine(GotoLoadGame());
    }

    /// <summary>
    /// Uses the same fade and 2 s delay as the other transitions, then loads slot 0 through the
    /// GameSaver.
    /// </summary>
    IEnumerator GotoLoadGame()
    {
        float someFloat = 0f;
        while (someFloat < 1.5f)
        {
            gammaScript.brightness = (someFloat / 1.5f) * -100f;
            someFloat += Time.deltaTime;
            yield return 0;
        }

        yield return new WaitForSeconds(2f);
        gameSaver.LoadGame(0);
    }

    /// <summary>
    /// ifGotoScene blocks this as it blocks the scene changes, so quitting does nothing once
    /// another transition has begun.
    /// </summary>
    public void QuitGame()
    {
        if (ifGotoScene)
            return;

        ifGotoScene = true;
        StartCoroutine(QuitAfterFrame());

    }

    /// <summary>
    /// Waits until the end of the frame and writes the prefs to disk before killing the process;
    /// Application.Quit is reached only if Kill returns.
    /// </summary>
    IEnumerator QuitAfterFrame()
    {
        yield return new WaitForEndOfFrame();
        PlayerPrefs.Save();
        System.Diagnostics.Process.GetCurrentProcess().Kill();
        Application.Quit();
    }

    /// <summary>
    /// Moves the music volume by 0.1 per unit of some and clamps it to 0–1: at 0.95, a step of +1
    /// gives 1.05, which is stored as 1. The bars are then redrawn from the SoundManager's values.
    /// </summary>
    public void ChangeVolumeMus(int some)
    {
        float nowMusVol = SoundManager.Instance.MusicVolume;
        nowMusVol += some * 0.1f;
        nowMusVol = Mathf.Clamp(nowMusVol, 0f, 1f);
        SoundManager.Instance.ChangeMusVolume(nowMusVol);
        RefreshVolumeLines();
    }
    /// <summary>
    /// Steps and clamps the effects volume the same way as the music volume.
    /// </summary>
    public void ChangeVolumeSfx(int some)
    {
        float nowSfxVol = SoundManager.Instance.SfxVolume;
        nowSfxVol += some * 0.1f;
        nowSfxVol = Mathf.Clamp(nowSfxVol, 0f, 1f);
        SoundManager.Instance.ChangeSfxVolume(nowSfxVol);
        RefreshVolumeLines();
    }
    /// <summary>
    /// Sets each bar's x scale to its volume, so a volume of 0.5 draws a half-width bar.
    /// </summary>
    public void RefreshVolumeLines()
    {
        volumeMusLine.transform.localScale = new Vector3(SoundManager.Instance.MusicVolume, 1f, 1f);
        volumeSfxLine.transform.localScale = new Vector3(SoundManager.Instance.SfxVolume, 1f, 1f);
    }

    /// <summary>
    /// Returns to the main screen and reruns checkIfHasSave, which also puts focus back on Continue
    /// or New Game.
    /// </summary>
    public void ChangeVolumeBack()
    {
        ChangeVolumeScreen.SetActive(false);
        MainScreen.SetActive(true);

        checkIfHasSave();
    }
    /// <summary>
    /// Refreshes the difficulty label before the options screen shows, and moves controller focus
    /// to its first button.
    /// </summary>
    public void ChangeVolumeOpen()
    {
        ChangeVolumeScreen.SetActive(true);
        textDiff.text = localizedTextTable[CheckDiffText()];
        MainScreen.SetActive(false);

        eventSystem.SetSelectedGameObject(ChangeVolumeScreenFirstBut);
    }
    /// <summary>
    /// Marks on the SoundManager that the credits were opened from the menu. The other transitions
    /// set this flag to false.
    /// </summary>
    public void ShowCredits()
    {
        if (ifGotoScene)
            return;

        ifGotoScene = true;
        SoundManager.Instance.ifCreditsFromMenu = true;
        SoundManager.Instance.PlaySoundByName("snd_uiNewGame", transform.position);
        StartCoroutine(GotoCredits());
    }
    /// <summary>
    /// Uses the same fade and delay, then loads the "credits" level.
    /// </summary>
    IEnumerator GotoCredits()
    {
        float someFloat = 0f;
        while (someFloat < 1.5f)
        {
            gammaScript.brightness = (someFloat / 1.5f) * -100f;
            someFloat += Time.deltaTime;
            yield return 0;
        }

        yield return new WaitForSeconds(2f);
        LevelManager levelManager = gameSaver.GetComponentInChildren<LevelManager>();
        levelManager.LoadLevel("credits");
    }


    /// <summary>
    /// Set in Awake from the Dialogue System display settings and looked up with the keys "HARD"
    /// and "NORMAL" for the difficulty label.
    /// </summary>
    private LocalizedTextTable localizedTextTable;
}
