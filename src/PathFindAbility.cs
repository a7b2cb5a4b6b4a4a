using UnityEngine;

/// <summary>
/// Bots: steers toward the target. moveDirection is local: x turns, z goes forward.
/// </summary>
[Prefix("Поиск пути", "Path find")]
public class PathFindAbility : PassiveAbility
{
    public Transform target;
    public float stopDistance = 2;
    /// <summary>
    /// Angle to the target at which the turn is full.
    /// </summary>
    public float fullTurnAngle = 45;
    public Vector3 moveDirection;
    public bool TargetReached { get; private set; }

    public override void Act()
    {
        base.Act();
        moveDirection = Vector3.zero;
        TargetReached = false;
        if (target == null) { return; }
        var toTarget = (target.position - animal.animalTransform.position).XZ();
        if (toTarget.magnitude <= stopDistance)
        {
            TargetReached = true;
            return;
        }
        var forward = animal.animalTransform.forward.XZ();
        // Positive angle: the target is to the right.
        var angle = Vector3.Angle(forward, toTarget) * Mathf.Sign(Vector3.Cross(forward, toTarget).y);
        moveDirection = new Vector3(Mathf.Clamp(angle / fullTurnAngle, -1, 1), 0, 1);
    }
}
