/*
 * Serializable set of nine inspector toggles, one per character ability. Each defaults to true,
 * and the class only stores the flags.
 */
using UnityEngine;

[System.Serializable]
public class CharacterBehaviorPermissions{

    public bool RunEnabled = true;
    public bool DashEnabled = true;
    public bool JetpackEnabled = true;
    public bool JumpEnabled = true;
    public bool CrouchEnabled = true;
    public bool ShootEnabled = true;
    public bool WallJumpEnabled = true;
    public bool WallClingingEnabled = true;
    public bool MeleeAttackEnabled = true;
}
