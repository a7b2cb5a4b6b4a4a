// Stand-in for Unity's UnityEngine.Material: only its colour.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }

        public Material(Material source) { color = source.color; name = source.name; }
    }
}
