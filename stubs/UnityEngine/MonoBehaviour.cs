// Stand-in for Unity's UnityEngine.MonoBehaviour: script base with coroutines; Runtime sends its messages.
using System.Collections;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    internal bool started;

    // Runs to the first yield at once; on an inactive GameObject it logs an error and returns null.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!", this);
            return null;
        }
        var coroutine = new Coroutine(this, routine);
        Runtime.coroutines.Add(coroutine);
        coroutine.Step();
        return coroutine;
    }

    public void StopCoroutine(Coroutine routine)
    {
        if (routine != null)
        {
            routine.done = true;
        }
    }

    public void StopCoroutine(IEnumerator routine) => Runtime.coroutines.ForEach(c => c.done |= ReferenceEquals(c.owner, this) && c.routine == routine);
    public void StopAllCoroutines() => Runtime.coroutines.ForEach(c => c.done |= ReferenceEquals(c.owner, this));
}
