using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cheats flag and small extension helpers.
/// </summary>
public static class CoolTool
{
    public static bool cheats;

    /// <summary>
    /// A random element of an array or list; default when it is empty.
    /// </summary>
    public static T RandomItem<T>(this IList<T> items)
    {
        return items.Count > 0 ? items[Random.Range(0, items.Count)] : default(T);
    }

    /// <summary>
    /// Direct children only.
    /// </summary>
    public static Transform[] Childs(this Transform transform)
    {
        var childs = new Transform[transform.childCount];
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i] = transform.GetChild(i);
        }
        return childs;
    }

    public static Vector3 XZ(this Vector3 vector)
    {
        return new Vector3(vector.x, 0, vector.z);
    }

    /// <summary>
    /// x and z of this vector, y of other.
    /// </summary>
    public static Vector3 XZ(this Vector3 vector, Vector3 other)
    {
        return new Vector3(vector.x, other.y, vector.z);
    }

    public static Vector3 Y(this Vector3 vector)
    {
        return new Vector3(0, vector.y, 0);
    }

    public static Vector3 XY(this Vector3 vector, float z)
    {
        return new Vector3(vector.x, vector.y, z);
    }

    public static Vector3 YZ(this Vector3 vector, float x)
    {
        return new Vector3(x, vector.y, vector.z);
    }

    /// <summary>
    /// Moves x and z each by a random offset of at most radius.
    /// </summary>
    public static Vector3 RandomizeXZ(this Vector3 vector, float radius)
    {
        return new Vector3(vector.x + Random.Range(-radius, radius), vector.y, vector.z + Random.Range(-radius, radius));
    }
}
