/*
 * Tests for recruiting the she-wolf and breeding at the home in the example game. Game loads the
 * scene past its tutorial. It then sets how many children a birth gives, whether eggs are laid,
 * and a 10 s egg timer, and it collects born children through ChildBorn. MoveTo places the player
 * along z and runs a frame; z = 13 lies at the home, where breeding becomes active.
 */
using System.Collections.Generic;
using HomeSurvival2;
using LANRIDOR;
using UnityEngine;
using Xunit;

public class BreedingTests : World
{
    GetAllysAbility allies;
    MakeChildAbility make;
    AllyAbility female;
    Home home;
    /// <summary>
    /// Every child raised through ChildBorn is collected here; each test gets a new list.
    /// </summary>
    List<ChildAbility> born = new List<ChildAbility>();

    // The example's game; the she-wolf stands in the player's reach.
    void Game(int childs = 1, bool eggs = false)
    {
        LoadExample("game");
        GameManager.Instance.ExitTutorial();
        allies = Player.Instance.GetAbility<GetAllysAbility>();
        make = Player.Instance.GetAbility<MakeChildAbility>();
        make.childsPerBirth = childs;
        make.useEggs = eggs;
        make.eggGrowTimer = 10;
        make.ChildBorn += born.Add;
        Mission.Instance.tasks[1].neededProgress = 2; // no win: time runs on
        female = Object.FindObjectOfType<AllyAbility>();
        home = Object.FindObjectOfType<Home>();
    }

    void MoveTo(float z)
    {
        Player.Instance.transform.position = new Vector3(0, 0, z);
        // The frame lets abilities react to the new position.
        Host.Frame();
    }

    [Fact]
    public void AllyInReachJoinsOnAct()
    {
        Game();
        // CURRENT_ANIMAL 3 selects the key suffix, so the ally count is saved under
        // "alliesCount3".
        SaveManager.Instance.saveCell.CURRENT_ANIMAL = 3;
        Assert.True(allies.active);
        allies.Act();
        Assert.Equal(new[] { female }, allies.allies);
        Assert.Equal(1, PlayerPrefs.GetInt("alliesCount3"));
        // Once the only ally in reach has joined, the ally ability turns off.
        Assert.False(allies.active);
    }

    [Fact]
    public void FemaleAtHomeGivesChildrenNextToThePlayer()
    {
        Game(2);
        allies.Act();
        MoveTo(13);
        // Reaching home with the ally switches breeding on and moves the mission to task 1.
        Assert.True(make.active);
        Assert.Equal(1, Mission.Instance.currentTask);
        var done = 0;
        make.Done += () => done++;
        // A MeshRenderer added to the particles prefab lets FindObjectOfType locate the spawned
        // particles.
        GamePrefabs.Prefabs.makeChildParticles.AddComponent<MeshRenderer>();
        make.Act();
        Assert.Equal(female.transform.position, Object.FindObjectOfType<MeshRenderer>().transform.position);
        // The female is moved 2 units above the home's spawn target.
        Assert.Equal(home.spawnObjectsTarget.position + 2 * Vector3.up, female.transform.position);
        // The screen is fully faded at 3.5 s with no child yet; by 7.5 s the fade has cleared and
        // both children exist and are counted in the records.
        Host.Run(3.5f);
        Assert.Equal(1, UIController.Instance.fadeImage.color.a, 2);
        Assert.Empty(born);
        Host.Run(4);
        Assert.Equal(0, UIController.Instance.fadeImage.color.a, 2);
        Assert.Equal((2, 2), (born.Count, RecordsCounter.Instance.spawnedAnimals));
        foreach (var child in born)
        {
            Assert.Equal(Age.Child, child.GetAbility<AgeAbility>().age);
            Assert.Equal(home, child.home);
            Assert.Equal(female.animal, child.parentFemale);
            Assert.Equal(Player.Instance.GetAbility<ParentAbility>(), child.parent);
            Assert.True(Vector3.Distance(Player.Instance.transform.position, child.transform.position) < 1.5f);
            // Each child stays a deactivator of breeding; none are left 31 s later.
            Assert.Contains(child, make.deactivators);
        }
        // The female is destroyed, the ally list is emptied and the saved ally count drops to 0.
        Assert.True(female == null);
        Assert.Empty(allies.allies);
        Assert.Equal(0, PlayerPrefs.GetInt("alliesCount0", -1));
        Assert.Equal(1, done);
        Assert.Equal(1, Mission.Instance.tasks[1].progress);
        Host.Run(31);
        Assert.Empty(make.deactivators);
    }

    [Fact]
    public void EggsAtTheHomeHatchWhereTheyLay()
    {
        Game(2, true);
        allies.Act();
        MoveTo(13);
        make.Act();
        Host.Run(7);
        // After 7 s two eggs lie within 1.5 units of the home's spawn target on the ground plane.
        var eggs = make.eggs.ConvertAll(e => e.transform.position.XZ());
        Assert.Equal(2, eggs.Count);
        Assert.All(eggs, e => Assert.True(Vector3.Distance(home.spawnObjectsTarget.position.XZ(), e) < 1.5f));
        Assert.Empty(born);
        Host.Run(5);
        Assert.True(UIController.Instance.progressPanel.activeSelf);
        // At 12 s the progress bar shows about 0.6 of the 10 s egg timer.
        Assert.Equal(0.6f, UIController.Instance.progressBar.fillAmount, 1);
        Host.Run(6);
        // Children hatch at exactly the egg positions, and the egg list empties.
        Assert.Equal(eggs, born.ConvertAll(c => c.transform.position.XZ()));
        Assert.Empty(make.eggs);
        Assert.True(female == null);
    }

    [Fact]
    public void WithoutEligibleAllyOrHomeNothingIsBorn()
    {
        Game();
        // At home without an ally, breeding stays off and the mission stays at task 0; Act away
        // from home does nothing.
        MoveTo(13);
        Assert.False(make.active);
        Assert.Equal(0, Mission.Instance.currentTask);
        MoveTo(0);
        allies.Act();
        make.Act();
        MoveTo(13);
        Assert.True(make.active);
        // With iFuckedWithYou set, Act turns breeding off and empties the ally list, but no child
        // is born and the female is not moved.
        female.iFuckedWithYou = true;
        make.Act();
        Assert.False(make.active);
        Assert.Empty(allies.allies);
        Host.Run(8);
        Assert.Empty(born);
        Assert.True(female != null);
        Assert.NotEqual(home.spawnObjectsTarget.position + 2 * Vector3.up, female.transform.position);

        foreach (var key in new[] { "alliesCount0", "childsCount0", "grownChildsCount0" }) { PlayerPrefs.SetInt(key, 4); }
        // Restart resets all three count keys to 0.
        make.Restart();
        foreach (var key in new[] { "alliesCount0", "childsCount0", "grownChildsCount0" }) { Assert.Equal(0, PlayerPrefs.GetInt(key, -1)); }
    }
}
