/*
 * Holds the player's progress for a Unity scene and drives most gameplay switches: weapon
 * experience and levels, combo unlocks, health and mana caps, money, keys, inventory, co-op, fly
 * mode, time slow, pause and achievements. Other scripts reach it through the lazily cached static
 * Instance. Awake resets flags, picks the scene music, finds or spawns a GameSaver and builds the
 * price tables. Start and a delayed coroutine then pull the weapon count, inventory and quest
 * buffs from DialogueLua. Weapon experience goes from AddWeaponExpa to a level up, then to
 * CheckComboLevels and AddLvlUPAnima, which compares combo flags before and after to announce new
 * combos.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour 
{
    /// <summary>
    /// Used by RestartLevel and RestartGame. Awake takes it from the scene, or spawns GameSaverObj
    /// when the scene has none.
    /// </summary>
    public GameSaver GameSaver;   
    public GameObject GameSaverObj;

    [Space(10)]
    public bool IfRealWorld;
    /// <summary>
    /// Seconds of slow motion left, counted down in Update. Zero or less means no slow is running,
    /// which decides whether StartTimeSlow accepts a request and whether a shake must wait.
    /// </summary>
    float timeSlowTimer;
    /// <summary>
    /// Set by AddShakeAfterTimeSlow during a slow, so Update fires the shake when the slow ends.
    /// </summary>
    bool ifWaitShake = false;

    public GameObject CoopPlayer_obj;
    public bool ifBossFight;

    public RoomManager roomManager;
    public RoomManager parentRoomManager;

    /// <summary>
    /// Template object cloned by AddTargetCursor for either player.
    /// </summary>
    public GameObject TargetCursor;
    public Vector3 FreeTargetVector;
    /// <summary>
    /// Aim direction of player one on the XZ plane, set by AddTargetCursor and MoveTargetCursor.
    /// TargetAngle holds its signed angle in degrees from +X.
    /// </summary>
    public Vector3 TargetVector = Vector3.zero;
    public float TargetAngle;
    public Vector3 FreeTargetVector_2;
    public Vector3 TargetVector_2 = Vector3.zero;
    public float TargetAngle_2;

    #region Singleton
    /// <summary>
    /// Holds the slow factor while a time slow runs, and Reset sets it to 1. SetTimeScale and
    /// ResetTimeScale change Time.timeScale without touching it.
    /// </summary>
    public float TimeScale { get; private set; }
    public bool Paused { get; set; }

    /// <summary>
    /// Cache behind the Instance getter.
    /// </summary>
    static GameManager _instance;
    #endregion
    #region Gameplay parameters
    [Space(10)]
    public bool CanMove = true;
    #endregion

    #region Fields
    /// <summary>
    /// Base caps. GetMaxHeath and GetMaxMana add the upgrade bonuses on top.
    /// </summary>
    public int healthMax = 100;
    public int healthNow = 50;
    public int manaMax = 100;
    public int manaNow = 50;
    /// <summary>
    /// Comma-terminated list of integer item codes, such as "3,12,", copied from the DialogueLua
    /// variable "inventory".
    /// </summary>
    public string inventoryItems = "";

    #endregion

    public PlayerCotroller Player { get; set; }
    public PlayerCotroller Player_2 { get; set; }
    public GameObject PlayerFly { get; set; }
    public Com.LuisPedroFonseca.ProCamera2D.ProCamera2D Camera { get; set; }


    public GameObject TargetCursorObj { get; set; }
    public GameObject TargetCursorObj_2 { get; set; }
    public bool isDead { get; set; }
    public int dreamMoney { get; set; }

    // [Атака 1 - Желтая]
    public int expa_Attack1 { get; set; }
    /// <summary>
    /// Experience toward the next level. Each level up resets it to 0, so any surplus is dropped.
    /// </summary>
    public int expa_Attack2 { get; set; }
    // [Атака 3 - Cиняя]
    public int expa_Attack3 { get; set; }
    // [Upgrade HP]
    public int upg_HP { get; set; }
    // [Upgrade MP]
    public int upg_MP { get; set; }
    // [Dash]
    public int expa_Dash { get; set; }

    /// <summary>
    /// Indexed by the level being reached: AddWeaponExpa always looks up level + 1. At level 14,
    /// which is totalLevels - 1, it returns before the lookup.
    /// </summary>
    public int[] prices_attack1 { get; set; }
    public int[] prices_attack2 { get; set; }
    public int[] prices_attack3 { get; set; }

    [Space(10)]
    int damage_attack3 = 30;
    int damage_attack1 = 20;

    public int levelOf_Attack1;
    public int levelOf_Attack2 { get; set; }
    public int levelOf_Attack3 { get; set; }
    /// <summary>
    /// A weapon stops gaining experience at totalLevels - 1, which is 14 with the default.
    /// </summary>
    public int totalLevels = 15;
    /// <summary>
    /// Number of weapons unlocked. It is read from the item_weapon count in DialogueLua and forced
    /// to 2 in arena.
    /// </summary>
    public int weaponsToUse { get; set; }

    /// <summary>
    /// Combo unlock flags. CheckComboLevels only ever sets them to true, and nothing in this class
    /// clears them.
    /// </summary>
    public bool XXB { get; set; }
    public bool XXA { get; set; }
    public bool YXX { get; set; }
    public bool BBA { get; set; }
    public bool XXY { get; set; }
    public bool XBB { get; set; }
    public bool BXX { get; set; }
    public bool XBY { get; set; }
    /// <summary>
    /// Snapshot of the eight combo flags, taken at the start of AddWeaponExpa in the order XXB,
    /// XXY, BBA, XXA, YXX, XBB, BXX, XBY. AddLvlUPAnima compares the new flags against it.
    /// </summary>
    public bool[] combosFlags { get; set; }

    /// <summary>
    /// CheckPoint objects registered by AddPortal and cycled through by GetPortal.
    /// </summary>
    ArrayList portals = new ArrayList();
    public Qte QteGame { get; set; }
    public bool ifQteGame { get; set; }
    /// <summary>
    /// Objects searched by GetItemFromCodename. Each one needs an Item component.
    /// </summary>
    public List<GameObject> ItemsDictionary = new List<GameObject>();
    public bool ifHasKeyRed { get; set; }
    public bool ifHasKeyGreen { get; set; }
    public bool ifHasKeyBlue { get; set; }
    public bool ifFlyMode { get; set; }
    public bool ifAbbys { get; set; }

    public HealthBar hpBar { get; set; }
    public GameObject lvlUP_r; 
    public GameObject lvlUP_g; 
    public GameObject lvlUP_b; 

    public bool ifCoopMode { get; set; }
    public bool ifGameEnd_coopOff { get; set; }
    public bool ifGodWeaponMode { get; set; }
    public bool ifCrockoBuff { get; set; }
    public bool ifRabbitBuff { get; set; }
    public Buff allDreamBuff;
    public bool ifHardMode { get; set; }

    public bool ifArenaMode;
    public RuntimeAnimatorController animatorSpace;
    public RuntimeAnimatorController animatorA;

    [Space(10)]
    [Space(10)]
    public Transform[] DebugTeleportPoss;
    /// <summary>
    /// Index of the portal GetPortal returned last.
    /// </summary>
    int portalNum;

    /// <summary>
    /// Single registered interactable. A new registration replaces the old one.
    /// </summary>
    MonoBehaviour InteractiveObject;
    public GameObject ZonesToDisable;
    [Space(10)]
    public GameObject[] colorsStates;

    public bool ifGamepad { get; set; }

    public float arenaTime { get; set; }

    /// <summary>
    /// Runs before Start, so these are defaults that Start and the DialogueLua reads may override.
    /// For example, ifHardMode is set true here and turned off in Start when the HardMode_PT
    /// preference is 1.
    /// </summary>
    void Awake()
    {
        // Применение некоторых обязательных настроек при запуске игры

        arenaTime = 0;
        ifGamepad = false;
        ifHardMode = true;

        ifCrockoBuff = false;
        ifRabbitBuff = false;

        ifGodWeaponMode = false;
        ifCoopMode = false;
        ifHasKeyRed = false;
        ifHasKeyGreen = false;
        ifHasKeyBlue = false;
        ifFlyMode = false;
        ifQteGame = false;
        // Music is chosen by the active scene name. Hub and Level6 get their own tracks, intro and
        // credits get nothing from here, and every other scene gets the silent background track.
        if (SceneManager.GetActiveScene().name == "Hub")
        {
            SoundManager.Instance.PlayHubMusic();
        }
        else
        if (SceneManager.GetActiveScene().name == "Level6")
        {
            SoundManager.Instance.PlayIntroBoat();
        }
        else
        if ((SceneManager.GetActiveScene().name != "intro") && (SceneManager.GetActiveScene().name != "credits"))
        {
            SoundManager.Instance.PlayBgMusicSilent();
        }
        isDead = false;

        Camera = FindObjectOfType<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>();
        GameSaver = FindObjectOfType<GameSaver>();
        // Spawns the saver under this object's parent, so a scene without one still supports
        // restarts.
        if (GameSaver == null)
        {
            GameSaver = Instantiate(GameSaverObj, Vector3.zero, new Quaternion(0, 0, 0, 0), transform.parent).GetComponent<GameSaver>();
        }

        // Example: attack 2 at level 0 needs more than prices_attack2[1] = 40 experience to reach
        // level 1.
        prices_attack1 = new int[] { 0, 60, 108, 156, 200, 280, 320, 350, 400, 1996, 3044, 4641, 7077, 10790, 16452, 25084 };
        prices_attack2 = new int[] { 0, 40, 70, 90, 130, 150, 190, 220, 300, 670, 920, 1280, 1760, 2440, 3360, 4640 };
        prices_attack3 = new int[] { 0, 50, 90, 130, 202, 280, 320, 350, 400, 1659, 2530, 3858, 5882, 8969, 13675, 20851 };

        for (int i = 0; i < prices_attack1.Length; i++)
        {
            prices_attack1[i] = prices_attack1[i];
            prices_attack2[i] = prices_attack2[i];
            prices_attack3[i] = prices_attack3[i];
        }

        // Arena starts every weapon at level 7 with the bar already at the level-8 price, e.g.
        // expa_Attack1 = prices_attack1[8] = 400. In arena mode AddWeaponExpa keeps level 7 pinned
        // there, so arena weapons never grow past 7; elsewhere levels run on to 14.
        if (ifArenaMode)
        {
            weaponsToUse = 2;
            levelOf_Attack1 = 7;
            levelOf_Attack2 = 7;
            levelOf_Attack3 = 7;
            expa_Attack1 = prices_attack1[levelOf_Attack1 + 1];
            expa_Attack2 = prices_attack2[levelOf_Attack2 + 1];
            expa_Attack3 = prices_attack3[levelOf_Attack3 + 1];
        }
        // Runs here too, so the combo flags match the arena levels before the first level up.
        CheckComboLevels();
    }

    void Start()
    {
        // Awake turns hard mode on. A stored HardMode_PT of 1 turns it off.
        if (PlayerPrefs.GetInt("HardMode_PT") == 1)
        {
            ifHardMode = false;
        }

        // Repeats the arena setup from Awake, then refreshes the HP bar so it shows the arena
        // levels and open weapons.
        if (ifArenaMode)
        {
            weaponsToUse = 2;
            levelOf_Attack1 = 7;
            levelOf_Attack2 = 7;
            levelOf_Attack3 = 7;
            expa_Attack1 = prices_attack1[levelOf_Attack1 + 1];
            expa_Attack2 = prices_attack2[levelOf_Attack2 + 1];
            expa_Attack3 = prices_attack3[levelOf_Attack3 + 1];

            hpBar = GUIManager.Instance.giu_HP.GetComponent<HealthBar>();
            hpBar.UpdateAllExpa();
            hpBar.CheckOpenWeapons();
        }
        else
        {
            // The intro scene skips the HP bar lookup and the delayed DialogueLua reads.
            if (SceneManager.GetActiveScene().name != "intro")
            {
                hpBar = GUIManager.Instance.giu_HP.GetComponent<HealthBar>();
                StartCoroutine(SmallPauseOnStart());
            }
        }
    }

    /// <summary>
    /// Each yield return 0 waits one frame, so the DialogueLua reads below happen seven frames
    /// after Start rather than inside it.
    /// </summary>
    IEnumerator SmallPauseOnStart()
    {
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        // The weapon count is read first so CheckOpenWeapons sees it. Inventory, combos and buffs
        // follow.
        weaponsToUse = DialogueLua.GetItemField("item_weapon", "count").AsInt;

        GUIManager.Instance.giu_HP.GetComponent<HealthBar>().CheckOpenWeapons();
        inventoryItems = DialogueLua.GetVariable("inventory").AsString;
        CheckComboLevels();
        CheckBuff();
    }

    /// <summary>
    /// A quest state of "success" turns on the matching flag and GUI buff. Both buffs can be on at
    /// once, and neither is turned off here.
    /// </summary>
    public void CheckBuff()
    {
        if (DialogueLua.GetLocalizedQuestField("9_RabbitBuff", "State").AsString == "success")
        {
            GUIManager.Instance.SetBuff(true);
            ifRabbitBuff = true;
        }
        if (DialogueLua.GetLocalizedQuestField("9_CrockoBuff", "State").AsString == "success")
        {
            GUIManager.Instance.SetBuff(false);
            ifCrockoBuff = true;
        }
    }

    /// <summary>
    /// Re-reads the same DialogueLua values as SmallPauseOnStart, except the buffs, in every scene
    /// except intro and credits.
    /// </summary>
    public void OnApplyPersistentData()
    {
        if ((SceneManager.GetActiveScene().name != "intro") && (SceneManager.GetActiveScene().name != "credits"))
        {
            weaponsToUse = DialogueLua.GetItemField("item_weapon", "count").AsInt;
            GUIManager.Instance.giu_HP.GetComponent<HealthBar>().CheckOpenWeapons();
            inventoryItems = DialogueLua.GetVariable("inventory").AsString;
            CheckComboLevels();
        }
    }

    /// <summary>
    /// Re-reads the Lua variable first so the local copy cannot overwrite changes made elsewhere,
    /// then appends the code and a comma. Duplicates are allowed: "3," plus code 12 gives "3,12,".
    /// </summary>
    public void AddInventoryItem(ItemCodeName someName)
    {
        inventoryItems = DialogueLua.GetVariable("inventory").AsString;
        inventoryItems = inventoryItems + (int)someName + ",";
        DialogueLua.SetVariable("inventory", inventoryItems);
    }

    /// <summary>
    /// Prefixing a comma makes the search match whole codes only. The index found in the prefixed
    /// string equals the code's start in the real one: in "3,12,5," removing 12 finds ",12," at 2,
    /// and Remove(2, 3) leaves "3,5,". Only the first occurrence goes, and a missing code changes
    /// nothing.
    /// </summary>
    public void RemoveInventoryItem(ItemCodeName someName)
    {
        string str = ((int)someName).ToString();

        inventoryItems = DialogueLua.GetVariable("inventory").AsString;
        int index = ("," + inventoryItems).IndexOf("," + str + ",");
        if (index != -1)
        {
            inventoryItems = inventoryItems.Remove(index, str.Length + 1);
            DialogueLua.SetVariable("inventory", inventoryItems);
        }
    }

    public string GetInventoryObjects()
    {
        return inventoryItems;
    }

    /// <summary>
    /// Linear search that returns the first object whose codeName matches, or null.
    /// </summary>
    public GameObject GetItemFromCodename(int someName)
    {
        for (int i = 0; i < ItemsDictionary.Count; i++)
        {
            if (ItemsDictionary[i].GetComponent<Item>().codeName == (ItemCodeName)someName)
            {
                return ItemsDictionary[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Color 0 gives damage_attack3 (30), color 2 gives damage_attack1 (20), and any other color
    /// gives 1.
    /// </summary>
    public int GetWeaponDamage(int someColor)
    {
        if (someColor == 0)
        {
            return damage_attack3;
        }
        else
        {
            if (someColor == 2)
            {
                return damage_attack1;
            }
        }
        return 1;
    }

    public void UpdateHpBar()
    {
        hpBar.UpdateAllExpa();
    }

    /// <summary>
    /// Color 0 raises attack 3, 1 raises attack 2, and 2 raises attack 1. Experience must exceed
    /// the next level's price, not just equal it. It then resets to 0, so even a large someCount
    /// gains at most one level. Example: attack 2 at level 0 with 40 experience, plus 1, gives 41
    /// &gt; 40, so level 1 with experience 0.
    /// </summary>
    public void AddWeaponExpa(int someColor, int someCount = 1)
    {
        // The snapshot must be taken before any level changes, so AddLvlUPAnima can tell which
        // combos this level up unlocks.
        combosFlags = new []{XXB, XXY, BBA, XXA, YXX, XBB, BXX, XBY};
        if (someColor == 0)
        {
            // BLUE LASER
            if (totalLevels - 1 == levelOf_Attack3)
            {
                return;
            }

            expa_Attack3 += someCount;
            if (expa_Attack3 > prices_attack3[levelOf_Attack3 + 1])
            {
                // In arena mode level 7 is a cap: experience is held at the level-8 price and the
                // level never rises.
                if (ifArenaMode && levelOf_Attack3 == 7)
                {
                    expa_Attack3 = prices_attack3[levelOf_Attack3 + 1];
                    hpBar.UpdateAllExpa();
                    return;
                }
                // Reset before the level rises and before AddLvlUPAnima recomputes the combos.
                expa_Attack3 = 0;
                levelOf_Attack3 += 1;
                AddLvlUPAnima(someColor);
            }
        }
        else
        {
            if (someColor == 1)
            {
                // RED FIST
                if (totalLevels - 1 == levelOf_Attack2)
                {
                    return;
                }

                expa_Attack2 += someCount;
                if (expa_Attack2 > prices_attack2[levelOf_Attack2 + 1])
                {
                    if (ifArenaMode && levelOf_Attack2 == 7)
                    {
                        expa_Attack2 = prices_attack2[levelOf_Attack2 + 1];
                        hpBar.UpdateAllExpa();
                        return;
                    }
                    expa_Attack2 = 0;
                    levelOf_Attack2 += 1;
                    AddLvlUPAnima(someColor);
                }
            }
            else
            {
                if (someColor == 2)
                {
                    // GOLDEN LASER
                    if (totalLevels - 1 == levelOf_Attack1)
                    {
                        return;
                    }

                    expa_Attack1 += someCount;
                    if (expa_Attack1 > prices_attack1[levelOf_Attack1 + 1])
                    {
                        if (ifArenaMode && levelOf_Attack1 == 7)
                        {
                            expa_Attack1 = prices_attack1[levelOf_Attack1 + 1];
                            hpBar.UpdateAllExpa();
                            return;
                        }
                        expa_Attack1 = 0;
                        levelOf_Attack1 += 1;
                        AddLvlUPAnima(someColor);
                    }
                }
            }

        }
        // Reached on every path except the early returns for the level cap and the arena cap.
        hpBar.UpdateAllExpa();
    }

    /// <summary>
    /// CheckComboLevels updates the flags, then each flag is compared with the snapshot in
    /// combosFlags, and the first two indices that changed are kept. Example: attack 1 reaching
    /// level 1 sets XXA at index 3, giving SetNewCombo("XXA", ""). The name array must stay in the
    /// same order as both flag arrays.
    /// </summary>
    void AddLvlUPAnima(int rgb)
    {
        CheckComboLevels();

        GameObject lvlUPObj;
        bool[] newCombos = new[] { XXB, XXY, BBA, XXA, YXX, XBB, BXX, XBY };
        string[] combosNames = new[] { "XXB", "XXY", "BBA", "XXA", "YXX", "XBB", "BXX", "XBY" };

        foreach (var VARIABLE in combosFlags)
        {
            print(VARIABLE);
        }
        print("-----------");

        foreach (var VARIABLE in newCombos)
        {
            print(VARIABLE);
        }
        int someCombo = -1, anotherCombo = -1;
        for (int i = 0; i < newCombos.Length; i++)
        {
            if (combosFlags[i] != newCombos[i])
            {
                if (someCombo == -1)
                {
                    someCombo = i;
                }
                else
                {
                    anotherCombo = i;
                    break;
                }
            }
        }

        // rgb 0 spawns lvlUP_r, 1 spawns lvlUP_g, and any other value spawns lvlUP_b, each two
        // units along +Z from player one.
        if (rgb == 0)
        {
            lvlUPObj = Instantiate(lvlUP_r, Player.transform.position + Vector3.forward * 2, new Quaternion(0,0,0,0));
        }
        else
        if (rgb == 1)
        {
            lvlUPObj = Instantiate(lvlUP_g, Player.transform.position + Vector3.forward * 2, new Quaternion(0, 0, 0, 0));
        }
        else
        {
            lvlUPObj = Instantiate(lvlUP_b, Player.transform.position + Vector3.forward * 2, new Quaternion(0, 0, 0, 0));
        }

        // With no changed combo, no combo names are passed. The second name stays empty when only
        // one combo changed.
        if (someCombo != -1)
        {
            string anotherCombo_s = string.Empty;
            if (anotherCombo != -1)
            {
                anotherCombo_s = combosNames[anotherCombo];
            }
            lvlUPObj.GetComponent<LvlUP>().SetNewCombo(combosNames[someCombo], anotherCombo_s);
        }

    }

    /// <summary>
    /// Combos unlock at weapon-level thresholds; for example, XXY needs attack 1 at 3 and attack 2
    /// at 2. Flags are only ever raised, so lower levels do not lock combos again.
    /// </summary>
    public void CheckComboLevels()
    {
        if (levelOf_Attack1 >= 1)
        {
            XXA = true;
        }
        if (levelOf_Attack3 >= 1)
        {
            BBA = true;
        }
        if ((levelOf_Attack1 >= 3) && (levelOf_Attack2 >= 2))
        {
            XXY = true;
        }
        if ((levelOf_Attack1 >= 4) && (levelOf_Attack3 >= 3))
        {
            XXB = true;
        }
        if ((levelOf_Attack1 >= 5) && (levelOf_Attack3 >= 4))
        {
            BXX = true;
        }
        if ((levelOf_Attack1 >= 6) && (levelOf_Attack3 >= 6) && (levelOf_Attack2 >= 6))
        {
            XBY = true;
        }
        if ((levelOf_Attack1 >= 6) && (levelOf_Attack3 >= 7))
        {
            XBB = true;
        }
        if ((levelOf_Attack1 >= 7) && (levelOf_Attack2 >= 7))
        {
            YXX = true;
        }

        // Once all eight are set outside arena, every later call repeats the achievement unlock.
        if (XBY && XXA && XXY && XXB && BXX && XBB && BBA && YXX && (!ifArenaMode))
        {
            Instance.SetAch_achive_swordmaster_6();
        }

    }

    /// <summary>
    /// Replaces the count instead of adding to it, and also stores it in BetweenSceneData.
    /// </summary>
    public void AddWeaponsToUse(int someInt)
    {
        weaponsToUse = someInt;
        BetweenSceneData.Instance.weaponsToUse = weaponsToUse;
    }

    /// <summary>
    /// Each call adds one upgrade, then asks the player's health component to update.
    /// </summary>
    public void AddUpgradeHP()
    {
        upg_HP++;
        Player._HealthPlayer.UpdateHp();
    }
    /// <summary>
    /// Adds 20 at each of 5, 10 and 15 upgrades, up to 60. With upg_HP at 12 the bonus is 40, so
    /// GetMaxHeath returns 140 with the default healthMax.
    /// </summary>
    int CalcBonusHp()
    {
        int calcBonus = 0;

        if (upg_HP >= 5)
        {
            calcBonus += 20;
        }
        if (upg_HP >= 10)
        {
            calcBonus += 20;
        }
        if (upg_HP >= 15)
        {
            calcBonus += 20;
        }

        return calcBonus;
    }
    /// <summary>
    /// Same steps for mana upgrades.
    /// </summary>
    int CalcBonusMana()
    {
        int calcBonus = 0;

        if (upg_MP >= 5)
        {
            calcBonus += 20;
        }
        if (upg_MP >= 10)
        {
            calcBonus += 20;
        }
        if (upg_MP >= 15)
        {
            calcBonus += 20;
        }

        return calcBonus;
    }

    public int GetMaxHeath()
    {
        return healthMax + CalcBonusHp();
    }

    public int GetCurrentHealth()
    {
        return healthNow;
    }

    public int GetMaxMana()
    {
        return manaMax + CalcBonusMana();
    }

    public int GetCurrentMana()
    {
        return manaNow;
    }

    public void AddMoney(int someCost)
    {
        dreamMoney += someCost;
    }

    /// <summary>
    /// Clamps at 0, so overspending is accepted but never leaves a negative balance.
    /// </summary>
    public void SpendMoney(int someInt)
    {
        dreamMoney -= someInt;
        if (dreamMoney < 0)
        {
            dreamMoney = 0;
        }
    }

    /// <summary>
    /// Time.timeScale carries across scene loads, so it is set back to 1 before loading in case a
    /// pause or slow lowered it.
    /// </summary>
    public void RestartLevel()
    {
        Time.timeScale = 1;
        GameSaver.LoadGame(1);
    }

    /// <summary>
    /// Arena reloads its scene directly. Other modes reload through GameSaver with argument 0,
    /// where RestartLevel passes 1.
    /// </summary>
    public void RestartGame()
    {
        if (ifArenaMode)
        {
            Instance.Paused = false;
            Time.timeScale = 1;
            SceneManager.LoadScene("Arena");
        }
        else
        {
            
            Time.timeScale = 1;
            GameSaver.LoadGame(0);
        }
    }

    /// <summary>
    /// Clamps to the manaMax field itself, without the upgrade bonus that GetMaxMana adds.
    /// </summary>
    public void AddMP(int someInt)
    {
        manaNow += someInt;
        if (manaNow > manaMax)
        {
            manaNow = manaMax;
        }
    }

    /// <summary>
    /// Returns true when mana exactly covers the cost, such as 10 mana for a cost of 10.
    /// </summary>
    public bool ChechIfHasMana(int someInt)
    {
        if ((manaNow - someInt) < 0)
        {
            return false;
        }

        return true;
    }

    public void MinusMana(int someInt)
    {
        manaNow -= someInt;
        if (manaNow < 0)
        {
            manaNow = 0;
        }
    }

    /// <summary>
    /// Reset leaves CanMove false, so it is set back to true here before Level1 loads.
    /// </summary>
    public void FullLevelRestart()
    {
        Reset();
        CanMove = true;
        ifWaitShake = false;
        Time.timeScale = 1;
        Instance.Paused = false;
        SceneManager.LoadScene("Level1");
    }
    public void ToLevelOne()
    {
        SceneManager.LoadScene("Level1");
    }

    /// <summary>
    /// StopCoopMode removes the second player first, and Reset leaves movement frozen. The
    /// SequenceTrigger on this object then runs the exit sequence.
    /// </summary>
    public void ExitToMenu()
    {
        StopCoopMode();
        Instance.ifCoopMode = false;
        Reset();
        Instance.Paused = false;
        Time.timeScale = 1;
        GetComponent<SequenceTrigger>().OnUse();
    }

    #region Singleton

    /// <summary>
    /// Finds the scene's GameManager on first use and caches it. A destroyed instance compares
    /// equal to null in Unity, so the lookup then runs again.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Changes only the TimeScale property, not Time.timeScale. Callers that need real time
    /// restored set it themselves.
    /// </summary>
    public void Reset()
    {
        TimeScale = 1;
        Paused = false;
        CanMove = false;
    }

    #endregion

    /// <summary>
    /// The initial aim is +X or -X, from the sign of the player's x scale. The cursor is parented
    /// to the player and zeroed locally so it follows them.
    /// </summary>
    public void AddTargetCursor(bool someIfSecond)
    {
        if (someIfSecond == false)
        {
            TargetVector = new Vector3(Mathf.Sign(Instance.Player.gameObject.transform.localScale.x), 0, 0);
            TargetCursorObj = Instantiate(TargetCursor, Vector3.right, Player.transform.rotation);
            TargetCursorObj.transform.parent = Instance.Player.gameObject.transform;
            TargetCursorObj.transform.localPosition = Vector3.zero;
        }
        else
        {
            TargetVector_2 = new Vector3(Mathf.Sign(Instance.Player_2.gameObject.transform.localScale.x), 0, 0);
            TargetCursorObj_2 = Instantiate(TargetCursor, Vector3.right, Player_2.transform.rotation);
            TargetCursorObj_2.transform.parent = Instance.Player_2.gameObject.transform;
            TargetCursorObj_2.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// A zero vector is ignored, so the cursor keeps its last aim. The input is flattened to XZ and
    /// its angle from +X taken (0 to 180), negated when z is negative. It is negated again when the
    /// player faces left, and the cursor is mirrored on X. Example: (0, 0, 1) gives 90, or -90 for
    /// a left-facing player.
    /// </summary>
    public void MoveTargetCursor(Vector3 someVec, bool someIfSecond)
    {
        if (someIfSecond == false)
        {
            if (someVec == Vector3.zero)
            {
                return;
            }

            TargetVector = someVec;
            TargetVector.y = 0;
            TargetAngle = Vector3.Angle(new Vector3(1, 0, 0), TargetVector);

            if (TargetVector.z < 0)
            {
                TargetAngle = -TargetAngle;
            }

            if (Player.transform.localScale.x < 0)
            {
                TargetCursorObj.transform.localScale = new Vector3(-1, TargetCursorObj.transform.localScale.y, 1);
                TargetAngle = -TargetAngle;
            }
            else
            {
                TargetCursorObj.transform.localScale = new Vector3(1, TargetCursorObj.transform.localScale.y, 1);
            }

            // The rotation is replaced, not accumulated, then set to a 90 degree tilt on X plus
            // the angle on Z.
            TargetCursorObj.transform.rotation = new Quaternion(0, 0, 0, 0);
            TargetCursorObj.transform.Rotate(90, 0, TargetAngle);
        }
        else
        {
            if (someVec == Vector3.zero)
            {
                return;
            }

            TargetVector_2 = someVec;
            TargetVector_2.y = 0;
            TargetAngle_2 = Vector3.Angle(new Vector3(1, 0, 0), TargetVector_2);

            if (TargetVector_2.z < 0)
            {
                TargetAngle_2 = -TargetAngle_2;
            }

            if (Player_2.transform.localScale.x < 0)
            {
                TargetCursorObj_2.transform.localScale = new Vector3(-1, TargetCursorObj_2.transform.localScale.y, 1);
                TargetAngle_2 = -TargetAngle_2;
            }
            else
            {
                TargetCursorObj_2.transform.localScale = new Vector3(1, TargetCursorObj_2.transform.localScale.y, 1);
            }

            TargetCursorObj_2.transform.rotation = new Quaternion(0, 0, 0, 0);
            TargetCursorObj_2.transform.Rotate(90, 0, TargetAngle_2);
        }
    }

    /// <summary>
    /// Only Time.timeScale changes. The TimeScale property stays as it is.
    /// </summary>
    public void SetTimeScale(float newTimeScale)
    {
        Time.timeScale = newTimeScale;
    }

    public void ResetTimeScale()
    {
        Time.timeScale = 1;
    }

    /// <summary>
    /// Toggles the pause. Opening is refused while player one is in a dialogue zone. Closing shuts
    /// every GUI screen and restores a time scale of 1.
    /// </summary>
    public void Pause()
    {
        if (Instance.Paused == false)
        {
            if (Player.BehaviorState.InDialogueZone)
            {
                return;
            }
            GUIManager.Instance.AddPauseScren();
            Instance.SetTimeScale(0f);
            Instance.Paused = true;
        }
        else
        {
            GUIManager.Instance.CloseAll();
            Instance.ResetTimeScale();
            Instance.Paused = false;
        }
    }

    public void FreezeCharacter()
    {
        Instance.CanMove = false;
    }

    /// <summary>
    /// Disables the parent room manager's object and shows the restart screen.
    /// </summary>
    public void DoDeath()
    {
        isDead = true;
        parentRoomManager.gameObject.SetActive(false);
        GUIManager.Instance.AddRestartScren();
    }

    /// <summary>
    /// The HP GUI is hidden in the real world and shown otherwise. HideBloodCorners is sent before
    /// hiding it or after showing it.
    /// </summary>
    public void ChangeUISkin()
    {
        if (IfRealWorld)
        {
            GUIManager.Instance.giu_HP.SendMessage("HideBloodCorners");
        }

        GUIManager.Instance.giu_HP.SetActive(!IfRealWorld);
        if (!IfRealWorld)
        {
            GUIManager.Instance.giu_HP.SendMessage("HideBloodCorners");
        }
    }

    /// <summary>
    /// someBool true means not the real world: the map shows and the skins switch. The second
    /// player never gets the hospital skin. The ChangeWorld event goes out last, after all state
    /// has changed.
    /// </summary>
    public void ChangeWorld(bool someBool, bool ifHospital = false)
    {
        IfRealWorld = !someBool;
        GUIManager.Instance.gUIMap.HideOrShow(!IfRealWorld);
        Player.ChangeSkin(someBool, ifHospital);
        if (ifCoopMode)
        {
            Player_2.ChangeSkin(someBool, false);
        }
        ChangeUISkin();
        EventManager.TriggerEvent("ChangeWorld");
    }

    public void DebugTeleportTo(int someInt)
    {
        Player.transform.position = DebugTeleportPoss[someInt].position;
        if (ifCoopMode)
        {
            Player_2.transform.position = DebugTeleportPoss[someInt].position;
        }
    }

    /// <summary>
    /// Duplicates are not checked.
    /// </summary>
    public void AddPortal(CheckPoint somePortal)
    {
        portals.Add(somePortal);
    }

    /// <summary>
    /// Advances first, then wraps, so with three portals successive calls return 1, 2, 0, 1.
    /// </summary>
    public CheckPoint GetPortal()
    {
        portalNum += 1;
        if (portalNum == portals.Count)
        {
            portalNum = 0;
        }
        return (CheckPoint)portals[portalNum];
    }

    /// <summary>
    /// Deactivates each registered portal but keeps it in the list.
    /// </summary>
    public void DeactivatePortals()
    {
        foreach (CheckPoint portal in portals)
        {
            portal.Deactivate();
        }
    }

    public void SetInteractiveObject(MonoBehaviour someScript)
    {
        InteractiveObject = someScript;
    }

    public void RemoveAllInteractiveObjects()
    {
        InteractiveObject = null;
    }

    /// <summary>
    /// Clears only when the leaving script is the registered one, so a newer registration survives
    /// an older one leaving.
    /// </summary>
    public void RemoveInteractiveObject(MonoBehaviour someScript)
    {
        if (someScript == InteractiveObject)
        {
            InteractiveObject = null;
        }
    }

    public MonoBehaviour GetInteractiveObject()
    {
        return InteractiveObject;
    }

    /// <summary>
    /// ifQteGame stays in step with whether QteGame is set.
    /// </summary>
    public void StartQte(Qte someQte)
    {
        QteGame = someQte;
        ifQteGame = true;
    }

    public void EndQte()
    {
        QteGame = null;
        ifQteGame = false;
    }

    /// <summary>
    /// 0 means red, 1 green and 2 blue. Other values do nothing, here and in RemoveKey.
    /// </summary>
    public void AddKey(int someColor)
    {
        if (someColor == 0)
        {
            ifHasKeyRed = true;
        }
        if (someColor == 1)
        {
            ifHasKeyGreen = true;
        }
        if (someColor == 2)
        {
            ifHasKeyBlue = true;
        }
    }

    public void RemoveKey(int someColor)
    {
        if (someColor == 0)
        {
            ifHasKeyRed = false;
        }
        if (someColor == 1)
        {
            ifHasKeyGreen = false;
        }
        if (someColor == 2)
        {
            ifHasKeyBlue = false;
        }
    }

    /// <summary>
    /// Toggles fly mode after clearing the camera targets. Entering stops the player and spawns
    /// colorsStates[0] at its position as the camera target. Leaving moves the player to that
    /// object, destroys it and follows the player again.
    /// </summary>
    public void DoFlyMode()
    {
        ifFlyMode = !ifFlyMode;
        Camera.RemoveAllCameraTargets();

        if (ifFlyMode)
        {
            Player.Move(Vector3.zero);
            PlayerFly = Instantiate(colorsStates[0], Player.transform.position, Player.transform.localRotation);
            Camera.AddCameraTarget(PlayerFly.transform);
        }
        else
        {
            Player.Move(Vector3.zero);
            Player.transform.position = PlayerFly.transform.position;
            Destroy(PlayerFly);
            Camera.AddCameraTarget(Player.gameObject.transform);
        }
    }

    /// <summary>
    /// Each frame it shows the arena clock in whole seconds and pulls the co-op players together
    /// beyond 22 units. It also counts down the time slow.
    /// </summary>
    void Update()
    {
        if (ifArenaMode)
        {
            arenaTime += Time.deltaTime;
            GUIManager.Instance.ChangeArenaTime((int)arenaTime);
        }

        if (ifCoopMode && Vector3.Distance(Player.transform.position, Player_2.transform.position) > 22)
        {
            TeleportPlayerToPlayer();
        }

        // Time.deltaTime is scaled, so a slow lasts longer in real time: 0.5 s at 0.7 ends after
        // about 0.71 real seconds. Paused freezes the countdown.
        if (timeSlowTimer > 0 & !Paused)
        {
            timeSlowTimer -= Time.deltaTime;

            if (timeSlowTimer <= 0)
            {
                timeSlowTimer = 0;
                ResetTimeScale();
                if (ifWaitShake)
                {
                    ifWaitShake = false;
                    Camera.addShake("redHit");
                }
            }
            else
            {
                // Reapplied every frame, so a change to Time.timeScale elsewhere is overwritten
                // until the slow ends.
                Time.timeScale = timeSlowKoef;
                TimeScale = timeSlowKoef;
            }
        }
    }

    /// <summary>
    /// Shakes at once if no slow is running; otherwise the shake waits for Update to end the slow.
    /// </summary>
    public void AddShakeAfterTimeSlow()
    {
        if (timeSlowTimer <= 0)
        {
            Camera.addShake("redHit");
        }
        else
        {
            ifWaitShake = true;
        }
    }

    /// <summary>
    /// Slow factor used by Update. It stays 1 until the first StartTimeSlow.
    /// </summary>
    float timeSlowKoef = 1f;
    /// <summary>
    /// Ignored while a slow runs, so the first request keeps its length and factor.
    /// </summary>
    public void StartTimeSlow(float someTime, float someSlowKoef = 0.7f)
    {
        if (timeSlowTimer <= 0)
        {
            timeSlowTimer = someTime;
            timeSlowKoef = someSlowKoef;
        }
    }

    public void DoFullGameRestart()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void TeleportWithFadeInOutAbbys()
    {
        // GetRandomRoom is passed to the fade as its callback.
        Camera.DoFadeIn(1f, 0, AbbysManager.Instance.GetRandomRoom);
    }

    public void OnlyFadeInOut(float someTime, float somePause = 0)
    {
        Camera.DoFadeIn(someTime, somePause);
    }

    /// <summary>
    /// Same teardown as leaving co-op in StartCoopMode, except that StartCoopHP(false) is not
    /// called.
    /// </summary>
    public void SetEndOfTheGame_coopOff(bool someBool)
    {
        ifGameEnd_coopOff = someBool;
        if (ifGameEnd_coopOff)
        {
            if (ifCoopMode)
            {
                Camera.RemoveAllCameraTargets();
                Camera.AddCameraTarget(Player.transform);
                Destroy(Player_2.gameObject);
                Player_2 = null;
                Player.gameObject.GetComponent<InputController>().CheckControllers();
                ifCoopMode = false;
            }
        }
    }

    /// <summary>
    /// StartCoopMode toggles, so it is called only while co-op is on.
    /// </summary>
    public void StopCoopMode()
    {
        if (ifCoopMode)
        {
            StartCoopMode();
        }
    }

    /// <summary>
    /// Toggles co-op. On: the second player spawns at player one and is flagged as second. It is
    /// added as a camera target, both input controllers rescan, and shared HP starts. Off: the
    /// camera follows player one alone, the second player is destroyed, and input rescans.
    /// </summary>
    public void StartCoopMode()
    {
        ifCoopMode = !ifCoopMode;

        if (ifCoopMode)
        {
            Player_2 = Instantiate(CoopPlayer_obj, Player.transform.position, new Quaternion(0, 0, 0, 0)).GetComponent<PlayerCotroller>();
            Player_2.ifSecondPlayer = true;
            Camera.AddCameraTarget(Player_2.transform, 0.6f, 0.6f);
            Player.gameObject.GetComponent<InputController>().CheckControllers();
            Player_2.gameObject.GetComponent<InputController>().CheckControllers();
            Player._HealthPlayer.StartCoopHP(true);
        }
        else
        {
            Camera.RemoveAllCameraTargets();
            Camera.AddCameraTarget(Player.transform);
            Destroy(Player_2.gameObject);
            Player_2 = null;
            Player.gameObject.GetComponent<InputController>().CheckControllers();
            Player._HealthPlayer.StartCoopHP(false);
        }
    }

    public void TeleportPlayerToPlayer()
    {
        if (ifCoopMode)
        {
            Player_2.transform.position = Player.transform.position;
        }
    }

    /// <summary>
    /// someIfSecond true moves player one onto player two, and false does the reverse.
    /// </summary>
    public void TeleportAnotherPlayerToPlayer(bool someIfSecond)
    {
        if (ifCoopMode)
        {
            if (someIfSecond)
            {
                Player.transform.position = Player_2.transform.position;
            }
            else
            {
                Player_2.transform.position = Player.transform.position;
            }
        }
    }

    public void AddGodWeaponMode()
    {
        ifGodWeaponMode = !ifGodWeaponMode;
    }

    /// <summary>
    /// Each achievement setter stores its flag in DialogueLua, then unlocks it through
    /// StatsAndAchievements.
    /// </summary>
    public void SetAch_achive_miss_0()
    {
        DialogueLua.SetVariable("achive_miss_0", true);
        print("achive_miss_0");
        StatsAndAchievements.Instance.UnlockAchievement("achive_miss_0");
    }
    public void SetAch_achive_alone_1()
    {
        DialogueLua.SetVariable("achive_alone_1", true);

        print("achive_alone_1");
        StatsAndAchievements.Instance.UnlockAchievement("achive_alone_1");
    }
    public void SetAch_achive_madness_2()
    {
        DialogueLua.SetVariable("achive_madness_2", true);

        print("achive_madness_2");
        StatsAndAchievements.Instance.UnlockAchievement("achive_madness_2");
    }
    public void SetAch_achive_bestshow_3()
    {
        DialogueLua.SetVariable("achive_bestshow_3", true);

        print("achive_bestshow_3");
        StatsAndAchievements.Instance.UnlockAchievement("achive_bestshow_3");
    }
    public void SetAch_achive_newadventure_4()
    {
        DialogueLua.SetVariable("achive_newadventure_4", true);

        print("achive_newadventure_4");
        StatsAndAchievements.Instance.UnlockAchievement("achive_newadventure_4");
    }
    public void SetAch_achive_startmad_5()
    {
        DialogueLua.SetVariable("achive_startmad_5", true);

        print("achive_startmad_5");
        StatsAndAchievements.Instance.UnlockAchievement("achive_startmad_5");
    }
    public void SetAch_achive_swordmaster_6()
    {
        DialogueLua.SetVariable("achive_swordmaster_6", true);

        print("achive_swordmaster_6");
        StatsAndAchievements.Instance.UnlockAchievement("achive_swordmaster_6");
    }
    /// <summary>
    /// Unlocks only while the tracking flag kept by SetVarForAch_7 is still true.
    /// </summary>
    public void SetAch_achive_hatecristals_7()
    {
        if (GetVarForAch_7())
        {
            DialogueLua.SetVariable("achive_hatecristals_7", true);

            print("achive_hatecristals_7");
            StatsAndAchievements.Instance.UnlockAchievement("achive_hatecristals_7");
        }
    }
    public void SetAch_achive_enemyesdead_8()
    {
        if (GetVarForAch_8())
        {
            DialogueLua.SetVariable("achive_enemyesdead_8", true);

            print("achive_enemyesdead_8");
            StatsAndAchievements.Instance.UnlockAchievement("achive_enemyesdead_8");
        }
    }
    public void SetAch_achive_mastermind_9()
    {
        if (GetVarForAch_9())
        {
            DialogueLua.SetVariable("achive_mastermind_9", true);

            print("achive_mastermind_9");
            StatsAndAchievements.Instance.UnlockAchievement("achive_mastermind_9");
        }
    }
    /// <summary>
    /// Counts every call and unlocks on exactly the 20th, so later calls do not repeat it.
    /// </summary>
    public void SetAch_achive_20enemiescoop_10()
    {
        int counter = DialogueLua.GetVariable("achive_20enemiescoop_10").AsInt + 1;
        DialogueLua.SetVariable("achive_20enemiescoop_10", counter);
        if (counter == 20)
        {
            print("achive_20enemiescoop_10");
            StatsAndAchievements.Instance.UnlockAchievement("achive_20enemiescoop_10");
        }
    }
    public void SetAch_achive_coopdeath_11()
    {
        DialogueLua.SetVariable("achive_coopdeath_11", true);

        print("achive_coopdeath_11");
        StatsAndAchievements.Instance.UnlockAchievement("achive_coopdeath_11");
    }
    /// <summary>
    /// Not counted in arena. Unlocks on exactly the 5th call.
    /// </summary>
    public void SetAch_achive_coopbosses_12()
    {
        if (ifArenaMode)
        {
            return;
        }
        int counter = DialogueLua.GetVariable("achive_coopbosses_12").AsInt + 1;
        DialogueLua.SetVariable("achive_coopbosses_12", counter);

        if (counter == 5)
        {
            print("achive_coopbosses_12");
            StatsAndAchievements.Instance.UnlockAchievement("achive_coopbosses_12");
        }
    }
    /// <summary>
    /// Unlocks on exactly the 50th call.
    /// </summary>
    public void SetAch_achive_frostdeath_13()
    {
            int counter = DialogueLua.GetVariable("achive_frostdeath_13").AsInt + 1;
            DialogueLua.SetVariable("achive_frostdeath_13", counter);

            if (counter == 50)
            {
                print("achive_frostdeath_13");
                StatsAndAchievements.Instance.UnlockAchievement("achive_frostdeath_13");
            }
    }
    /// <summary>
    /// Marks tree someInt. Only trees 0, 1 and 2 are checked, and all three must be marked.
    /// </summary>
    public void SetAch_achive_nottodaystan_14(int someInt)
    {
        DialogueLua.SetVariable("achive_nottodaystan_14_tree" + someInt, true);

        bool var0 = DialogueLua.GetVariable("achive_nottodaystan_14_tree" + 0).AsBool;
        bool var1 = DialogueLua.GetVariable("achive_nottodaystan_14_tree" + 1).AsBool;
        bool var2 = DialogueLua.GetVariable("achive_nottodaystan_14_tree" + 2).AsBool;

        if ((var0) && (var1) && (var2))
        {
            DialogueLua.SetVariable("achive_nottodaystan_14", true);
            StatsAndAchievements.Instance.UnlockAchievement("achive_nottodaystan_14");
            print("achive_nottodaystan_14");
        }
    }
    public void SetAch_achive_arenadone_15()
    {
        DialogueLua.SetVariable("achive_arenadone_15", true);

        StatsAndAchievements.Instance.UnlockAchievement("achive_arenadone_15");
        print("achive_arenadone_15");
    }

    /// <summary>
    /// Once the flag is false it stays false: a true flag takes someBool, and a false one is
    /// written false again. The same holds for SetVarForAch_8 and SetVarForAch_9.
    /// </summary>
    public void SetVarForAch_7(bool someBool)
    {
        if (GetVarForAch_7())
        {
            DialogueLua.SetVariable("achive_hatecristals_7_ifgowell", someBool);
        }
        else
        {
            DialogueLua.SetVariable("achive_hatecristals_7_ifgowell", false);
        }
    }
    public bool GetVarForAch_7()
    {
        return DialogueLua.GetVariable("achive_hatecristals_7_ifgowell").AsBool;
    }

    public void SetVarForAch_8(bool someBool)
    {
        if (GetVarForAch_8())
        {
            DialogueLua.SetVariable("achive_enemyesdead_8_ifgowell", someBool);
        }
        else
        {
            DialogueLua.SetVariable("achive_enemyesdead_8_ifgowell", false);
        }
    }
    public bool GetVarForAch_8()
    {
        return DialogueLua.GetVariable("achive_enemyesdead_8_ifgowell").AsBool;
    }

    public void SetVarForAch_9(bool someBool)
    {
        if (GetVarForAch_9())
        {
            DialogueLua.SetVariable("achive_mastermind_9_ifgowell", someBool);
        }
        else
        {
            DialogueLua.SetVariable("achive_mastermind_9_ifgowell", false);
        }
    }
    public bool GetVarForAch_9()
    {
        return DialogueLua.GetVariable("achive_mastermind_9_ifgowell").AsBool;
    }

}
