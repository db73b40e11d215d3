using UnityEngine;

/// <summary>
/// A room's traffic light: on while the room's fight runs.
/// </summary>
public class SvetoforBase : MonoBehaviour
{
    public bool ifZoneStarted;

    public void StartZone()
    {
        ifZoneStarted = true;
    }

    public void StopZone()
    {
        ifZoneStarted = false;
    }
}
