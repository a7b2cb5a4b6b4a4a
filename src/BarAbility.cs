using System;

/// <summary>
/// Binds a stat bar of an interface to a stat ability.
/// </summary>
[Serializable]
public class BarAbility
{
    public StatBar bar;
    public StatAbility ability;
}
