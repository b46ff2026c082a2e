/*
 * Global publish/subscribe hub keyed by EVENT_TYPE, where each type maps to one UnityEvent that
 * carries a single object argument. The static API reaches the scene's EventManager through a
 * lazily found instance, which builds the dictionary on first lookup.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;


/// <summary>
/// A concrete subclass of the generic UnityEvent, so Unity can serialize it.
/// </summary>
[System.Serializable]
public class ParamEvent : UnityEvent<object>
{
}

public class EventManager : MonoBehaviour
{
    private Dictionary<EVENT_TYPE, ParamEvent> eventDictionary;

    private static EventManager eventManager;

    public static EventManager instance
    {
        get
        {
            // When no instance is found, the search and the log message repeat on every access.
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(EventManager)) as EventManager;

                if (!eventManager)
                {
                    Debug.Log("There needs to be one active EventManger script on a GameObject in your scene.");
                    eventManager = null;
                }
                else
                {
                    eventManager.Init();
                }
            }
            return eventManager;
        }
    }

    void Init()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<EVENT_TYPE, ParamEvent>();
        }
    }

    public static void StartListening(EVENT_TYPE eventName, UnityAction<object> listener)
    {
        ParamEvent thisEvent = null;
        // The event for a type is created when its first listener is added.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new ParamEvent();
            thisEvent.AddListener(listener);
            instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(EVENT_TYPE eventName, UnityAction<object> listener)
    {
        // Uses the field instead of instance, so removing a listener never starts a scene search.
        if (eventManager == null) return;
        ParamEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(EVENT_TYPE eventName, object arg = null)
    {
        ParamEvent thisEvent = null;
        //没有实例或没有对应事件
        if (instance != null && instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            // Does nothing when no listener was ever registered for this type.
            thisEvent.Invoke(arg);
        }
    }
}
