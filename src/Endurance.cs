/// <summary>
/// Stamina spent by jumps and attacks.
/// </summary>
[Prefix("Выносливость", "Endurance")]
public class Endurance : StatAbility
{
}
