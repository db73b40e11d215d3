/*
 * Drives a small destructible hazard that wanders near its start point and hurts the player on
 * contact. Every 2 seconds Update checks whether the player is within 20 units and stays idle if
 * not; while the player is near it rechecks every 0.3 seconds. While active it deals Damage every
 * 0.5 seconds to a player closer than 1 unit and sways its heading. If it drifts more than 3 units
 * from basePoint it heads back. At zero health it runs each ActionAfter component on its object
 * and destroys itself.
 */
using UnityEngine;

public class PopCorn : HitObject, CanTakeDamage
{

    public LayerMask CollisionWallMask;
    private float LastHitObject;
    public int Damage;
    public int CurrentHealth;
    public float changeDirectTime = 2;
    int side = 1;
    float speed = 1;
    private Vector3 _direction;
    public int MaxHealth {get;set;}
    private bool isDead = false;
    private bool isPaused = false;
    float changeDirectTimer = 0;
    float _rot = 0;
    float randomCount = 2;
    private bool ifInView = false;
    public int GetCurrentHealth() { return CurrentHealth; }
    float fireTime = 0.5f;
    float fireTimer = 0.5f;
    float RandomNum;

    private Vector3 basePoint;


    // Use this for initialization
    void Start () {
        // A random first countdown of 0–2 seconds staggers the distance checks of many instances.
        randomCount = Random.value*2;
        ifUsable = true;
        MaxHealth = CurrentHealth;		
        _direction = Quaternion.Euler(0,Random.Range(0,360) ,0) * Vector3.right;
        changeDirectTimer = changeDirectTime;
        basePoint = transform.position;
        anima.Update(Random.value);
    }

	
	// Update is called once per frame
	void Update () {
        if(isPaused) {
            return;
        }
        if(isDead){
            return;
        }
        randomCount -= Time.deltaTime;
        if(randomCount<0) {
            if((GameManager.Instance.Player.transform.position - transform.position).magnitude>20) {
                ifInView = false;
                randomCount = 2;
                return;
            } else {
                ifInView = true;
                randomCount = 0.3f;
            }
        }else {
            if(!ifInView) {
                return;
            }
        }
        fireTimer -= Time.deltaTime;
        if(fireTimer<0) {
            if(Vector3.Distance(GameManager.Instance.Player.transform.position,transform.position)<1.0f) {
                RandomNum = Random.value;
                GameManager.Instance.Player._HealthPlayer.TakeDamageBg(Damage,RandomNum);
                
            }
            fireTimer = fireTime;
            
        }
        
        changeDirectTimer -= Time.deltaTime;
        if(changeDirectTimer<0) {
            changeDirectTimer = changeDirectTime*Random.Range(1f,1.3f);
            side = -side;
            _rot = 1*Random.Range(1f,1.4f);
            speed = 1*Random.Range(0.9f,1.3f);
        }
        // The heading turns by _rot degrees per frame (1–1.4) in the direction of side. side flips
        // each time changeDirectTimer runs out, every 2–2.6 seconds with the default
        // changeDirectTime.
        _direction = Quaternion.Euler(0,_rot*side,0) * _direction;
        Vector3 ss = basePoint - transform.position;
        // The leash: beyond 3 units from basePoint the heading points straight home and the sway
        // values are re-rolled, which keeps the object within roughly 3 units of where it started.
        if(ss.magnitude>3) {
            _direction = ss.normalized;
            side = -side;
            _rot = 1*Random.Range(1f,1.4f);
            speed = 1*Random.Range(0.9f,1.3f);
            changeDirectTimer = changeDirectTime*Random.Range(1f,1.3f);
        }
        Vector3 collisionNormal = CheckWallInStep_normal(_direction*0.3f);
        if(collisionNormal!=Vector3.zero){ // уперлись в перешкоду
            // Adding the wall normal twice bends the heading away from the wall. Heading (1,0,0)
            // into a wall with normal (-1,0,0) becomes (-1,0,0), a full reversal.
            _direction = (_direction+collisionNormal+collisionNormal).normalized;
            _rot = 1*Random.Range(1f,1.4f);
            speed = 1*Random.Range(0.9f,1.3f);
        }

        transform.position += _direction * speed * Time.deltaTime;
	}
    

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false) {
        // LastHitObject remembers the previous attackNum, so a repeat of the same attack number
        // deals no damage and returns false. Only the most recent number is remembered.
        if(LastHitObject!=attackNum) {
            LastHitObject = attackNum;
        } else {
            return false;
        }
        CurrentHealth -= damage;
        if(CurrentHealth <= 0) {
			CurrentHealth = 0;
			DoDeath();
            return true;
        }
        return true;
    }
    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false) {
		if(LastHitObject!=attackNum) {
			LastHitObject = attackNum;
		} else {
			return false;
		}
        CurrentHealth -= damage;
        if(CurrentHealth <= 0) {
			CurrentHealth = 0;
			DoDeath();
            return true;
        }
        return true;
    }

    private void DoDeath() {
        SoundManager.Instance.PlaySoundByName("snd_popCornDeath", transform.position);
        ActionAfterDeath();
        Destroy(gameObject);
    }

    public void ActionAfterDeath() {
        ActionAfter[] aaws = GetComponents<ActionAfter>();
        foreach(ActionAfter aaw in aaws) {
            aaw.DoIt();
        }
    }

    public virtual Vector3 CheckWallInStep_normal(Vector3 someVec) {
        Debug.DrawLine(transform.position+ Vector3.up*0.2f,transform.position+ Vector3.up*0.2f+someVec);
        RaycastHit hit;
        if (Physics.Raycast(transform.position+ Vector3.up*0.2f,someVec, out hit,  someVec.magnitude, CollisionWallMask.value)) {
            return hit.normal;
        }
        return Vector3.zero;
    }
}
