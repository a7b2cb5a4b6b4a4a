/*
 * Breeding for an animal ability. While the trigger collider reports a Home and at least one
 * eligible ally, the home is stored and the item becomes an activator. Act then picks a random
 * eligible ally and starts a coroutine. The coroutine freezes both animals, fades the screen, and
 * either spawns children beside the animal or lays eggs that hatch after a timer. It then removes
 * and destroys the chosen ally, clears every activator and reports mission progress. ChildBorn
 * fires for each child and Done once per birth.
 */
using HomeSurvival2;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Prefix("Размножение", "Здесь же настраивается, яйцекладущее ли животное")]
[RequiredAbility(typeof(GetAllysAbility), typeof(ParentAbility))]
public class MakeChildAbility : ActiveAbility, IItemChecker
{
    public Age targetAge;
    public PlayerTriggerCollider triggerCollider;
    public bool useEggs;
    public Sprite eggSprite;
    public List<GameObject> eggs;
    /// <summary>
    /// These are seconds from laying to hatching, and also the divisor of the progress bar; with
    /// zero, the progress loop is skipped and eggs hatch right after the one-second fade.
    /// </summary>
    public float eggGrowTimer = 60;
    /// <summary>
    /// This is the count of children or eggs per birth; with zero or less, none are made but the
    /// ally is still consumed.
    /// </summary>
    public int childsPerBirth = 1;

    /// <summary>
    /// Raised once for each child, after its age, home and parents are set.
    /// </summary>
    public System.Action<ChildAbility> ChildBorn;
    public System.Action Done;

    GetAllysAbility getAllysAbility;
    BaseMoveAbility moveAbility;
    ParentAbility parentAbility;
    Home home;

    /// <summary>
    /// Registers with the trigger collider so CheckItem and UncheckItem get called, and takes the
    /// first move ability found in the order Move, Swim, Fly.
    /// </summary>
    public override void AbilityStart()
    {
        base.AbilityStart();
        triggerCollider.itemCheckers.Add(this);
        getAllysAbility = GetAbility<GetAllysAbility>();
        moveAbility = GetAbility<MoveAbility>();
        if (!moveAbility)
        {
            moveAbility = GetAbility<SwimAbility>();
            if(!moveAbility) moveAbility = GetAbility<FlyAbility>();
        }
        parentAbility = GetAbility<ParentAbility>();
    }

    public override void Act()
    {
        base.Act();
        var allysList = getAllysAbility.allies;
        // Filters the shared ally list in place, dropping flagged allies and those whose
        // ChildAbility is active; CheckItem uses the same test.
        allysList.RemoveAll(o => o.iFuckedWithYou || o.GetAbility<ChildAbility>() != null && o.GetAbility<ChildAbility>().active);
        var femaleAlly = allysList.RandomItem();
        // Without an eligible ally or a stored home, activators are cleared and no birth starts.
        if(femaleAlly == null || home == null)
        {
            ClearActivators();
            return;
        }
        StartCoroutine(MakeChildCoroutine(femaleAlly));
    }

    public void CheckItem(GameObject item)
    {
        var homeItem = item.GetComponent<Home>();
        if (homeItem != null)
        {
            // A Home activates breeding only if some ally passes the same eligibility test;
            // otherwise home keeps its previous value.
            if (getAllysAbility.allies.Count > 0)
            {
                if (getAllysAbility.allies.Exists(b => !b.iFuckedWithYou && 
                (b.GetAbility<ChildAbility>() == null || !b.GetAbility<ChildAbility>().active)))
                {
                    home = homeItem;
                    Mission.Progress(TaskType.MoveFemaleToHome, 1);
                    AddActivator(item);
                }
            }
        }

    }
    /// <summary>
    /// Zeroes the saved counters for the current animal index, or index 0 without a SaveManager;
    /// for example, animal 3 clears alliesCount3, childsCount3 and grownChildsCount3.
    /// </summary>
    public void Restart()
    {
        var anim = SaveManager.Instance ? SaveManager.Instance.saveCell.CURRENT_ANIMAL : 0;
        PlayerPrefs.SetInt("alliesCount" + anim, 0);
        PlayerPrefs.SetInt("childsCount" + anim, 0);
        PlayerPrefs.SetInt("grownChildsCount" + anim, 0);
    }

    public void UncheckItem(GameObject item)
    {
        RemoveActivator(item);
    }

