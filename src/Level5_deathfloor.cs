/*
 * A damaging floor with a cooldown. On a player contact on CollisionMask layers it calls
 * TakeDamageBgAnyway with a fresh random attack id, then switches itself off and disables its
 * BoxCollider. Update counts fireTime down only while the floor is off and re-enables the collider
 * when the time runs out. This allows at most one hit per fireTime seconds.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class Level5_deathfloor : MonoBehaviour
{
    public LayerMask CollisionMask;
    public int Damage;
    public float ShockTime = 0.1f;
    BoxCollider boxCollider;
    private float RandomNum;

    public float fireTime = 0.5f;
    private float fireTimer = 0.5f;
    private bool ifOn = true;

    void Awake()
    {
        fireTimer = fireTime;
        RandomNum = UnityEngine.Random.value;
        boxCollider = this.GetComponent<BoxCollider>();
    }

    // Update is called once per frame
    void Update()
    {
        // While the floor is on there is nothing to time. The timer runs only during the off
        // period that follows a hit.
        if(ifOn)
        {
            return;
        }
        fireTimer -= UnityEngine.Time.deltaTime;
        if (fireTimer < 0.0f)
        {
            ifOn = true;
            boxCollider.enabled = ifOn;
            RandomNum = UnityEngine.Random.value;
            fireTimer = fireTime;
        }
    }

    public void OnTriggerEnter(Collider collider)
    {
        if(!ifOn)
        {
            return;
        }

        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) { return; }

        HealthPlayer transform_hpLogic = (HealthPlayer)(collider.gameObject.GetComponent(typeof(HealthPlayer)));
        if (transform_hpLogic != null)
        {
            RandomNum = UnityEngine.Random.value;
            transform_hpLogic.TakeDamageBgAnyway(Damage, RandomNum);
            fireTimer = fireTime;
            ifOn = false;
            boxCollider.enabled = ifOn;
        }
    }
}
