/*
 * Marker component whose positions AbbysRoomManager shuffles to place absorb objects.
 */
using UnityEngine;

public class AbsorbPoint : MonoBehaviour {
}
