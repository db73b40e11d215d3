using UnityEngine;

/// <summary>
/// A piece an enemy leaves on death (Parameters.PartAfterDeath); it flies off along the given
/// direction on its Rigidbody.
/// </summary>
public class EnemyPart : MonoBehaviour
{
    public float force = 5f;

    public void addForce(Vector3 direction)
    {
        GetComponent<Rigidbody>().AddForce(direction * force, ForceMode.Impulse);
    }
}
