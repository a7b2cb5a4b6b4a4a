/*
 * Runs a long jump on the passive fixed-update loop, with its own object as a deactivator meaning
 * the animal is on the ground. AbilityStart begins in that state. Act on an inactive jump launches
 * the animal and removes the entry. Landing, timeout or empty endurance add it back. While
 * airborne, every MoveAbility is blocked, the ability sits in the animal's collisionCheckers, and
 * each step adds gravity to the stored jump vector. The jump button shows only when this
 * self-entry is the sole deactivator.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[TargetRefresh(refreshType = RefreshMask.FixedUpdate)]
[UsesAnimation("jump")]
[Prefix("Затяжной прыжок", "Long Jump")]
public class LongJumpAbility : PassiveAbility
{
    public Button jumpButton;
    private Vector3 jumpVector;
    public List<MoveAbility> moveAbilities;
    public float maxJumpTime = 3;
    public float collisionStayCoolDown = 1.5f;
    private Endurance endurance;
    private float jumpedTime;
    public float bodyLength = 1;
    private float baseJumpKoef = 0.5f;
    private float deltaKoef = 0.1f;
    /// <summary>
    /// Recomputed in AbilityStart and UpdateLevel as 0.5 + 0.1 * level, so level 2 gives 0.7.
    /// </summary>
    private float jumpKoef = 0.5f;

    public override void AbilityAwake()
    {
        // Keeps the GameObject enabled while the jump is inactive, which is whenever the animal is
        // on the ground.
        disableAbilityItself = false;
        base.AbilityAwake();
    }

    public override void AbilityStart()
    {
        // Added before base.AbilityStart so the first state applied is inactive, meaning grounded.
        AddDeactivator(this);
        moveAbilities = GetAbilities<MoveAbility>();
        endurance = GetAbility<Endurance>();
        Collider animCol = animal.GetComponent<Collider>();
        // Jump distance scales with body length; colliders no deeper than 1 on z count as 1.
        bodyLength = (animCol && animCol.bounds.size.z > 1) ? animCol.bounds.size.z : 1;
        jumpKoef = baseJumpKoef + deltaKoef * level;
        base.AbilityStart();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        foreach (var ability in moveAbilities)
        {
            ability.AddDeactivator(this);
        }
        if (!animal.collisionCheckers.Contains(this))
        {
            animal.collisionCheckers.Add(this);
        }
        jumpedTime = Time.time;
    }
    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        foreach (var ability in moveAbilities)
        {
            ability.RemoveDeactivator(this);
        }
        // If something other than this ability blocked the jump mid-air, the self-entry is put
        // back so the jump stays off once that other source is removed.
        if (deactivators.Exists(o => o != this))
        {
            AddDeactivator(this);
        }
        animal.collisionCheckers.Remove(this);
        foreach (var anim in animal.animators)
        {
            anim.SetBool("fly", false);
            // Clears any tilt left on the animator transforms by the flight.
            anim.transform.localRotation = Quaternion.identity;
        }
    }

    protected override void UpdateState()
    {
        base.UpdateState();
        if (jumpButton != null)
        {
            // Exactly one deactivator, and it is this ability: grounded with nothing else
            // blocking. Mid-air (no entries) or blocked by another source hides the button.
            jumpButton.gameObject.SetActive(deactivators.Count == 1 && deactivators[0] == this);
        }
    }

    public override void Act()
    {
        if (active)
        {
            JumpAct();
        }
        else if (endurance == null || endurance.Value >= 20 * refreshTime)
        {
            SetJumpAnimation();

            // Launch is 30 degrees up, local (0, 0.5, 0.866), scaled by moveSpeed, jumpKoef and
            // bodyLength; moveSpeed 1, jumpKoef 0.5 and body 2 leave it unchanged. moveAbilities
            // must hold at least one entry.
            Vector3 localJumpVector = new Vector3(0, Mathf.Sin(30 * Mathf.Deg2Rad), Mathf.Cos(30 * Mathf.Deg2Rad));
            jumpVector = localJumpVector * moveAbilities[0].moveSpeed * jumpKoef * bodyLength;

            if (animal.cc != null)
            {
                // With a CharacterController, collision detection and gravity are switched off and
                // the first step is moved here; a Rigidbody just gets the launch velocity.
                animal.cc.detectCollisions = false;
                animal.useGravity = false;
                animal.cc.Move(animal.animalTransform.TransformDirection(jumpVector) * refreshTime);
            }
            else
            {
                animal.rb.velocity = animal.animalTransform.TransformDirection(jumpVector);
            }
            // Removing the last deactivator activates the ability, which starts the fixed-update
            // loop that runs JumpAct.
            RemoveDeactivator(this);
        }
    }

    public override void AnimalOnCollisionEnter(Collision col)
    {
        animal.animalTransform.LookAt(animal.animalTransform.forward.XZ() + animal.animalTransform.position);
        // Landing restores gravity and collision detection and re-adds the self-deactivator, which
        // ends the jump.
        animal.useGravity = true;
        if (animal.cc != null)
        {
            animal.cc.detectCollisions = true;
        }
        AddDeactivator(this);
    }

    public override void AnimalOnControllerColliderHit(ControllerColliderHit hit)
    {
        // Hits on another CharacterController are ignored, so they do not end the jump.
        if (hit.gameObject.GetComponent<CharacterController>() == null)
        {
            animal.animalTransform.LookAt(animal.animalTransform.forward.XZ() + animal.animalTransform.position);
            animal.useGravity = true;
            if (animal.cc != null)
            {
                animal.cc.detectCollisions = true;
            }
            AddDeactivator(this);
        }
    }

    public override void AnimalOnCollisionStay(Collision col)
    {
        // Contact that lasts from take-off is ignored for collisionStayCoolDown seconds (1.5 by
        // default), so touching the ground at launch does not cancel the jump.
        if (jumpedTime + collisionStayCoolDown <= Time.time)
        {
            AnimalOnCollisionEnter(col);
        }
    }

    void SetJumpAnimation()
    {
        foreach (var anim in animal.animators)
        {
            anim.SetTrigger("jump");
        }
    }

    void JumpAct()
    {
        // jumpVector is stored in local space; gravity, turned into local space, is added to it
        // before it is turned into world space.
        jumpVector += refreshTime * animal.animalTransform.InverseTransformDirection(Physics.gravity);
        Vector3 worldJumpVector = animal.animalTransform.TransformDirection(jumpVector);
        if (animal.cc != null)
        {
            animal.cc.Move(worldJumpVector * refreshTime);
        }
        else
        {
            animal.rb.velocity = worldJumpVector;
        }
        // A jump that ends in the air ends as a landing does, so gravity and collisions come back.
        if (jumpedTime + maxJumpTime < Time.time)
        {
            AnimalOnCollisionEnter(null);
        }
        if (endurance != null)
        {
            // Drains 20 per second in the air; at 0.02 per step that is 0.4, so 100 endurance
            // lasts 5 seconds, longer than the default maxJumpTime of 3.
            endurance.Value -= 20 * refreshTime;
            if (endurance.Value <= 0)
            {
                AnimalOnCollisionEnter(null);
                // Running out also makes a WallMoveAbility, if the animal has one, fall off.
                WallMoveAbility ability = GetAbility<WallMoveAbility>();
                if (ability != null)
                {
                    ability.FallOff();
                }
            }
        }
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        jumpKoef = baseJumpKoef + deltaKoef * level;
    }
}
