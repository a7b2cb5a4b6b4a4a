using System.Collections;
using UnityEngine;

/// <summary>
/// Food in reach is an activator; Act eats the first one for one full meal.
/// </summary>
public class EatAbility : ActiveAbility, IItemChecker
{
    public PlayerTriggerCollider triggerCollider;

    Coroutine eatCoroutine;
    bool ate;

    public override void AbilityStart()
    {
        base.AbilityStart();
        triggerCollider.itemCheckers.Add(this);
    }

    public void CheckItem(GameObject item)
    {
        var food = Food.Check(item);
        if (food != null)
        {
            AddActivator(food.gameObject);
        }
    }

    public void UncheckItem(GameObject item)
    {
        var food = Food.Check(item);
        RemoveActivator(food != null ? food.gameObject : item);
    }

    public override void Act()
    {
        base.Act();
        if (eatCoroutine != null)
        {
            return;
        }
        foreach (var activator in activators)
        {
            var food = Food.Check(activator as GameObject);
            if (food != null)
            {
                eatCoroutine = StartCoroutine(EatCoroutine(food));
                return;
            }
        }
    }

    IEnumerator EatCoroutine(Food food)
    {
        var foodObject = food.gameObject;
        ate = false;
        // Ends after one meal: a finite food is destroyed by it, an infinite one starts again.
        while (!ate && food != null)
        {
            food.Eat(this, Time.deltaTime / food.size);
            yield return null;
        }
        eatCoroutine = null;
        if (Food.Check(foodObject) == null)
        {
            RemoveActivator(foodObject);
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        // Disabling the object stops the meal's coroutine.
        if (eatCoroutine != null)
        {
            StopCoroutine(eatCoroutine);
            eatCoroutine = null;
        }
    }

    public void Ate(Food food)
    {
        ate = true;
        var health = GetAbility<Health>();
        if (health != null)
        {
            health.Value += food.healthRestore;
        }
    }
}
