/*
 * Private, parameterless hooks that Unity animation events can call by name, to spawn an object at
 * pointToAdd with a sound or to switch one object on or off.
 */
using UnityEngine;

public class DoSomeInAnimaEvent : MonoBehaviour {

	public GameObject objectToAdd;
	public GameObject objToDisable;
	public GameObject objToEnable;
	public Transform pointToAdd;

	public string soundName = string.Empty;

	void AddObject() {
		if (objectToAdd != null)
			Instantiate(objectToAdd, pointToAdd.position, objectToAdd.transform.rotation);
        SoundManager.Instance.PlaySoundByName(soundName, transform.position);
    }

	void EnableObject() {
		if (objToEnable != null)
			objToEnable.SetActive(true);
	}

	void DisableObject() {
		if (objToDisable != null)
			objToDisable.SetActive(false);
	}
}
