// Stand-in for Unity's coroutine types (YieldInstruction, WaitForSeconds, WaitForSecondsRealtime, WaitForFixedUpdate, AsyncOperation, Coroutine) and their stepping.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class YieldInstruction
{
}

// Reusable: the wait starts when it is yielded.
public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

// Waits unscaled time, so it ends while Time.timeScale is 0.
public sealed class WaitForSecondsRealtime : YieldInstruction
{
    internal readonly float seconds;

    public WaitForSecondsRealtime(float seconds)
    {
        this.seconds = seconds;
    }
}

public sealed class WaitForFixedUpdate : YieldInstruction
{
}

// What LoadSceneAsync returns; yielding it waits a frame.
public class AsyncOperation : YieldInstruction
{
}

public sealed class Coroutine : YieldInstruction
{
    internal readonly MonoBehaviour owner;
    internal readonly IEnumerator routine;
    readonly List<IEnumerator> stack = new List<IEnumerator>(); // a yielded IEnumerator runs on top until it ends
    internal bool done;
    object waitingFor;
    int waitFrame;
    double waitUntil;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        this.owner = owner;
        this.routine = routine;
        stack.Add(routine);
    }

    // Null, a number or anything else waits one frame; WaitForSeconds scaled time, WaitForSecondsRealtime unscaled; a Coroutine its end.
    bool Ready(bool fixedStep)
    {
        if (waitingFor is WaitForFixedUpdate)
        {
            return fixedStep;
        }
        if (fixedStep || Time.frameCount <= waitFrame)
        {
            return false;
        }
        var coroutine = waitingFor as Coroutine;
        return coroutine != null ? coroutine.done : (waitingFor is WaitForSecondsRealtime ? Time.realtime : Time.now) >= waitUntil - 1e-6;
    }

    // Runs to the next yield that waits, or to the end.
    internal void Step()
    {
        while (!done)
        {
            var top = stack[stack.Count - 1];
            bool more;
            try
            {
                more = top.MoveNext();
            }
            catch
            {
                done = true;
                throw;
            }
            if (!more)
            {
                stack.RemoveAt(stack.Count - 1);
                done = stack.Count == 0;
            }
            else if (top.Current is IEnumerator)
            {
                stack.Add((IEnumerator)top.Current);
            }
            else
            {
                waitingFor = top.Current;
                waitFrame = Time.frameCount;
                waitUntil = waitingFor is WaitForSeconds ? Time.now + ((WaitForSeconds)waitingFor).seconds
                    : waitingFor is WaitForSecondsRealtime ? Time.realtime + ((WaitForSecondsRealtime)waitingFor).seconds : 0;
                return;
            }
        }
    }

    internal static void ResumeAll(bool fixedStep)
    {
        foreach (var coroutine in Runtime.coroutines.ToArray())
        {
            if (!coroutine.done && coroutine.Ready(fixedStep))
            {
                coroutine.Step();
            }
        }
        Runtime.coroutines.RemoveAll(c => c.done);
    }
}
