/// <summary>
/// Available unless something deactivates it: it is its own activator.
/// </summary>
[Prefix("Атака", "Attack")]
public class AttackAbility : ActiveAbility
{
    public override void AbilityStart()
    {
        base.AbilityStart();
        AddActivator(this);
    }
}
