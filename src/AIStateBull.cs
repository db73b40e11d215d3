/*
 * Extends AIState with three extra flags and two resets. Initialize sets every flag listed here,
 * including isDead false and GoAroundSide 1. ToDefaultStates sets the same values except those
 * two, so a reset does not clear isDead or change GoAroundSide.
 */
using UnityEngine;

public class AIStateBull : AIState
{
    /// <summary>
    /// Both resets set these three the same way: ifFlipEnds true, ifPrepareToRun and ifStopping
    /// false.
    /// </summary>
    public bool ifFlipEnds { get; set; }
    public bool ifPrepareToRun { get; set; }
    public bool ifStopping  { get; set; }

    public override void Initialize()
    {
        ifFlipEnds = true;
        ifPrepareToRun = false;
        ifStopping = false;

        MeleeAttacking = false;
        ComboNum = 0;
        CanMelee = true;
        CanMoveFreely = true;
        CanDash = true;
        CanGoBackSmall = true;
        CanGoBackBig = true;
        CanJumpFront = true;
        IsShocked = false;
        IsGettingDemage = false;
        IsInAttackArea = false;
        IsPreparingToAttack = false;
        IsWaitingToStart = false;
        InDialogueZone = false;
        isDead = false;

        isAfterAttack = false;
        Dashing = false;
        GoAroundSide = 1;
    }

    public override void ToDefaultStates()
    {
        ifFlipEnds = true;
        ifPrepareToRun = false;
        ifStopping = false;

        MeleeAttacking = false;
        ComboNum = 0;
        CanMelee = true;
        CanMoveFreely = true;
        CanDash = true;
        CanGoBackSmall = true;
        CanGoBackBig = true;
        CanJumpFront = true;
        IsShocked = false;
        IsGettingDemage = false;
        IsInAttackArea = false;
        IsPreparingToAttack = false;
        IsWaitingToStart = false;
        InDialogueZone = false;
        isAfterAttack = false;
        Dashing = false;
    }
}
