/// <summary>
/// An animal driven by its PathFindAbility.
/// </summary>
public class Bot : Animal
{
    public bool mustLookOnTarget;
}
