/*
 * On start, requests a fade from GameManager. After 2 s it plays a sound, enables each object in
 * targetToEnable and disables each object in targetToDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon2GETfadeInOut : MonoBehaviour
{
    public GameObject[] targetToEnable;
    public GameObject[] targetToDisable;
    // Start is called before the first frame update
    void Start()
    {
        GameManager.Instance.OnlyFadeInOut(1f, 2f);
        StartCoroutine(PauseAndSound(2));   
    }


    private IEnumerator PauseAndSound(float someTime)
    {
        // The wait is measured from Start, so it runs alongside the fade requested just before.
        yield return new WaitForSeconds(someTime);
        SoundManager.Instance.PlaySoundByName("snd_BullGiveRedWeapon", transform.position);

        // Null arrays and null entries are skipped, so empty slots may be left in the Inspector.
        if (targetToEnable != null)
        {
            foreach (GameObject obj in targetToEnable)
            {
                if (obj != null)
                {
                    obj.SetActive(true);
                }
            }
        }
        // Disabling runs after enabling, so an object listed in both arrays ends up inactive.
        if (targetToDisable != null)
        {
            foreach (GameObject obj in targetToDisable)
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }
        }

    }
}
