/// <summary>
/// Climbing on walls.
/// </summary>
[Prefix("Движение по стенам", "Wall move")]
public class WallMoveAbility : PassiveAbility
{
    /// <summary>
    /// Drops the animal off the wall: gravity back on, the ability off.
    /// </summary>
    public void FallOff()
    {
        animal.useGravity = true;
        AddDeactivator(this);
    }
}
