// Stand-in for Unity's UnityEngine.LayerMask: a bit mask of layers, convertible to and from int.
namespace UnityEngine
{
    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intValue) => new LayerMask { value = intValue };
    }
}
