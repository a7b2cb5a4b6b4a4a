/*
 * Lazily created singleton mapping event names to UnityEvent objects. Subscribing to an unknown
 * name creates its event; removing from or triggering an unknown name does nothing.
 */
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Класс, который обеспечивает подписку к событиям и их вызов
/// </summary>
public class LANRIDOREventManager {

    private readonly Dictionary<string, UnityEvent> eventDictionary;
    public static LANRIDOREventManager instance;
    public static LANRIDOREventManager Instance {
        get {
            // Created on first access, since the constructor is private.
            return instance ?? (instance = new LANRIDOREventManager());
        }
    }

    private LANRIDOREventManager() {
        eventDictionary = new Dictionary<string, UnityEvent>();
    }

    public static void AddEventListener(string eventName, UnityAction listener) {
        UnityEvent myEvent = null;
        if (Instance.eventDictionary.TryGetValue(eventName, out myEvent)) {
            myEvent.AddListener(listener);
        } else {
            myEvent = new UnityEvent();
            myEvent.AddListener(listener);
            // The entry for each name is created once and kept from then on.
            Instance.eventDictionary.Add(eventName, myEvent);
        }
    }

    public static void RemoveEventListener(string eventName, UnityAction listener) {
        UnityEvent myEvent = null;
        if (Instance.eventDictionary.TryGetValue(eventName, out myEvent)) {
            // The event stays in the dictionary after its last listener is removed.
            myEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName) {
        UnityEvent myEvent = null;
        if (Instance.eventDictionary.TryGetValue(eventName, out myEvent)) {
            myEvent.Invoke();
        }
    }

}
