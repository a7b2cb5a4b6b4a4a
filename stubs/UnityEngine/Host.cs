// Stand-in's own host-facing calls (for the example and the tests), not part of Unity: scenes, frames, reset.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class Host
{
    public static float frameTime = 0.02f; // unscaled seconds per frame
    static double fixedAccumulator;

    // Build order is registration order ("menu" first => index 0).
    public static void RegisterScene(string name, Action builder) => SceneManager.scenes.Add((name, builder));

    // Switches now; what the builder creates gets Awake/OnEnable after it returns, as a loaded scene.
    public static void LoadScene(string name)
    {
        int index = SceneManager.IndexOf(name);
        if (index < 0)
        {
            throw new ArgumentException("Scene '" + name + "' is not registered.");
        }
        SceneManager.LoadNow(index);
    }

    // One frame: time, Start, fixed steps, Update, coroutines, LateUpdate, end of frame.
    public static void Frame()
    {
        double step = (double)(decimal)frameTime; // 0.02f counts as 0.02: 50 frames make one second
        Time.frameCount++;
        Time.realtime += step;
        Time.unscaledDeltaTime = frameTime;
        Time.frameDelta = step * Time.timeScale;
        Time.now += Time.frameDelta;
        for (int i = 0; i < Runtime.components.Count; i++)
        {
            var behaviour = Runtime.components[i] as MonoBehaviour;
            if (behaviour != null && behaviour.live && !behaviour.started)
            {
                behaviour.started = true;
                Runtime.Send(behaviour, "Start");
            }
        }
        double fixedStep = (double)(decimal)Time.fixedDeltaTime;
        for (fixedAccumulator += Time.frameDelta; fixedAccumulator >= fixedStep - 1e-9; fixedAccumulator -= fixedStep)
        {
            Time.inFixedStep = true;
            try
            {
                Runtime.CallAll("FixedUpdate");
                Rigidbody.MoveAll();
                Physics.UpdateTriggers();
                Coroutine.ResumeAll(true);
            }
            finally
            {
                Time.inFixedStep = false;
            }
        }
        Runtime.CallAll("Update");
        Coroutine.ResumeAll(false);
        Runtime.CallAll("LateUpdate");
        Runtime.DestroyDue();
        SceneManager.LoadPending();
    }

    // Frames until that much unscaled time has passed.
    public static void Run(float seconds)
    {
        for (double end = Time.realtime + (double)(decimal)seconds; Time.realtime < end - 1e-6;)
        {
            Frame();
        }
    }

    // Fresh state for a test: objects destroyed (OnDisable/OnDestroy sent), no scenes, time 0, prefs cleared, Random reseeded.
    public static void Reset()
    {
        foreach (var gameObject in Runtime.objects.ToArray())
        {
            try
            {
                if (gameObject.transform.parentTransform == null)
                {
                    Runtime.DestroyNow(gameObject);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("Host.Reset: " + exception.Message);
            }
        }
        Runtime.objects.ForEach(gameObject => gameObject.destroyed = true);
        Runtime.components.ForEach(component => component.destroyed = true);
        Runtime.objects.Clear();
        Runtime.components.Clear();
        Runtime.coroutines.Clear();
        Runtime.pendingDestroys.Clear();
        Runtime.suspended = 0;
        Physics.triggerPairs.Clear();
        Physics.gravity = new Vector3(0, -9.81f, 0);
        SceneManager.Reset();
        Time.Reset();
        frameTime = 0.02f;
        fixedAccumulator = 0;
        PlayerPrefs.DeleteAll();
        Random.InitState(0);
        Screen.width = 1920;
        Screen.height = 1080;
    }
}
