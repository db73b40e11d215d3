/*
 * Starts an arena zone when a player first enters. It sends StartAll to objectToMessage, starts
 * the ArenaZoneWithSpawn on this object, teleports the other player here and disables itself.
 * DisableTrigger and Reboot set and clear the one-time latch.
 */
using UnityEngine;

public class ArenaEnterZoneTrigger : MonoBehaviour
{
	private ArenaZoneWithSpawn arenaZoneWithSpawn;
	
	public LayerMask CollisionMask;
	private bool ifUsed = false;

	public GameObject objectToMessage;

	private void Awake() {
		arenaZoneWithSpawn = base.gameObject.GetComponent<ArenaZoneWithSpawn>();
	}

	public void OnTriggerEnter(Collider collider)
	{
		if (ifUsed) {
			return;
		}

		if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
		{
			return;
		}
			
		
		PlayerCotroller playerCotroller = collider.gameObject.GetComponent<PlayerCotroller>();
		// StartAll goes to any collider on a masked layer, even one without a player, and can
		// repeat until a player arrives.
		if (objectToMessage != null)
		{
			objectToMessage.SendMessage("StartAll");
		}
		
		if (playerCotroller != null)
		{
			if (arenaZoneWithSpawn != null) {
				arenaZoneWithSpawn.StartZone();
			}

			// The latch is what stops repeats, because Unity still delivers trigger events to a
			// disabled component.
			ifUsed = true;
			GameManager.Instance.TeleportAnotherPlayerToPlayer(playerCotroller.ifSecondPlayer);
			enabled = false;
		}
	}

	public void DisableTrigger() {
		ifUsed = true;
		enabled = false;
	}

	public void Reboot() {
		ifUsed = false;
	}
}
