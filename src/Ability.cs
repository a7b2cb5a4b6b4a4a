/*
 * Base class for an animal's abilities, whose on/off state comes from a list of deactivator
 * objects: by default the ability is active only while that list is empty. AbilityAwake must run
 * before any deactivator call because it creates the list, and AbilityStart then applies the first
 * state. Until AbilityStart finishes, OnEnable and OnDisable do nothing, so Unity's own enable
 * callbacks can't run activation logic early. Adding or removing a deactivator re-checks the state
 * through UpdateState, and only a real change reaches ChangeState, which toggles the GameObject
 * when disableAbilityItself is set and then calls OnActivate or OnDeactivate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Абилки. Самый низкий уровень.
/// OnEnable и OnDisable соответствуют логике активных дизактивных абилок.
/// </summary>
public abstract class Ability : MonoBehaviour
{
    public bool active
    {
        get;
        protected set;
    }
    /// <summary>
    /// Must be assigned before AbilityAwake, which compares it with Player.Instance; GetAbility and
    /// GetAbilities forward to it.
    /// </summary>
    internal Animal animal;
    internal bool playerAbility;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public List<UnityEngine.Object> deactivators;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public int level = 0;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public string cloudName;
    [HeaderAttribute("Ability")]
    public bool disableAbilityItself = true;
    /// <summary>
    /// Raised by UpdateLevel; abilities attached through SubscribeForLevelUpdate run their own
    /// UpdateLevel when this one does, so level changes cascade.
    /// </summary>
    private event AbilityEvent OnUpdateLevel;
    public bool initialized
    {
        get;
        protected set;
    }
    public virtual void AbilityAwake()
    {
        playerAbility = animal == Player.Instance;
        deactivators = new List<UnityEngine.Object>();
    }
    public virtual void AbilityStart()
    {
        // ChangeState runs unconditionally here, so OnActivate or OnDeactivate is called once at
        // start. initialized is set afterwards, so an OnEnable fired by SetActive inside
        // ChangeState skips the logic.
        CheckState();
        ChangeState();
        initialized = true;
    }

    protected virtual void OnActivate() { }
    protected virtual void OnDeactivate() { }
    protected virtual void CheckState()
    {
        // Subclasses may add conditions on top of this rule.
        active = deactivators.Count == 0;
    }

    protected virtual void OnEnable()
    {
        if (initialized)
        {
            CheckState();
            ChangeState();
        }
    }
    protected virtual void OnDisable()
    {
        if (initialized)
        {
            // The deactivator list is left untouched, so re-enabling the object restores whatever
            // state the list implies.
            active = false;
            OnDeactivate();
        }
    }
    protected virtual void UpdateState()
    {
        // Only a transition calls ChangeState, so repeated calls that leave the outcome unchanged
        // don't re-run OnActivate or OnDeactivate.
        var oldActive = active;
        CheckState();
        if (active != oldActive)
        {
            ChangeState();
        }
    }
    protected virtual void ChangeState()
    {
        if (disableAbilityItself)
        {
            gameObject.SetActive(active);
        }
        if (active)
        {
            OnActivate();
        }
        else
        {
            OnDeactivate();
        }
    }

    public void AddDeactivator(UnityEngine.Object deactivator)
    {
        // Duplicates are ignored, so each source blocks the ability once.
        if (!deactivators.Contains(deactivator))
        {
            deactivators.Add(deactivator);
            UpdateState();
        }
    }

    public bool RemoveDeactivator(UnityEngine.Object deactivator)
    {
        // Removes one occurrence; UpdateState runs even when nothing was removed, and false is
        // returned in that case.
        var res = deactivators.Remove(deactivator);
        UpdateState();
        return res;
    }

    public virtual void Act()
    {

    }

    public T GetAbility<T>() where T : Ability
    {
        return animal.GetAbility<T>();
    }

    public List<T> GetAbilities<T>() where T : Ability
    {
        return animal.GetAbilities<T>();
    }

    public virtual void UpdateLevel()
    {
        if (OnUpdateLevel != null) { OnUpdateLevel(); }
    }

    public void SubscribeForLevelUpdate(Ability source)
    {
        // After this, source.UpdateLevel() also calls this ability's UpdateLevel; subscribing
        // twice calls it twice.
        source.OnUpdateLevel += UpdateLevel;
    }

    public virtual void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        // Subclasses that take cloud data override this; the base only logs an error naming the
        // concrete type.
        Debug.LogError("Подгрузка данных для абилки " + GetType() + " еще не готова! Может напишешь? ;)", this);
    }

    /// <summary>
    /// Empty hooks for the owning animal's collision and trigger events; subclasses override only
    /// the ones they need, as LongJumpAbility does.
    /// </summary>
    public virtual void AnimalOnControllerColliderHit(ControllerColliderHit hit) { }
    public virtual void AnimalOnCollisionEnter(Collision col) { }
    public virtual void AnimalOnCollisionStay(Collision col) { }
    public virtual void AnimalOnCollisionExit(Collision col) { }
    public virtual void AnimalOnTriggerEnter(Collider col) { }
    public virtual void AnimalOnTriggerStay(Collider col) { }
    public virtual void AnimalOnTriggerExit(Collider col) { }

    private delegate void AbilityEvent();
}
