/*
 * Holds one inspector flag, MoveParallax, which defaults to true; the class has no behaviour.
 */
using UnityEngine;

public class ParallaxCamera : MonoBehaviour
{
    public bool MoveParallax = true;
}
