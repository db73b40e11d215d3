/*
 * Damages a player whose collider enters this trigger on a layer in CollisionMask. TakeDamage gets
 * Damage, a random value and ShockTime, and only when it reports success is HitEffect spawned one
 * unit above the player with this object's rotation. Update redraws the random value every
 * randomNumTime seconds, so hits within one period share it.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{
    public  LayerMask CollisionMask;

    [Space(5)]
    public int Damage;


    [Header("щокирует врага на время")]
    public float ShockTime = 0.1f;

    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 10;

    public GameObject HitEffect;

    private float RandomNum;


    public float randomNumTime = 0.8f;
    private float randomNumTimer;

    void Update()
    {
        randomNumTimer -= Time.deltaTime;
        if(randomNumTimer < 0)
        {
            randomNumTimer = randomNumTime;
            RandomNum = Random.value;
        }
    }


    public virtual void OnTriggerEnter(Collider collider)
    {
        // An empty mask makes every collider fail this test.
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0) return; // CollisionMask в инспекторе нужно выставить !

        HealthPlayer forHealthObj = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (forHealthObj != null)
        {
            float ifSign = Mathf.Sign(this.gameObject.transform.parent.transform.localScale.x);

            if (forHealthObj.TakeDamage(Damage, RandomNum, ShockTime))
            {

                PlayerCotroller player = collider.gameObject.GetComponent<PlayerCotroller>();

                if (HitEffect != null)
                {
                    GameObject hitEffect = Instantiate(HitEffect, collider.gameObject.transform.position+Vector3.up*1, this.transform.rotation);
                }
            }
        }
    }
}
