/*
 * Marker component; AbbysRoomManager spawns the bomb at one of these.
 */
using UnityEngine;

public class BombPoint : MonoBehaviour {
}
