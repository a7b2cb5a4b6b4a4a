/*
 * Ground movement for animals, driven by the player's joystick or a bot's path finder. Act turns
 * input into moveDirection, slows reverse and caps its length. Move then drives a
 * CharacterController or Rigidbody and yaws the body. FixedUpdate can tilt the body toward the
 * ground normal, and collision callbacks collect contacts with other animals for Move to project
 * velocity against. Activation enables gravity and registers for collisions; deactivation
 * unregisters and resets the model's local pose.
 */
using HomeSurvival2;
using System.Collections.Generic;
using UnityEngine;

[UsesAnimation("", "", UsesAnimationAttribute.MoveType.All, tag = "surfaceMove")]
[Prefix("Классическое перемещение", "Move")]
public class MoveAbility : BaseMoveAbility
{
    [Header("Move")]
    public bool rotateToGround;
    public LayerMask layerMask;
    public bool rotateZ;

    /// <summary>
    /// This is the maximum sideways roll, in degrees, of the model while moving forward and
    /// turning.
    /// </summary>
    public float zRotateAngle = 30;
    /// <summary>
    /// This is the model's sideways shift at full roll; the roll is scaled by zRotateOffset /
    /// zRotateAngle.
    /// </summary>
    public float zRotateOffset = 2;
    /// <summary>
    /// Applied to negative forward input; for example, -1 becomes -0.3.
    /// </summary>
    public float maxMoveBackSpeed = 0.3f;
    /// <summary>
    /// Caps the forward vector's Y when aligning to the ground, which limits how far the nose
    /// points up.
    /// </summary>
    public float maxUpCoefficient = 0.6f;

    internal Vector3 totalVelocity;
    internal Vector3 trimmedVelocity;
    internal List<ContactPoint> animalsContacts;

