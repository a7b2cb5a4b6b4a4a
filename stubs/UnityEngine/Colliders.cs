// Stand-in for Unity's UnityEngine.Collider and UnityEngine.BoxCollider: every collider is a box.
namespace UnityEngine;

public abstract class Collider : Component
{
    public bool enabled = true;
    public bool isTrigger;

    // The box in the world: center, rotation and half sizes.
    internal abstract void GetBox(out Vector3 center, out Quaternion rotation, out Vector3 extents);

    // The world axis-aligned bounds of the (maybe rotated) box.
    public Bounds bounds
    {
        get
        {
            Vector3 center, extents;
            Quaternion rotation;
            GetBox(out center, out rotation, out extents);
            var size = Vector3.zero;
            for (int k = 0; k < 3; k++)
            {
                var axis = rotation * (Physics.Unit(k) * Physics.At(extents, k) * 2);
                size += new Vector3(Mathf.Abs(axis.x), Mathf.Abs(axis.y), Mathf.Abs(axis.z));
            }
            return new Bounds(center, size);
        }
    }
}

public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = Vector3.one;

    internal override void GetBox(out Vector3 worldCenter, out Quaternion rotation, out Vector3 extents)
    {
        rotation = transform.rotation;
        worldCenter = transform.position + rotation * center;
        extents = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f;
    }
}
