/*
 * A mine-cart door that opens when a masked object carrying a MineTrack touches it while the door
 * is closed. The cart is paused first, then the door opens at once with a sound, its animation,
 * the navmesh object toggled, and its collider disabled. Awake only makes the collider solid and
 * does not apply an initial open state.
 */
using UnityEngine;
using System.Collections;

public class DoorWithAnimaVagonetka : DoorBase
{
	public UnityEngine.Animator anima;
	public BoxCollider boxCol;
	public GameObject navMeshObj;
	public int doorColor = 0;
	
	public override void Awake()
	{
		boxCol.isTrigger = false;
	}
	
	public void Start()
	{
		
	}
	
	public override void openDoor(bool someBool, bool someNow = true)
	{
		if(someNow)
		{
			SoundManager.Instance.PlaySoundByName("snd_OpenMineDoor", transform.position);
			ifDoorOpened = someBool;
			anima.SetBool("DoorOpen", ifDoorOpened);
			navMeshObj.SetActive(!someBool);
			boxCol.enabled = !someBool;
			// On opening, the animator object's TestScript turns off its layer sorting.
			if(someBool)
			{
				anima.gameObject.GetComponent<TestScript>().EnableLayerSort(false);
			}
		}
		else
		{
			// The deferred path changes neither ifDoorOpened nor the animator. After 0.2 s it only
			// disables the collider and turns off layer sorting.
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
		
		boxCol.enabled = !someBool;
		anima.gameObject.GetComponent<TestScript>().EnableLayerSort(false);
	}
	
	public override void OnTriggerEnter(Collider collider)
	{
		if(ifDoorOpened)
		{
			return;
		}
	
		if((CollisionMask.value & (1<<collider.gameObject.layer)) == 0)
		{
			return;
		}
		
		MineTrack mineTrack = collider.gameObject.GetComponent<MineTrack>();
		if(mineTrack == null)
		{
			return;
		}
		
		// The cart is paused before the door opens, so it halts at the door.
		mineTrack.PauseMove(true);
		
		openDoor(true, true);
	}
	
	/// <summary>
	/// An empty override, so string events do nothing here.
	/// </summary>
	public override void doEvent(string someString)
	{
	}
}
