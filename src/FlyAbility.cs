/// <summary>
/// Flight: moves as swimming does, along its forward, with no gravity while active.
/// </summary>
[Prefix("Полет", "Fly")]
public class FlyAbility : SwimAbility
{
}
