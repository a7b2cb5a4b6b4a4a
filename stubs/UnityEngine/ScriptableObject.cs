// Stand-in for Unity's UnityEngine.ScriptableObject: a data object made with CreateInstance.
using System;

namespace UnityEngine;

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

    public static ScriptableObject CreateInstance(Type type)
    {
        var instance = (ScriptableObject)Activator.CreateInstance(type, true);
        Cloning.Fill(instance, 0);
        Runtime.Send(instance, "Awake");
        Runtime.Send(instance, "OnEnable");
        return instance;
    }
}
