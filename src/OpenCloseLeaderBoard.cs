/*
 * Shows or hides leaderBoard, according to ifTurnOn, each time a collider on a CollisionMask layer
 * enters this trigger.
 */
using UnityEngine;

public class OpenCloseLeaderBoard : MonoBehaviour
{
    public LayerMask CollisionMask;
    public bool ifTurnOn;
    public GameObject leaderBoard;

    void OnTriggerEnter ( Collider collider )
    {
        if ( ( CollisionMask.value & ( 1 << collider.gameObject.layer ) ) == 0 ) { return; }
        leaderBoard.SetActive ( ifTurnOn );
    }
}
