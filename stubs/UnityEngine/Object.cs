// Stand-in for Unity's UnityEngine.Object: name, destroyed-equals-null, Destroy, Instantiate, FindObjectOfType.
using System;

namespace UnityEngine;

public class Object
{
    static int lastId;
    internal readonly int id = ++lastId;
    internal bool destroyed;

    public virtual string name { get; set; } = "";

    // A destroyed object equals null, as in Unity.
    public static bool operator ==(Object a, Object b)
    {
        bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;
    public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;
    public override int GetHashCode() => id;
    public override string ToString() => name + " (" + GetType().FullName + ")";

    // At the end of the frame, or of the frame in which t scaled seconds have passed.
    public static void Destroy(Object obj, float t = 0)
    {
        if (obj)
        {
            Runtime.pendingDestroys.Add((obj, Time.now + t));
        }
    }

    public static T Instantiate<T>(T original) where T : Object => (T)Cloning.Clone(original, null, false, Vector3.zero, Quaternion.identity);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        => (T)Cloning.Clone(original, null, true, position, rotation);

    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloning.Clone(original, parent, false, Vector3.zero, Quaternion.identity);

    // An enabled component of the type (interfaces too) on an active GameObject of the scene, or null.
    public static T FindObjectOfType<T>() => (T)(object)FindObjectOfType(typeof(T));

    public static Object FindObjectOfType(Type type)
    {
        return Runtime.components.Find(c => type.IsInstanceOfType(c) && !c.destroyed && c.gameObject.activeInHierarchy
            && (!(c is Behaviour) || ((Behaviour)c).enabled));
    }
}
