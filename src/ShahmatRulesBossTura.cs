/*
 * Runs a two-piece chess boss that shares one HP pool. The first turn moves piece 0 alone; later
 * turns move both, and totalEnds counts how many EndMove calls close the turn. At 500 HP the
 * damaged piece is removed, and the survivor pauses until DeathEnd, then moves alone in madness.
 * At 0 HP the room stops taking turns.
 */
using UnityEngine;
using System.Collections;

public class ShahmatRulesBossTura : ShahmatRules
{
    private bool ifFirstMove = true;

    private bool ifOneLeft;

    public GameObject bigHitEffect;

    private int totalEnds = 2;
    private int nowTurn;
    private bool ifPauseBeforeMadness;

    public int[] bigHitEffect_turns;

    public FollowLerp snowParticles;

    public int bossHP = 1000;
    int bossHPMax = 1000;

    bool ifRoomClear;


    public override void Awake ()
    {
        // Unlike the base class, this collects no children and builds no pool, so shahmatEnemy
        // must be filled in the inspector.
        bossHPMax = bossHP;
        CreateEnemyList ();
    }

    public override void CreateEnemyList ()
    {
        for ( int i = 0; i < shahmatEnemy.Count; i++ )
        {
            ShahmatController item = shahmatEnemy[ i ];
            item.SetRulesController ( this );
            item.enemyNumInRules = i;
        }
    }

    public override void StartZone ()
    {
        // Turns are held while the surviving piece waits for DeathEnd.
        if(ifPauseBeforeMadness ) { return; }

        SoundManager.Instance.PlaySoundByName("snd_shahmat_premove", transform.position);

        if ( ifOneLeft )
        {
            totalEnds = 1;
            shahmatEnemy[ 0 ].StartMove ();
            return;
        }

        if ( ifFirstMove )
        {
            SoundManager.Instance.PlayBossMus1 ();
            snowParticles.DisableSnow ();
            GUIManager.Instance.AddBossHpBar ( true );
            ifFirstMove = false;
            shahmatEnemy[ 0 ].StartMove ();
            totalEnds = 1;
        }
        else
        {
            shahmatEnemy[ 0 ].StartMove ();
            shahmatEnemy[ 1 ].StartMove ();
            // Both pieces move together, so the turn ends with the second EndMove.
            totalEnds = 2;
        }

        
    }

    public override void EndMove ()
    {
        if ( ifRoomClear ) { return; }

        SoundManager.Instance.PlaySoundByName ( "snd_shahmat_wallHit", transform.position );

        if ( ifOneLeft )
        {
            StartCoroutine ( StartNextEnemy () );
            return;
        }

        totalEnds--;

        if ( totalEnds == 0 )
        {
            // Plays the center boom when the finished turn number appears in bigHitEffect_turns.
            for ( int i = 0; i < bigHitEffect_turns.Length; i++ )
            {
                if(nowTurn == bigHitEffect_turns[i] )
                {
                    SoundManager.Instance.PlaySoundByName("snd_TuraCenterBoom", transform.position);
                    break;
                }
            }

            nowTurn += 1;
            // Turn numbers wrap at the waypoint count of piece 0, which must be a
            // ControllerTuraPattern. With 4 waypoints they run 0, 1, 2, 3, 0.
            if ( nowTurn == ( shahmatEnemy [ 0 ] as ControllerTuraPattern ).waypoints.Length )
            {
                nowTurn = 0;
            }
            StartCoroutine ( StartNextEnemy () );
        }
    }

    public override IEnumerator StartNextEnemy ()
    {
        GameManager.Instance.Camera.addShake("StartNextEnemy");
        yield return new WaitForSeconds ( pauseTime );
        StartZone ();
    }

    public override void RemoveEnemy ( int someInt )
    {
        if(!ifOneLeft)
        {
            ifOneLeft = true;
            ifPauseBeforeMadness = true;
            //start after death
            shahmatEnemy.RemoveAt ( someInt );
            // After RemoveAt, the survivor sits at index 0, the slot every later call uses.
            shahmatEnemy[ 0 ].PauseBeforeMadness();
        }
        else
        {
            //end
            snowParticles.EnableSnow ();
        }
    }

    public override void DeathEnd ()
    {
        ifPauseBeforeMadness = false;
        shahmatEnemy[ 0 ].StartMadness ();
        shahmatEnemy[ 0 ].StartMove ();
        totalEnds = 1;
        // From here on, each move waits 2 seconds.
        pauseTime = 2;
    }

    public bool GetDamage(int someInt, int someBossNum )
    {
        // Damage from both pieces comes off this one pool.
        bossHP -= someInt;

        GUIManager.Instance.UpdateBossHpBar ( bossHP, bossHPMax );


        // Death is checked first, so a hit from 510 to 0 with both pieces alive still takes
        // RemoveEnemy's first-removal path.
        if ( bossHP <= 0 )
        {
            bossHP = 0;
            SoundManager.Instance.PlaySoundByName ( "snd_shahmat_deathlong", transform.position );
            GUIManager.Instance.RemoveBossHpBar ();
            RemoveEnemy ( someBossNum );

            // Stops endless rebirth in the room's DreamRoomManager, which must sit on this object.
            GetComponent<DreamRoomManager> ().ifInfifinyWave = false;
            ifRoomClear = true;

            if ( GameManager.Instance.ifCoopMode )
            {
                GameManager.Instance.SetAch_achive_coopbosses_12 ();
            }

            // True tells the caller that a piece was removed or the boss died on this hit.
            return true;
        }
        else if ( bossHP <= 500 && !ifOneLeft )
        {
            
            // The half-HP split runs once, since this RemoveEnemy sets ifOneLeft.
            RemoveEnemy ( someBossNum );
            SoundManager.Instance.PlaySoundByName ( "snd_shahmat_death", transform.position );

            return true;
        }

        return false;
    }

    public override void RestartRoom ()
    {
        CreateEnemyList ();
        StopAllCoroutines ();
        nowEnemy = 0;
        ifOneLeft = false;
        ifFirstMove = true;
        totalEnds = 2;
        nowTurn  = 0;
        // Restores the HP captured in Awake.
        bossHP = bossHPMax;
        ifPauseBeforeMadness = false;
        ifRoomClear = false;


        GUIManager.Instance.AddBossHpBar ( false );
    }
}
