/*
 * A column that, when hit, sends "KillAllAndOpenRoom" to its parent and then drops for good. Start
 * raises it immediately, and LateUpdate mirrors upState into the animator. Each hit is handled the
 * same way, whatever its damage or color.
 */
using UnityEngine;
using UnityEngine.AI;

public class KillAllTuner : MGHitObject
{
    private CapsuleCollider capCollider;
    private NavMeshObstacle navMesh;


    private int upState = 0;
    private int rulesColor;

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

    // Update is called once per frame
    void LateUpdate()
    {
        anima.SetInteger("stateUP", upState);
    }

    public void UpIt()
    {
        upState = 1;
        capCollider.isTrigger = false;
        navMesh.enabled = true;
    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        // SendMessage with default options expects a receiver on the parent. It is sent before the
        // column lowers itself.
        transform.parent.SendMessage("KillAllAndOpenRoom");
        upState = -1;
        capCollider.isTrigger = true;
        // The collider is disabled as well, so after this first hit it gets no further contacts
        // from this code.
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
        rulesColor = someInt;
        // For example, DoMove(1) fires the animator trigger "1" and stores 1 in rulesColor.
        anima.SetTrigger(someInt.ToString());
    }

    public void ResetAllStates()
    {

    }
}
