/*
 * A room-recolor column like ChangeColorTuner, but it has no LateUpdate. The animator parameters
 * are written only at the moment the state changes: once in UpIt (stateUP and colorNum) and once
 * in TakeDamage. A hit, whatever its color, calls ChangeRoomColor(changeColorTo), then lowers the
 * column and disables its collider.
 */
using UnityEngine;
using UnityEngine.AI;

public class ChangeColorTunerRoom : MGHitObject
{
    private CapsuleCollider capCollider;
    private NavMeshObstacle navMesh;


    private int upState = 0;
    /// <summary>
    /// Public and read only in UpIt as the animator's colorNum. It therefore has to be set before
    /// Start runs, for example in the inspector.
    /// </summary>
    public int rulesColor;
    public int changeColorTo = -1;

    private void Awake()
    {
        capCollider = GetComponent<CapsuleCollider>();
        capCollider.isTrigger = true;

        navMesh = GetComponent<NavMeshObstacle>();
        navMesh.enabled = false;
    }

    void Start()
    {
        UpIt();
    }


    public void UpIt()
    {
        upState = 1;
        capCollider.isTrigger = false;
        navMesh.enabled = true;
        anima.SetInteger("stateUP", upState);
        anima.SetInteger("colorNum", rulesColor);
    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        GameManager.Instance.roomManager.ChangeRoomColor(changeColorTo);
        upState = -1;
        // Without a LateUpdate, this is the only point where the lowered state reaches the
        // animator.
        anima.SetInteger("stateUP", upState);
        capCollider.isTrigger = true;
        capCollider.enabled = false;
        navMesh.enabled = false;
        return true;
    }
    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;
    }

    public void DoMove(int someInt)
    {
    }

    public void ResetAllStates()
    {

    }
}
