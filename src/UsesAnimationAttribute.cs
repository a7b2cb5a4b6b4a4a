/*
 * Attribute recording an Animator parameter name, an optional second one, a move type defaulting
 * to All, and a settable tag.
 */
using System;

/// <summary>
/// Animator parameters an ability drives.
/// </summary>
public class UsesAnimationAttribute : Attribute
{
    public enum MoveType
    {
        All
    }

    public string animation;
    public string second;
    public MoveType moveType;
    public string tag { get; set; }

    public UsesAnimationAttribute(string animation, string second = null, MoveType moveType = MoveType.All)
    {
        this.animation = animation;
        this.second = second;
        this.moveType = moveType;
    }
}
