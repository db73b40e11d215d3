using UnityEngine;

/// <summary>
/// On slash and spark effects: names the child that the attacker turns toward the attack
/// direction.
/// </summary>
public class ChildRotator : MonoBehaviour
{
    public GameObject childToRotate;
}
