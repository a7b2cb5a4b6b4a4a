/// <summary>
/// Kinds of mission task; the game scene's mission holds both, in this order.
/// </summary>
public enum TaskType
{
    MoveFemaleToHome,
    MakeAChild
}
