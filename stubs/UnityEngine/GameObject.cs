// Stand-in for Unity's UnityEngine.GameObject: components, hierarchy activation, tag and layer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelfValue = true;

    public Transform transform { get; }
    /// <summary>
    /// Any string is accepted here, whereas Unity throws when a tag is set that is not defined in
    /// the tag manager.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public int layer { get; set; }

    public GameObject() : this("New Game Object")
    {
    }

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        transform = (Transform)Attach(new Transform());
        Runtime.objects.Add(this);
        foreach (var type in components)
        {
            AddComponent(type);
        }
    }

    public bool activeSelf => activeSelfValue;
    public bool activeInHierarchy => activeSelfValue && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy);
    public bool CompareTag(string tag) => this.tag == tag;

    public void SetActive(bool value)
    {
        if (value != activeSelfValue)
        {
            activeSelfValue = value;
            Runtime.SyncTree(this);
        }
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type componentType)
    {
        var component = Attach((Component)Activator.CreateInstance(componentType, true));
        Cloning.Fill(component, 0);
        Runtime.Sync(component);
        return component;
    }

    internal Component Attach(Component component)
    {
        component.owner = this;
        components.Add(component);
        if (!(component is Transform))
        {
            Runtime.components.Add(component);
        }
        return component;
    }

    public T GetComponent<T>() => (T)(object)components.Find(c => c is T);
    public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
    public T[] GetComponents<T>() => Collect<T>(false, true).ToArray();

    // Activeness is judged from this object down, not by its parents (as for a prefab asset).
    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        var found = Collect<T>(true, includeInactive);
        return found.Count > 0 ? found[0] : default(T);
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(true, includeInactive).ToArray();

    public T GetComponentInParent<T>()
    {
        for (var t = transform; t != null; t = t.parentTransform)
        {
            var component = t.gameObject.GetComponent<T>();
            if (t.gameObject.activeInHierarchy && component != null)
            {
                return component;
            }
        }
        return default(T);
    }

    List<T> Collect<T>(bool children, bool includeInactive, List<T> found = null)
    {
        found = found ?? new List<T>();
        if (includeInactive || activeSelfValue)
        {
            found.AddRange(components.OfType<T>());
            if (children)
            {
                transform.children.ForEach(child => child.gameObject.Collect(true, includeInactive, found));
            }
        }
        return found;
    }
}
