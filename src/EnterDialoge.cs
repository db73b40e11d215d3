/*
 * Fires ZoneEvent when a collider on a masked layer enters, then deactivates itself so it fires
 * only once.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class EnterDialoge : MonoBehaviour
{
	public string ZoneEvent ;
	public LayerMask CollisionMask;

	void OnTriggerEnter(Collider collider) {
		if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) return;
		EventManager.TriggerEvent(ZoneEvent);


		gameObject.SetActive(false);

	}

}
