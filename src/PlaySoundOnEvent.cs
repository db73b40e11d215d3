/*
 * Plays the sound named soundName at this object's position whenever PlaySomeSound is invoked.
 */
using UnityEngine;

public class PlaySoundOnEvent : MonoBehaviour
{
    public string soundName;

    private void PlaySomeSound()
    {
        SoundManager.Instance.PlaySoundByName(soundName, transform.position);
    }
}
