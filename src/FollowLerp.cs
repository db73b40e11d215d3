using UnityEngine;

/// <summary>
/// The snow of the tura pair boss's room, switched off while the fight runs.
/// </summary>
public class FollowLerp : MonoBehaviour
{
    public void EnableSnow()
    {
        gameObject.SetActive(true);
    }

    public void DisableSnow()
    {
        gameObject.SetActive(false);
    }
}
