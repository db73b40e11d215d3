/*
 * Plays soundName once at this object's position on its first Update, logs the name, then disables
 * itself. Enabling it again plays nothing, because ifPlayed stays true.
 */
using UnityEngine;

public class SoundOnEnable : MonoBehaviour
{
    private bool ifPlayed = false;

    public string soundName = string.Empty;

    private void Start() {  }

    private void Update()
    {
        if (!ifPlayed)
        {
            print(soundName);

            SoundManager.Instance.PlaySoundByName(soundName, transform.position );
            ifPlayed = true;

            enabled = false;
        }
    }
}
