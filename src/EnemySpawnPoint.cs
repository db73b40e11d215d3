/*
 * Marker component; enemies spawn at a random one of these.
 */
using UnityEngine;

public class EnemySpawnPoint : MonoBehaviour {
}
