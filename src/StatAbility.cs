/*
 * Keeps a stat value clamped to 0..maxValue that grows on each Act by Regeneration times
 * refreshTime. For the player's animal it mirrors the value's fraction onto a stat bar. Writes are
 * ignored while the ability is inactive, and each accepted write reports the drop through
 * ValueChanged. maxValue follows the level through UpdateLevel.
 */
using System;
using UnityEngine;

/// <summary>
/// Стат, который отвечает за отображение конкретного показателя на экране.
/// </summary>
[TargetRefresh(refreshType = RefreshMask.All, refreshMin = 0.2f, refreshMax = 5, refreshTime = 2, preferredRefresh = RefreshType.Update)]
public abstract class StatAbility : PassiveAbility
{
    public Action<StatAbility, float> ValueChanged;

    [Header("Stat")]
    public StatBar statBar;
    /// <summary>
    /// Умножает уровень прокачки на указанное число и добавляет базовый уровень.
    /// </summary>
    public float perLevelBonus;
    public float baseRegeneration;
    /// <summary>
    /// Умножает уровень прокачки на указанное число и добавляет базовую регенерацию
    /// </summary>
    public float perLevelRegenerationBonus;
    public float baseStats = 100;
    [SerializeField]
    float value;
    public float maxValue = 100;
    public float maxValueMultiplier = 1;

    /// <summary>
    /// Base 1, bonus 0.5 and level 4 give 3, which Act multiplies by refreshTime.
    /// </summary>
    public float Regeneration { get { return baseRegeneration + perLevelRegenerationBonus * level; } }

    public float Value
    {
        get
        { return value; }
        set
        {
            // An inactive stat ignores writes, so costs or damage against it change nothing.
            if (!active) { return; }
            var oldValue = this.value;
            this.value = Mathf.Clamp(value, 0, maxValue);
            if (playerAbility) { statBar.fillAmount = this.value / maxValue; }
            // Holds old minus new: positive on a loss and negative on a gain. Clamping counts, so
            // 80 set to -10 reports 80.
            oldValue -= this.value;
            if (ValueChanged != null) { ValueChanged(this, oldValue); }
        }
    }
    public override void AbilityAwake()
    {
        // Set on the raw field because the Value setter ignores writes before the ability is
        // active.
        value = maxValue;
        base.AbilityAwake();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        // Goes through Value after activation, so the bar is filled and ValueChanged fires when
        // the stat is active.
        Value = maxValue;
    }

    public override void Act()
    {
        base.Act();
        Value += Regeneration * refreshTime;
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (playerAbility && statBar != null)
        {
            statBar.FillRaw(1);
        }
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        // Base 100, bonus 10, level 3 and multiplier 1.5 give 195; the current value is not
        // raised, which UpdateToMaxValue does.
        maxValue = (baseStats + perLevelBonus * level) * maxValueMultiplier;
    }

    public virtual void UpdateToMaxValue()
    {
        Value = maxValue;
    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        baseStats = data.baseLevel;
        perLevelBonus = data.perLevelBonus;
        baseRegeneration = data.regeneration;
        perLevelRegenerationBonus = data.perLevelRegenerationBonus;
    }
}
