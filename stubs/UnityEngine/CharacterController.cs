// Stand-in for Unity's UnityEngine.CharacterController (an upright box here), ControllerColliderHit and CollisionFlags.
using System.Collections.Generic;

namespace UnityEngine;

public enum CollisionFlags
{
    None = 0,
    Sides = 1,
    Above = 2,
    Below = 4
}

public class ControllerColliderHit
{
    public CharacterController controller;
    public Collider collider;
    public Vector3 point, normal, moveDirection;
    public GameObject gameObject => collider != null ? collider.gameObject : null;
}

public class CharacterController : Collider
{
    public Vector3 center;
    public float radius = 0.5f;
    public float height = 2;
    public bool detectCollisions = true;

    public bool isGrounded { get; private set; }

    /// <summary>
    /// Unity's controller also applies skinWidth, stepOffset and slopeLimit; this box ignores them,
    /// so it never climbs a step and treats any slope face as a flat box side.
    /// </summary>
    internal override void GetBox(out Vector3 worldCenter, out Quaternion rotation, out Vector3 extents)
    {
        rotation = Quaternion.identity;
        worldCenter = transform.position + transform.rotation * center;
        extents = new Vector3(radius, Mathf.Max(height * 0.5f, radius), radius);
    }

    // Moves axis by axis (y, x, z), each clipped to touching the nearest solid box in the way, then sends
    // OnControllerColliderHit for each box hit. Grounded when blocked going down.
    public CollisionFlags Move(Vector3 motion)
    {
        var flags = CollisionFlags.None;
        if (!enabled || !gameObject.activeInHierarchy)
        {
            Debug.LogError("CharacterController.Move called on inactive controller");
            return flags;
        }
        var hits = new List<ControllerColliderHit>();
        var root = transform.root;
        var others = Physics.ActiveColliders().FindAll(other => !other.isTrigger && other.transform.root != root
            && !(other is CharacterController && !((CharacterController)other).detectCollisions));
        foreach (int axis in new[] { 1, 0, 2 })
        {
            float distance = Physics.At(motion, axis);
            if (distance == 0)
            {
                continue;
            }
            var box = bounds;
            var blockers = new List<(Collider collider, float distance)>();
            foreach (var other in others)
            {
                var otherBox = other.bounds;
                var swept = box; // the box over the whole step on this axis
                swept.Encapsulate(new Bounds(box.center + Physics.Unit(axis) * distance, box.size));
                if (!Physics.Overlap(box, otherBox) && Physics.Overlap(swept, otherBox))
                {
                    distance = distance > 0 ? Mathf.Max(0, Physics.At(otherBox.min, axis) - Physics.At(box.max, axis))
                        : Mathf.Min(0, Physics.At(otherBox.max, axis) - Physics.At(box.min, axis));
                    blockers.Add((other, distance));
                }
            }
            foreach (var blocker in blockers.FindAll(b => Mathf.Abs(b.distance - distance) < 1e-4f)) // the nearest ones
            {
                var otherBox = blocker.collider.bounds;
                hits.Add(new ControllerColliderHit { controller = this, collider = blocker.collider, moveDirection = motion.normalized,
                    normal = Physics.Unit(axis) * (Physics.At(motion, axis) > 0 ? -1 : 1),
                    point = Vector3.Min(Vector3.Max(box.center + Physics.Unit(axis) * distance, otherBox.min), otherBox.max) });
                flags |= axis != 1 ? CollisionFlags.Sides : motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above;
            }
            transform.position += Physics.Unit(axis) * distance;
        }
        isGrounded = (flags & CollisionFlags.Below) != 0;
        hits.ForEach(hit => Runtime.SendToAll(gameObject, "OnControllerColliderHit", hit));
        return flags;
    }
}
