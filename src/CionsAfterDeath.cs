/*
 * Spawns spawnObjNum copies of spawnObj under this object's parent, at its local position with y
 * set to 0. SetParent with worldPositionStays false treats that position as local to the parent.
 * Only the ifNoGroup branch adds the offset stored by DoItOnPos, and the offset stays set for
 * later DoIt calls. The other branch rolls randomChance and groups the count into tens.
 */
using UnityEngine;

public class CionsAfterDeath : ActionAfterDeath
{
    public bool ifNoGroup;
    public float randomChance = 1f;

    private Vector3 smallStep = Vector3.zero;

    public override void DoItOnPos(Vector3 someVec)
    {
        smallStep = someVec;
        DoIt();
    }

    public override void DoIt()
    {
        Vector3 position;
        GameObject pickup;
        int i = 0;

        if (ifNoGroup)
        {
            position = transform.localPosition + smallStep;
            position.y = 0;

            for (i = 0; i < spawnObjNum; ++i)
            {
                pickup = (GameObject)Instantiate(spawnObj, position, transform.rotation);
                pickup.transform.SetParent(transform.parent, false);
            }
        }
        else
        {
            // Random.value lies in [0,1], so randomChance 0 never spawns and the default 1 almost
            // always does.
            if (Random.value < randomChance)
            {
                position = transform.localPosition;
                position.y = 0;

                // Groups by tens. With spawnObjNum 23, bigNum is 2 and smallNum is 3, so 2 pickups
                // at double scale get SetCost 10 and 3 plain ones follow.
                int bigNum = spawnObjNum / 10;
                int smallNum = spawnObjNum - bigNum*10;

                for (i = 0; i < bigNum; ++i)
                {
                    pickup = (GameObject)Instantiate(spawnObj, position, transform.rotation);
                    pickup.transform.localScale = Vector3.one * 2;
                    pickup.SendMessage("SetCost", 10);
                    pickup.transform.SetParent(transform.parent, false);
                }

                for (i = 0; i < smallNum; ++i)
                {
                    pickup = (GameObject)Instantiate(spawnObj, position, transform.rotation);
                    pickup.transform.SetParent(transform.parent, false);
                }
            }
        }
    }
}
