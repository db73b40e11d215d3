/*
 * Runs a timing mini-game: the marker slides by speedX each frame and bounces between the red
 * zone's edges. Each press counts as a try, and it scores when the marker lies between the safe
 * zone's edges. The score line shows the tries out of maxTryes and the share of good tries.
 * ifStillInZone blocks repeated presses until the marker has left the safe zone.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class MiniGameLine: MiniGameBase
{
    public GameObject RedZone;
    public GameObject buttonOK;
    public Text tryesText;

    private float xMin;
    private float xMax;
    private float xMinRed;
    private float xMaxRed;
    public int tryes = 0;
    public float goodTryes = 0;
    Vector3 speed = new Vector3(0, 0, 0);
    public float speedX = 2f;
    public float maxTryes = 3;
    bool ifStillInZone = false;
    // Use this for initialization
    void Start()
    {
        speed = new Vector3(speedX, 0, 0);

        // goodTryes and maxTryes are floats, so 2 good tries out of 3 show as 66.66667%.
        tryesText.text = tryes + "/" + maxTryes + "    " + (goodTryes / maxTryes * 100f) + "%";
        xMin = SafeZone.GetComponent<RectTransform>().rect.xMin;
        xMax = SafeZone.GetComponent<RectTransform>().rect.xMax;
        xMinRed = RedZone.GetComponent<RectTransform>().rect.xMin;
        xMaxRed = RedZone.GetComponent<RectTransform>().rect.xMax;

        GUIManager.Instance.eventSystem.SetSelectedGameObject(buttonOK);
    }

    /// <summary>
    /// A press counts only once per pass: every press sets the flag, and Update clears it only once
    /// the marker is outside xMin–xMax.
    /// </summary>
    public void CalcSafeZone()
    {
        if (ifStillInZone)
        {
            return;
        }
        ifStillInZone = true;
        tryes += 1;
        if (begunok.transform.localPosition.x > xMin)
        {
            if (begunok.transform.localPosition.x < xMax)
            {
                goodTryes++;
            }
        }
        tryesText.text = tryes + "/" + maxTryes + "    " + (goodTryes / maxTryes * 100f) + "%";

    }

    // Update is called once per frame
    void Update()
    {
        begunok.transform.position += speed;
        // Reverses the marker's direction once it passes either edge of the red zone.
        if (begunok.transform.localPosition.x > xMaxRed)
        {
            speed = new Vector3(-speedX, 0, 0);
        }
        if (begunok.transform.localPosition.x < xMinRed)
        {
            speed = new Vector3(speedX, 0, 0);
        }

        if (ifStillInZone)
        {
            if (begunok.transform.localPosition.x < xMin
                || begunok.transform.localPosition.x > xMax)
            {
                ifStillInZone = false;
            }
        }
    }
}
