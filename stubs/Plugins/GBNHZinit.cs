// Stand-in for the ads module's start-up component: no ads are loaded; when it starts it tells its
// listeners that loading is done, and GetDelay reads the module's settings from a settable table.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GBNHZinit : MonoBehaviour
{
    /// <summary>
    /// Numbers of the module's settings by key (for instance "reward0"); set by the host.
    /// </summary>
    public static Dictionary<string, float> delays = new Dictionary<string, float>();
    static List<Action<bool>> listeners = new List<Action<bool>>();
    static GBNHZinit started;

    /// <summary>
    /// The listener is called once with true when loading is done, at once if it already is.
    /// </summary>
    public static void AddOnLoadListener(Action<bool> listener)
    {
        if (started != null)
        {
            listener(true);
        }
        else
        {
            listeners.Add(listener);
        }
    }

    public static void RemoveOnLoadListener(Action<bool> listener)
    {
        listeners.Remove(listener);
    }

    public static float GetDelay(string key)
    {
        float value;
        return delays.TryGetValue(key, out value) ? value : 0;
    }

    void Start()
    {
        started = this;
        var called = listeners;
        listeners = new List<Action<bool>>();
        foreach (var listener in called)
        {
            listener(true);
        }
    }
}
