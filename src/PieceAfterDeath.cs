/*
 * DoIt spawns spawnObj at this position with the prefab's own rotation.
 */
using UnityEngine;

public class PieceAfterDeath : ActionAfterDeath, ActionAfter
{
    public override void DoIt()
    {
        Instantiate(spawnObj, transform.position, spawnObj.transform.rotation);
    }
}
