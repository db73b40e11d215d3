/*
 * A timed hazard zone: when the named event fires, its capsule and/or box colliders act as
 * triggers for a short window, and any character entering on a masked layer receives a shock. When
 * the window closes, whether by timeout or after a player is hit, the colliders turn solid.
 * Objects on layers outside the mask have collisions with the zone disabled for good.
 */
using UnityEngine;


public class DangerZone : MonoBehaviour
{
	public LayerMask CollisionMask;
	public GameObject Owner;
	public string eventName = "DangerZoneMeteorismo_start";
	public float impulsePower = 15f;
	
	private bool ifStart = false;
	
	private CapsuleCollider capsColl;
	private BoxCollider boxColl;
	
	private float timeTrigger = 0f;
	
	void Start()
	{
		capsColl = GetComponent<CapsuleCollider>();
		boxColl = GetComponent<BoxCollider>();
		
		// Subscribing here means each broadcast of eventName reopens the trigger window through
		// DangerZone_start.
		EventManager.StartListening (eventName, DangerZone_start);
		
		timeTrigger = 0f;
		
		if(capsColl != null)
		{
			capsColl.isTrigger = true;
		}
		
		if(boxColl != null)
		{
			boxColl.isTrigger = true;
		}
	}
	
	public void DangerZone_start()
	{
		// A start that arrives while the window is still open turns collisions between the
		// player's capsule and the zone colliders back on.
		if(this.ifStart)
		{
			if(capsColl != null)
			{
				Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), this.capsColl, false);
			}
			
			if(boxColl != null)
			{
				Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), this.boxColl, false);
			}
		}
		
		ifStart = true;
		timeTrigger = 0f;
		
		if(capsColl != null)
		{
			capsColl.isTrigger = true;
		}
		
		if(boxColl != null)
		{
			boxColl.isTrigger = true;
		}
	}
	
	public void DangerZone_end()
	{
		timeTrigger = 0f;
		ifStart = false;
		
		if(capsColl != null)
		{
			capsColl.isTrigger = true;
		}
		
		if(boxColl != null)
		{
			boxColl.isTrigger = true;
		}
	}
	
	void Update()
	{
		if(ifStart)
		{
			// The check runs before the increment, so the colliders turn solid on the first frame
			// after more than 0.3 seconds have built up.
			if(timeTrigger > 0.3f)
			{
				ifStart = false;
				timeTrigger = 0f;
				if(capsColl != null)
				{
					capsColl.isTrigger = false;
				}
				
				if(boxColl != null)
				{
					boxColl.isTrigger = false;
				}
			}
			
			timeTrigger += Time.deltaTime;
		}
	}
	
	void OnTriggerStay(Collider collider)
	{
		//Check if its a Charachter.
		CheckToImpulse(collider);
	}
	
	void OnTriggerEnter(Collider collider)
	{
		//Check if its a Charachter.
		CheckToImpulse(collider);
	}
	
	private void CheckToImpulse(Collider collider)
	{
		if(!ifStart)
		{
			return;
		}
			
		// Bitmask layer test: for layer 8 the bit is 1<<8 = 256, and if the mask lacks that bit
		// the object is excluded.
		if((CollisionMask.value & (1<<collider.gameObject.layer)) == 0)
		{
			if(capsColl != null)
			{
				Physics.IgnoreCollision(collider, this.capsColl);
			}
			
			if(boxColl != null)
			{
				Physics.IgnoreCollision(collider, this.boxColl);
			}
			
			return;
		}
		
		if(collider.gameObject == Owner)
		{
			return;
		}
		
		PlayerCotroller player = collider.gameObject.GetComponent(typeof(PlayerCotroller)) as PlayerCotroller;
		if(player != null)
		{
			player.addShock(0f);
			
			// After a hit the window closes at once, so one start shocks at most one player.
			ifStart = false;
			if(capsColl != null)
			{
				capsColl.isTrigger = false;
			}
			
			if(boxColl != null)
			{
				boxColl.isTrigger = false;
			}
		}
	}
}
