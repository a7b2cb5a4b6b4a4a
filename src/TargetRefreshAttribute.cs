using System;

/// <summary>
/// Refresh types a passive ability supports, the range of its refresh time and the type it prefers.
/// </summary>
public class TargetRefreshAttribute : Attribute
{
    public RefreshMask refreshType;
    public float refreshMin;
    public float refreshMax;
    public float refreshTime;
    public PassiveAbility.RefreshType preferredRefresh;
}