    IEnumerator MakeChildCoroutine(AllyAbility female)
    {
        // Deactivates this ability for the whole sequence; the RemoveDeactivator(this) near the
        // end releases it.
        AddDeactivator(this);
        // Places the female two units above the home's spawn point and turns the male toward her
        // in the horizontal plane.
        female.animal.animalTransform.position = home.spawnObjectsTarget.position + 2 * Vector3.up;
        animal.animalTransform.LookAt(female.transform.position.XZ(animal.animalTransform.position));
        moveAbility.AddDeactivator(this);
        // The female's move ability is resolved in the same Move, Swim, Fly order; if she has
        // none, only the ally ability itself is deactivated.
        BaseMoveAbility femaleMoveAbility = female.GetAbility<MoveAbility>();
        if(!femaleMoveAbility)
        {
            femaleMoveAbility = female.GetAbility<SwimAbility>();
            if (!femaleMoveAbility)
            {
                femaleMoveAbility = female.GetAbility<FlyAbility>();
            }
        }
        if (femaleMoveAbility)
        {
            femaleMoveAbility.AddDeactivator(this);
        }
        female.AddDeactivator(this);
        Instantiate(GamePrefabs.Prefabs.makeChildParticles, female.animal.animalTransform.position, GamePrefabs.Prefabs.makeChildParticles.transform.rotation);

        // Waits two seconds of game time, one frame at a time, before the fade.
        var endTime = Time.time + 2;
        while(endTime > Time.time)
        {
            yield return 0;
        }
        UIController.Instance.SetControlButtons(false);
        UIController.Instance.FadeTo(Color.black, 1);
        // Controls stay hidden during four seconds under a one-second fade to black.
        yield return new WaitForSeconds(4);
        UIController.Instance.FadeTo(new Color(0, 0, 0, 0), 1);
        UIController.Instance.SetControlButtons(true);
        if (useEggs)
        {
            for(int i = 0; i < childsPerBirth; i++)
            {
                SpawnEgg();
            }
            // The male may move while eggs grow, and the bar is redrawn every frame as elapsed
            // time over eggGrowTimer; for example, 30 s into a 60 s timer shows 0.5.
            moveAbility.RemoveDeactivator(this);
            var eggSpawnTime = Time.time;
            while (eggSpawnTime + eggGrowTimer > Time.time)
            {
                var progress = (Time.time - eggSpawnTime) / eggGrowTimer;
                UIController.Instance.ShowProgress(eggSprite, progress, 1f, false);
                yield return 0;
            }
            // Movement is frozen again for the hatching fade.
            moveAbility.AddDeactivator(this);
            UIController.Instance.SetControlButtons(false);
            UIController.Instance.FadeTo(Color.black, 1);
            yield return new WaitForSeconds(1);
            // Every egg in the list becomes one child at its own position, and the list empties as
            // it goes.
            while (eggs.Count > 0)
            {
                MakeChild(female, eggs[0].transform.position);
                Destroy(eggs[0]);
                eggs.RemoveAt(0);
            }
            UIController.Instance.FadeTo(new Color(0, 0, 0, 0), 1);
            UIController.Instance.SetControlButtons(true);
        }
        else
        {
            for (int i = 0; i < childsPerBirth; i++)
            {
                // Direct births are placed at the male's position passed through RandomizeXZ(1),
                // then lifted 0.1.
                MakeChild(female, animal.animalTransform.position.RandomizeXZ(1) + 0.1f * Vector3.up);
            }
        }
        // The chosen ally is consumed: it is removed from the saved ally list and its animal
        // object is destroyed.
        if (female != null)
        {
            getAllysAbility.allies.Remove(female);
            getAllysAbility.SaveAllies();
            Destroy(female.animal.gameObject);
        }
        if(Done != null)
        {
            Done();
        }
        moveAbility.RemoveDeactivator(this);
        RemoveDeactivator(this);
        // Clearing every activator means a new Home contact is needed before the next Act.
        while (activators.Count > 0)
        {
            RemoveActivator(activators[0]);
        }
        Mission.Progress(TaskType.MakeAChild, 1);
    }

    void SpawnEgg()
    {
        // Eggs spawn around the home's spawn point, or around the animal when no home is set.
        var egg = Instantiate(GamePrefabs.Prefabs.egg,
            (home ? home.spawnObjectsTarget.position.RandomizeXZ(1) : animal.animalTransform.position.RandomizeXZ(1)) + 0.1f * Vector3.up, Quaternion.identity);
        eggs.Add(egg);
    }

    ChildAbility MakeChild(AllyAbility female, Vector3 targetPosition)
    {
        // Picks a random ally prefab that has a ChildAbility somewhere in its children.
        var childAnimal = Instantiate(GamePrefabs.Prefabs.allies.Where(b => b.GetComponentInChildren<ChildAbility>() != null).ToArray().RandomItem(), 
            targetPosition, Quaternion.identity);
        var child = childAnimal.GetAbility<ChildAbility>();
        childAnimal.GetAbility<AgeAbility>().Set(targetAge);
        child.home = home;
        if (female != null)
        {
            child.parentFemale = female.animal;
        }
        child.parent = parentAbility;
        // The child, not this coroutine, holds this deactivator, so the RemoveDeactivator(this) at
        // the coroutine's end does not release it.
        AddDeactivator(child);
        if(ChildBorn != null)
        {
            ChildBorn(child);
        }
        return child;
    }
}
