// The stand-in's own engine state (not Unity API): object lists, message sending, activation and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

internal static class Runtime
{
    internal static readonly List<GameObject> objects = new List<GameObject>();   // creation order
    internal static readonly List<Component> components = new List<Component>(); // all but Transforms, creation order
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static readonly List<(Object target, double due)> pendingDestroys = new List<(Object, double)>();
    internal static int suspended; // above 0 while a scene builder runs or a clone is built: no Awake/OnEnable yet
    static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

    // Calls the message method found by name (private ones too; the most-derived declaration wins).
    internal static void Send(Object target, string message, params object[] args)
    {
        var key = (target.GetType(), message);
        MethodInfo method;
        if (!messages.TryGetValue(key, out method))
        {
            for (var type = target.GetType(); method == null && !Cloning.IsCore(type); type = type.BaseType)
            {
                method = Array.Find(type.GetMethods(Cloning.Declared), m => m.Name == message && m.GetParameters().Length == args.Length);
            }
            messages[key] = method;
        }
        if (method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
        {
            ((MonoBehaviour)target).StartCoroutine(routine);
        }
    }

    // To every MonoBehaviour on the GameObject.
    internal static void SendToAll(GameObject gameObject, string message, object argument)
    {
        foreach (var component in gameObject.components.ToArray())
        {
            if (component is MonoBehaviour && !component.destroyed)
            {
                Send(component, message, argument);
            }
        }
    }

    // A per-frame message to every started, enabled MonoBehaviour on an active GameObject.
    internal static void CallAll(string message)
    {
        foreach (var component in components.ToArray())
        {
            if (component is MonoBehaviour behaviour && behaviour.live && behaviour.started)
            {
                Send(component, message);
            }
        }
    }

    // Brings Awake/OnEnable/OnDisable in line with the GameObject's activity and the enabled flag.
    internal static void Sync(Component component)
    {
        if (!component.gameObject.activeInHierarchy)
        {
            (component as MonoBehaviour)?.StopAllCoroutines();
        }
        if (suspended > 0 || component.destroyed)
        {
            return;
        }
        if (component.gameObject.activeInHierarchy && !component.awoken)
        {
            component.awoken = true;
            Send(component, "Awake");
        }
        if (component is Behaviour behaviour
            && behaviour.live != (component.awoken && behaviour.enabledValue && component.gameObject.activeInHierarchy && !component.destroyed))
        {
            behaviour.live = !behaviour.live;
            Send(component, behaviour.live ? "OnEnable" : "OnDisable");
        }
    }

    internal static void SyncTree(GameObject gameObject)
    {
        Array.ForEach(gameObject.components.ToArray(), Sync);
        Array.ForEach(gameObject.transform.children.ToArray(), child => SyncTree(child.gameObject));
    }

    // After a scene builder: serialized defaults, then Awake/OnEnable for everything in creation order.
    internal static void SyncAll()
    {
        Array.ForEach(components.ToArray(), component => Cloning.Fill(component, 0));
        Array.ForEach(objects.ToArray(), gameObject => Array.ForEach(gameObject.components.ToArray(), Sync));
    }

    // OnDisable, then OnDestroy (only after Awake), children too; then the object is gone (equals null).
    internal static void DestroyNow(Object target)
    {
        var gameObject = target as GameObject;
        var parts = new List<Component>();
        if (target.destroyed)
        {
            return;
        }
        if (gameObject != null)
        {
            CollectTree(gameObject, parts);
        }
        else if (target is Component && !(target is Transform))
        {
            parts.Add((Component)target);
        }
        foreach (var part in parts)
        {
            (part as MonoBehaviour)?.StopAllCoroutines();
            if (part is Behaviour behaviour && behaviour.live && !part.destroyed)
            {
                behaviour.live = false;
                Send(part, "OnDisable");
            }
        }
        parts.FindAll(part => part.awoken && !part.destroyed).ForEach(part => Send(part, "OnDestroy"));
        gameObject?.transform.parentTransform?.children.Remove(gameObject.transform);
        foreach (var part in parts)
        {
            (part as MonoBehaviour)?.StopAllCoroutines(); // also those started by OnDisable/OnDestroy
            part.destroyed = true;
            part.gameObject.components.Remove(part);
            components.Remove(part);
            if (part is Transform)
            {
                part.gameObject.destroyed = true;
                objects.Remove(part.gameObject);
            }
        }
        target.destroyed = !(target is Transform);
    }

    static void CollectTree(GameObject gameObject, List<Component> parts)
    {
        parts.AddRange(gameObject.components);
        gameObject.transform.children.ForEach(child => CollectTree(child.gameObject, parts));
    }

    // End of frame: the destroys that are due, including those asked for meanwhile.
    internal static void DestroyDue()
    {
        for (int i = 0; i < pendingDestroys.Count; i++)
        {
            var pending = pendingDestroys[i];
            if (pending.due <= Time.now + 1e-6)
            {
                pendingDestroys.RemoveAt(i--);
                DestroyNow(pending.target);
            }
        }
    }
}
