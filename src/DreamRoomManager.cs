/*
 * Runs a wave-based combat room or, with ifParentRoom, the hub room that child rooms return to. A
 * child room hides its enemies in Awake. StartZone, called from EnterZoneTrigger, makes it the
 * current room, closes the doors and activates wave 0. Deaths come back through RemoveEnemy, which
 * advances waves by count or by timer, and after the last wave GoToParentZone hands control back
 * to GameManager.parentRoomManager. RebootRoom and RestartRoom restore the pre-fight state, and
 * ifKillThemAll freezes wave logic while KillAllAndOpenRoom runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DreamRoomManager : RoomManager
{
    /// <summary>
    /// Holds pending delayed activations so that a kill-all or a reset can stop them before they
    /// show more enemies.
    /// </summary>
    ArrayList coroutines = new ArrayList();
    private bool isWaitingReboot;

    public bool ifParentRoom;

    [Space ( 10 )]
    public EnemyWaves[] Waves;

    /// <summary>
    /// Index into Waves of the wave now running. Kill-all and both resets set it back to 0.
    /// </summary>
    private int nowWaveNum;

    private float spawnTimer;
    private bool ifSpawnAfterTimer;

    public SvetoforBase svetofor;

    private bool ifKillThemAll;

    public bool ifDisabledOnAwake;
    protected bool ifWasInUse;

    private float lasersAtTimer;
    public float lasersAtTime = 5;

    public bool ifInfifinyWave;
    public float rebornTime = 2;
    private float rebornTimer;

    private AbsorbObject[] absorbObjects;
	
	public int roomColor = -1;

    List<LaserCasterController> laserCasterControllers = new List<LaserCasterController> ();

    private bool ifAbbysRoom;

    private EnemySpawnPoint[] enemySpawnPoints;

    public override void Awake ()
    {
        if ( ifParentRoom )
        {
            absorbObjects = gameObject.GetComponentsInChildren<AbsorbObject>();
            // ifAbbysRoom is set only by SetAbbysRoom, so this value reflects it only if that ran
            // before Awake.
            GameManager.Instance.ifAbbys =  ifAbbysRoom;
            return;
        }

        enemyes = gameObject.GetComponentsInChildren<EnemyControllerBase> ();

        foreach ( var item in enemyes )
		{ 
            // Chess pieces are left as they are, because ShahmatRules starts their moves.
            if ( item is ShahmatController )
            {
                continue;
            }

            LaserCasterController lsController = item as LaserCasterController;
            if ( lsController != null )
            {
                // Laser casters are kept in a list for Update's periodic DoManualAttack and are
                // hidden here.
                AddLaserCaster ( lsController );
                item.gameObject.SetActive ( false );
                continue;
            }

            ShieldCrabController sController = item as ShieldCrabController;
            if ( sController != null )
            {
                // Shield crabs stay active in an idle wait, and StartBoss wakes one when it leads
                // a wave.
                sController.StartIdleWait ();
                continue;
            }


            item.gameObject.SetActive ( false );
        }

        if ( ifDisabledOnAwake )
        {
            gameObject.SetActive ( false );
        }

    }

    public override void Start ()
    {
        if ( ifParentRoom )
        {
            GameManager.Instance.parentRoomManager = this;
        }
        // The starting room becomes current at once. Any other parent room is switched off until
        // needed.
        if ( ifStartRoom )
        {
            GameManager.Instance.roomManager = this;
        }
        else if ( ifParentRoom )
        {
            gameObject.SetActive ( false );
        }

        rebornTimer = rebornTime; 
    }

    public virtual void StartZone ()
    {
        ifWasInUse = true;
        SoundManager.Instance.PlayBgMusicBattle ();

        SetActiveZoneEnemyes ();

        GameManager.Instance.roomManager = this;

        CloseDoors ( true );

        SoundManager.Instance.PlaySoundByName ( "snd_closeRoom", transform.position );

        GameManager.Instance.Player.TurnLongLight ( true );

        if ( svetofor != null )
        {
            svetofor.StartZone ();
        }
    }

    private void SetActiveZoneEnemyes ()
    {
        // The wave's first enemy appears at once. Each later one is counted now and shown after a
        // delay.
        for ( int i = 0; i < Waves[ nowWaveNum ].enemyes.Length; i++ )
        {
            EnemyControllerBase item = Waves[ nowWaveNum ].enemyes[ i ];
            if ( i == 0 )
            {
                GetAbbysPoint ( item );

                item.gameObject.SetActive ( true );

                ShieldCrabController sController = item as ShieldCrabController;
                if ( sController != null )
                {
                    sController.StartBoss ();
                }

                item.SetHitColorFromRoom(roomColor);

                // Enemies flagged by CheckIfNoEnemyCount appear but never count toward clearing
                // the wave.
                if ( !item.CheckIfNoEnemyCount () )
                {
                    AddEnemy ();
                }


            }
            else
            {
                // Counted at spawn, so killing the first enemy cannot end the wave while these wait.
                if ( !item.CheckIfNoEnemyCount () )
                {
                    AddEnemy ();
                }
                // The delay comes from the integer Random.Range(0, 2), so it is 0 or 1 second.
                var coroutine = ActivateEnemyWithRandomTime ( item );
                coroutines.Add ( coroutine );
                StartCoroutine ( coroutine );
            }
        }

        // Arms the timer for the next wave when that wave has a positive spawnTimer. For example,
        // a value of 10 starts wave n+1 ten seconds after wave n, whatever is left alive.
        if ( nowWaveNum +1 < Waves.Length )
        {
            float newTimer = Waves[nowWaveNum + 1].spawnTimer;
            if ( newTimer > 0 )
            {
                ifSpawnAfterTimer = true;
                spawnTimer = newTimer;
            }
        }
    }

    protected virtual void Update ()
    {
        // Kill-all stops timers, lasers and rebirths until RebootRoom or RestartRoom clears the
        // flag.
        if ( ifKillThemAll ) { return; }

        if ( ifSpawnAfterTimer )
        {
            spawnTimer -= Time.deltaTime;

            if ( spawnTimer < 0 )
            {
                ifSpawnAfterTimer = false;
                spawnTimer = 0;
                // Advancing here re-arms the timer for the following wave inside
                // SetActiveZoneEnemyes.
                nowWaveNum++;
                print ( "NEW WAWE" + nowWaveNum );
                SetActiveZoneEnemyes ();
            }
        }

        lasersAtTimer += Time.deltaTime;
        // Every lasersAtTime seconds, all registered casters attack together.
        if ( lasersAtTimer > lasersAtTime )
        {
            foreach ( var item in laserCasterControllers )
            {
                item.DoManualAttack ();
                lasersAtTimer = 0;
            }
        }


        // Endless mode: every rebornTime seconds, one dead enemy is brought back and counted
        // again.
        if ( ifInfifinyWave )
        {
            rebornTimer -= Time.deltaTime;
            if ( rebornTimer < 0 )
            {
                rebornTimer = rebornTime;
                RebornOneEnemy ();
            }
        }
    }

    void RebornOneEnemy ()
    {
        List<EnemyControllerBase> deadEnemies = new List<EnemyControllerBase> ();
        foreach ( var item in enemyes )
        {
            // Chess pieces are never reborn.
            if ( item.isDead && ! (item is ShahmatController ) )
            {
                deadEnemies.Add ( item );
            }
        }

        if ( deadEnemies.Count == 0 ) { return; }
        var rand = Random.Range ( 0, deadEnemies.Count );

        EnemyControllerBase oneEnemy = deadEnemies[rand];
        // Reboot runs on an active object. The off-and-on toggle then re-fires OnDisable and
        // OnEnable on its components.
        oneEnemy.gameObject.SetActive ( true );
        oneEnemy.Reboot ();
        oneEnemy.gameObject.SetActive ( false );
        oneEnemy.gameObject.SetActive ( true );
        GetAbbysPoint ( oneEnemy );

        oneEnemy.SetHitColorFromRoom(roomColor);

        AddEnemy ();

    }

    IEnumerator ActivateEnemyWithRandomTime ( EnemyControllerBase item )
    {
        yield return new WaitForSeconds ( Random.Range ( 0, 2 ) );
        // Skips showing the enemy if a kill-all started during the wait.
        if ( !ifKillThemAll )
        {
            GetAbbysPoint ( item );
            item.gameObject.SetActive ( true );

            item.SetHitColorFromRoom(roomColor);
        }
    }

    private void GetAbbysPoint ( EnemyControllerBase item )
    {
        if ( ifAbbysRoom )
        {
            // Needs SetAbbysRoom to have supplied spawn points.
            item.gameObject.transform.position = enemySpawnPoints[ Random.Range ( 0, enemySpawnPoints.Length ) ].transform.position;
        }
    }

    public virtual void KillAllAndOpenRoom ()
    {
        // Raised first so that deaths caused below are ignored by RemoveEnemy.
        ifKillThemAll = true;
        ifSpawnAfterTimer = false;
        spawnTimer = 0f;
        CloseDoors ( false );
        nowWaveNum = 0;
        EnemyesNum = 0;
        foreach ( IEnumerator item in coroutines )
        {
            StopCoroutine ( item );
        }
        coroutines = new ArrayList ();

        foreach ( EnemyControllerBase item in enemyes )
        {
            if ( item.State != null && item.State.IsSpawned )
            {
                item.DoDeath ();
            }
        }

        StartCoroutine (KillAllAndOpenRoomAfterSomeTime());
    }

    private IEnumerator KillAllAndOpenRoomAfterSomeTime ()
    {
        // A second pass after half a second kills enemies that report IsSpawned only by then,
        // before the room is handed back.
        yield return new WaitForSeconds ( 0.5f );

        foreach ( EnemyControllerBase item in enemyes )
        {
            if ( item.State != null && item.State.IsSpawned )
            {
                item.DoDeath ();
            }
        }

        GoToParentZone ();
    }

    public override void AddEnemy ()
    {
        EnemyesNum++;
    }

    public void AddLaserCaster ( LaserCasterController someLaser )
    {
        laserCasterControllers.Add ( someLaser );
    }

    public override void RemoveEnemy ( EnemyControllerBase someEnemy )
    {
        // During kill-all, the counts and waves are left alone.
        if ( ifKillThemAll )
        {
            return;
        }

        bool ifSpawnAfterPrevWave = true; int leftNum = 0; 
        // Absorb checks run even for territory enemies, which then leave the count untouched.
        CheckAbsorb ( someEnemy );

        if ( someEnemy.GetIfTerritoryEnemy () ) { return; }
        EnemyesNum--;

        // Thresholds come from the next wave. On the last wave, the defaults (true, 0) mean only a
        // count of zero matters.
        if ( nowWaveNum + 1 < Waves.Length )
        {
            ifSpawnAfterPrevWave = Waves[ nowWaveNum + 1 ].ifSpawnAfterPrevWave;
            leftNum = Waves [ nowWaveNum + 1].SpawnIfenemyLeftNum;
        }

        // Early start: if the next wave has ifSpawnAfterPrevWave false and SpawnIfenemyLeftNum 2,
        // it starts once 2 or fewer counted enemies remain, unless its timer is already pending.
        if ( EnemyesNum <= leftNum && !ifSpawnAfterPrevWave )
        {
            if( ifSpawnAfterTimer ) { return; }
            nowWaveNum++;
            SetActiveZoneEnemyes ();
        }
        else if ( EnemyesNum <= 0 )
        {
            // A count of zero on the last wave clears the room. Otherwise the next wave starts now
            // and any pending timer is dropped.
            if ( nowWaveNum + 1 == Waves.Length )
            {
                EnemyesNum = 0;
                CloseDoors ( false );

                GoToParentZone ();
            }
            else
            {
                ifSpawnAfterTimer = false;
                spawnTimer = 0;
                nowWaveNum++;
                SetActiveZoneEnemyes ();
            }
        }
    }

    public override void CheckAbsorb ( EnemyControllerBase someEnemy )
    {
        if ( ifParentRoom )
        {
            // Child rooms forward to the parent, which tests every absorb object against any enemy
            // except chess pieces.
            if ( ! (someEnemy is ShahmatController) )
            {
                foreach ( var item in absorbObjects )
                {
                    item.CheckAbsorbDistanse ( someEnemy );
                }
            }
        }
        else
        {
            // Needs the parent room that registered itself in Start.
            GameManager.Instance.parentRoomManager.CheckAbsorb ( someEnemy );
        }
    }

    public void CloseDoors ( bool someBool )
    {
        // Passes the flag straight through, so CloseDoors(true) is OpenDoors(true).
        OpenDoors ( someBool );
    }

    public virtual void GoToParentZone ()
    {
        isWaitingReboot = true;
        GameManager.Instance.Player.TurnLongLight ( false );

        if ( svetofor != null )
        {
            svetofor.StopZone ();
        }
        SoundManager.Instance.PlayBgMusicSilent ();


        // Enemies excluded from counting are reset and hidden when the room clears.
        for ( int i = 0; i < Waves.Length; i++ )
        {
            for ( int j = 0; j < Waves[i].enemyes.Length; j++ )
            {
                EnemyControllerBase item = Waves[i].enemyes[j];
                if ( item.CheckIfNoEnemyCount() )
                {
                    item.gameObject.SetActive(true);
                    item.Reboot();
                    item.gameObject.SetActive(false);
                }


            }
        }

        ifClear = true;

        if ( AfterRoomAction != null )
        {
            // Notifies AfterRoomAction by Unity message. One of its components needs a
            // DoSomeAfterBattle method to react; by default, Unity logs an error if none exists.
            AfterRoomAction.SendMessage ( "DoSomeAfterBattle" );
        }

        SoundManager.Instance.PlaySoundByName ( "snd_openRoom", transform.position );
        GameManager.Instance.roomManager = GameManager.Instance.parentRoomManager;
    }

    public override void ClearRoomSilent()
    {
        // Expects an EnterZoneTrigger on this object. Disabling it stops the room from starting
        // later.
        GetComponent<EnterZoneTrigger>().DisableTrigger ();
        foreach ( var item in enemyes )
        {
            if(item.State != null)
            {
                // Enemies are activated first so that DoMomentalDeath runs on active objects.
                item.gameObject.SetActive(true);
                item.DoMomentalDeath();
            }
        }

    }

    /// <summary>
    /// Full reset to the pre-fight state. It covers flags, waves, timers, pending activations and
    /// enemies, plus the entry trigger, coins, walls, door barriers and chess rules. Shield crabs
    /// stay active, as in Awake.
    /// </summary>
    public override void RebootRoom()
    {
        ifKillThemAll = false;
        ifWasInUse = false;
        isWaitingReboot = false;
        ifSpawnAfterTimer = false;
        spawnTimer = 0f;
        CloseDoors ( false );
        nowWaveNum = 0;
        EnemyesNum = 0;
        foreach(IEnumerator item in coroutines)
        {
            StopCoroutine(item);
        }
        coroutines = new ArrayList();
        foreach ( var item in enemyes )
        {
            item.gameObject.SetActive ( true );
            item.Reboot ();
            if ( item is ShieldCrabController )
            {
                continue;
            }
            item.gameObject.SetActive ( false );
        }

        EnterZoneTrigger enter = gameObject.GetComponent<EnterZoneTrigger>();
        if(enter != null)
        {
            enter.Reboot();
        }

        if ( svetofor != null )
        {
            svetofor.StopZone ();
        }

        // Coins under the room are destroyed, not reset.
        Coin[] coins = gameObject.GetComponentsInChildren<Coin>();
        foreach ( var item in coins )
        {
            Destroy ( item.gameObject );
        }
        
        WallHP[] walls = gameObject.GetComponentsInChildren<WallHP>();
        foreach ( var item in walls )
        {
            item.Reboot ();
        }

        DoorZone[] doorzn = gameObject.GetComponentsInChildren<DoorZone>();
        foreach(var item in doorzn)
        {
            // Each DoorZone ends hidden and transparent, since Reboot deactivates it again.
            item.gameObject.SetActive(true);
            item.Reboot();
        }

        ShahmatRules shahRl = gameObject.GetComponent<ShahmatRules>();
        if(shahRl != null)
        {
            shahRl.RestartRoom();
        }
    }

    /// <summary>
    /// A lighter reset than RebootRoom: ifWasInUse, the entry trigger, coins, walls and the
    /// svetofor are left as they are. The room turns itself off again when ifDisabledOnAwake is
    /// set.
    /// </summary>
    public void RestartRoom()
    {
        ifSpawnAfterTimer = false;
        ifKillThemAll = false;
        spawnTimer = 0f;
        nowWaveNum = 0;
        EnemyesNum = 0;
        foreach ( IEnumerator item in coroutines )
        {
            StopCoroutine ( item );
        }
        coroutines = new ArrayList ();
        foreach ( var item in enemyes )
        {
            item.gameObject.SetActive ( true );
            item.Reboot ();
            if ( item is ShieldCrabController )
            {
                continue;
            }
            item.gameObject.SetActive ( false );
        }
        
        DoorZone[] doorzn = gameObject.GetComponentsInChildren<DoorZone>();
        foreach ( var item in doorzn )
        {
            item.Reboot();
        }

        foreach (var item in doorzn)
        {
            item.Reboot();
        }

        ShahmatRules shahRl = gameObject.GetComponent<ShahmatRules>();
        if ( shahRl != null )
        {
            shahRl.RestartRoom();
        }

        if ( ifDisabledOnAwake )
        {
            gameObject.SetActive ( false ) ;
        }
    }

    public override void ChangeRoomColor ( int someInt )
    {
        roomColor = someInt;

        foreach ( EnemyControllerBase item in enemyes )
		{
			// Dead or stateless enemies are skipped. Enemies activated later pick up roomColor
			// when they appear.
			if(!item.isDead && item.State != null) {
				item.SetHitColorFromRoom(roomColor);
            }
		}
    }

    /// <summary>
    /// Expects a non-empty array, since GetAbbysPoint picks an index with Random.Range(0, Length).
    /// </summary>
    public void SetAbbysRoom ( EnemySpawnPoint[] someEnemySpawnPoints )
    {
        enemySpawnPoints = someEnemySpawnPoints;
        ifAbbysRoom = true;
    }
}
