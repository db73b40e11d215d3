/*
 * Resets the AI state flags to their starting values: every capability is switched on, every
 * transient condition is cleared, the combo count goes to 0 and GoAroundSide to 1. Initialize also
 * clears the death flag and sets the status to BackFromPlayer. ToDefaultStates leaves both of
 * those untouched.
 */
using UnityEngine;
using UnityEngine.AI;

public class AIStateRandomFly : AIState {
	public override void Initialize(){
		ifImmortal = false;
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
        AIStatus = "BackFromPlayer";
    }


    public override void ToDefaultStates(){
        // The base Initialize runs first, so any of these flags it sets are overwritten by the
        // values below.
        base.Initialize();
        ifImmortal = false;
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
