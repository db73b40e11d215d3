using UnityEngine;

/// <summary>
/// Base of the rooms that hold a fight: the enemies and their count, the doors that shut while the
/// fight runs, and the escape points enemies run to. GameManager.roomManager is the room the player
/// is in; enemies report their deaths to it.
/// </summary>
public class RoomManager : MonoBehaviour
{
    // Public arrays start empty, as Unity's inspector leaves them.
    public EnemyControllerBase[] enemyes = new EnemyControllerBase[0];
    public int EnemyesNum;

    public DoorBase[] Doors = new DoorBase[0];
    public bool DoorsOpened;

    /// <summary>
    /// Receives "DoSomeAfterBattle" when the room is cleared.
    /// </summary>
    public MonoBehaviour AfterRoomAction;

    public Transform[] AI_escapePoints = new Transform[0];

    public bool ifStartRoom;
    public bool ifClear;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void AddEnemy()
    {
        EnemyesNum++;
    }

    public virtual void RemoveEnemy(EnemyControllerBase someEnemy)
    {
        EnemyesNum--;
    }

    public virtual void RebootRoom()
    {
    }

    public virtual void ClearRoomSilent()
    {
    }

    public virtual void CheckAbsorb(EnemyControllerBase someEnemy)
    {
    }

    public virtual void ChangeRoomColor(int someInt)
    {
        foreach (EnemyControllerBase item in enemyes)
        {
            if (!item.isDead && item.State != null)
            {
                item.SetHitColorFromRoom(someInt);
            }
        }
    }

    public virtual void PauseAllEnemyes()
    {
        foreach (EnemyControllerBase item in enemyes)
        {
            item.isPaused = true;
        }
    }

    public virtual void UnPauseAllEnemyes()
    {
        foreach (EnemyControllerBase item in enemyes)
        {
            item.isPaused = false;
        }
    }

    /// <summary>
    /// true shuts the room for the fight: DoorsOpened is set and every door closes; false opens
    /// the doors again.
    /// </summary>
    public void OpenDoors(bool someBool)
    {
        DoorsOpened = someBool;
        foreach (DoorBase door in Doors)
        {
            door.openDoor(!someBool);
        }
    }
}
