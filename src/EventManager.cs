using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Named events: TriggerEvent calls every listener registered under that name. The listeners are
/// kept by the scene's EventManager object, so they go away with their scene.
/// </summary>
public class EventManager : MonoBehaviour
{
    Dictionary<string, UnityAction> eventDictionary = new Dictionary<string, UnityAction>();

    static EventManager eventManager;

    static EventManager instance
    {
        get
        {
            if (eventManager == null)
            {
                eventManager = FindObjectOfType<EventManager>();
            }
            return eventManager;
        }
    }

    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityAction thisEvent;
        instance.eventDictionary.TryGetValue(eventName, out thisEvent);
        instance.eventDictionary[eventName] = thisEvent + listener;
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        UnityAction thisEvent;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            instance.eventDictionary[eventName] = thisEvent - listener;
        }
    }

    public static void TriggerEvent(string eventName)
    {
        UnityAction thisEvent;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent) && thisEvent != null)
        {
            thisEvent();
        }
    }
}
