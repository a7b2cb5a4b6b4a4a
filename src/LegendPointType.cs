/// <summary>
/// Kinds of marks on the map and its legend.
/// </summary>
public enum LegendPointType
{
    Player,
    Ally,
    Enemy,
    Home,
    Food
}
