/*
 * Waits seven frames after the scene starts, then reads quest "3_Ant" from the Dialogue System's
 * Lua data. On "success" it hides the locked door and shows the open door and the door parts.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class BigDoor : MonoBehaviour
{

    public GameObject lockDoor;
    public GameObject openDoor;

    public GameObject doorParts;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SmallPauseOnStart());
    }

    IEnumerator SmallPauseOnStart()
    {
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        // The quest is checked only this once, so a state change later in the scene is not picked
        // up by this script.
        if (DialogueLua.GetQuestField("3_Ant", "State").AsString == "success")
        {
            lockDoor.SetActive(false);
            openDoor.SetActive(true);
            doorParts.SetActive(true);
        }
    }
}
