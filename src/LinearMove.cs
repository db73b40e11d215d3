/*
 * Moves the object back and forth on the straight line from its start position to endPoint once
 * StartMove or Reboot is called. Each Update steps speed units per frame, not per second, and
 * turns around when the distance from the end it left exceeds the line length, so it passes each
 * end by up to one step.
 */
using UnityEngine;

public class LinearMove : MonoBehaviour
{
    public Transform endPoint;
    private Vector3 startPoint;
    public float speed = 0.5f;
    private bool ifMove;
    private Vector3 moveVec;
    private int ifBack = 1;
    private float way;

    private void Awake()
    {
        startPoint = transform.position;
        Vector3 someVec = endPoint.position - startPoint;
        way = someVec.magnitude;
        moveVec = someVec.normalized;
    }

    public void StartMove()
    {
        ifMove = true;
    }

    public void Reboot()
    {
        transform.position = startPoint;
        ifBack = 1;
        ifMove = true;
    }

    void Update()
    {
        if (ifMove)
        {
            transform.position += moveVec * speed * ifBack;
            if (ifBack == 1)
            {
                if (way < (transform.position - startPoint).magnitude)
                {
                    ifBack = -1;
                }
            }
            else
            {
                if (way < (transform.position - endPoint.position).magnitude)
                {
                    ifBack = 1;
                }
            }
        }
    }
}
