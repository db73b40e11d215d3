using UnityEngine;

/// <summary>
/// Type of GameManager.allDreamBuff; nothing is called on it.
/// </summary>
public class Buff : MonoBehaviour
{
}
