/*
 * Pickup that first flies to a random point on the horizontal plane, 2.5 to 4.5 units away, then
 * homes on the player and calls PickUp on arrival. MoveThis runs twice. The first pass (someBool
 * true) starts the second from the point it reached. The second pass re-reads the player position
 * every frame until the curve parameter reaches 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour
{
    public AnimationCurve tweenCurve;
    public Vector3 lastPos;
    public Vector3 targetPos;
    public float speed = 1f;
    public int cost = 1;

    // Use this for initialization
    void Start()
    {
        lastPos = transform.position;
        targetPos = transform.position + Quaternion.Euler(0, Random.value * 360, 0) * (Vector3.right * (Random.value * 2f + 2.5f));
        // Scales speed by a random factor from 0.85 to 1.25, so coins from one burst arrive at
        // different times.
        speed = speed * (0.85f + (Random.value * 0.4f));
        StartCoroutine(MoveThis(true));
    }

    public virtual IEnumerator MoveThis(bool someBool)
    {
        float i = 0f;
        while (i < 1f)
        {
            if (someBool == false)
            {
                targetPos = GameManager.Instance.Player.transform.position;
            }
            transform.position = Vector3.Lerp(lastPos, targetPos, tweenCurve.Evaluate(i));//tween curve
            yield return null;
            i += Time.deltaTime * speed;
        }
        if (someBool)
        {
            lastPos = transform.position;
            targetPos = GameManager.Instance.Player.transform.position;
            StartCoroutine(MoveThis(false));
        }
        else
        {
            PickUp();
        }
    }

    public virtual void PickUp()
    {
        GameManager.Instance.AddMoney(cost);
        Destroy(gameObject);
    }

    public void SetCost(int someInt)
    {
        cost = someInt;
    }
}
