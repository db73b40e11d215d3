using UnityEngine;

/// <summary>
/// The AI flags of one enemy; its controller reads and writes them and drives the animator from
/// them. AIStatus names the controller's current state ("BackFromPlayer", "Attack"...).
/// </summary>
public class AIState : MonoBehaviour
{
    public string AIStatus { get; set; }
    public bool CanDash { get; set; }
    public bool CanGoBackBig { get; set; }
    public bool CanGoBackSmall { get; set; }
    public bool CanJumpFront { get; set; }
    public bool CanMelee { get; set; }
    public bool CanMoveFreely { get; set; }
    public int ComboNum { get; set; }
    public bool Dashing { get; set; }
    /// <summary>+1 or -1: the way round the player the enemy circles.</summary>
    public int GoAroundSide { get; set; } = 1;
    public bool IfFrost { get; set; }
    public bool ifImmortal { get; set; }
    public bool ifInShield { get; set; }
    public bool ifRun { get; set; }
    public bool ifTeleportIn { get; set; }
    public bool InDialogueZone { get; set; }
    public bool isAfterAttack { get; set; }
    public bool isDead { get; set; }
    public bool IsGettingDemage { get; set; }
    public bool IsInAttackArea { get; set; }
    public bool IsPreparingToAttack { get; set; }
    public bool IsShocked { get; set; }
    public bool IsSpawned { get; set; }
    public bool IsStanned { get; set; }
    public bool IsWaitingToStart { get; set; }
    public bool MeleeAttacking { get; set; }
    public bool onTerritory { get; set; }

    /// <summary>
    /// Clears the combat flags; isDead, GoAroundSide and AIStatus are left to the subclasses and
    /// controllers (AIStateRandomFly.ToDefaultStates relies on that). IsSpawned too.
    /// </summary>
    public virtual void Initialize()
    {
        ClearFlags();
    }

    /// <summary>
    /// Clears the combat flags between actions; isDead, GoAroundSide and AIStatus stay.
    /// </summary>
    public virtual void ToDefaultStates()
    {
        ClearFlags();
    }

    // Not virtual: AIStateRandomFly.ToDefaultStates calls base.Initialize.
    void ClearFlags()
    {
        MeleeAttacking = false;
        ComboNum = 0;
        CanMelee = true;
        CanMoveFreely = true;
        CanDash = true;
        CanGoBackSmall = true;
        CanGoBackBig = true;
        CanJumpFront = true;
        IsShocked = false;
        IsStanned = false;
        IfFrost = false;
        IsGettingDemage = false;
        IsInAttackArea = false;
        IsPreparingToAttack = false;
        IsWaitingToStart = false;
        InDialogueZone = false;
        isAfterAttack = false;
        Dashing = false;
        ifRun = false;
    }

    public void RandomSide()
    {
        GoAroundSide = Random.value < 0.5f ? -1 : 1;
    }

    /// <summary>
    /// A dead enemy does nothing: no attack, run, shock, stun or frost; isDead set.
    /// </summary>
    public void ToDeathStates()
    {
        ClearFlags();
        onTerritory = false;
        isDead = true;
    }
}