    protected virtual void FixedUpdate()
    {
        if (rotateToGround)
        {
            // Casts 10 units along the animal's own down axis, starting 0.2 above its pivot so the
            // ray begins above the ground it stands on.
            var ray = new Ray(animal.animalTransform.position + Vector3.up * 0.2f, -animal.animalTransform.up);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 10, layerMask, QueryTriggerInteraction.Ignore))
            {
                // Blends forward toward the slope tangent (right × normal) at rate 8 per second,
                // then caps its Y; for example, a 0.02 s step gives a blend factor of 0.16.
                var lerpedForward = Vector3.Lerp(animal.animalTransform.forward,
                    Vector3.Cross(animal.animalTransform.right, hit.normal).normalized, 8 * Time.deltaTime);
                lerpedForward.y = Mathf.Min(lerpedForward.y, maxUpCoefficient);
                animal.animalTransform.LookAt(animal.animalTransform.position + lerpedForward, Vector3.up);
            }
            else
            {
                // When the tilted ray misses, it retries straight down from the same origin.
                ray.direction = Vector3.down;
                if(Physics.Raycast(ray, out hit, 10, layerMask, QueryTriggerInteraction.Ignore))
                {
                    var lerpedUp = Vector3.Lerp(animal.animalTransform.up, hit.normal, 8 * Time.deltaTime);
                    var lerpedForward = Vector3.Lerp(animal.animalTransform.forward,
                        Vector3.Cross(animal.animalTransform.right, hit.normal), 8 * Time.deltaTime);
                    lerpedForward.y = Mathf.Min(lerpedForward.y, maxUpCoefficient);
                    animal.animalTransform.LookAt(animal.animalTransform.position + lerpedForward, Vector3.up);
                }
            }
        }
    }

    protected override void CastPlayerJoystick()
    {
        var joystick = Player.Instance.Joystick;
        // Joystick x becomes turn input and joystick y becomes forward input.
        moveDirection = new Vector3(joystick.x, 0, joystick.y);
    }

    protected override void CastBotMovement()
    {
        // When path finding is inactive, moveDirection keeps its last value.
        if(pathFindAbility.active)
        {
            moveDirection = pathFindAbility.moveDirection.XZ();
        }
        // A bot that must face its target turns toward it horizontally once reached. The lerp
        // factor is refreshTime × rotateSpeed / 90; for example, 0.02 × 90 / 90 = 0.02 per tick.
        if((animal as Bot).mustLookOnTarget && pathFindAbility.TargetReached && pathFindAbility.target != null)
        {
            var lookRotation = Quaternion.LookRotation((pathFindAbility.target.position - transform.position).XZ(), Vector3.up);
            animal.animalTransform.rotation = Quaternion.Lerp(animal.animalTransform.rotation, lookRotation, refreshTime * rotateSpeed / 90);
        }
    }

    public override void Act()
    {
        // Casts here rather than through base.Act, which would also move, so one tick moves once.
        if (playerAbility) { CastPlayerJoystick(); } else { CastBotMovement(); }
        // For example, input (0.5, 0, -1) becomes (0.5, 0, -0.3), whose length of about 0.58 is
        // left as is.
        if (moveDirection.z < 0)
        {
            moveDirection.z *= maxMoveBackSpeed;
        }
        // Only lengths above 1 are shortened, so full diagonal input is capped while small input
        // stays proportional.
        if (moveDirection.magnitude > 1)
        {
            moveDirection.Normalize();
        }
        Move();
        UpdateAnimator();
    }
    protected override void UpdateAnimator()
    {
        base.UpdateAnimator();

        var xDirAbs = Mathf.Abs(moveDirection.x);
        // A noticeable turn subtracts 0.1 from the animator's current forward value before
        // blending; moveF drives only the model roll and is not written back.
        var kick = xDirAbs > 0.1f ? 0.1f : 0;
        var moveF = Mathf.Lerp(animal.animators[0].GetFloat("moveForward") - kick, moveDirection.z * speedMultiplier, Time.deltaTime * 12);
        RotateModel(moveF);
    }

    protected override void Move()
    {
        var slopeCoefficient = 1f;
        var fwd = animal.animalTransform.forward;
        // On uphill slopes only, speed scales by the body's tilt from vertical; for example, 30°
        // gives 1 − 30/90 ≈ 0.67. Downhill keeps full speed.
        if(fwd.y > 0)
        {
            slopeCoefficient = 1 - Vector3.Angle(Vector3.up, animal.animalTransform.up) / 90;
        }
        // Speed follows the flattened forward direction; only moveDirection.z moves the body,
        // while x only turns it.
        totalVelocity = animal.animalTransform.forward.XZ().normalized * moveDirection.z * moveSpeed * speedMultiplier * slopeCoefficient;
        // Takes this step's animal contacts, so the list holds one step's contacts only.
        trimmedVelocity = CheckContactedAnimals();
        if (animal.cc != null)
        {
            // CharacterController.Move takes a displacement, so the velocity is scaled by
            // refreshTime; the Rigidbody branch assigns a velocity instead.
            animal.cc.Move(totalVelocity * refreshTime);
        }
        else
        {
            animal.rb.velocity = totalVelocity + animal.rb.velocity.Y();
        }
        // Turns by x × rotateSpeed × refreshTime degrees; for example, 1 × 120 × 0.02 = 2.4°.
        animal.animalTransform.eulerAngles += Vector3.up * moveDirection.x * rotateSpeed * refreshTime;
    }

    Vector3 CheckContactedAnimals()
    {
        // Projects velocity onto each contact's inverse normal in turn, stopping early once
        // squared speed drops below 0.1.
        var trimmedVelocity = totalVelocity;
        foreach (var col in animalsContacts)
        {            
            if (trimmedVelocity.sqrMagnitude < 0.1f) break;
            trimmedVelocity = Vector3.Project(trimmedVelocity, -col.normal);
        }
        animalsContacts.Clear();
        return trimmedVelocity;
    }

    void RotateModel(float forward)
    {
        // Roll applies only while moving forward, with rotateZ on and a first animator present.
        if (animal.animators[0] != null && forward > 0 && rotateZ)
        {
            var tr = animal.animators[0].transform;
            // The target roll is −zRotateAngle × forward × turn; for example, 30 × 0.5 × 1 gives
            // −15°.
            var to = -zRotateAngle * forward * moveDirection.x;
            var euler = tr.eulerAngles;
            // Euler z reads in 0..360, so the target is shifted by 360 when the current angle is
            // past 180; for example, −15 becomes 345, which keeps the lerp short.
            if (euler.z > 180)
            {
                to += 360;
            }
            tr.eulerAngles = Vector3.Lerp(tr.eulerAngles, tr.eulerAngles.XY(to), Time.deltaTime * 4);
            var curRot = tr.eulerAngles.z;
            // Converts back to a signed angle and scales it to an offset; for example, 345 becomes
            // −15, then −15 × 2/30 = −1 unit.
            if (curRot > 180)
            {
                curRot -= 360;
            }
            curRot *= zRotateOffset / zRotateAngle;
            tr.localPosition = tr.localPosition.YZ(curRot);
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        animal.useGravity = true;
        foreach (var anim in animal.animators)
        {
            if (anim != null)
            {
                anim.SetInteger("moveType", 0);
            }
        }
        animal.animalTransform.eulerAngles = animal.animalTransform.eulerAngles.Y();
        // Paired with the removal at the start of OnDeactivate.
        animal.collisionCheckers.Add(this);
    }

    protected override void OnDeactivate()
    {
        animal.collisionCheckers.Remove(this);
        base.OnDeactivate();
        foreach (var anim in animal.animators)
        {
            if (anim != null)
            {
                var tr = anim.transform;
                // Clears the roll and offset that RotateModel applied to each animator transform.
                tr.localRotation = Quaternion.identity;
                tr.localPosition = Vector3.zero;
            }
        }
    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        // The cloud baseLevel replaces moveSpeed directly.
        moveSpeed = data.baseLevel;
    }

    public override void AbilityAwake()
    {
        // The contact list is created here so collision callbacks and CheckContactedAnimals have a
        // list; this ability ticks in FixedUpdate.
        animalsContacts = new List<ContactPoint>();
        type = RefreshType.FixedUpdate;
        base.AbilityAwake();
    }

    public override void AnimalOnCollisionStay(Collision col)
    {
        var contactedAnimal = col.collider.GetComponent<Animal>();
        if(contactedAnimal != null)
        {
            // Only the first contact point of each collision with an Animal is stored; several
            // callbacks in one step add several entries.
            animalsContacts.Add(col.contacts[0]);
        }
    }
}
