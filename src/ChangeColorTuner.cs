/*
 * A raisable column that recolors the current room when it is hit. Awake leaves it as a trigger
 * with its nav obstacle off, and Start raises it at once. LateUpdate copies upState to the
 * animator every frame, so the animation always follows the last state set. Any TakeDamage call
 * asks the room manager for changeColorTo and then lowers the column, whatever the damage or
 * color.
 */
using UnityEngine;
using UnityEngine.AI;

public class ChangeColorTuner : MGHitObject
{
    private CapsuleCollider capCollider;
    private NavMeshObstacle navMesh;


    private int upState = 0;
    private int rulesColor;
    /// <summary>
    /// Passed unchanged to ChangeRoomColor on the first hit. The room manager decides what the
    /// default of -1 means.
    /// </summary>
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
        GameManager.Instance.roomManager.ChangeRoomColor(changeColorTo);
        upState = -1;
        capCollider.isTrigger = true;
        // Both the trigger flag and the disabled collider are set on the way down. Nothing in this
        // class turns the collider back on, so the recolor happens once.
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
        // The animator trigger is named by the number's text, so DoMove(2) fires the trigger "2".
        anima.SetTrigger(someInt.ToString());
    }

    public void ResetAllStates()
    {

    }
}
