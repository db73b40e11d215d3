/*
 * When a masked-layer collider enters, fades the camera in and, 2 s later, uses this object's
 * SequenceTrigger.
 */
using UnityEngine;
using System.Collections;

public class EnterZoneEvent : MonoBehaviour
{
	public LayerMask CollisionMask;
	

	void OnTriggerEnter(Collider collider) {
		if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) return;

		GameManager.Instance.Camera.DoFadeIn(2f, 0f);
		// Restores normal time scale so the scaled 2-second wait below can run out.
		Time.timeScale = 1f;
		StartCoroutine(WaitForEndGame());

	}

	IEnumerator WaitForEndGame(){
		yield return new WaitForSeconds(2f);
		GetComponent<PixelCrushers.DialogueSystem.SequenceTrigger>().OnUse();
	}
	
}
