// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene): scenes are builders registered by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public struct Scene
{
    public string name { get; internal set; }
    public int buildIndex { get; internal set; }
}

public static class SceneManager
{
    internal static readonly List<(string name, Action builder)> scenes = new List<(string, Action)>(); // build order
    static int activeIndex = -1, pendingIndex = -1;

    public static Scene GetActiveScene()
    {
        return new Scene { name = activeIndex < 0 ? "" : scenes[activeIndex].name, buildIndex = activeIndex };
    }

    // The load happens at the end of the frame.
    public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName));

    public static void LoadScene(int sceneBuildIndex)
    {
        if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count)
        {
            // An unknown name reaches here as -1, so the message reports -1 instead of the scene
            // name Unity would show.
            Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
            return;
        }
        pendingIndex = sceneBuildIndex;
    }

    public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(IndexOf(sceneName));

    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
    {
        LoadScene(sceneBuildIndex);
        // This operation is not tied to the pending load, unlike Unity's, whose progress and
        // isDone follow the load.
        return new AsyncOperation();
    }

    // Without regard to case; -1 when not registered.
    internal static int IndexOf(string sceneName) => scenes.FindIndex(scene => string.Equals(scene.name, sceneName, StringComparison.OrdinalIgnoreCase));

    internal static void LoadPending()
    {
        int index = pendingIndex;
        pendingIndex = -1;
        if (index >= 0)
        {
            LoadNow(index);
        }
    }

    // Destroys the old scene's objects, makes the scene active and runs its builder; Awake/OnEnable follow it.
    internal static void LoadNow(int index)
    {
        foreach (var gameObject in Runtime.objects.ToArray())
        {
            if (gameObject.transform.parentTransform == null)
            {
                Runtime.DestroyNow(gameObject);
            }
        }
        Runtime.pendingDestroys.RemoveAll(pending => pending.target.destroyed);
        Physics.triggerPairs.Clear();
        activeIndex = index;
        Runtime.suspended++;
        try
        {
            scenes[index].builder();
        }
        finally
        {
            Runtime.suspended--;
        }
        Runtime.SyncAll();
    }

    internal static void Reset()
    {
        scenes.Clear();
        activeIndex = pendingIndex = -1;
    }
}
