// Stand-in for Unity's UnityEngine.Assertions: LevelButton.cs names the namespace and calls nothing in it.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
