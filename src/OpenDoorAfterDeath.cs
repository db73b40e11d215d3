/*
 * DoIt sends openDoorFromPuzzle with true to doorToOpen, as a pressed GroundButton does. Reboot
 * and DoItOnPos do nothing.
 */
using UnityEngine;

public class OpenDoorAfterDeath : MonoBehaviour, ActionAfter
{
    public GameObject doorToOpen;

    // Use this for initialization
    void Start()
    {

    }

    public virtual void DoIt()
    {
        doorToOpen.SendMessage("openDoorFromPuzzle", true);
    }

    public virtual void Reboot()
    {

    }

    public virtual void DoItOnPos(Vector3 someVec)
    {

    }
}
