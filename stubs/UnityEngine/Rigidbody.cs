// Stand-in for Unity's UnityEngine.Rigidbody, plain: a velocity that moves its transform each fixed step.
namespace UnityEngine;

public class Rigidbody : Component
{
    public Vector3 velocity;

    internal static void MoveAll()
    {
        foreach (var component in Runtime.components.ToArray())
        {
            if (component is Rigidbody && !component.destroyed && component.gameObject.activeInHierarchy)
            {
                component.transform.position += ((Rigidbody)component).velocity * Time.fixedDeltaTime;
            }
        }
    }
}
