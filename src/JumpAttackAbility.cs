/*
 * Provides a jump attack for an animal that also has AttackAbility. Each frame the ability adds or
 * removes itself as its own activator, so it is on only while AttackAbility is active. Act spends
 * endurance, blocks MoveAbility, triggers LongJumpAbility if present, and starts the button
 * cooldown and the specialAttack animation. It then polls a trigger collider each frame for up to
 * one second. The first enemy-side animal found ends the poll; it is damaged if it still has
 * health, and for the player's animal its health fraction is shown on a bar for three seconds.
 */
using System;
using System.Collections;
using UnityEngine;

[UsesAnimation("specialAttack")]
[Prefix("Атака в прыжке", "Jump attack")]
[RequiredAbility(typeof(AttackAbility))]
public class JumpAttackAbility : ActiveAbility
{
    public float enduranceCost = 10;
    public float damage = 100;
    public float addAttackValue = 10;
    public float perLevelDamageBonus;
    public PlayerTriggerCollider triggerCollider;
    protected AttackAbility attackAbility;
    protected Endurance endurance;

    /// <summary>
    /// Kill fires only when ApplyDamage returns true; Attack fires on every Act, even when
    /// endurance is too low for the jump.
    /// </summary>
    public Action<Animal> Kill;
    public Action Attack;
    public Action<JumpAttackAbility, Health> Attacked;

    public float baseCooldown = 20;
    public float perLevelCoolDownBonus = -1;

    public StatBar enemyHealthBar;
    [HideInInspector]
    public Coroutine showEnemiesHealthCoroutine;
    LongJumpAbility longJumpAbility;

    MoveAbility moveAbility;

    public override void AbilityStart()
    {
        base.AbilityStart();
        attackAbility = GetAbility<AttackAbility>();
        endurance = GetAbility<Endurance>();
        longJumpAbility = GetAbility<LongJumpAbility>();
        moveAbility = GetAbility<MoveAbility>();
    }
    protected override void Update()
    {
        base.Update();
        if (attackAbility.active)
        {
            // AddActivator ignores duplicates and UpdateState only acts on a transition, so
            // calling these every frame changes state only when AttackAbility does.
            AddActivator(this);
        }
        else
        {
            RemoveActivator(this);
        }
    }

    public override void Act()
    {
        base.Act();
        if (Attack != null) { Attack(); }
        // Without an Endurance ability the jump never happens.
        if (endurance != null && endurance.Value >= enduranceCost)
        {
            moveAbility.AddDeactivator(this);
            if (longJumpAbility) { longJumpAbility.Act(); }
            endurance.Value -= enduranceCost;
            // The cooldown shrinks with level: with the defaults 20 and -1, level 5 sets a timer
            // of 15.
            buttonCoolDown.SetTimer(baseCooldown + perLevelCoolDownBonus * level);
            foreach (var anim in animal.animators)
            {
                anim.SetTrigger("specialAttack");
            }
            StartCoroutine(StartJumping());
        }
    }
    IEnumerator StartJumping()
    {
        // The collider is checked after each frame for one second; MoveAbility is unblocked
        // whether or not anything was hit.
        float endTime = Time.time + 1f;
        while (endTime > Time.time)
        {
            yield return null;
            if (Damage()) { break; }
        }
        moveAbility.RemoveDeactivator(this);
    }

    bool Damage()
    {
        foreach (var obj in triggerCollider.collidedObjects)
        {
            if (obj == null) { continue; }
            var animal = obj.GetComponent<Animal>();
            if (animal != null && animal.side != this.animal.side)
            {
                Health health = animal.GetAbility<Health>();
                if (health != null && health.Value > 0)
                {
                    if (Attacked != null) { Attacked(this, health); }
                    // Damage grows by addAttackValue per level, so at level 3 the hit deals 100 +
                    // 3 * 10 = 130.
                    if (health.ApplyDamage(this, "jump attack from " + this.animal.name, damage + level * addAttackValue) && Kill != null) { Kill(animal); }
                }
                // Shows the health fraction, so 30 of 120 shows 0.25; it is shown even when the
                // target was already at zero.
                if (playerAbility && health != null) { ShowEnemyHealth(health.Value / health.maxValue); }
                // Returning true ends the poll, so one jump hits at most one animal.
                return true;
            }
        }
        return false;
    }

    public void ShowEnemyHealth(float value)
    {
        if (enemyHealthBar)
        {
            enemyHealthBar.fillAmount = value;
        }
        // Restarting the coroutine resets the three-second window on each hit.
        if (showEnemiesHealthCoroutine != null)
        {
            StopCoroutine(showEnemiesHealthCoroutine);
        }
        showEnemiesHealthCoroutine = StartCoroutine(ShowEnemiesHealthCoroutine());
    }

    IEnumerator ShowEnemiesHealthCoroutine()
    {
        if (enemyHealthBar)
        {
            enemyHealthBar.gameObject.SetActive(true);
        }
        float endTime = Time.time + 3f;
        while (endTime > Time.time)
        {
            yield return 0;
        }
        if (enemyHealthBar)
        {
            enemyHealthBar.gameObject.SetActive(false);
        }
    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        // Cloud fields are reused under other names: baseLevel becomes damage and regeneration
        // becomes the base cooldown.
        damage = data.baseLevel;
        addAttackValue = data.perLevelBonus;
        baseCooldown = data.regeneration;
        perLevelCoolDownBonus = data.perLevelRegenerationBonus;
    }
}
