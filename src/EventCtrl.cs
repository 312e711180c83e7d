/*
 * Keeps one combined delegate per event name: AddListener and RemoveListener add and take away
 * handlers, and PostEvent calls every handler for that name in the order they were added.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Posts named events (names from EventName) to the handlers listening for them.
/// </summary>
public class EventCtrl : MonoBehaviour
{
    public delegate void EventListener(object sender, object data);

    public static EventCtrl Instance { get; private set; }

    private Dictionary<string, EventListener> listeners;

    #region GameManager Method

    private void Awake()
    {
        Instance = this;
        listeners = new Dictionary<string, EventListener>();
    }

    #endregion

    #region Public Method

    public void AddListener(string eventName, EventListener listener)
    {
        EventListener current;
        listeners.TryGetValue(eventName, out current);
        // A missing name leaves current null, and null + listener is just listener; adding one
        // handler twice makes it run twice.
        listeners[eventName] = current + listener;
    }

    public void RemoveListener(string eventName, EventListener listener)
    {
        EventListener current;
        if (listeners.TryGetValue(eventName, out current))
        {
            // Removing the last handler leaves null, which PostEvent skips.
            listeners[eventName] = current - listener;
        }
    }

    public void PostEvent(string eventName, object sender, object data = null)
    {
        EventListener current;
        if (listeners.TryGetValue(eventName, out current) && current != null)
        {
            current(sender, data);
        }
    }

    #endregion
}
