/*
 * A key-locked animated door. The animator's "DoorOpen" bool follows the open state, navMeshObj
 * stays active only while the door is closed, and the solid box collider is enabled only while it
 * is closed. Touching the closed door on a masked layer with the matching key opens it. Collider
 * changes are delayed so the animation can lead.
 */
using UnityEngine;
using System.Collections;

public class DoorWithAnima : DoorBase
{
	public UnityEngine.Animator anima;
	public BoxCollider boxCol;
	public GameObject navMeshObj;
	public int doorColor = 0;
	
	public override void Awake()
	{
		// Awake leaves out base.Awake and applies the initial state directly.
		boxCol.isTrigger = false;
		openDoor(ifDoorOpened);
	}
	
	public void Start()
	{
		
	}

	public void openDoorFromPuzzle(bool someBool)
	{
		// Closing waits 0.5 s before animating and another 0.2 s before the collider returns.
		// Opening animates at once and frees the collider after 0.2 s.
		if (someBool == false) {
			StartCoroutine(OpenDoorAnimaWithPause(someBool));
		} else {
			ifDoorOpened = someBool;
			navMeshObj.SetActive(!someBool);
			anima.SetBool("DoorOpen", ifDoorOpened);
			StartCoroutine(OpenDoorWithPause(someBool));
		}
	}

	public override void openDoor(bool someBool, bool someNow = true)
	{
		ifDoorOpened = someBool;
		navMeshObj.SetActive(!someBool);
		anima.SetBool("DoorOpen", ifDoorOpened);
		if (someNow) {
			boxCol.enabled = !someBool;		
		} else {
			// The deferred path always passes true, so after 0.2 s it plays the open sound and
			// disables the collider.
			StartCoroutine(OpenDoorWithPause(true));		
		}
		
	}
	
	IEnumerator OpenDoorAnimaWithPause(bool someBool)
	{	
		yield return new WaitForSeconds(0.5f);
		
		ifDoorOpened = someBool;
		navMeshObj.SetActive(!someBool);
		anima.SetBool("DoorOpen", ifDoorOpened);
		
		StartCoroutine(OpenDoorWithPause(someBool));
	}
	
	IEnumerator OpenDoorWithPause(bool someBool)
	{	
		yield return new WaitForSeconds(0.2f);
		
		if (someBool)
		{
			SoundManager.Instance.PlaySoundByName("snd_open_door", transform.position);
		}
		
		boxCol.enabled = !someBool;
	}
	
	public override void OnTriggerEnter(Collider collider)
	{
		if(ifDoorOpened)
		{
			return;
		}
			
		// Colors 0, 1 and 2 need the red, green and blue keys. Color 3 never opens by touch, and
		// any other value needs no key.
		if(doorColor == 0 & !GameManager.Instance.ifHasKeyRed)
		{
			return;
		}
			
		if(doorColor == 1 & !GameManager.Instance.ifHasKeyGreen)
		{
			return;
		}
			
		if(doorColor == 2 & !GameManager.Instance.ifHasKeyBlue)
		{
			return;
		}
		
		if(doorColor == 3)
		{
			return;
		}
			
		if((CollisionMask.value & (1<<collider.gameObject.layer)) == 0)
		{
			return;
		}
		
		openDoor(true, false);
	}
	
	/// <summary>
	/// An empty override, so string events such as "openDoor" have no effect on this door.
	/// </summary>
	public override void doEvent(string someString)
	{
	}
}
