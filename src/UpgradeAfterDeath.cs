/*
 * DoIt instantiates upgradeObj at spawnPos, which must be assigned, using the prefab's rotation.
 * Reboot and DoItOnPos do nothing.
 */
using UnityEngine;

public class UpgradeAfterDeath : MonoBehaviour, ActionAfter
{
    public GameObject upgradeObj;
    public Transform spawnPos;

    // Use this for initialization
    void Start()
    {

    }

    public virtual void DoIt()
    {
        Instantiate(upgradeObj, spawnPos.position, upgradeObj.transform.rotation);
    }

    public virtual void Reboot()
    {

    }

    public virtual void DoItOnPos(Vector3 someVec)
    {

    }
}
