/*
 * Switches a mobile menu between a row of name buttons and a scroll list. Choosing a name hides
 * the buttons and focuses the list. GoBack returns from the list to the names, or from the names
 * closes every GUIManager screen, and ifInScroller records which of the two is showing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class MobileUI : MonoBehaviour
{
    public GameObject FirstBut;
    public GameObject[] namesBut;

    public GameObject scrollObj;
    public GameObject scrollContent;

    bool ifInScroller = false;

    private void Awake()
    {
        // Replaces any assigned FirstBut with the first name button, so namesBut needs at least
        // one entry.
        FirstBut = namesBut[0];
    }

    // Use this for initialization
    void Start()
    {
        scrollObj.SetActive(false);
    }

    public void SelectName()
    {
        foreach (var item in namesBut)
        {
            item.SetActive(false);
        }
        GUIManager.Instance.eventSystem.SetSelectedGameObject(scrollObj);
        scrollObj.SetActive(true);
        ifInScroller = true;
    }

    public void GoBackToNames()
    {
        foreach (var item in namesBut)
        {
            item.SetActive(true);
        }
        GUIManager.Instance.eventSystem.SetSelectedGameObject(FirstBut);
        scrollObj.SetActive(false);
        ifInScroller = false;
    }

    public void GoBack()
    {
        if (ifInScroller)
        {
            GoBackToNames();
        }
        else
        {
            GUIManager.Instance.CloseAll();
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
