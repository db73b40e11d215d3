using UnityEngine;

/// <summary>
/// Inspector tuning of one enemy (EnemyControllerBase.Parameters). Serializable so each
/// instantiated enemy gets its own copy, which the controllers then jitter in place.
/// </summary>
[System.Serializable]
public class EnemyParameters
{
    public float Speed = 4f;
    /// <summary>Stamina gained per reference frame (1/60 s).</summary>
    public float StaminaRegenSpeed = 0.5f;
    public float PrepareTo_Go_AttackTimer = 1f;
    public float PrepareToAttackTimer = 0.5f;
    public float GoAroundTimer = 3f;
    public int MaxStamina = 100;
    /// <summary>Prefab thrown away from the player on death.</summary>
    public GameObject PartAfterDeath;
    public float DistanceToAttack = 1.5f;
    public float DistanceForFollow = 4f;
    public bool canMoveBack;
    public bool ifSupportEnemy;
    public float supportAttackChance;
    public float WaitForStartTimer = 2f;
}
