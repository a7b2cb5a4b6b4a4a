using System;

/// <summary>
/// Set of PassiveAbility.RefreshType values (same bits).
/// </summary>
[Flags]
public enum RefreshMask
{
    None = 1,
    Update = 2,
    FixedUpdate = 4,
    TimedDelay = 8,
    OnActivate = 16,
    OnDeactivate = 32,
    All = None | Update | FixedUpdate | TimedDelay | OnActivate | OnDeactivate
}
