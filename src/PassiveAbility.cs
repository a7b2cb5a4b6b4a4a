/*
 * Calls Act repeatedly while the ability is active, with the loop chosen by type: every frame,
 * every physics step, or every refreshTime seconds. OnActivate stops any running loop before
 * starting a new one and OnDeactivate stops it, so at most one loop runs at a time. A positive
 * delay holds back the next Act once and is then used up.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Пассивная абилка - меняет свое состояние независимо для каждого животного. Подборки как таковой не имеет, и может быть активной и неактивной.
/// </summary>
public abstract class PassiveAbility : Ability
{
    [HideInInspector]
    public RefreshType type;
    /// <summary>
    /// Only Update, FixedUpdate and TimedDelay start a loop here; the other values leave Act
    /// uncalled by this class.
    /// </summary>
    public enum RefreshType
    {
        None = 1,
        Update = 2,
        FixedUpdate = 4,
        TimedDelay = 8,
        OnActivate = 16,
        OnDeactivate = 32
    }
    [Header("Passive")]
    public float refreshTime;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public float delay = 0;
    Coroutine mainCoroutine;

    protected override void OnActivate()
    {
        base.OnActivate();
        StopMainCoroutine();
        switch (type)
        {
            case RefreshType.Update:
                mainCoroutine = StartCoroutine(UpdateCoroutine());
                break;
            case RefreshType.FixedUpdate:
                mainCoroutine = StartCoroutine(FixedUpdateCoroutine());
                break;
            case RefreshType.TimedDelay:
                mainCoroutine = StartCoroutine(TimedCoroutine());
                break;
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        StopMainCoroutine();
    }

    void StopMainCoroutine()
    {
        if (mainCoroutine != null)
        {
            StopCoroutine(mainCoroutine);
            mainCoroutine = null;
        }
    }

    IEnumerator UpdateCoroutine()
    {
        while (active)
        {
            // Yielding first means the first Act runs a frame after activation, not inside
            // OnActivate.
            yield return 0;
            if (delay != 0) { yield return Delay(); }
            refreshTime = Time.deltaTime;
            Act();
        }
    }

    IEnumerator FixedUpdateCoroutine()
    {
        while (active)
        {
            yield return new WaitForFixedUpdate();
            if (delay != 0) { yield return Delay(); }
            refreshTime = Time.fixedDeltaTime;
            Act();
        }
    }

    IEnumerator TimedCoroutine()
    {
        while (active)
        {
            yield return new WaitForSeconds(refreshTime);
            if (delay != 0) { yield return Delay(); }
            Act();
        }
    }

    /// <summary>
    /// Waits out the whole delay and then subtracts it, leaving 0 unless it changed during the
    /// wait; a delay of 2 raised to 5 meanwhile ends as 3. A negative delay is simply reset to 0.
    /// </summary>
    IEnumerator Delay()
    {
        if (delay > 0)
        {
            float tempDelay = delay;
            yield return new WaitForSeconds(tempDelay);
            delay -= tempDelay;
        }
        else if (delay < 0)
        {
            delay = 0;
        }
    }
}
