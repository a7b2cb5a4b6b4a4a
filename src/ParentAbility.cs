/// <summary>
/// Marks the parent of the children its MakeChildAbility spawns.
/// </summary>
public class ParentAbility : PassiveAbility
{
}
