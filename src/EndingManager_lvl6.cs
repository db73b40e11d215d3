/*
 * Picks one of two ending objects from Dialogue System Lua state when the scene starts.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
public class EndingManager_lvl6 : MonoBehaviour
{

    public GameObject end_2;
    public GameObject end_4;
    private bool ifCheckedSaves;

    // Start is called before the first frame update
    void Start()
    {
        DoAllChecks();
    }

    public void DoAllChecks()
    {
        var stateTree = DialogueLua.GetQuestField("Tree_death", "State").AsString;
        int countAnts = DialogueLua.GetItemField("Ant_Items", "count").AsInt;
        // end_2 is shown only when Tree_death is not "success" and Ant_Items count is exactly 3;
        // every other case, including a count of 4, shows end_4.
        if (stateTree != "success")
        {
            if (countAnts == 3)
            {
                end_2.SetActive(true);
            }
            else
            {
                end_4.SetActive(true);
            }
        }
        else
        {
            end_4.SetActive(true);
        }
    }
}
