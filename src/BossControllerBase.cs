/*
 * Base type for bosses, with empty virtual hooks for starting, phase changes and damage.
 */
using UnityEngine;

public class BossControllerBase: MonoBehaviour {

    // Use this for initialization
    public BossControllerBase () 
    {
        
    }

    public virtual void StartBoss()
    {

    }
    public virtual void StartNextFaza(int someFaza, bool someIfNew)
    {

    }
    public virtual void GetDamage(int someDamage)
    {

    }

}
