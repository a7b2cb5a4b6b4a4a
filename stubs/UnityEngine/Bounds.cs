// Stand-in for Unity's UnityEngine.Bounds: axis-aligned box given by center and size.
namespace UnityEngine
{
    /// <summary>
    /// SetMinMax is private here but public in Unity; Unity's Intersects, Expand and ClosestPoint
    /// are absent.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 extents { get => size * 0.5f; set => size = value * 2f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Contains(Vector3 point)
        {
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;
        }

        public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        public void Encapsulate(Bounds other) => SetMinMax(Vector3.Min(min, other.min), Vector3.Max(max, other.max));

        private void SetMinMax(Vector3 low, Vector3 high)
        {
            size = high - low;
            center = low + size * 0.5f;
        }
    }
}
