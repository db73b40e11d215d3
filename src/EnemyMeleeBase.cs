using UnityEngine;

/// <summary>
/// Base of the enemies' melee children: the child of the controller that carries the Animator, so
/// its animation events (spawned, HitStartEvent, HitEndEvent, endOfCut, getUp...) reach the
/// subclass. The hooks do nothing here.
/// </summary>
public class EnemyMeleeBase : MonoBehaviour
{
    public EnemyControllerBase _AIcontroller;
    /// <summary>Seconds into an attack after which the enemy aims again at the player.</summary>
    public float changeAttackSideAfter = 0.3f;
    public float changeAttackSideTimer;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void LateUpdate()
    {
    }

    public virtual void Melee()
    {
    }

    public virtual void StartAttack()
    {
    }

    public virtual void stopCombo()
    {
    }

    public virtual void resetAttackState()
    {
    }

    public virtual void disableAllZones()
    {
    }

    public virtual void stopAttackTimer()
    {
    }

    public virtual void startAttackTimer()
    {
    }

    /// <summary>
    /// Turns the sprites' depth sorting on or off; a dead enemy is switched off so it lies under
    /// the living.
    /// </summary>
    public void EnableLayerSort(bool ifSort)
    {
        foreach (TestScript sorter in GetComponentsInChildren<TestScript>())
        {
            sorter.EnableLayerSort(ifSort);
        }
    }
}
