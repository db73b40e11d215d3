/*
 * Turns direct children on or off by distance. Start records them once, so children added later
 * are not managed. Every updateTime seconds, each child is active only while within
 * visibleDistance of the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisibleObjectsChunk : MonoBehaviour
{
    List<Transform> childrens = new List<Transform>();
    public int visibleDistance = 50;
    public float updateTime = 1.0f;
    float updateTimer = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        Vector3 playerPos = GameManager.Instance.Player.transform.position;
        foreach (Transform o in gameObject.transform)
        {
            childrens.Add(o);
        }
        updateTimer = updateTime;
    }

    // Update is called once per frame
    void Update()
    {
        // The check runs once the timer drops below zero, so the first pass comes slightly more
        // than updateTime after Start.
        if (updateTimer < 0.0f)
        {
            Vector3 playerPos = GameManager.Instance.Player.transform.position;
            foreach (Transform o in childrens)
            {
                o.gameObject.SetActive(Vector3.Distance(playerPos, o.position) < visibleDistance);
            }
            updateTimer = updateTime;
        }
        else
        {
            updateTimer -= Time.deltaTime;
        }
    }
}
