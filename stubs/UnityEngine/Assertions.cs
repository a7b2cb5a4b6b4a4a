// Stand-in for Unity's UnityEngine.Assertions: the namespace with a minimal Assert.
using System;

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition)
        {
            if (!condition)
            {
                throw new Exception("Assertion failed. Value was False");
            }
        }
    }
}
