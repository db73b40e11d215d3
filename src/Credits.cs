/*
 * Scrolls the credits upward every frame and, one second after start, picks an ending from
 * Dialogue System quest and item fields or from testEndNum, showing that ending's objects and
 * setting its achievement. Once endPoint rises above y 220, ending 1 reveals end_1 and any other
 * ending fires the attached SequenceTrigger. A key press fires the trigger at once, and ifEnd and
 * ifClosingCredits stop the scroll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Credits : MonoBehaviour
{
    public GameObject credits;
    public GameObject happyEnd;
    public Transform endPoint;
    public GameObject end_1;
    public GameObject end_2;
    public GameObject end_3;
    public GameObject end_4;
    private int endNum;
    private bool ifEnd;
    private bool ifClosingCredits;
    public float speed = 1f;

    public int testEndNum;

    /// <summary>
    /// All ending objects start hidden so only the one chosen later becomes visible.
    /// </summary>
    void Awake()
    {
        end_1.SetActive(false);
        end_2.SetActive(false);
        end_3.SetActive(false);
        end_4.SetActive(false);
        happyEnd.SetActive(false);

    }

    void Start()
    {
        // Opened from the menu, no ending is calculated, so endNum stays 0 and EndOfCredits fires
        // the trigger rather than showing end_1.
        if (SoundManager.Instance.ifCreditsFromMenu) return;
        StartCoroutine(CalculateEnding());
        SoundManager.Instance.PlayMainMenu();
    }

    private IEnumerator CalculateEnding()
    {
        yield return new WaitForSeconds(1);
        // A positive testEndNum skips the saved state and sets no achievement; a value of 1 shows
        // nothing now and leaves ending 1 for the end of the scroll.
        if (testEndNum > 0)
        {
            if (testEndNum == 2) { end_2.SetActive(true); happyEnd.SetActive(true); }
            else if (testEndNum == 3) { end_3.SetActive(true); }
            else if (testEndNum == 4) { end_4.SetActive(true); }
            endNum = testEndNum;
            yield break;
        }
        string WinedOneOrTwoStanBosses = PixelCrushers.DialogueSystem.DialogueLua.GetQuestField("WinedOneOrTwoStanBosses", "State").AsString;
        string Tree_death = PixelCrushers.DialogueSystem.DialogueLua.GetQuestField("Tree_death", "State").AsString;
        int Ant_Items = PixelCrushers.DialogueSystem.DialogueLua.GetItemField("Ant_Items", "count").AsInt;
        int Rabbit_spices = PixelCrushers.DialogueSystem.DialogueLua.GetItemField("Rabbit_spices", "count").AsInt;
        int Crocko_spices = PixelCrushers.DialogueSystem.DialogueLua.GetItemField("Crocko_spices", "count").AsInt;
        int DemonFlints = PixelCrushers.DialogueSystem.DialogueLua.GetItemField("DemonFlints", "count").AsInt;
        string Bull_deaths_Rabbit = PixelCrushers.DialogueSystem.DialogueLua.GetQuestField("Bull_deaths", "Entry 1 State").AsString;
        string Bull_deaths_Demon = PixelCrushers.DialogueSystem.DialogueLua.GetQuestField("Bull_deaths", "Entry 2 State").AsString;
        // Order matters: with Tree_death at success and three ant items, the first test fails and
        // the third gives ending 4; with success and fewer items, ending 3; otherwise ending 1.
        if (WinedOneOrTwoStanBosses == "success" && Tree_death != "success" && Ant_Items == 3)
        {
            endNum = 2;
            end_2.SetActive(true);
            happyEnd.SetActive(true);
            GameManager.Instance.SetAch_achive_madness_2();
        }
        else if (Tree_death == "success" && Ant_Items != 3)
        {
            endNum = 3;
            end_3.SetActive(true);
            GameManager.Instance.SetAch_achive_bestshow_3();
        }
        else if (Tree_death == "success" && Ant_Items == 3)
        {
            endNum = 4;
            end_4.SetActive(true);
            GameManager.Instance.SetAch_achive_newadventure_4();
        }
        else
        {
            endNum = 1;
        }
    }

    void Update()
    {
        if (ifEnd) return;
        if (ifClosingCredits) return;
        credits.transform.position += Vector3.up * (speed * Time.deltaTime);
        if (endPoint.position.y > 220)
        {
            // Set here so the scroll stops from the next frame whichever path EndOfCredits takes.
            ifEnd = true;
            EndOfCredits();
        }
        if (Input.anyKey)
        {
            ifClosingCredits = true;
            GetComponent<PixelCrushers.DialogueSystem.SequenceTrigger>().OnUse();
        }

    }

    private void EndOfCredits()
    {
        if (ifClosingCredits) return;
        // Ending 1 only reveals end_1; the scroll is then frozen by ifEnd and nothing fires the
        // trigger.
        if (endNum == 1)
        {
            end_1.SetActive(true);
        }
        else
        {
            ifClosingCredits = true;
            GetComponent<PixelCrushers.DialogueSystem.SequenceTrigger>().OnUse();
        }
    }
}
