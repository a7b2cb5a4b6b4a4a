/// <summary>
/// Marks an animal the player can gather as an ally.
/// </summary>
public class AllyAbility : PassiveAbility
{
    public bool iFuckedWithYou;
}
