using UnityEngine;

/// <summary>
/// A boss's arena: the boss starts it, it shuts the doors and, unless IfManualSpawn is set, spawns
/// an enemy of a type up to nowFazaNum every spawnTime while fewer than four live; the boss ends it.
/// ArenaZoneWithSpawn is the same zone for arena mode.
/// </summary>
public class ZoneWithSpawn : RoomManager
{
    private BoxCollider zone;

    private Vector3 minPoint;
    private Vector3 maxPoint;

    private float spawnTimer;
    public float spawnTime = 5;

    public GameObject[] enemyesTypes;
    public bool IfManualSpawn;
    public int nowFazaNum;

    private float EnemyLootChance = 0.05f;

    public bool ifNoLootFromEnemy;

    public override void Start()
    {
        zone = GetComponent<BoxCollider>();
        minPoint = zone.bounds.min;
        maxPoint = zone.bounds.max;
        OpenDoors(false);

        spawnTimer = spawnTime;

        if (ifNoLootFromEnemy) { EnemyLootChance = 0; }
    }

    public void StartLootFromEnemy()
    {
        ifNoLootFromEnemy = false;
        EnemyLootChance = 0.2f;
    }

    public override void AddEnemy()
    {
        EnemyesNum++;
        enemyes = gameObject.GetComponentsInChildren<EnemyControllerBase>();
    }

    public override void RemoveEnemy(EnemyControllerBase someEnemy)
    {
        EnemyesNum--;
        if (EnemyesNum < 0) { EnemyesNum = 0; }
        enemyes = gameObject.GetComponentsInChildren<EnemyControllerBase>();
    }

    void Update()
    {
        if (IfManualSpawn) { return; }
        // DoorsOpened is set from StartZone until the zone ends.
        if (!DoorsOpened) { return; }

        spawnTimer -= Time.deltaTime;
        if (spawnTimer < 0)
        {
            spawnTimer = spawnTime;
            if (EnemyesNum < 4)
            {
                Vector3 position = Vector3.zero;
                position.x = Random.Range(minPoint.x, maxPoint.x);
                position.z = Random.Range(minPoint.z, maxPoint.z);
                SpawnEnemyFromPrefab(enemyesTypes[Mathf.FloorToInt(Random.value * (nowFazaNum + 1))], position);
            }
        }
    }

    public void SpawnEnemyFromPrefab(GameObject someEnemyObj, Vector3 somePosition)
    {
        GameObject enemy = Instantiate(someEnemyObj, somePosition, new Quaternion(0, 0, 0, 0)) as GameObject;

        EnemyControllerBase enemyController = enemy.GetComponent<EnemyControllerBase>();
        enemyController.ifHasLootFromEnemy = !ifNoLootFromEnemy;
        enemyController.SetLootChance(EnemyLootChance);

        // AddEnemy rebuilds the enemy list from this object's children.
        enemy.transform.SetParent(transform);
        AddEnemy();
    }

    public void StartZone()
    {
        OpenDoors(true);

        SoundManager.Instance.PlayBgMusicBattle();
        GameManager.Instance.Player.TurnLongLight(true);
        // The boss's SendMessage("NextFaza") goes through GameManager.roomManager to this zone.
        GameManager.Instance.roomManager = this;

        SoundManager.Instance.PlaySoundByName("snd_closeRoom", transform.position);
    }

    public void NextFaza()
    {
        nowFazaNum++;
    }

    public void EndZone()
    {
        OpenDoors(false);
        GoToParentZone();
    }

    public void KillAllAndOpenRoom()
    {
        OpenDoors(false);
        // Zeroed first so the deaths reported below do not count down again.
        EnemyesNum = 0;
        foreach (EnemyControllerBase item in enemyes)
        {
            if (item.State != null && item.State.IsSpawned)
            {
                item.DoDeath();
            }
        }
        GoToParentZone();
    }

    void GoToParentZone()
    {
        GameManager.Instance.Player.TurnLongLight(false);
        SoundManager.Instance.PlayBgMusicSilent();
        SoundManager.Instance.PlaySoundByName("snd_openRoom", transform.position);
        GameManager.Instance.roomManager = GameManager.Instance.parentRoomManager;
    }
}
