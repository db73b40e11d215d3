/*
 * Component with no behaviour; its Start is empty.
 */
using UnityEngine;

public class DoorPoint : MonoBehaviour
{
    void Start () {
		
    }
}
