/*
 * Runs an aiming mini-game. Each frame the marker moves by speed units in the stick's direction,
 * whatever the frame time, plus a random drift whose direction is redrawn after a random 0.1–0.7
 * s. Pressing Fire1 measures the marker's distance from its parent's origin.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class MiniGameDarts : MiniGameBase
{
    Vector3 m_MoveRandom = Vector3.zero;
    float time = 0.5f;
    public float speed = 2f;

    private float xMin;
    private float xMax;
    private float xMinRed;
    private float xMaxRed;
    // Use this for initialization
    void Start()
    {
        xMin = SafeZone.GetComponent<RectTransform>().rect.xMin;
        xMax = SafeZone.GetComponent<RectTransform>().rect.xMax;
        time = UnityEngine.Random.Range(0.1f, 0.7f);
        // The integer Range(-2, 2) gives -2 to 1 on each axis. A draw of (0, 0) normalizes to
        // zero, so during that period the marker does not drift.
        m_MoveRandom = new Vector3(UnityEngine.Random.Range(-2, 2), UnityEngine.Random.Range(-2, 2), 0).normalized;
    }

    /// <summary>
    /// Prints the marker's local distance from the origin; a distance under 33 counts as inside the
    /// target.
    /// </summary>
    public void CalcSafeZone()
    {
        float sararara = 0f;
        if (begunok.transform.localPosition.magnitude < 33f)
        {
            sararara = 1f;
        }

        print(begunok.transform.localPosition.magnitude);
    }

    void Update()
    {
        var horizontal = CrossPlatformInputManager.GetAxis("Horizontal");
        var vertical = CrossPlatformInputManager.GetAxis("Vertical");
        Vector3 m_Movement = vertical * Vector3.up + horizontal * Vector3.right;
        m_Movement = m_Movement.normalized * speed;
        begunok.transform.position += m_Movement;

        begunok.transform.position += m_MoveRandom;
        time -= Time.deltaTime;
        if (time < 0f)
        {
            time = UnityEngine.Random.Range(0.1f, 0.7f);
            m_MoveRandom = new Vector3(UnityEngine.Random.Range(-2, 2), UnityEngine.Random.Range(-2, 2), 0).normalized;
        }
        if (CrossPlatformInputManager.GetButtonDown("Fire1"))
        {
            CalcSafeZone();
        }
    }
}
