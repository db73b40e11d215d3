/*
 * Marker component; AbbysRoomManager may place the moving ship here.
 */
using UnityEngine;

public class MoveShipP : MonoBehaviour {
}
