/*
 * Subscribes to two EventManager events at Start; only the end-of-demo one acts, adding the final
 * screen.
 */
using UnityEngine;

public class GameEventsController : MonoBehaviour {

	GameObject[] Dialogs;



	void Start () {


		
		EventManager.StartListening("LiftButton", LiftButton);
		EventManager.StartListening("AddFinalScreen", TheEndOfDemo);
		

	}
	

	void LiftButton(){
	}

	void WorkGuyDay1(){
		

	}
	void PhoneCallGuyDay1(){
		

	}

	void TheEndOfDemo(){
		// Unsubscribes first so the final screen is added only once.
		EventManager.StopListening("AddFinalScreen", TheEndOfDemo);
		GUIManager.Instance.AddFinalScreen();
	}
	
}
