// The stand-in's own copy of Unity's serializer rules (not Unity API): Instantiate clones and serialized defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

internal static class Cloning
{
    internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
    {
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance); // original part -> its clone
        var source = original as GameObject ?? (original as Component)?.gameObject;
        if (original == null || source == null)
        {
            throw new ArgumentException("The Object you want to instantiate is null, or not a GameObject or component.");
        }
        GameObject root;
        Runtime.suspended++;
        try
        {
            root = CloneTree(source, parent, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                    Fill(pair.Value, 0);
                    if (pair.Key is Behaviour behaviour)
                    {
                        ((Behaviour)pair.Value).enabledValue = behaviour.enabledValue;
                    }
                }
            }
            root.name = source.name + "(Clone)";
            // With a parent given, a placed position and rotation are not applied here, whereas
            // Unity's Instantiate with position, rotation and parent puts the clone at that world
            // pose.
            if (parent == null)
            {
                root.transform.position = placed ? position : source.transform.position;
                root.transform.rotation = placed ? rotation : source.transform.rotation;
            }
        }
        finally
        {
            Runtime.suspended--;
        }
        if (Runtime.suspended == 0)
        {
            Runtime.SyncTree(root);
        }
        return original is GameObject ? root : map[original];
    }

    // Same names, local values, tag, layer, active flags and component types; fields are copied afterwards.
    static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
    {
        var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfValue = source.activeSelf };
        map[source] = copy;
        map[source.transform] = copy.transform;
        copy.transform.SetParent(parent, false);
        copy.transform.localPosition = source.transform.localPosition;
        copy.transform.localRotation = source.transform.localRotation;
        copy.transform.localScale = source.transform.localScale;
        foreach (var component in source.components)
        {
            if (!(component is Transform))
            {
                map[component] = copy.Attach((Component)New(component.GetType()));
            }
        }
        source.transform.children.ForEach(child => CloneTree(child.gameObject, copy.transform, map));
        return copy;
    }

    internal static bool IsCore(Type type)
    {
        return type == null || type == typeof(object) || type == typeof(ValueType) || type == typeof(Object) || type == typeof(Component)
            || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || type == typeof(ScriptableObject);
    }

    // Field initializers run; a type without a parameterless constructor is made without one, as Unity does.
    static object New(Type type)
    {
        return type.GetConstructor(Declared, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true)
            : RuntimeHelpers.GetUninitializedObject(type);
    }

    // Unity's rule: public or [SerializeField], not readonly or [NonSerialized], of a serializable type.
    static bool IsSerialized(FieldInfo field)
    {
        return !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
            && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && IsSerializable(field.FieldType);
    }

    // Primitives, enums, strings, Objects, engine structs, [Serializable] classes and structs, arrays and Lists of those.
    static bool IsSerializable(Type type)
    {
        // This recursion accepts nested containers such as List<List<int>> or int[][], which
        // Unity's serializer does not serialize.
        if (type.IsArray || IsList(type))
        {
            return IsSerializable(type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0]);
        }
        if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
        {
            return true;
        }
        return !type.IsInterface && !type.IsAbstract && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type)
            && ((type.IsValueType && type.Assembly == typeof(Object).Assembly) || type.IsDefined(typeof(SerializableAttribute), false));
    }

    static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

    // References to parts of the cloned hierarchy point at the clone's parts; others stay.
    static void CopyFields(object from, object to, Dictionary<Object, Object> map)
    {
        for (var type = from.GetType(); !IsCore(type); type = type.BaseType)
        {
            foreach (var field in type.GetFields(Declared))
            {
                if (IsSerialized(field))
                {
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }
    }

    static object CopyValue(object value, Dictionary<Object, Object> map)
    {
        var type = value?.GetType();
        if (value == null || value is string || type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Assembly == typeof(Object).Assembly))
        {
            return value;
        }
        if (value is Object reference)
        {
            return map.TryGetValue(reference, out var mapped) ? mapped : value;
        }
        if (value is Array array)
        {
            var arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
            for (int i = 0; i < array.Length; i++)
            {
                arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
            }
            return arrayCopy;
        }
        if (IsList(type))
        {
            var listCopy = (IList)Activator.CreateInstance(type);
            foreach (var item in (IList)value)
            {
                listCopy.Add(CopyValue(item, map));
            }
            return listCopy;
        }
        var copy = type.IsValueType ? value : New(type); // a boxed struct is already a copy
        CopyFields(value, copy, map);
        return copy;
    }

    // As after deserialization: null lists and arrays become empty, null [Serializable] class fields new instances.
    internal static void Fill(object target, int depth)
    {
        // Filling stops after eight nested levels, whereas Unity's serializer goes to a depth of
        // ten.
        for (var type = target.GetType(); !IsCore(type) && depth < 8; type = type.BaseType)
        {
            foreach (var field in type.GetFields(Declared))
            {
                var fieldType = field.FieldType;
                if (!IsSerialized(field) || fieldType == typeof(string) || fieldType.IsValueType || typeof(Object).IsAssignableFrom(fieldType))
                {
                    continue;
                }
                var value = field.GetValue(target);
                if (value == null)
                {
                    value = fieldType.IsArray ? Array.CreateInstance(fieldType.GetElementType(), 0) : New(fieldType);
                    field.SetValue(target, value);
                }
                foreach (var item in value as IList ?? new[] { value })
                {
                    if (item != null && !(item is Object) && !(item is string) && !item.GetType().IsValueType)
                    {
                        Fill(item, depth + 1);
                    }
                }
            }
        }
    }
}
