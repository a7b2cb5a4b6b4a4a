/*
 * Tests for food, delayed destruction, item spawning and food stats loaded from a sheet, each
 * driven frame by frame through Host. Each test builds a game scene, places or spawns objects,
 * advances simulated time with Host.Run or Host.Frame, and checks health, positions and whether
 * objects still exist. The eating tests share the eat and health fields that Game fills in.
 * Spawner registers a scene builder under a name and loads it, so one test can compare how the
 * same groups spawn in different scenes and for a hunting or non-hunting animal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LANRIDOR;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ItemTests : World
{
    EatAbility eat;
    Health health;

    /// <summary>
    /// Loads the example game, leaves the tutorial and sets health to 20, so the restored health in
    /// each test is read as an offset from that start.
    /// </summary>
    void Game()
    {
        LoadExample("game");
        GameManager.Instance.ExitTutorial();
        eat = Player.Instance.GetAbility<EatAbility>();
        health = Player.Instance.GetAbility<Health>();
        health.Value = 20;
    }

    /// <summary>
    /// Puts the object one unit along z from the origin, shifted by x if given, then runs one frame
    /// so the eat ability can pick it up before the test checks or acts.
    /// </summary>
    static void Reach(Component food, float x = 0)
    {
        food.transform.position = new Vector3(x, 0, 1);
        Host.Frame();
    }

    [Fact]
    public void FoodInReachIsEatenAndSinks()
    {
        Game();
        var food = Object.FindObjectOfType<Food>();
        var go = food.gameObject;
        Food destroyed = null;
        // Captures the argument of the Destroyed event so the test can check which food raised it.
        food.Destroyed += f => destroyed = f;
        Reach(food);
        Assert.True(eat.active);
        eat.Act();
        // Eating takes about a second: at 0.9 s health is still 20, and by 1.1 s it has risen by
        // 25 to 45.
        Host.Run(0.9f);
        Assert.Equal(20, health.Value, 1);
        Host.Run(0.2f);
        Assert.Equal(45, health.Value, 1);
        Assert.Same(food, destroyed);
        Assert.Null(go.transform.parent);
        Assert.False(eat.active);
        // Once eaten, the object is detached and sinks below -0.5 within a second, and six seconds
        // later it is gone.
        Host.Run(1);
        Assert.True(go.transform.position.y < -0.5f);
        Host.Run(6);
        // Unity's overloaded == makes a destroyed object compare equal to null, which is how
        // removal is checked here.
        Assert.True(go == null);
    }

    [Fact]
    public void InfiniteFoodStartsOverAndTheLastPartTakesItsParent()
    {
        Game();
        var food = Object.FindObjectOfType<Food>();
        food.infinite = true;
        Reach(food);
        eat.Act();
        // An infinite food restores health like a normal one (20 to 45 after 1.1 s), but its
        // progress goes back to 0 and it stays in reach and eatable.
        Host.Run(1.1f);
        Assert.Equal(45, health.Value, 1);
        Assert.Equal(0, food.progress);
        Assert.True(food != null && eat.active);
        // Moves the infinite food to x = 50 so only the berries are within reach.
        Reach(food, 50);

        var bush = Scenes.Go("Bush").transform;
        // Two berry boxes at x = -0.5 and 0.5, both children of Bush, each given a Food component.
        var parts = new[] { -0.5f, 0.5f }.Select(x => Scenes.Box("Berry", new Vector3(x, 0, 0), Vector3.one, true, bush).gameObject.AddComponent<Food>()).ToArray();
        foreach (var part in parts) { part.size = 0.5f; part.needToDestroyParent = true; }
        Reach(bush);
        eat.Act();
        // The first act eats only one berry in 8 s; the bush survives because one part is left.
        // The second act eats the last part, which takes its parent with it. Health ends at 75, 30
        // more than the 45 after the first food.
        Host.Run(8);
        Assert.True(parts[0] == null && bush != null);
        eat.Act();
        Host.Run(8);
        Assert.True(bush == null);
        Assert.Equal(75, health.Value, 1);
        food.progress = 0.9f;
        // With progress at 0.9 only 0.1 is left, and the test expects Eat to return that 0.1
        // rather than the requested 0.2.
        Assert.Equal(0.1f, food.Eat(eat, 0.2f), 3);
    }

    [Fact]
    public void DestroyManagerDropsThenSinks()
    {
        Game();
        var log = Scenes.Go("Log").transform;
        log.position = new Vector3(3, 5, 3);
        // Schedules removal after 2 s with the third argument set; the log starts floating at y =
        // 5.
        DestroyManager.Destroy(log.gameObject, 2, true);
        Host.Run(1);
        // After 1 s the log has dropped to the ground at y = 0 and kept its x and z; at 2.5 s,
        // past the 2 s timer, it is sinking, and 7 s later it is gone.
        Assert.Equal(new Vector3(3, 0, 3), log.position);
        Host.Run(1.5f);
        Assert.True(log.position.y < -0.2f);
        Host.Run(7);
        Assert.True(log == null);
    }

    [Fact]
    public void DestroyManagerCancelsRefreshesAndReplaces()
    {
        Game();
        var go = new[] { "Kept", "Refreshed", "Replaced", "Far" }.Select(n => Scenes.Go(n).transform).ToArray();
        go[3].position = new Vector3(300, 5, 300);
        var box = Scenes.Add<BoxCollider>("Box");
        // Every object gets a 1 s timer, but only Far has the third argument set. Box is a
        // component, so its 0.5 s timer is checked separately.
        foreach (var t in go) { DestroyManager.Destroy(t.gameObject, 1, t == go[3]); }
        DestroyManager.Destroy(box, 0.5f);
        DestroyManager.Cancel(go[0].gameObject);
        DestroyManager.Destroy(go[2].gameObject, 2);
        Host.Run(0.6f);
        Assert.True(box == null);
        // Far, placed at y = 5, has not moved by 0.6 s.
        Assert.Equal(5, go[3].position.y);
        // Refreshing at 0.6 s restarts Refreshed's 1 s timer, moving its expiry from 1.0 s to 1.6
        // s.
        DestroyManager.RefreshTimer(go[1].gameObject);
        Host.Run(0.6f);
        // At 1.2 s none of the first three is sinking. Kept was cancelled, Refreshed was delayed,
        // and Replaced's second call set a new 2 s timer.
        Assert.Equal(new[] { 0f, 0f, 0f }, go.Take(3).Select(t => t.position.y));
        Host.Run(0.6f);
        // At 1.8 s only Refreshed, past its 1.6 s expiry, has started to sink; Replaced starts
        // after 2 s.
        Assert.Equal(new[] { false, true, false }, go.Take(3).Select(t => t.position.y < 0));
        Host.Run(1);
        Assert.True(go[2].position.y < 0);
        Host.Run(10);
        // After 12.8 s the cancelled object still exists and the refreshed one has been removed.
        Assert.True(go[0] != null && go[1] == null);
    }

    [Fact]
    public void GroupsSpawnAtTheirPoints()
    {
        LoadExample("game");
        var gp = GamePrefabs.Instance;
        foreach (var group in gp.items)
        {
            var spawned = group.container.Childs();
            // Each group spawns one child per point, in the same order as its points.
            Assert.Equal(group.pointsContainer.Childs().Select(p => p.position), spawned.Select(s => s.position));
            Assert.All(spawned, s => Assert.Equal(group.tag, s.gameObject.tag));
            // At least one spawned item is turned more than one degree about y, so spawns are not
            // all left at zero rotation.
            Assert.Contains(spawned, s => s.rotation.eulerAngles.y > 1);
        }
        var home = SaveManager.Instance.animalKinds[0].homePrefab;
        Assert.Same(home, gp.Find<GameObject>(o => o.name == "Home"));
        Assert.Null(gp.Find<GameObject>(o => o.name == "Pear"));
        // FindAll lists the first group's first item and then the home prefab, in that order.
        Assert.Equal(new Object[] { gp.items[0].items[0], home }, gp.FindAll(o => true));
    }

    // A game scene with more groups; the animal hunts when hunter is set.
    static GamePrefabs Spawner(string scene, bool hunter)
    {
        // The builder adds three groups to the game scene's items. Some has three points but
        // spawns only two and keeps that count. Herb is only for herbivores, and Den is a HOME
        // group. A two-point Car group supplies the car points.
        Host.RegisterScene(scene, () =>
        {
            Scenes.Game();
            var gp = Object.FindObjectOfType<GamePrefabs>();
            var apple = (GameObject)gp.items[0].items[0];
            var some = Scenes.Group("Some", GamePrefabs.ItemtType.ANOTHER, apple, new Vector3(20, 0, 0), new Vector3(25, 0, 0), new Vector3(30, 0, 0));
            some.spawnAll = false;
            some.spawnCount = 2;
            some.keepCount = true;
            var herb = Scenes.Group("Herb", GamePrefabs.ItemtType.ANOTHER, apple, new Vector3(-20, 0, 0));
            herb.onlyForHerbivore = true;
            gp.items.Add(some);
            gp.items.Add(herb);
            gp.items.Add(Scenes.Group("Den", GamePrefabs.ItemtType.HOME, apple, new Vector3(0, 0, -20)));
            GamePrefabs.Prefabs.carPointsContainer = Scenes.Group("Car", 0, apple, Vector3.zero, Vector3.one).pointsContainer;
            SaveManager.Instance.animalKinds[0].isHunter = hunter;
            // The hunter flag is set both on the animal kind and on the saved animal.
            SaveManager.Instance.saveCell.Animals[0].isHunter = hunter;
        });
        Host.LoadScene(scene);
        Host.Frame();
        return GamePrefabs.Instance;
    }

    [Fact]
    public void SpawnRulesFollowTheAnimalAndTheScene()
    {
        var gp = Spawner("test", false);
        // In the plain test scene, Some (index 2) fills two of its three points, Herb (index 3)
        // spawns one item, and Den (index 4) spawns nothing.
        Assert.Equal(new[] { 3, 1, 2, 1, 0 }, gp.items.Select(i => i.container ? i.container.childCount : 0));
        Assert.Equal(2, GamePrefabs.Prefabs.carPoints.Length);
        var some = gp.items[2].container;
        // The one point of Some's three that got no item.
        var free = gp.items[2].points.Select(p => p.position).Except(some.Childs().Select(c => c.position)).Single();
        Object.Destroy(some.GetChild(0).gameObject);
        Host.Run(0.6f);
        Assert.Equal(2, some.childCount);
        // After a destroyed item is gone, keepCount brings Some back to two within 0.6 s. The new
        // item sits at the free point and comes after the surviving child.
        Assert.Equal(free, some.GetChild(1).position);

        gp = Spawner("hunt", true);
        // With a hunting animal, Herb and the first group spawn nothing.
        Assert.Equal(new[] { 0, 1, 2, 0, 0 }, gp.items.Select(i => i.container ? i.container.childCount : 0));

        gp = Spawner("menu", false);
        // The scene named menu spawns no groups and leaves the car points empty.
        Assert.All(gp.items, i => Assert.Null(i.container));
        Assert.Empty(GamePrefabs.Prefabs.carPoints);
    }

    [Fact]
    public void CloudSheetSetsFoodPrefabs()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        // Two rows whose names differ only in case, with different values, so the test shows which
        // row reaches the prefab.
        File.WriteAllText(Path.Combine(dir, "book_Food.csv"), "name,health,satiety,isSpecial,eatTime\nApple,40,25,true,2\napple,1,1,false,9\n");
        // The sheet URL format points at the temp folder as a file URI, so book and Food fill it
        // in as book_Food.csv.
        LANRIDORCloud.sheetUrlFormat = new Uri(dir).AbsoluteUri + "/{0}_{1}.csv";
        LANRIDORCloud.currentBookId = "book";
        Food apple = null;
        CloudHelper cloud = null;
        Load(() =>
        {
            Scenes.Game();
            apple = ((GameObject)Object.FindObjectOfType<GamePrefabs>().items[0].items[0]).GetComponent<Food>();
            cloud = Scenes.Add<CloudHelper>("CloudHelper");
            cloud.loadFoodParameters = true;
            cloud.foodPrefabs = new List<Food> { apple };
        });
        // The prefab takes the Apple row: health 40, satiety 25, and eatTime 2 as its size. The
        // lowercase row is not applied.
        Assert.Equal(new[] { 40f, 25f, 2f }, new[] { apple.healthRestore, apple.satietyRestore, apple.size });
        Assert.True(apple.isSpecial);

        apple.healthRestore = 15;
        cloud.loadFoodParameters = false;
        cloud.LoadData();
        File.Delete(Path.Combine(dir, "book_Food.csv"));
        cloud.loadFoodParameters = true;
        cloud.LoadData();
        Directory.Delete(dir);
        // The health value set by hand to 15 survives two loads: one with food loading off, and
        // one after the sheet file was deleted.
        Assert.Equal(15, apple.healthRestore);
    }
}
