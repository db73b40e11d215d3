/*
 * Destroys its own object once the attached AudioSource clip's length in seconds has passed.
 */
using UnityEngine;

public class DestroySound : MonoBehaviour
{
    private AudioSource audioSource;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();

        Destroy(gameObject, audioSource.clip.length);
    }
}
