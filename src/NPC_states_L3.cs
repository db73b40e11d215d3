/*
 * Hides the Bull object in this level unless the 2_speakBull quest succeeded. It is also hidden
 * when the tree has died or the first Bull_deaths entry is finished. Checks run from saved data or
 * five frames after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class NPC_states_L3 : MonoBehaviour
{
    public GameObject Bull;

    private bool ifCheckedSaves;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SmallPauseOnStart());
    }

    private IEnumerator SmallPauseOnStart()
    {
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        if (!ifCheckedSaves)
        {
            DoAllChecks();
        }
    }

    public void OnApplyPersistentData()
    {
        DoAllChecks();
        ifCheckedSaves = true;
    }
    private void DoAllChecks()
    {
        CheckTreeQuest();
        CheckBullQuest();

        // Runs after the quest checks; any one of the three conditions is enough to hide Bull, and
        // nothing here ever reactivates it.
        if (DialogueLua.GetQuestField("2_speakBull", "State").AsString != "success" && Bull != null)
        {
            Bull.SetActive(false);

        }
    }

    public void KillAllAfterTreeDeath()
    {
        // Bull may be left unassigned, so every access to it is null-checked.
        if (Bull != null)
        {
            Bull.SetActive(false);
        }
    }
    private void CheckBullQuest()
    {
        // Only entry 1 is read in this level; "success" and "done" both count as finished.
        string entry1 = DialogueLua.GetQuestField("Bull_deaths", "Entry 1 State").AsString;

        if (entry1 == "success" || entry1 == "done")
        {
            if (Bull != null)
            {
                Bull.SetActive(false);
            }
        }

    }
    private void CheckTreeQuest()
    {
        string tree = DialogueLua.GetQuestField("Tree_death", "State").AsString;
        if (tree == "success")
        {
            KillAllAfterTreeDeath();
        }
    }
}
