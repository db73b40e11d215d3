/*
 * A door variant that sends the player through a fade-to-dark transition, passing fadeInOutTime
 * and darkTime to the camera. It can also play a named sound after a delay. Its checks match
 * Door's, but it always passes itself as the departing door, even when jumpsSystem supplies a
 * substitute.
 */
using UnityEngine;
using System.Collections;

public class DoorFadeInOut : Door
{
	[Space(10f)]
	public string soundName = string.Empty;
	public float pauseBeforeSound = 0;
	
	public float fadeInOutTime = 1f;
	public float darkTime = 2f;
	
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
	
		if (jumpsSystem != null)
		{
			Door newDoor = jumpsSystem.GetNewDoor();
			newDoor.gameObject.transform.position = this.transform.position; 
			SecondDoor = newDoor.SecondDoor;
			newDoor.ifUsed = true;
		}
		
		ifUsed = true;
		
		// An empty soundName skips the sound entirely.
		if (soundName != string.Empty)
		{
			StartCoroutine(PlaySoundAfterPause());
		}
		
		GameObject firstRoomFloor = this.gameObject.transform.parent.gameObject;
		GameObject secondRoomFloor = this.SecondDoor.gameObject.transform.parent.gameObject;
		
		GameManager.Instance.Player.BehaviorState.InDoor = true;

		GameManager.Instance.Camera.NextRoomFadeInOut(this, SecondDoor, firstRoomFloor, secondRoomFloor, this.SecondDoor.gameObject.transform.parent.gameObject.GetComponent<RoomManager>(), fadeInOutTime, darkTime);
	}
	
	IEnumerator PlaySoundAfterPause()
	{	
		// The sound is played at the door's position as it stands after the pause, not at trigger
		// time.
		yield return new WaitForSeconds(pauseBeforeSound);
		
		SoundManager.Instance.PlaySoundByName(soundName, transform.position);
	}
}
