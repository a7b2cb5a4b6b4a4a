// Stand-in for Unity's UnityEngine.Time: advanced only by Host.Frame, never by the wall clock.
namespace UnityEngine;

public static class Time
{
    internal static double now, realtime, frameDelta; // scaled time, unscaled time, scaled time of this frame
    internal static bool inFixedStep;

    public static float time => (float)now;
    public static float deltaTime => inFixedStep ? fixedDeltaTime : (float)frameDelta;
    public static float unscaledDeltaTime { get; internal set; }
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float timeScale { get; set; } = 1;
    public static float realtimeSinceStartup => (float)realtime;
    public static int frameCount { get; internal set; }

    internal static void Reset()
    {
        now = realtime = frameDelta = 0;
        inFixedStep = false;
        unscaledDeltaTime = 0;
        fixedDeltaTime = 0.02f;
        timeScale = 1;
        frameCount = 0;
    }
}
