/*
 * Lets the player recruit nearby animals that carry an AllyAbility. AbilityStart registers the
 * ability with its PlayerTriggerCollider, which must already be assigned. The trigger then reports
 * objects through CheckItem and UncheckItem, and an animal not yet recruited becomes an activator.
 * Act adds each activator's ally once, saves the count and clears the activators.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An animal with an AllyAbility in reach is an activator; Act takes those in reach into allies.
/// </summary>
public class GetAllysAbility : ActiveAbility, IItemChecker
{
    public PlayerTriggerCollider triggerCollider;
    public List<AllyAbility> allies = new List<AllyAbility>();

    public override void AbilityStart()
    {
        base.AbilityStart();
        triggerCollider.itemCheckers.Add(this);
    }

    public void CheckItem(GameObject item)
    {
        var ally = FindAlly(item);
        if (ally != null && !allies.Contains(ally))
        {
            AddActivator(item);
        }
    }

    public void UncheckItem(GameObject item)
    {
        RemoveActivator(item);
    }

    public override void Act()
    {
        base.Act();
        foreach (var activator in activators)
        {
            var ally = FindAlly(activator as GameObject);
            if (ally != null && !allies.Contains(ally))
            {
                allies.Add(ally);
            }
        }
        SaveAllies();
        ClearActivators();
    }

    public void SaveAllies()
    {
        // The key carries the current animal index, or 0 without a SaveManager: 3 allies with
        // CURRENT_ANIMAL 2 store alliesCount2 = 3.
        var anim = SaveManager.Instance ? SaveManager.Instance.saveCell.CURRENT_ANIMAL : 0;
        PlayerPrefs.SetInt("alliesCount" + anim, allies.Count);
    }

    static AllyAbility FindAlly(GameObject item)
    {
        if (item == null)
        {
            return null;
        }
        // GetComponentInParent also matches an object on a child of the animal.
        var itemAnimal = item.GetComponentInParent<Animal>();
        return itemAnimal != null ? itemAnimal.GetAbility<AllyAbility>() : null;
    }
}
