// Stand-in for Unity's UnityEngine.Physics, plain (no physics engine): boxes, ray and sphere casts, trigger messages; and the hit data types.
using System.Collections.Generic;

namespace UnityEngine;

public enum QueryTriggerInteraction
{
    UseGlobal = 0,
    Ignore = 1,
    Collide = 2
}

public struct RaycastHit
{
    public Vector3 point, normal;
    public float distance;
    public Collider collider;
    public Transform transform => collider != null ? collider.transform : null;
}

public struct ContactPoint
{
    public Vector3 point, normal;
}

public class Collision
{
    public Collider collider;
    public ContactPoint[] contacts;
    public GameObject gameObject => collider != null ? collider.gameObject : null;
}

public static class Physics
{
    const float Epsilon = 1e-4f;
    internal static Dictionary<(int, int), (Collider, Collider)> triggerPairs = new Dictionary<(int, int), (Collider, Collider)>();

    public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
    {
        return Cast(ray, 0, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
    }

    // The ray cast against boxes grown by the radius; the hit point lies on the real box.
    public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
    {
        return Cast(ray, radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
    }

    // The nearest box in the mask along the ray, tested in the box's own rotation; boxes holding the origin are skipped.
    static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
    {
        hitInfo = new RaycastHit();
        bool found = false;
        foreach (var collider in ActiveColliders())
        {
            // Only Ignore skips triggers, so UseGlobal acts like Collide in this stub. Unity
            // instead resolves UseGlobal through Physics.queriesHitTriggers.
            if ((layerMask & (1 << collider.gameObject.layer)) == 0 || (collider.isTrigger && query == QueryTriggerInteraction.Ignore))
            {
                continue;
            }
            Vector3 center, extents;
            Quaternion rotation;
            collider.GetBox(out center, out rotation, out extents);
            var origin = Quaternion.Inverse(rotation) * (ray.origin - center);
            var direction = Quaternion.Inverse(rotation) * ray.direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            bool inside = true, missed = false;
            for (int k = 0; k < 3; k++) // slabs of the grown box
            {
                float o = At(origin, k), d = At(direction, k), e = At(extents, k) + radius;
                inside &= Mathf.Abs(o) < e - Epsilon;
                missed |= Mathf.Abs(d) < 1e-8f && Mathf.Abs(o) > e;
                if (Mathf.Abs(d) >= 1e-8f)
                {
                    float t1 = (-e - o) / d, t2 = (e - o) / d;
                    if (Mathf.Min(t1, t2) > near)
                    {
                        near = Mathf.Min(t1, t2);
                        axis = k;
                    }
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
            }
            if (inside || missed || axis < 0 || near > far || far <= 1e-5f || near > maxDistance || (found && near >= hitInfo.distance))
            {
                continue;
            }
            near = Mathf.Max(near, 0);
            var sphereCenter = origin + direction * near;
            var closest = Vector3.Min(Vector3.Max(sphereCenter, -extents), extents);
            var normal = radius > 0 && (sphereCenter - closest).sqrMagnitude > 1e-10f ? (sphereCenter - closest).normalized
                : Unit(axis) * (At(direction, axis) > 0 ? -1 : 1);
            hitInfo = new RaycastHit { point = center + rotation * closest, normal = rotation * normal, distance = near, collider = collider };
            found = true;
        }
        return found;
    }

    internal static List<Collider> ActiveColliders()
    {
        var colliders = new List<Collider>();
        foreach (var component in Runtime.components)
        {
            if (component is Collider && ((Collider)component).enabled && !component.destroyed && component.gameObject.activeInHierarchy)
            {
                colliders.Add((Collider)component);
            }
        }
        return colliders;
    }

    internal static float At(Vector3 vector, int axis) => axis == 0 ? vector.x : axis == 1 ? vector.y : vector.z;
    internal static Vector3 Unit(int axis) => axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;

    // Strict: boxes that only touch do not overlap.
    internal static bool Overlap(Bounds a, Bounds b)
    {
        for (int k = 0; k < 3; k++)
        {
            if (At(a.min, k) >= At(b.max, k) - Epsilon || At(a.max, k) <= At(b.min, k) + Epsilon)
            {
                return false;
            }
        }
        return true;
    }

    // Each fixed step: OnTriggerEnter/Stay/Exit to the GameObjects of both boxes of a pair with a trigger, the other collider as argument.
    internal static void UpdateTriggers()
    {
        var colliders = ActiveColliders().ConvertAll(c => (collider: c, bounds: c.bounds, root: c.transform.root));
        var previous = triggerPairs;
        triggerPairs = new Dictionary<(int, int), (Collider, Collider)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider a = colliders[i].collider, b = colliders[j].collider;
                // Unlike Unity, this pair test needs no Rigidbody on either collider and never
                // consults the layer collision matrix. Colliders under the same root are skipped
                // instead.
                if ((a.isTrigger || b.isTrigger) && colliders[i].root != colliders[j].root && Overlap(colliders[i].bounds, colliders[j].bounds))
                {
                    triggerPairs[a.id < b.id ? (a.id, b.id) : (b.id, a.id)] = (a, b);
                }
            }
        }
        foreach (var pair in previous)
        {
            if (!triggerPairs.ContainsKey(pair.Key))
            {
                SendPair("OnTriggerExit", pair.Value.Item1, pair.Value.Item2);
            }
        }
        foreach (var pair in new List<KeyValuePair<(int, int), (Collider, Collider)>>(triggerPairs))
        {
            SendPair(previous.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter", pair.Value.Item1, pair.Value.Item2);
        }
    }

    static void SendPair(string message, Collider a, Collider b)
    {
        Runtime.SendToAll(a.gameObject, message, b);
        Runtime.SendToAll(b.gameObject, message, a);
    }
}
