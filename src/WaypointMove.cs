/*
 * Moves a NavMeshAgent between randomly chosen waypoints and mirrors the object to face its
 * movement. When the agent has a complete path and is within 0.1 of its target, Update calls
 * DoStay. DoStay waits stayTimer seconds and then picks another random waypoint, which may be the
 * same one. Each frame, the agent's velocity decides the facing.
 */
using UnityEngine;
using UnityEngine.AI;

public class WaypointMove : MonoBehaviour
{
    public Transform[] Waypoints;

    private NavMeshAgent agent;
    private Vector2 _direction;

    public float stayTimer = 1f;
    private float nowTimer;

    public Animator anima;
    private bool ifRunning = false;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        _direction = Vector2.left;
    }

    
    void Start()
    {
        // The integer Random.Range excludes its maximum, so the indices run from 0 to Length-1,
        // and Waypoints must not be empty.
        agent.SetDestination(Waypoints[Random.Range(0, Waypoints.Length)].position);
    }

    
    void Update()
    {
        var remainingDistance = agent.remainingDistance;
        // remainingDistance can be Infinity while a path is still pending. Both this check and the
        // PathComplete check keep an unfinished path from counting as an arrival.
        if (remainingDistance != Mathf.Infinity && agent.pathStatus == NavMeshPathStatus.PathComplete && remainingDistance < 0.1f)
        {
            DoStay();
            ifRunning = false;
        }
        else
        {
            ifRunning = true;
        }

        // The Vector3 velocity is converted to a Vector2 that keeps x and y, and only x is read
        // afterwards.
        _direction = agent.velocity;
        flip();
    }

    void DoStay()
    {
        // The wait accumulates only while the agent is at its target and is reset when the next
        // waypoint is chosen.
        nowTimer += Time.deltaTime;
        if (nowTimer >= stayTimer)
        {
            nowTimer = 0;
            agent.SetDestination(Waypoints[Random.Range(0, Waypoints.Length)].position);
        }
    }

    void flip()
    {
        
        // Positive x forces a positive scale x and negative x forces a negative one. Zero x leaves
        // the scale as it is, so a standing agent keeps its last facing.
        if (_direction.x > 0)
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x),
                transform.localScale.y, transform.localScale.z);
        else if (_direction.x < 0)
            transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x),
                transform.localScale.y, transform.localScale.z);
    }
}
