/*
 * A stone that belongs to a linked line and takes three counted hits. On its last hit it plays the
 * line sound, shows the broken art and becomes immortal, so later hits count for nothing. It then
 * asks the main stone of its line to check the line, or checks it itself when it is the main
 * stone. Once no stone in the main stone's lineStones array has hits left, each one removes its
 * box and, after a short delay, spawns a random prefab and an effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LineStoneStanArena : StoneStanArena
{
    public bool ifMainStoneInLine;

    public LineStoneStanArena linkToMainStone;

    public int lineStoneNum;
    public LineStoneStanArena[] lineStones;

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// The gate matches the base stone. Color 1 is refused, and a repeated attackNum is refused.
    /// Immortal or locked stones return true without losing a hit.
    /// </summary>
    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        // return if blue
        if (someIntColor == 1)
            return false;
        if (LastHitObject != attackNum)
            LastHitObject = attackNum;
        else
            return false;

        if (ifImmortal)
            return true;

        if (ifLocked)
        {
            return true;
        }

        DoSomeWhenHit();
        
        return true;
    }

    public override void DoSomeWhenHit()
    {
        hitLeft--;
        // Only the step to exactly zero breaks the stone. Setting ifImmortal stops TakeDamage
        // before DoSomeWhenHit, so this block runs once per stone.
        if (hitLeft == 0)
        {
            SoundManager.Instance.PlaySoundByName("snd_StanStoneLineHit", transform.position);
            artNormal.SetActive(false);
            artBroken.SetActive(true);
            ifImmortal = true;

            if (ifMainStoneInLine)
            {
                CheckIfAllHitted();
            }
            else
            {
                linkToMainStone.CheckIfAllHitted();
            }
        }
    }

    /// <summary>
    /// Unlike the base DestroyStone, no break sound plays here, because the line sound already
    /// played on the final hit.
    /// </summary>
    public void DoSomeAndDie()
    {
        Destroy(box);
        StartCoroutine(SpawnSomeEnemy());
    }

    IEnumerator SpawnSomeEnemy()
    {
        yield return new WaitForSeconds(0.05f);

        if (ifSpawnEnemy)
        {
            if (spawnObjs.Length > 0)
            {

                zoneWithSpawn.SpawnEnemyFromPrefab(spawnObjs[Random.Range(0, spawnObjs.Length)], transform.position);
            }
        }
        else
        {
            if (spawnObjs.Length > 0)
                Instantiate(spawnObjs[Random.Range(0, spawnObjs.Length)], transform.position, new Quaternion(0, 0, 0, 0));
        }

        Instantiate(cubeEffect, transform.position, new Quaternion(0, 0, 0, 0));

        Destroy(gameObject, 0.05f);

    }

    /// <summary>
    /// Returns at the first stone that still has hits left. For a line of three stones, only the
    /// final hit on the last one makes all three run DoSomeAndDie.
    /// </summary>
    public void CheckIfAllHitted()
    {
        for (int i = 0; i < lineStones.Length; i++)
        {
            if (lineStones[i].hitLeft > 0)
                return;
        }
            
        for (int i = 0; i < lineStones.Length; i++)
        {
            lineStones[i].DoSomeAndDie();
        }
            

    }

    public override void SetUnlocked()
    {
        ifLocked = false;
    }

}
