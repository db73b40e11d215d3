/*
 * Manages the abyss area as one scene-wide manager. On Awake it sorts every child spawn point by
 * room type into exit, puzzle and key-stone lists and hands each point to its room manager. On
 * Start, and on each later GetRandomRoom call, it moves the player to a random point from the list
 * chosen by the pending next-room type and snaps the camera there. SetNextAbbys changes that type
 * for the next call. Lookup methods turn enemy and trap enums, or a random pick, into prefabs from
 * arrays filled in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class AbbysManager : MonoBehaviour
{
    #region Singletone
    private static AbbysManager _instance;

    /// <summary>
    /// The instance is found lazily on first access and cached, so it stays null while no
    /// AbbysManager exists in the scene.
    /// </summary>
    public static AbbysManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<AbbysManager>();
            return _instance;
        }
    }
    #endregion
    #region спавнможки
    private int hardLvl;
    private int nowRomCount;
    public RoomManager nowRoomManager;
    public float razvilkaChance { get; set; }



    public GameObject[] enemyDictionary;
    public GameObject[] trapDictionary;
    public GameObject[] absorbDictionary;
    #endregion

    public GameObject[] svetofors;
    public GameObject[] interactiveObj;

    /// <summary>
    /// Holds the enum's default value until SetNextAbbys is called, so the first room uses
    /// whichever list that value selects.
    /// </summary>
    private NextAbbysEnum nextAbbys;

    /// <summary>
    /// Exit-room points; GetRandomRoom also falls back to this list for any type other than puzzle
    /// or keyStone.
    /// </summary>
    List<AbbysRoomSpawnPoints> abbysRoomSpawnPoints = new List<AbbysRoomSpawnPoints>();
    List<AbbysRoomSpawnPoints> abbysPuzzleSpawnPoints = new List<AbbysRoomSpawnPoints>();
    List<AbbysRoomSpawnPoints> abbysKeyStoneSpawnPoints = new List<AbbysRoomSpawnPoints>();

    bool ifEnd;

    public void Awake()
    {
        razvilkaChance = 0;

            // A point of any other room type joins no list but still has its room manager set up
            // below.
            foreach (var obj1 in GetComponentsInChildren<AbbysRoomSpawnPoints>())
            {

            if(obj1.roomType == NextAbbysEnum.exit)
                {
                    abbysRoomSpawnPoints.Add(obj1);
                } else if(obj1.roomType == NextAbbysEnum.puzzle)
                {
                    abbysPuzzleSpawnPoints.Add(obj1);
                } else if( obj1.roomType == NextAbbysEnum.keyStone)
                {
                abbysKeyStoneSpawnPoints.Add(obj1);

                }
            // The room's manager places its enemies, traps and doors at these points.
            AbbysRoomManager roomManager = obj1.GetComponent<AbbysRoomManager>();
            if (roomManager != null) roomManager.SetAbbysRoom(obj1);

        }
        GameManager.Instance.ifAbbys=true;

    }


    public void Start()
    {
        GameManager.Instance.ifAbbys = true;

        // The room counter is reset to zero before the first room is picked.
        SetNewDifficult(0);
        GetRandomRoom();
    }

    private void SetNewDifficult(int someInt)
    {

        hardLvl = someInt;
        nowRomCount = 0;

    }

    public void GetRandomRoom()
    {
         print("34444");
        // For example, puzzle selects abbysPuzzleSpawnPoints, keyStone selects
        // abbysKeyStoneSpawnPoints, and exit or any other value selects abbysRoomSpawnPoints.
        List<AbbysRoomSpawnPoints> rooms = nextAbbys == NextAbbysEnum.puzzle ? abbysPuzzleSpawnPoints : nextAbbys == NextAbbysEnum.keyStone ? abbysKeyStoneSpawnPoints : abbysRoomSpawnPoints;
        // With an empty list the player is not moved, yet the camera below still jumps to wherever
        // the player already stands.
        if (rooms.Count > 0)
        {
            GameManager.Instance.Player.transform.position = rooms[UnityEngine.Random.Range(0, rooms.Count)].transform.position;
        }
        // The camera takes a 2D position built from the player's x and z, so world z becomes the
        // camera's y.
        GameManager.Instance.Camera.MoveCameraInstantlyToPosition(new Vector2(GameManager.Instance.Player.transform.position.x,GameManager.Instance.Player.transform.position.z));

        GameManager.Instance.Player.OnConversationEnd(null);

    }

    private void AddMoreExits()
    {

    }



    public void StartZone()
    {

    }



    #region диктоинарии
    public GameObject GetEnemyObj(EnemyesEnum someEnemy)
    {
        // Enum values map to fixed slots 0 to 3, so the Inspector array must keep that order; any
        // unlisted value returns slot 0.
        switch (someEnemy)
        {
            case EnemyesEnum.melee:
                {
                    return enemyDictionary[0];
                   
                }
            case EnemyesEnum.laser:
                {
                    return enemyDictionary[1];
                  
                }
            case EnemyesEnum.jumpBimb:
                {
                    return enemyDictionary[2];
                   
                }
            case EnemyesEnum.redSlime:
                {
                    return enemyDictionary[3];
                    
                }

            default:
                { return enemyDictionary[0];
                    
                }
        }

    }

    public GameObject GetTrapObj(TrapEnum someTrap)
    {
        // fire_1 maps to slot 0 and fire_3 to slot 1; every other trap falls back to slot 0.
        switch (someTrap)
        {
            case TrapEnum.fire_1:
                {
                    return trapDictionary[0];

                }
            case TrapEnum.fire_3:
                {
                    return trapDictionary[1];

                }


            default:
                {
                    return trapDictionary[0];

                }
        }

    }

    public GameObject GetBomb()
    {
        // Picks a bomb from the first two slots of interactiveObj.
        return interactiveObj[UnityEngine.Random.Range(0, 2)];
    }

    public GameObject GetMoveShip()
    {
        // The +2 offset skips the two bomb slots, so moving platforms must sit at indices 2 to 4.
        return interactiveObj[UnityEngine.Random.Range(0, 3)+2];
    }


    public GameObject GetAbsorbObj()
    {
            // Only the first slot is ever returned.
            return absorbDictionary[0];

    }
    #endregion




    public void SetNextAbbys(NextAbbysEnum someAbb)
    {
        // This only takes effect at the next GetRandomRoom call, which reads nextAbbys to choose
        // the spawn list.
        nextAbbys = someAbb;
    }



}
