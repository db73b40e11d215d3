/*
 * Holds the zone, the marker and the safe-zone references shared by the mini-game components.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class MiniGameBase : MonoBehaviour
{
    public CollideAndUseZone zone { get; set; }
    public GameObject begunok;
    public GameObject SafeZone;
}
