/*
 * A room-transition door: an unused, open door whose SecondDoor is set passes the player to the
 * camera's NextRoom, together with both doors' parent floors and the destination room's
 * RoomManager. If a jumpsSystem is assigned, a door it supplies is moved here, lends its
 * SecondDoor, and becomes the departing door. Each door fires only once until Reboot clears
 * ifUsed.
 */
using UnityEngine;

public class Door : DoorBase
{
	public Door SecondDoor;
	
	public Transform ExitPoint;
	
	public bool ifToDream = false;
	
	public bool ifToHospital = false;
	
	public bool ifShortGlitch = false;
	
	public bool ifUsed = false;
	
	protected BoxCollider boxCol;
	
	public JumpsSystem jumpsSystem = null;
	
	public override void Awake()
	{
		// boxCol must be set before base.Awake, because base.Awake calls the openDoor override,
		// which uses it.
		boxCol = GetComponent<BoxCollider>();
		
		base.Awake();
	}
	
	public override void openDoor(bool someBool, bool someNow = true)
	{
		// someNow is ignored, and the collider stays enabled only while the door is open.
		base.openDoor(someBool);
		boxCol.enabled = ifDoorOpened;
		
	}
	//===================================
	//<Function name="OnTriggerEnter">
	//</Function>
	public override void OnTriggerEnter(Collider collider)
	{
		if (ifUsed) 
		{
			return;
		}
		
		if(!ifDoorOpened || SecondDoor == null)
		{
			return;
		}
			
		if((CollisionMask.value & (1<<collider.gameObject.layer)) == 0)
		{
			return;
		}

		if(collider.gameObject.GetComponent(typeof(HealthPlayer)) == null)
		{
			return;
		}
		
		Door TheDoor = this;
	
		if (jumpsSystem != null)
		{
			Door newDoor = jumpsSystem.GetNewDoor();
			newDoor.gameObject.transform.position = this.transform.position; 
			SecondDoor = newDoor.SecondDoor;
			TheDoor = newDoor;
			newDoor.ifUsed = true;
		}
		
		ifUsed = true;
		
		// Both rooms are taken to be the parents of their doors, so a door without a parent would
		// fail here.
		GameObject firstRoomFloor = this.gameObject.transform.parent.gameObject;
		GameObject secondRoomFloor = this.SecondDoor.gameObject.transform.parent.gameObject;
		
		GameManager.Instance.Player.BehaviorState.InDoor = true;

		GameManager.Instance.Camera.NextRoom(TheDoor, SecondDoor, firstRoomFloor, secondRoomFloor, this.SecondDoor.gameObject.transform.parent.gameObject.GetComponent<RoomManager>(), ifShortGlitch);
	}
	
	public virtual void Reboot()
	{
		ifUsed = false;
	}
	
	public virtual void DoSomeAfterBattle()
	{
		openDoor(true);
	}
}
