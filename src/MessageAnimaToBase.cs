/*
 * Relays animation event names to baseScript via SendMessage and can switch its own object off.
 */
using UnityEngine;

public class MessageAnimaToBase : MonoBehaviour {

	public MonoBehaviour baseScript;

	void DoSomeAnimaEvent(string someAnimaEvent){
		baseScript.SendMessage("DoSomeAnimaEvent", someAnimaEvent);

	}

	void DisableMe(){
		gameObject.SetActive(false);

		
	}
	

}
