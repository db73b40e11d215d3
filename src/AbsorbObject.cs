using UnityEngine;

/// <summary>
/// An object that absorbs the energy of enemies dying within absorbDistanse while it is activated:
/// each death adds one to energyNow, and from energyNeed on it is full. A statue placed in a room
/// starts activated through its inspector; abyss rooms activate theirs while the fight runs.
/// </summary>
public class AbsorbObject : MonoBehaviour
{
    public Animator anima;

    public float absorbDistanse;
    public float energyNeed;
    public float energyNow;

    public bool ifActivated;

    public void Activate()
    {
        ifActivated = true;
    }

    public void Deactivate()
    {
        ifActivated = false;
    }

    public void CheckAbsorbDistanse(EnemyControllerBase someEnemy)
    {
        if (!ifActivated)
        {
            return;
        }
        if ((someEnemy.transform.position - transform.position).magnitude > absorbDistanse)
        {
            return;
        }

        energyNow++;
        DoActionWhenAbsorb();
        if (energyNow >= energyNeed)
        {
            DoActionWhenFull();
        }
    }

    public void SetEnergyToZero()
    {
        energyNow = 0;
    }

    public virtual void DoActionWhenAbsorb()
    {
    }

    public virtual void DoActionWhenFull()
    {
    }
}
