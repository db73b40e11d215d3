/*
 * Sets up the scene from Dialogue System Lua state. It places the player and camera at the start
 * position chosen by the NumberOfHub item count, then hides NPC groups according to the Tree_death
 * and Bull_deaths quests. The checks run either from OnApplyPersistentData, which marks them done,
 * or five frames after Start if that call has not come by then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class NPC_questsStates : MonoBehaviour
{
    public GameObject player;
    public Transform[] startPositions;

    public GameObject[] rabbits;
    public GameObject[] ants;
    public GameObject[] frogs;
    public GameObject[] daemons;
    public GameObject[] Trees;
    public GameObject[] Croco;
    private bool ifCheckedSaves;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SmallPauseOnStart());
    }

    private IEnumerator SmallPauseOnStart()
    {
        // yield return 0 waits one frame, so these five yields give OnApplyPersistentData time to
        // run first; if it has run, ifCheckedSaves skips this pass.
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
        print("NPC   OnApplyPersistentData");

        DoAllChecks();

        ifCheckedSaves = true;
    }

    private void DoAllChecks()
    {
        int hubNum = DialogueLua.GetItemField("NumberOfHub", "count").AsInt;

        // The NumberOfHub count indexes startPositions directly and must lie in 0..Length-1; a
        // count of 2 uses startPositions[2].
        Vector3 startPosition = startPositions[hubNum].position;
        player.transform.position = startPosition;

        // The camera takes only the x and z of the start position as a 2D point, dropping the
        // height.
        GameManager.Instance.Camera.MoveCameraInstantlyToPosition(new Vector2(startPosition.x, startPosition.z));


        // The tree check runs first, so after a tree death the bull entries have just been written
        // "done" and CheckBullQuest treats them as finished.
        CheckTreeQuest();
        CheckBullQuest();
    }
    public void KillAllAfterTreeDeath()
    {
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
            // Each Trees entry needs an NPC_tree on itself or on a child.
            obj.GetComponentInChildren<NPC_tree>().SetDead();
        }
        // Writing "done" makes CheckBullQuest, here and in the level scripts that read the same
        // fields, treat both entries as finished.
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
            foreach (GameObject obj in daemons)
            {
                obj.SetActive(false);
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
