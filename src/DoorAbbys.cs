/*
 * Door marker with a public ifUsed flag that other code can set.
 */
using UnityEngine;

public class DoorAbbys : MonoBehaviour {

    public bool ifUsed;
    
}
