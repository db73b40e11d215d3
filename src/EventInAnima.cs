/*
 * Forwards a string it receives as an event name to EventManager.
 */
using UnityEngine;

public class EventInAnima : MonoBehaviour {

	void doEvent(string some){
		EventManager.TriggerEvent(some);
	}

}
