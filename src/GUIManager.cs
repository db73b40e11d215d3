using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scene's HUD and menu screens. Screens kept in the scene are shown or hidden; screens handed
/// in by other scripts (pop-ups, the QTE) are instantiated under this object and destroyed on close.
/// </summary>
public class GUIManager : MonoBehaviour
{
    public static GUIManager Instance { get; private set; }

    public EventSystem eventSystem;
    // HUD carrying the HealthBar.
    public GameObject giu_HP;
    public GUIMap gUIMap;
    public Qte QteScr;

    [Space(10)]
    public GameObject pauseScreen;
    public GameObject restartScreen;
    public GameObject finalScreen;
    public GameObject shopScreen;

    [Space(10)]
    public GameObject bossHpBar;
    public Image bossHpFill;

    [Space(10)]
    public GameObject rabbitBuff;
    public GameObject crockoBuff;
    public Text arenaTimeText;

    GameObject popUpScreen;

    void Awake()
    {
        Instance = this;
    }

    public void AddPauseScren()
    {
        pauseScreen.SetActive(true);
    }

    public void AddRestartScren()
    {
        restartScreen.SetActive(true);
    }

    public void AddFinalScreen()
    {
        finalScreen.SetActive(true);
    }

    public void CloseAll()
    {
        pauseScreen.SetActive(false);
        restartScreen.SetActive(false);
        finalScreen.SetActive(false);
        shopScreen.SetActive(false);
        if (popUpScreen != null)
        {
            Destroy(popUpScreen);
        }
    }

    /// <summary>
    /// true shows the bar full at the start of a fight, false hides it.
    /// </summary>
    public void AddBossHpBar(bool someBool)
    {
        bossHpBar.SetActive(someBool);
        bossHpFill.fillAmount = 1f;
    }

    public void UpdateBossHpBar(int hp, int hpMax)
    {
        bossHpFill.fillAmount = (float)hp / hpMax;
    }

    public void RemoveBossHpBar()
    {
        bossHpBar.SetActive(false);
    }

    /// <summary>
    /// true shows the rabbit buff, false the crocko buff (GameManager.CheckBuff).
    /// </summary>
    public void SetBuff(bool someBool)
    {
        if (someBool)
        {
            rabbitBuff.SetActive(true);
        }
        else
        {
            crockoBuff.SetActive(true);
        }
    }

    public void ChangeArenaTime(int seconds)
    {
        arenaTimeText.text = seconds.ToString();
    }

    public void AddPopUpScreen(GameObject popUp)
    {
        popUpScreen = Instantiate(popUp, transform);
    }

    /// <summary>
    /// Each call from a trader opens the shop if it is closed and closes it if it is open.
    /// </summary>
    public void AddRemoveShop(GameObject shop)
    {
        shopScreen.SetActive(!shopScreen.activeSelf);
    }

    /// <summary>
    /// The caller then points QteScr.backScript at itself to get the result.
    /// </summary>
    public void AddQteScren(GameObject qte)
    {
        QteScr = Instantiate(qte, transform).GetComponent<Qte>();
    }

    public void CloseQte()
    {
        if (QteScr != null)
        {
            Destroy(QteScr.gameObject);
            GameManager.Instance.EndQte();
        }
    }

    public void StartGuiMap(Transform target, int someInt)
    {
        gUIMap.SetTarget(target, someInt);
    }

    public void HideGuiMap()
    {
        gUIMap.SetTarget(null, 0);
    }
}
