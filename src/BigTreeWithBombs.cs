/*
 * Spawns bombs at random points from bombPoints, using each point once per round, and once fewer
 * than nine points remain it tells the shield crab a big hit is coming, passing whether a big bomb
 * appeared. SpawnBomb draws from a shrinking working copy of the points and keeps each bomb's
 * MoveGarpunBase. BoomBombs detonates all of them and restores the copy, the chance and the flag
 * for the next round.
 */
using System.Collections.Generic;
using UnityEngine;

public class BigTreeWithBombs : MonoBehaviour
{
    public GameObject bomb;
    public GameObject bigBomb;

    public List<Transform> bombPoints;

    private List<MoveGarpunBase> smallBombs = new List<MoveGarpunBase>();
    private List<Transform> bombPointsTemp;

    private float bigBombChance = 0.2f;

    private bool ifWasBigBomb;

    public ShieldCrabController shieldCrabController;

    void Start()
    {
        bombPointsTemp = new List<Transform>(bombPoints);
    }

    public void SpawnBomb()
    {
        // With twelve points, at most four bombs spawn per round, and every later call goes here.
        if(bombPointsTemp.Count < 9)
        {
            shieldCrabController.DoBigHitSoon(ifWasBigBomb);
            return;
        }
        int someRand = (int)(Random.value * bombPointsTemp.Count);
        if (Vector3.Distance(shieldCrabController.transform.position, this.transform.position)<2) return;

        GameObject newBomb;
        // At most one big bomb per round. Each small bomb adds 0.025, so after four small ones the
        // chance is 0.3.
        if (Random.value < bigBombChance && !ifWasBigBomb)
        {
            newBomb = Instantiate(bigBomb, bombPointsTemp[someRand].position, new Quaternion(0f, 0f, 0f, 0f));
            ifWasBigBomb = true;
            newBomb.GetComponent<GarpunFruct>().TargetTransform = shieldCrabController.transform;
        }
        else
        {
            bigBombChance += 0.025f;
            newBomb = Instantiate(bomb, bombPointsTemp[someRand].position, new Quaternion(0f, 0f, 0f, 0f));
        }
        
        //УДАЛЕНИЕ
        bombPointsTemp.RemoveAt(someRand);
        newBomb.transform.parent = transform.parent;
        smallBombs.Add(newBomb.GetComponent<MoveGarpunBase>());
    }

    public bool GetifWasBigBomb()
    {
        return ifWasBigBomb;
    }
    
    public void BoomBombs()
    {
        foreach (MoveGarpunBase goBomb in smallBombs)
        {
            goBomb.BoomMe();
        }
        
        bigBombChance = 0.2f;
        ifWasBigBomb = false;
        smallBombs = new List<MoveGarpunBase>();
        bombPointsTemp = new List<Transform>(bombPoints);
    }
}
