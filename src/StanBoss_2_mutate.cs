using UnityEngine;

/// <summary>
/// The mutated Stan of the second fight; it starts moving when the dialogue before the fight ends.
/// </summary>
public class StanBoss_2_mutate : MonoBehaviour
{
    public bool ifMove;
    public float speed = 3f;

    void Update()
    {
        if (!ifMove)
        {
            return;
        }
        // Walks straight at the player on the XZ plane, keeping its own height.
        Vector3 target = GameManager.Instance.Player.transform.position;
        target.y = transform.position.y;
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
    }

    public void StartMove()
    {
        ifMove = true;
    }
}
