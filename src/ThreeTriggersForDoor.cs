/*
 * Collects three trigger hits by index and, once all three are set, moves ExitDoor to the player's
 * position a single time.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class ThreeTriggersForDoor : MonoBehaviour
{

    public GameObject ExitDoor;
    private bool[] triggrArr=new bool[3];
    private bool ifEnd;
    public void SetOneTriggerOn(int someInt)
    {
        if (ifEnd)
        {
            return;
        }
        // An index outside 0..2 throws IndexOutOfRangeException; a repeated index changes nothing.
        triggrArr[someInt] = true;

        if (triggrArr[0] && triggrArr[1] && triggrArr[2])
        {
            ifEnd = true;
            ExitDoor.transform.position = GameManager.Instance.Player.transform.position;
        }
    }
}
