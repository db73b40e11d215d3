/*
 * Toggles a broken state. DoIt makes the collider a trigger, disables the nav obstacle, hides the
 * art and shows spawnObj. Reboot reverses each of those steps.
 */
using UnityEngine;
using UnityEngine.AI;

public class DisableAfterDeath : ActionAfterDeath, ActionAfter
{
    public Collider someCollider;
    public NavMeshObstacle someNavMesh;
    public GameObject someArt;

    public override void DoIt()
    {
        someCollider.isTrigger = true;
        someNavMesh.enabled = false;
        someArt.SetActive(false);
        spawnObj.SetActive(true);
    }

    public override void Reboot()
    {
        someCollider.isTrigger = false;
        someNavMesh.enabled = true;
        someArt.SetActive(true);
        spawnObj.SetActive(false);
    }
}
