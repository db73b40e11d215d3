using UnityEngine;

/// <summary>
/// The mutated Stan of the second fight; it starts moving when the dialogue before the fight ends.
/// </summary>
public class StanBoss_2_mutate : MonoBehaviour
{
    public bool ifMove;

    public void StartMove()
    {
        ifMove = true;
    }
}
