/*
 * Adds activators to the deactivator scheme: an active ability needs at least one activator and no
 * deactivators. For the player's animal, it mirrors that state onto an optional UI button and the
 * button's cooldown child. Activators that get destroyed are pruned in every frame's Update, which
 * re-evaluates the state. Act plays a random action sound at the animal's transform before
 * subclasses do their own work.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Активные абилки. 
/// </summary>
public abstract class ActiveAbility : Ability
{
    [Header("Active")]
    [SerializeField]
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    protected List<UnityEngine.Object> activators;

    [ColorBackground(ColorBackground.ColorType.GUI)]
    [Tooltip("Кнопка на канвасе. Только для игрока.")]
    public Button button = null;

    [ColorBackground(ColorBackground.ColorType.GUI)]
    public Sprite buttonSprite;

    [ColorBackground(ColorBackground.ColorType.GUI)]
    protected btnCd buttonCoolDown;

    public AudioClip[] actionSounds;

    [ColorBackground(ColorBackground.ColorType.GUI)]
    public bool disableButtonOnDeactivate = true;

    [ColorBackground(ColorBackground.ColorType.GUI)]
    public bool changeInteractableValue = true;
    public override void AbilityAwake()
    {
        base.AbilityAwake();
        activators = new List<UnityEngine.Object>();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        // Looked up including inactive children, because ChangeState hides the widget while the
        // ability is off. It is set after base.AbilityStart, so the initial ChangeState there runs
        // before it exists.
        if (playerAbility && button != null) { buttonCoolDown = button.GetComponentInChildren<btnCd>(true); }
    }
    protected virtual void Update()
    {
        for (int i = 0; i < activators.Count; i++)
        {
            // A destroyed Unity object compares equal to null, so this drops activators destroyed
            // elsewhere. i-- keeps the index on the element that shifted into this slot.
            if (activators[i] == null)
            {
                activators.RemoveAt(i);
                UpdateState();
                i--;
            }
        }
    }

    public override void Act()
    {
        base.Act();
        // actionSounds must be non-null; an empty array just plays nothing.
        if (actionSounds.Length > 0)
        {
            SoundManager.PlaySound(actionSounds.RandomItem(), 1, false, animal.animalTransform);

        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        if (animal == Player.Instance && button != null)
        {
            if (changeInteractableValue) { button.interactable = true; }
            if (disableButtonOnDeactivate) { button.gameObject.SetActive(true); }
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (animal == Player.Instance)
        {
            if (button != null)
            {
                if (changeInteractableValue) { button.interactable = false; }
                if (disableButtonOnDeactivate) { button.gameObject.SetActive(false); }
            }
            else
            {
                // A button is expected only for the player's animal, so only that case logs its
                // absence.
                Debug.Log("Button missing! " + name);
            }
        }
    }

    protected override void CheckState()
    {
        // With no deactivators and one activator, active is true; adding any deactivator or
        // removing the last activator turns it off.
        active = deactivators.Count == 0 && activators.Count > 0;
    }

    protected override void ChangeState()
    {
        if (disableAbilityItself)
        {
            gameObject.SetActive(active);
        }
        base.ChangeState();
        if (buttonCoolDown != null && changeInteractableValue)
        {
            // The cooldown widget follows active only when changeInteractableValue is set,
            // matching how the button's interactable flag is handled.
            buttonCoolDown.gameObject.SetActive(active);
        }
    }

    public void AddActivator(UnityEngine.Object activator)
    {
        if (!activators.Contains(activator))
        {
            activators.Add(activator);
            UpdateState();
        }
    }

    public bool RemoveActivator(UnityEngine.Object activator)
    {
        var res = false;
        // Removes every occurrence, unlike RemoveDeactivator, which removes one; res reports
        // whether any was found.
        while (activators.Remove(activator)) { res = true; }
        UpdateState();
        return res;
    }

    public virtual void ClearActivators()
    {
        // Dropping all sources turns the ability off if it was on.
        activators.Clear();
        UpdateState();
    }
}
