/*
 * Marker component; AbbysRoomManager places shuffled traps on these.
 */
using UnityEngine;

public class TrapPoint : MonoBehaviour {
}
