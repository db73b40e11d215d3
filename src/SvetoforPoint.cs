/*
 * Marker for SvetoforBase placement; its Start and Update are empty.
 */
using UnityEngine;

public class SvetoforPoint : MonoBehaviour
{ 
    void Start () {
        
    }

    void Update () {
        
    }
}
