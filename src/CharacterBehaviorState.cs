/*
 * MonoBehaviour holding the character's changing flags and counters as auto-properties, which
 * other components read and write. Its only logic is Initialize, which puts most of them into a
 * starting state. That state is ready to act (the Can* flags and canPressBut are true), with no
 * action under way and zeroed counters.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterBehaviorState : MonoBehaviour {
    public bool CanJump { get; set; }
    public bool CanFallBackToWall { get; set; }
    public bool CanMelee { get; set; }
    public bool CanDash { get; set; }
    public bool CanMoveFreely { get; set; }
    public bool Dashing { get; set; }
    public bool Running { get; set; }
    public bool IsDead { get; set; }

    public bool InDialogueZone { get; set; }

    public bool InDoor { get; set; }

    public bool InDrawMode { get; set; }
    public bool canPressBut { get; set; }

    public bool isStartNewAttack { get; set; }

    public bool IsGettingDemage { get; set; }

    public int VerticalMove { get; set; }

    public bool MeleeAttacking { get; set; }

    public bool isWaitingForNextAttack { get; set; }

    public int ComboNum { get; set; }

    public bool IsShocked { get; set; }

    public bool PreparingHardAttack { get; set; }

    public bool CanMagic { get; set; }
    public bool MagicAttacking { get; set; }
    public bool Kicking { get; set; }

    public bool MagicTargeting { get; set; }

    public int magicFireCountLeft { get; set; }
    public bool IsQteAttack { get; set; }
    public bool IsClue { get; set; }
    public float clueTimer { get; set; }
    public bool stayNoMove { get; set; }
    /// <summary>
    /// CanJump, IsClue and clueTimer are not assigned here. They keep whatever value they already
    /// had, which is false or 0 on a fresh component.
    /// </summary>
    public void Initialize()
    {
        IsDead = false;
        MagicTargeting = false;
        InDrawMode = false;
        isStartNewAttack = false;
        // The permission-style flags start true, so the character can move, dash, melee and use
        // magic right after a reset.
        canPressBut = true;
        CanMoveFreely = true;
        CanDash = true;
        CanFallBackToWall = true;
        CanMelee = true;
        Kicking = false;
        CanMagic = true;

        Dashing = false;
        Running = false;
        MeleeAttacking = false;
        MagicAttacking = false;
        // isWaitingForNextAttack starts true, while MeleeAttacking and MagicAttacking start false.
        // Together with ComboNum 0, this is the idle state before any combo.
        isWaitingForNextAttack = true;
        ComboNum = 0;
        InDialogueZone = false;
        InDoor = false;
        IsGettingDemage = false;
        IsShocked = false;
        PreparingHardAttack = false;
        // VerticalMove and magicFireCountLeft are counters, reset to 0 rather than false.
        VerticalMove = 0;
        magicFireCountLeft = 0;
        IsQteAttack = false;
        stayNoMove = false;
    }
}
