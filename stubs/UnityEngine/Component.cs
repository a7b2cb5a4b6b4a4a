// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject; Behaviour adds enabled.
using System;

namespace UnityEngine;

public class Component : Object
{
    internal GameObject owner;
    internal bool awoken;

    public GameObject gameObject => owner;
    public Transform transform => owner.transform;
    public override string name { get => owner.name; set => owner.name = value; }
    public string tag { get => owner.tag; set => owner.tag = value; }
    public bool CompareTag(string tag) => owner.CompareTag(tag);
    public T GetComponent<T>() => owner.GetComponent<T>();
    public Component GetComponent(Type type) => owner.GetComponent(type);
    public T[] GetComponents<T>() => owner.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
}

public class Behaviour : Component
{
    internal bool enabledValue = true;
    internal bool live; // OnEnable sent and OnDisable not yet

    // A change sends OnEnable/OnDisable while the GameObject is active in the hierarchy.
    public bool enabled
    {
        get => enabledValue;
        set
        {
            if (enabledValue != value)
            {
                enabledValue = value;
                Runtime.Sync(this);
            }
        }
    }

}
