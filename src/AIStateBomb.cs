/*
 * Keeps four flags for the phases of a body that sinks or rises, and resets them together with the
 * inherited AIState flags to a start with the body lowered (ifDown true); BombSpawner moves
 * through these phases.
 */
using UnityEngine;

public class AIStateBomb : AIState
{
		public bool IfGoUp { get; set; }
		public bool ifUP { get; set; }
		public bool ifGoDown { get; set; }
		public bool ifDown { get; set; }

		public override void Initialize ()
		{
				IfGoUp = false;
				ifUP = false;
				ifGoDown = false;
				ifDown = true;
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


		/// <summary>
		/// Unlike Initialize, this keeps isDead, GoAroundSide and AIStatus as they are.
		/// </summary>
		public override void ToDefaultStates ()
		{
				IfGoUp = false;
				ifUP = false;
				ifGoDown = false;
				ifDown = true;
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
