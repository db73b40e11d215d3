/*
 * Aims a laser beam along a direction and applies its hits. RotateBullet turns the object to the
 * flat heading of the direction, rolls a new RandomNum and shortens the X scale to reach the first
 * wall within 10 units. Trigger contacts on CollisionMask layers, other than Owner, damage and
 * push the player, nudge moving objects or damage usable hit objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaserWeapon : MonoBehaviour {
    public LayerMask CollisionMask;
      public LayerMask CollisionWallMask;
    [Space(5)]
    [Header("уровн и затраты")]
    public int Damage = 0;

    public int attackNum = 0;
        public int StaminaCost = 15;


    [Space(10)]
    [Header("движение игрока при ударе")]
    public float RushFrontForce = 0;

    [Space(5)]
    [Header("дрожание камеры")]
    public float SlashPower = 0;

    [Space(10)]
    public GameObject SlashEffect;
    public GameObject HitEffect;
    public GameObject DustEffect;
    public GameObject Owner;

    float RandomNum;

    public float TargetAngle;
    
    [Header("щокирует врага на время")]
    public float ShockTime = 0.1f;
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 10;

	public Vector3 velosity = Vector3.zero;
    
	public void RotateBullet(Vector3 someVec){
		
		velosity = someVec.normalized;
		// The unsigned angle is negated for z > 0 to form a signed yaw. The rotation is zeroed
		// before Rotate, so headings don't accumulate across shots.
		TargetAngle = Vector3.Angle(new Vector3(1,0,0), someVec);
		if(someVec.z>0)TargetAngle = -TargetAngle;
	    transform.rotation = new Quaternion(0, 0, 0, 0);
	    transform.Rotate(0, TargetAngle, 0);
		SetRandomNum();
		transform.localScale = Vector3.one;
		Vector3 point = CheckWall(velosity);
		if(point != Vector3.zero){
			// X scale becomes the wall distance divided by the 10-unit ray range, so a wall 6
			// units away gives 0.6; with no wall it stays 1.
			transform.localScale = new Vector3((point - transform.position).magnitude/10,1,1);
		}
		
	}
	public virtual Vector3 CheckWall(Vector3 someVec) {
        Debug.DrawLine(transform.position + Vector3.up * 0.2f, transform.position + Vector3.up * 0.2f + someVec * 10);

        RaycastHit hit;
        // The ray is cast 0.2 units above the pivot, and Vector3.zero stands for no wall hit.
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, someVec, out hit, 10, CollisionWallMask.value)) {
            return hit.point;
        }
        return Vector3.zero;
    }
	
    public void SetRandomNum() {
        RandomNum = Random.value;
    }
    public virtual void OnTriggerEnter(Collider collider) {
		
        // Layer test: an object on layer 8 passes only if bit value 256 is set in CollisionMask.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;

        bool IfOwner = collider.gameObject == Owner;

        if (IfOwner) {
            return;
        }
        HealthPlayer health = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (health != null) {
            float PlayerDirection = Mathf.Sign(gameObject.transform.parent.transform.localScale.x);

            // RandomNum changes only in RotateBullet, so every hit during one firing passes the
            // same value. Knockback along the beam is applied only when TakeDamage returns true.
            if (
                health.TakeDamage(Damage, RandomNum, ShockTime,  -1, false)
                ) {
                PlayerCotroller someHealth = collider.gameObject.GetComponent<PlayerCotroller>();
                someHealth.addImpulseFromEnemy(velosity * KnockBackForce, RandomNum);
                if (HitEffect != null) {
                    GameObject SomeEffect = Instantiate(HitEffect, collider.gameObject.transform.position + (Vector3.up * 1), transform.rotation) as GameObject;
                }
            }
        }

        MovingObject somePlarform = (MovingObject)collider.gameObject.GetComponent(typeof(MovingObject));
        if (somePlarform != null) {   
            // Moving objects get 2% of the player's knockback, and handling ends here.
            somePlarform.addImpulse(  velosity * KnockBackForce*0.02f, RandomNum);
            if (HitEffect != null) {
                GameObject SomeEffect = Instantiate(HitEffect, collider.gameObject.transform.position + (Vector3.up * 1), transform.rotation) as GameObject;
            }
            return;
        }
        HitObject someHitObject = (HitObject)collider.gameObject.GetComponent(typeof(HitObject));
        if (someHitObject != null && someHitObject.ifUsable) {
            if (
                someHitObject.TakeDamage(Damage, RandomNum, ShockTime, 0, false)
                ) {
            }
            return;
        }
    }

}
