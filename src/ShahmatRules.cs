/*
 * Moves chess-piece enemies one at a time. StartZone starts the current piece; when its move ends,
 * EndMove picks another remaining piece at random and starts it after pauseTime. RemoveEnemy drops
 * a piece from the pool and passes the turn on, and RestartRoom rebuilds the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShahmatRules : MonoBehaviour
{
    public List<ShahmatController> shahmatEnemy;

    public int nowEnemy { get; set; }

    public ArrayList enemyesNums { get; set; }

    public float pauseTime = 0.5f;

    public virtual void Awake ()
    {
        // Children are appended to whatever the inspector list already holds.
        ShahmatController[] childEnemyes = gameObject.GetComponentsInChildren<ShahmatController> ();

        foreach ( var item in childEnemyes )
        {
            shahmatEnemy.Add ( item );
        }

        CreateEnemyList ();
    }

    public virtual void CreateEnemyList ()
    {
        enemyesNums = new ArrayList ();

        for ( int i = 0; i < shahmatEnemy.Count; i++ )
        {
            ShahmatController item = shahmatEnemy[ i ];
            item.SetRulesController ( this );
            item.enemyNumInRules = i;
            enemyesNums.Add ( i );
        }
    }

    public virtual void StartZone ()
    {
        shahmatEnemy[ nowEnemy ].StartMove ();
    }

    int GetRandomEnemy ()
    {
        if ( enemyesNums.Count == 1 )
        {
            return (int)enemyesNums[ 0 ];
        }

        int arrayNum = Random.Range(0, enemyesNums.Count);

        int result = (int)enemyesNums[ arrayNum ];

        // Avoids repeating the current piece. For example, with pool [0, 2, 3], nowEnemy 3 and
        // index 2 drawn, the index wraps to 0 and piece 0 moves.
        if(nowEnemy == result )
        {
            arrayNum++;
            if(arrayNum == enemyesNums.Count)
            {
                arrayNum = 0;
            }
            result = (int)enemyesNums[ arrayNum ];
        }

        return result;
    }

    public virtual void EndMove ()
    {
        if(enemyesNums.Count == 0 )
        {
            return;
        }

        nowEnemy = GetRandomEnemy ();

        StartCoroutine ( StartNextEnemy () );
    }

    public virtual IEnumerator StartNextEnemy ()
    {
        yield return new WaitForSeconds ( pauseTime );
        StartZone ();
    }

    public virtual void RemoveEnemy ( int someInt )
    {
        // Removes by value, not by position, so a piece number need not match its slot.
        enemyesNums.Remove ( someInt );
        EndMove ();
    }

    public virtual void DeathEnd ()
    {

    }

    public virtual void RestartRoom ()
    {
        CreateEnemyList ();
        nowEnemy = 0;
    }
}
