/// <summary>
/// Named in the allies' required abilities only.
/// </summary>
public class SpawnAlliesAbility : ActiveAbility
{
}
