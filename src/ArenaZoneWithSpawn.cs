/*
 * Runs an arena zone that spawns enemies on a timer inside its BoxCollider while it is not manual,
 * not paused and the base class's DoorsOpened is true. StartZone makes it the current room
 * manager, and each spawn goes through AddEnemy, which reports to ArenaManager. Once that manager
 * reports no more enemies, spawning stops. The zone then ends when its live count reaches zero and
 * hands control back to the parent DreamRoomManager.
 */
using UnityEngine;

public class ArenaZoneWithSpawn : RoomManager
{
    private BoxCollider zone;


    private Vector3 minPoint;
    private Vector3 maxPoint;

    public bool ifZoneActivated { get; set; }

   private float spawnTimer;
    public float spawnTime = 5;

    public GameObject[] enemyesTypes;
    private bool ifPaused;
    public bool IfManualSpawn;
    public int nowFazaNum;
    private bool ifGoToEnd;

    /// <summary>
    /// Loot odds passed to each enemy at spawn. They are 0.05 by default, 0 when ifNoLootFromEnemy
    /// is set at Start, and 0.2 after StartLootFromEnemy. Enemies already spawned keep the value
    /// they got.
    /// </summary>
    private float EnemyLootChance = 0.05f;

    public bool ifNoLootFromEnemy;

    public ArenaManager arenaManager;
    public AbbysRoomSpawnPoints abbysRoomSpawnPoints { get; set; }

    public override void Start()
    {
        ifZoneActivated = false;
        abbysRoomSpawnPoints = GetComponent<AbbysRoomSpawnPoints>();
        zone = GetComponent<BoxCollider>();
        // Bounds are read once here, so moving or resizing the collider later does not change
        // where RandomPos places enemies.
        minPoint = zone.bounds.min;
        maxPoint = zone.bounds.max;
        OpenDoors ( false );

        spawnTimer = spawnTime;

        if ( ifNoLootFromEnemy ) { EnemyLootChance = 0; }
    }

    public void StartLootFromEnemy()
    {
        ifNoLootFromEnemy = false;
        EnemyLootChance = 0.2f;
    }

    public override void AddEnemy ()
    {
        EnemyesNum++;
        enemyes = gameObject.GetComponentsInChildren<EnemyControllerBase>();
        arenaManager.AddOneEnemy();
        
        // The enemy just added is still counted, so the zone ends only after it and the rest are
        // removed.
        if(arenaManager.ifNoMoreEnemy)
        {
            EndZoneNoSpawn();
        }
    }

    public override void RemoveEnemy ( EnemyControllerBase someEnemy )
    {
        EnemyesNum--;
        // The count is clamped at zero. With ifGoToEnd set, reaching zero ends the zone and skips
        // the list refresh.
        if(EnemyesNum <= 0)
        {
            EnemyesNum = 0;
            if(ifGoToEnd)
            {
                EndZone();
                return;
            }
        }
        enemyes = gameObject.GetComponentsInChildren<EnemyControllerBase>();
    }

    void Update ()
    {
        if ( IfManualSpawn ) { return; }
        if ( !DoorsOpened ) { return; }
        if ( ifPaused ) { return; }
        if(ifGoToEnd) { return; }

        spawnTimer -= Time.deltaTime;
        if(spawnTimer < 0)
        {
            spawnTimer = spawnTime;

            // Caps spawning: there is one attempt every spawnTime seconds, and only while
            // EnemyesNum is below 4.
            if(EnemyesNum < 4)
            {
                // The index grows with the phase. For example, nowFazaNum 2 and Random.value 0.5
                // give floor(0.5 × 3) = 1, so each NextFaza adds one more enemyesTypes entry to
                // the pool.
                SpawnEnemy(Mathf.FloorToInt(Random.value * (nowFazaNum + 1)));
            }
        }
    }

    public void SpawnEnemy(int someType)
    {
        GameObject enemy = Instantiate ( enemyesTypes[ someType ], RandomPos(), new Quaternion ( 0, 0, 0, 0 ) ) as GameObject;
        EnemyControllerBase enemyController = enemy.GetComponent<EnemyControllerBase>();
        enemyController.ifHasLootFromEnemy = ! ifNoLootFromEnemy;

        enemyController.SetLootChance(EnemyLootChance);

        enemy.transform.SetParent ( transform );
        AddEnemy();
    }

    public void SpawnEnemyFromPrefab(GameObject someEnemyObj)
    {
        // Needs the AbbysRoomSpawnPoints component fetched in Start.
        GameObject enemy = Instantiate ( someEnemyObj, abbysRoomSpawnPoints.GetRandomSpawnPoint(), new Quaternion ( 0, 0, 0, 0 ) ) as GameObject;

        EnemyControllerBase enemyController = enemy.GetComponent<EnemyControllerBase>();

        enemyController.ifHasLootFromEnemy = !ifNoLootFromEnemy;
        enemyController.SetLootChance(EnemyLootChance);

        enemy.transform.SetParent(transform);

        AddEnemy();

    }

    Vector3 RandomPos ()
    {
        // y stays 0, so enemies appear at world height 0 anywhere within the zone's x and z
        // bounds.
        Vector3 result = Vector3.zero;
        result.x = Random.Range ( minPoint.x, maxPoint.x );
        result.z = Random.Range ( minPoint.z, maxPoint.z );
        return result;
    }

    public void StartZone ()
    {
        ifZoneActivated = true;
        OpenDoors (true);

        SoundManager.Instance.PlayBgMusicBattle ();
        GameManager.Instance.Player.TurnLongLight ( true );
        GameManager.Instance.roomManager = this;

        SoundManager.Instance.PlaySoundByName ( "snd_closeRoom", transform.position );
    }

    public void EndZoneNoSpawn ()
    {
        ifGoToEnd = true;
    }

    public void EndZone ()
    {
        OpenDoors ( false );
        GoToParentZone ();
    }

    void GoToParentZone ()
    {
        ifZoneActivated = false;
        GameManager.Instance.Player.TurnLongLight ( false );
        SoundManager.Instance.PlayBgMusicSilent ();

        SoundManager.Instance.PlaySoundByName ( "snd_openRoom", transform.position );
        // Expects the zone's parent to hold the DreamRoomManager that takes over as the current
        // room.
        GameManager.Instance.roomManager = transform.parent.GetComponent<DreamRoomManager>();
    }

    public void NextFaza()
    {
        nowFazaNum++;
    }

    public override void PauseAllEnemyes ()
    {
        base.PauseAllEnemyes ();
        ifPaused = true;
    }

    public override void UnPauseAllEnemyes ()
    {
        base.UnPauseAllEnemyes ();
        ifPaused = false;
    }



    public void KillAllAndOpenRoom ()
    {
        spawnTimer = 0f;
        OpenDoors ( false );
        // Zeroed before the deaths, so any RemoveEnemy they trigger is clamped back to zero.
        EnemyesNum = 0;
        foreach ( EnemyControllerBase item in enemyes )
        {
            if ( item.State != null && item.State.IsSpawned )
            {
                item.DoDeath();
            }
        }
        GoToParentZone ();
    }
}
