// Stand-in for Unity's UnityEngine.Ray: origin and normalized direction.
namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 rayDirection;

        public Vector3 origin;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            rayDirection = direction.normalized;
        }

        public Vector3 direction { get => rayDirection; set => rayDirection = value.normalized; }

    }
}
