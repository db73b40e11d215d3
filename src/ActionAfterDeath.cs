/*
 * Base component holding a prefab and a count for subclasses. Its own DoIt, Reboot and DoItOnPos
 * do nothing.
 */
using UnityEngine;

public class ActionAfterDeath : MonoBehaviour, ActionAfter
{
    public GameObject spawnObj;
    public int spawnObjNum = 5;

    // Use this for initialization
    void Start()
    {

    }

    public virtual void DoIt()
    {

    }

    public virtual void Reboot()
    {

    }

    public virtual void DoItOnPos(Vector3 someVec)
    {

    }
}
