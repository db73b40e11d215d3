/*
 * Only stores a path string defaulting to a prefabs folder; it has no behavior.
 */
using UnityEngine;

public class SoundGetter : MonoBehaviour
{
    public string myPath = "_SoundMusic/prefabs/";
}
