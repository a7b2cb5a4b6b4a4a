// Stand-in for Unity's UnityEngine.Camera: holds its target texture, draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        // There is no renderer: the target texture stays as it is.
        public void Render() { }
    }
}
