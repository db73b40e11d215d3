/*
 * Fires ZoneEvent and teleports the player past secondPortal along X when a masked-layer collider
 * enters.
 */
using UnityEngine;

public class EnterPortal : MonoBehaviour
{
	public string ZoneEvent ;
	public LayerMask CollisionMask;
	public GameObject secondPortal;
	void OnTriggerEnter(Collider collider) {

		if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) return;
		EventManager.TriggerEvent(ZoneEvent);

		// The player lands 1 unit beyond the other portal: to its right when this portal is
		// further left, otherwise to its left; y and z are kept.
		if(transform.position.x < secondPortal.transform.position.x){
			GameManager.Instance.Player.transform.position = new Vector3(secondPortal.transform.position.x + 1f, GameManager.Instance.Player.transform.position.y, GameManager.Instance.Player.transform.position.z);


		}else{
			GameManager.Instance.Player.transform.position = new Vector3(secondPortal.transform.position.x - 1f, GameManager.Instance.Player.transform.position.y, GameManager.Instance.Player.transform.position.z);
		}
		
	}
	
}
