using UnityEngine;

public static class QuaternionExtensions
{
    /// <summary>
    /// A random turn about Y.
    /// </summary>
    public static Quaternion RandomYRotation()
    {
        return Quaternion.Euler(0, Random.Range(0f, 360f), 0);
    }
}
