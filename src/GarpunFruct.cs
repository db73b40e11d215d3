using UnityEngine;

/// <summary>
/// The big bomb fruit of BigTreeWithBombs; TargetTransform is the shield crab it grew for. Once
/// launched, within hitDistance of the crab it hits it colourless (the crab's shield takes no
/// weapon colour) and bursts.
/// </summary>
public class GarpunFruct : MoveGarpunBase
{
    public Transform TargetTransform;
    public int Damage = 100;
    public float hitDistance = 2f;

    public override void Update()
    {
        base.Update();
        if (ifMove && Vector3.Distance(transform.position, TargetTransform.position) < hitDistance)
        {
            TargetTransform.GetComponent<HealthEnemy>().TakeDamage(Damage, Random.value, 0f, -1);
            BoomMe();
        }
    }
}
