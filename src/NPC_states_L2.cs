/*
 * Sets which NPC groups are active in this level from Dialogue System quest state, using the same
 * save-or-five-frame fallback timing as the hub script. A tree death hides rabbits, frogs,
 * daemons, Croco and Ant, and shows Ant_Alone in their place. Each finished Bull_deaths entry
 * hides rabbits or daemons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class NPC_states_L2 : MonoBehaviour
{
    public GameObject rabbits;
    public GameObject frogs;
    public GameObject daemons;
    public GameObject Croco;
    public GameObject Ant;
    public GameObject Ant_Alone;
    private bool ifCheckedSaves;
    // Start is called before the first frame update
    void Start()
    {
        // Ant_Alone starts hidden and is shown only by KillAllAfterTreeDeath.
        Ant_Alone.SetActive(false);
        StartCoroutine(SmallPauseOnStart());
    }

    private IEnumerator SmallPauseOnStart()
    {
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        // Skipped when OnApplyPersistentData already ran during the five waited frames.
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
        // The tree path here writes no quest fields, so the bull entries are read as stored.
        CheckBullQuest();
    }
    public void KillAllAfterTreeDeath()
    {
        rabbits.SetActive(false);
        frogs.SetActive(false);
        daemons.SetActive(false);
        Croco.SetActive(false);
        Ant_Alone.SetActive(true);
        Ant.SetActive(false);
    }   
    private void CheckBullQuest()
    {
        string entry1 = DialogueLua.GetQuestField("Bull_deaths", "Entry 1 State").AsString;
        string entry2 = DialogueLua.GetQuestField("Bull_deaths", "Entry 2 State").AsString;

        // An entry counts as finished when it is "success" or "done"; "done" is what the
        // tree-death paths in the hub and L5 scripts write.
        if (entry1 == "success" || entry1 == "done")
        {
            rabbits.SetActive(false);
        }
        if (entry2 == "success" || entry2 == "done")
        {
            daemons.SetActive(false);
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
