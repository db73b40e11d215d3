/*
 * Configures this level's NPCs and Stan_Controller flags from Dialogue System state. Start hides
 * DemonBlade, and checks run from OnApplyPersistentData or five frames later. The bull and tree
 * checks can clear ifDemonAlive. Only while that flag stays true is the demon outcome decided:
 * exactly three DemonFlints show DemonBlade, any other count sets stan_controller.ifDemon. Each
 * buff quest either turns on a GUI buff or sets the matching ifRabbit or ifCrock flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class NPC_states_L5 : MonoBehaviour
{
    public Stan_Controller stan_controller;
    public GameObject[] rabbits;
    public GameObject[] frogs;
    public GameObject[] daemons;
    public GameObject[] Trees;
    public GameObject[] Croco;
    public GameObject DemonBlade;
    private bool ifCheckedSaves;
    /// <summary>
    /// Starts true and is only ever cleared, by a finished second Bull_deaths entry or by a tree
    /// death; a later DoAllChecks pass keeps the cleared value.
    /// </summary>
    private bool ifDemonAlive = true;

    // Start is called before the first frame update
    void Start()
    {
        DemonBlade.SetActive(false);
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
        // Both quest checks must run before ifDemonAlive is read below.
        CheckBullQuest();
        CheckTreeQuest();
        CheckCrockoBuff();
        CheckRabitBuff();

        if (ifDemonAlive)
        {
            // Exactly 3 is needed; a count of 2 or 4 takes the else branch and flags the demon on
            // the controller instead.
            if (DialogueLua.GetItemField("DemonFlints", "count").AsInt == 3)
            {
                DemonBlade.SetActive(true);
            }
            else
            {
                stan_controller.ifDemon = true;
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
    public void CheckRabitBuff()
    {
        // Read through GetLocalizedQuestField, unlike the Bull_deaths and Tree_death reads in this
        // class.
        string checker = DialogueLua.GetLocalizedQuestField("9_RabbitBuff", "State").AsString;
        if (checker == "success")
        {
            // SetBuff gets true for the rabbit buff and false for the crocodile buff.
            GUIManager.Instance.SetBuff(true);
        }
        else
        {
            stan_controller.ifRabbit = true;
        }
    }
    public void CheckCrockoBuff()
    {
        string checker = DialogueLua.GetLocalizedQuestField("9_CrockoBuff", "State").AsString;
        if (checker == "success")
        {
            GUIManager.Instance.SetBuff(false);
        }
        else
        {
            stan_controller.ifCrock = true;
        }
    }

    public void CheckCrockoQuest()
    {
        // Not called by DoAllChecks or by anything else in this class; any count other than 3 sets
        // ifCrock.
        int checker = DialogueLua.GetLocalizedQuestField("Crocko_spices", "count").AsInt;
        if (checker != 3)
        {
            stan_controller.ifCrock = true;
        }
    }
    public void KillAllAfterTreeDeath()
    {
        ifDemonAlive = false;
        foreach (GameObject obj in rabbits)
        {
            obj.SetActive(false);
        }
        foreach (GameObject obj in frogs)
        {
            obj.SetActive(false);
        }
        foreach (GameObject obj in daemons)
        {
            obj.SetActive(false);
        }
        foreach (GameObject obj in Croco)
        {
            obj.SetActive(false);
        }

        foreach (GameObject obj in Trees)
        {
            // Uses GetComponent, so each Trees entry needs NPC_tree_L5 on the object itself, not
            // on a child.
            obj.GetComponent<NPC_tree_L5>().SetDead();
        }
        // CheckBullQuest runs before CheckTreeQuest in DoAllChecks, so these writes only affect
        // later passes; the groups they govern are already hidden above.
        DialogueLua.SetQuestField("Bull_deaths", "Entry 1 State", "done");
        DialogueLua.SetQuestField("Bull_deaths", "Entry 2 State", "done");
    }
    private void CheckBullQuest()
    {
        string entry1 = DialogueLua.GetQuestField("Bull_deaths", "Entry 1 State").AsString;
        string entry2 = DialogueLua.GetQuestField("Bull_deaths", "Entry 2 State").AsString;

        if (entry1 == "success" || entry1 == "done")
        {
            foreach (GameObject obj in rabbits)
            {
                obj.SetActive(false);
            }
        }
        if (entry2 == "success" || entry2 == "done")
        {
            ifDemonAlive = false;
            foreach (GameObject obj in daemons)
            {
                obj.SetActive(false);
            }
        }
    }
}
