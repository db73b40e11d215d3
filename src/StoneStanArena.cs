/*
 * A breakable stone that snaps to a 2.56 grid on Start and breaks after three accepted hits.
 * TakeDamage filters hits, and DoSomeWhenHit counts them down and swaps to the broken art.
 * DestroyStone removes the box, and 0.05 s later a random prefab from spawnObjs is spawned,
 * through the zone or directly, along with an effect and a sound. The stone itself is then
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoneStanArena : HitObject
{

    protected Vector3 basePos;
    /// <summary>
    /// Holds the attackNum of the last accepted hit, so one attack cannot count twice. It starts at
    /// 0, so an attack numbered 0 is refused the first time.
    /// </summary>
    protected float LastHitObject;

    public LayerMask CollisionMask;

    public GameObject[] spawnObjs;
    public bool ifSpawnEnemy;

    public ZoneWithSpawn zoneWithSpawn;

    public GameObject artNormal;
    public GameObject artBroken;
    public GameObject box;

    public bool ifImmortal;

    public bool ifLocked;

    public GameObject cubeEffect;

    protected int hitLeft = 3;

    public virtual void Start()
    {
        artBroken.SetActive(false);
        // Snaps the stone to the nearest 2.56 grid cell on X and Z and puts it on the ground; x =
        // 3.9 gives Floor(5.18 / 2.56) = 2, so x becomes 5.12.
        transform.position = new Vector3(2.56f * Mathf.Floor((transform.position.x + 1.28f) / 2.56f), 0, 2.56f * Mathf.Floor((transform.position.z + 1.28f) / 2.56f));

    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        // return if blue
        if (someIntColor == 1)
            return false;
        // The attack is recorded before the immortal and locked checks, so a hit absorbed by a
        // locked stone still uses up that attackNum.
        if (LastHitObject != attackNum)
            LastHitObject = attackNum;
        else
            return false;

        if (ifImmortal)
            return true;

        // A locked stone reports a hit but loses none until SetUnlocked clears the flag.
        if (ifLocked)
        {
            return true;
        }

        DoSomeWhenHit();
        
        return true;
    }

    public virtual void DoSomeWhenHit()
    {
        hitLeft--;
        // Hits one and two show the broken art. The third brings hitLeft to 0 and starts
        // destruction.
        if (hitLeft == 0)
        {
            DestroyStone();
        }
        else
        {
            artNormal.SetActive(false);
            artBroken.SetActive(true);
        }
             
    }

    public virtual void SetUnlocked()
    {
        ifLocked = false;
    }

    public void DestroyStone()
    {
        Destroy(box);
        StartCoroutine(SpawnSomeEnemy());
    }

    IEnumerator SpawnSomeEnemy()
    {
        // Waits before spawning. The stone object is destroyed a further 0.05 s after the spawn.
        yield return new WaitForSeconds(0.05f);

        // With ifSpawnEnemy set, the prefab goes through zoneWithSpawn; otherwise it is
        // instantiated directly. An empty spawnObjs skips spawning, since index 0 would be out of
        // range.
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
        SoundManager.Instance.PlaySoundByName("snd_StanStoneBroke", transform.position);
        Destroy(gameObject, 0.05f);

    }

}
