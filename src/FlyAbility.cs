using UnityEngine;

/// <summary>
/// Flight: moves along its forward, up or down as it is pitched; no gravity while active.
/// </summary>
[Prefix("Полет", "Fly")]
public class FlyAbility : BaseMoveAbility
{
    protected override void CastPlayerJoystick()
    {
        var joystick = Player.Instance.Joystick;
        moveDirection = new Vector3(joystick.x, 0, joystick.y);
    }

    protected override void CastBotMovement()
    {
        if (pathFindAbility.active)
        {
            moveDirection = pathFindAbility.moveDirection;
        }
    }

    protected override void Move()
    {
        var velocity = animal.animalTransform.forward * moveDirection.z * moveSpeed * speedMultiplier;
        if (animal.cc != null)
        {
            animal.cc.Move(velocity * refreshTime);
        }
        else
        {
            animal.rb.velocity = velocity;
        }
        animal.animalTransform.eulerAngles += Vector3.up * moveDirection.x * rotateSpeed * refreshTime;
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        animal.useGravity = false;
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        animal.useGravity = true;
    }
}
