/*
 * A column in a group: each one reports a hit to its parent with "HitOne" and then drops
 * permanently. The parent counts the hits. Start raises it immediately, and LateUpdate mirrors
 * upState into the animator.
 */
using UnityEngine;
using UnityEngine.AI;

public class ManyChangeColorTuner : MGHitObject
{
    private CapsuleCollider capCollider;
    private NavMeshObstacle navMesh;


    private int upState = 0;
    private int rulesColor;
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
        // The parent counts one message per column. The collider is disabled below, so each column
        // sends it once through this code.
        transform.parent.SendMessage("HitOne");
        upState = -1;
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
        rulesColor = someInt;
        // The animator trigger name is the number's text, for example "0" for DoMove(0).
        anima.SetTrigger(someInt.ToString());
    }

    public void ResetAllStates()
    {

    }
}
