using UnityEngine;

/// <summary>
/// The big bomb fruit of BigTreeWithBombs; TargetTransform is the shield crab it grew for.
/// </summary>
public class GarpunFruct : MoveGarpunBase
{
    public Transform TargetTransform;
}
