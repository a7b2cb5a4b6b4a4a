using System;

/// <summary>
/// Abilities the marked ability or field needs on the same animal.
/// </summary>
public class RequiredAbilityAttribute : Attribute
{
    public Type[] abilities;

    public RequiredAbilityAttribute(params Type[] abilities)
    {
        this.abilities = abilities;
    }
}
