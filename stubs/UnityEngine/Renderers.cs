// Stand-in for Unity's Renderer, MeshRenderer and SpriteRenderer: nothing is drawn; the bounds come from the
// transform and the box in localBounds; materials and sprites are held as data.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private Material sharedMaterialValue;
        // This renderer's own copy made by the first read of `material`; not serialized, so clones make their own.
        private Material instanceMaterial;

        public bool enabled = true;
        public Bounds localBounds;

        // World axis-aligned box around localBounds turned by the transform's rotation (scale is not applied).
        public Bounds bounds
        {
            get
            {
                Quaternion rotation = transform.rotation;
                Vector3 extents = localBounds.extents;
                Vector3 right = rotation * new Vector3(extents.x, 0f, 0f);
                Vector3 up = rotation * new Vector3(0f, extents.y, 0f);
                Vector3 forward = rotation * new Vector3(0f, 0f, extents.z);
                Vector3 worldExtents = new Vector3(
                    Mathf.Abs(right.x) + Mathf.Abs(up.x) + Mathf.Abs(forward.x),
                    Mathf.Abs(right.y) + Mathf.Abs(up.y) + Mathf.Abs(forward.y),
                    Mathf.Abs(right.z) + Mathf.Abs(up.z) + Mathf.Abs(forward.z));
                return new Bounds(transform.position + rotation * localBounds.center, worldExtents * 2f);
            }
        }

        // As in Unity, reading `material` gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (instanceMaterial == null && sharedMaterialValue != null)
                {
                    instanceMaterial = new Material(sharedMaterialValue);
                    sharedMaterialValue = instanceMaterial;
                }
                return instanceMaterial;
            }
            set { sharedMaterialValue = value; instanceMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
