/*
 * Keeps a ring of action buttons for usable zones. Buttons are added once per name, removed by
 * name and laid out evenly on a circle of radius 300. buttonS and buttonS_pos are parallel lists,
 * so each add or remove changes both at the same index before the layout is recalculated. Hiding
 * or showing the ring also swaps the event system's navigation axes between the dialogue set and
 * the normal set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class MindCarousel : MonoBehaviour
{
    public List<GameObject> buttonS;
    public List<Vector3> buttonS_pos;
    private float baseRot = 0f;

    void Awake()
    {
    }

    void Start()
    {

    }

    /// <summary>
    /// Switches navigation to the dialogue axes while the buttons are hidden; ShowAllButtons
    /// restores the normal axes.
    /// </summary>
    public void HideAllButtons()
    {
        for (int i = 0; i < buttonS.Count; i++)
        {
            buttonS[i].SetActive(false);
        }

        var stand = GUIManager.Instance.eventSystem.gameObject.GetComponent<StandaloneInputModule>();
        stand.horizontalAxis = "UIHorisontalInDialog";
        stand.verticalAxis = "UIVerticalInDialog";
    }
    public void ShowAllButtons()
    {
        for (int i = 0; i < buttonS.Count; i++)
        {
            buttonS[i].SetActive(true);
        }

        var stand = GUIManager.Instance.eventSystem.gameObject.GetComponent<StandaloneInputModule>();
        stand.horizontalAxis = "UIHorisontal";
        stand.verticalAxis = "UIVertical";
    }

    /// <summary>
    /// Finds the first button whose ActionButRW name matches, destroys it and removes the same
    /// index from both lists. Nothing changes when no name matches.
    /// </summary>
    public void removeButton(GameObject someBut2, string butName)
    {
        GameObject foundBut = null;
        int foundInt = 0;
        for (int i = 0; i < buttonS.Count; i++)
        {
            print(butName + "  " + buttonS[i].GetComponent<ActionButRW>().butName);
            if (buttonS[i].GetComponent<ActionButRW>().butName == butName)
            {
                foundBut = buttonS[i];
                foundInt = i;
                break;
            }
        }
        if (foundBut == null)
        {
            return;
        }
        Destroy(foundBut);
        buttonS.RemoveAt(foundInt);
        buttonS_pos.RemoveAt(foundInt);
        SetStartButPositions();
    }

    /// <summary>
    /// Returns early if a button with this name already exists. A new button goes in at index 1, or
    /// is appended when the list has fewer than two entries, with a zero placeholder position.
    /// </summary>
    public void addButton(GameObject someBut, CollideAndUseZone someObj, string butText, string butName)
    {
        int currentSelectedIndex = 1;
        foreach (var item in buttonS)
        {
            if (item.GetComponent<ActionButRW>().butName == butName)
            {
                return;
            }
        }


        GameObject newBut = Instantiate(someBut, Vector3.zero, transform.rotation);
        newBut.transform.SetParent(transform, false);
        newBut.transform.localScale = Vector3.one;
        newBut.transform.rotation = transform.rotation;

        ActionButRW newActBut = newBut.GetComponent<ActionButRW>();
        newActBut.butText = butText;
        newActBut.butName = butName;
        newActBut.setText();
        newActBut.ZoneObj = someObj;

        if (currentSelectedIndex >= buttonS.Count)
        {
            buttonS.Add(newBut);
            buttonS_pos.Add(Vector3.zero);
        }
        else
        {
            buttonS.Insert(currentSelectedIndex, newBut);
            buttonS_pos.Insert(currentSelectedIndex, Vector3.zero);
        }
        SetStartButPositions();
    }
    private void SetStartButPositions()
    {
        if (buttonS.Count == 0)
        {
            return;
        }
        // The division is on integers: 3 buttons sit 120 degrees apart, but 7 sit 51 apart, which
        // leaves a 54-degree gap between the last button and the first.
        var angleStep = 360 / buttonS.Count;
        for (int i = 0; i < buttonS.Count; i++)
        {
            // Rotates the point (300, 0, 0) about z by the button's angle minus baseRot, which
            // stays 0 in this class.
            buttonS_pos[i] = Quaternion.Euler(0, 0, angleStep * i - baseRot) * new Vector3(300f, 0, 0);

        }

        // Focuses the last button in the list after each layout change.
        GUIManager.Instance.eventSystem.SetSelectedGameObject(buttonS[buttonS.Count - 1].GetComponent<ActionButRW>().button);
    }

    void Update()
    {
    }
}
