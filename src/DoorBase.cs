/*
 * Base door state: an open flag and a layer mask. Awake applies the starting state through the
 * virtual openDoor, so subclass overrides run, and doEvent opens the door on the string
 * "openDoor".
 */
using UnityEngine;

public class DoorBase : MonoBehaviour
{
	public LayerMask CollisionMask;
	
	public bool ifDoorOpened = true;
	
	public virtual void Awake()
	{
		openDoor(ifDoorOpened, true);
	}

	public virtual void openDoor(bool someBool, bool someNow = true)
	{
		ifDoorOpened = someBool;
	}

	//===================================
	//<Function name="OnTriggerEnter">
	//	Checks collision
	//</Function>
	public virtual void OnTriggerEnter(Collider collider)
	{
		if(!ifDoorOpened)
		{
			return;
		}
	}
	
	public virtual void doEvent(string someString)
	{
		if (someString == "openDoor")
		{
			openDoor(true);
			
		}
	}
}
