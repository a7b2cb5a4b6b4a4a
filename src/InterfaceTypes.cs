/// <summary>
/// Interface layouts; Any marks panels shown in every layout.
/// </summary>
public enum InterfaceTypes
{
    Any,
    Classic,
    Alternative
}
