/*
 * When item_gold_1 and item_gold_2 both have a count of exactly 1 in Dialogue System Lua state,
 * sends staretelController to its corner and removes the right blocking wall. Checks run from
 * saved data or five frames after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class NPC_states_L4 : MonoBehaviour
{

    public StaretelController staretelController;
    public GameObject rightBlockWall;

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
       int gold = DialogueLua.GetItemField("item_gold_1", "count").AsInt;
        if (gold == 1) {
           // item_gold_2 is read only when item_gold_1 is 1; any other count, such as 0 or 2,
           // skips both steps.
           int silver= DialogueLua.GetItemField("item_gold_2", "count").AsInt;
            if (silver == 1)
            {
                // The wall is hidden only together with GoToCorner, so with no controller assigned
                // the wall stays in place.
                if (staretelController != null)
                {
                    staretelController.GoToCorner();
                    rightBlockWall.SetActive(false);
                }
            }
        } 
    }

}
