/*
 * A column that, when struck, calls UseIt(true) on every PeakForBoss in targets and then drops. It
 * never raises itself, so someone must call UpIt first. LateUpdate pushes upState to the animator
 * each frame.
 */
using UnityEngine;
using UnityEngine.AI;

public class ColonnaForTrap : MGHitObject
{
	public PeakForBoss[] targets;

    /// <summary>
    /// Typed as the general Collider, but Awake fills it with the CapsuleCollider, which must exist
    /// on the object.
    /// </summary>
    private Collider capCollider;
    private NavMeshObstacle navMesh;

    private int upState = 0;

    private void Awake()
    {
        capCollider = GetComponent<CapsuleCollider>();
        capCollider.isTrigger = true;

        navMesh = GetComponent<NavMeshObstacle>();
        navMesh.enabled = false;
    }

	// Update is called once per frame
	void LateUpdate () {
        anima.SetInteger("stateUP", upState);
    }

    public void UpIt()
    {
        upState = 1;
        capCollider.isTrigger = false;
        navMesh.enabled = true;
    }

    public override bool TakeDamage(int damage, float attackNum,float _stanTime, int someIntColor, bool ifFrost = false)
    {
        // Every entry in targets must be assigned. An empty array makes the hit only lower the
        // column.
        foreach(PeakForBoss tg in targets)
            tg.UseIt(true);

        upState = -1;
        capCollider.isTrigger = true;
        navMesh.enabled = false;
        return true;
    }
    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;
    }

    public void ResetAllStates()
    {
        
    }
}
