/*
 * Keeps a scene-wide list of RoomManager objects registered through AddRoom, along with saved
 * money, health and mana values. RebootRooms asks every registered room to reboot, and Reset
 * empties the list.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CheckPSystem : MonoBehaviour {
    public ArrayList rooms = new ArrayList();

    private static CheckPSystem _instance;

    private CheckPoint lastPoint;

    private void Start() {
    }

    public int cp_money {
        get; set;
    }

    public int cp_CurrentHealth {
        get; set;
    }

    public int cp_MaxHealth {
        get; set;
    }

    public int cp_CurrentMana {
        get; set;
    }

    public int cp_MaxMana {
        get; set;
    }

    public CheckPoint GetLastPoint() {
        return lastPoint;
    }

    public void AddRoom(RoomManager room) {
        rooms.Add(room);
    }

    public void Reset() {
        rooms = new ArrayList();
    }

    public void RebootRooms() {
        // The foreach casts each ArrayList entry to RoomManager, so any other type placed in the
        // public rooms list would throw here.
        foreach(RoomManager room in rooms) {
            room.RebootRoom();
        }
    }

    public static CheckPSystem Instance
    {
        get {
            // Looks up the scene instance once and caches it. If none exists, the lookup repeats
            // on every access and returns null.
            if(_instance == null)
            {
                _instance = FindObjectOfType<CheckPSystem>();
            }
            return _instance;
        }
    }
}
