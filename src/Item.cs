using UnityEngine;

/// <summary>
/// Marks an ItemsDictionary prefab of GameManager with its inventory code.
/// </summary>
public class Item : MonoBehaviour
{
    public ItemCodeName codeName;
}
