using System;

/// <summary>
/// Inspector label and description of an ability class or a field.
/// </summary>
public class PrefixAttribute : Attribute
{
    public enum PrefixType
    {
        Show
    }

    public string name;
    public string description;
    public PrefixType type;

    public PrefixAttribute(string name, string description, PrefixType type = PrefixType.Show)
    {
        this.name = name;
        this.description = description;
        this.type = type;
    }
}
