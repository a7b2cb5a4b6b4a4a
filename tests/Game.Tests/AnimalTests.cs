/*
 * Integration tests for animal abilities in the example game scene: stats, joystick movement, bot
 * path finding, long jump, jump attack and balance sheets read from CSV files. Game loads the
 * scene with an optional build step that runs before the first frame, then returns the player.
 * Boar and Walker place an enemy or a walking bear. Sheet writes CSV files to a temporary folder
 * and points LANRIDORCloud at that folder through a file URI. Dispose deletes the folder after
 * each test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AnimalTests : World, IDisposable
{
    /// <summary>
    /// Temporary folder created by the first Sheet call and reused by later calls in the same test;
    /// it stays null when no sheet is written, so Dispose has nothing to delete.
    /// </summary>
    string sheets;

    public void Dispose()
    {
        // The recursive delete removes every CSV file that Sheet wrote.
        if (sheets != null) { Directory.Delete(sheets, true); }
    }

    /// <summary>The example's game scene past its tutorial; build adds to it before anything wakes.</summary>
    static Player Game(Action build = null)
    {
        // Without this key the first game load enters the tutorial with time stopped, as FlowTests
        // shows.
        PlayerPrefs.SetInt("tutorialShown", 1);
        // Build runs inside the scene builder, after Scenes.Game, so its objects exist before the
        // first frame wakes the scene.
        Host.RegisterScene("game", () => { Scenes.Game(); if (build != null) { build(); } });
        Host.LoadScene("game");
        // One frame lets the scene's objects start before Player.Instance is read.
        Host.Frame();
        return Player.Instance;
    }

    /// <summary>An enemy hovering inside the player's trigger, with a map mark.</summary>
    static Bot Boar(float health = 100)
    {
        var boar = Scenes.Animal<Bot>("Boar", 1, new Vector3(-1, 1, 2));
        // Gravity is off, so the boar stays at y = 1 while it is alive; the jump attack test shows
        // its body dropping to 0 once it is dead.
        boar.useGravity = false;
        boar.gameObject.AddComponent<MapMarkCreater>().ObjectType = LegendPointType.Enemy;
        // The default of 100 lets one jump attack kill the boar; a value of 200 keeps it alive so
        // its remaining health can be checked.
        Scenes.Ability<Health>(boar).maxValue = health;
        return boar;
    }

    static PathFindAbility Walker(Vector3 target, bool look)
    {
        PathFindAbility path = null;
        Load(() =>
        {
            // The box is centred at y = -0.5 and is 1 unit high, so its top lies at y = 0, where
            // the bear stands.
            Scenes.Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100), false);
            var bot = Scenes.Animal<Bot>("Bear", 1, Vector3.zero);
            bot.mustLookOnTarget = look;
            Scenes.Ability<MoveAbility>(bot).moveSpeed = 2;
            path = Scenes.Ability<PathFindAbility>(bot);
            // The target is a bare object that the tests move or destroy.
            path.target = Scenes.Go("Target").transform;
            path.target.position = target;
        });
        return path;
    }

    void Sheet(string animal, params string[] rows)
    {
        // Only the first call creates the folder; later calls write into the same one.
        sheets = sheets ?? Directory.CreateTempSubdirectory("sheets").FullName;
        // Each row starts with an ability name and gives values in header order; trailing columns
        // may be left out, as in "MoveAbility,7".
        File.WriteAllText(Path.Combine(sheets, "book " + animal + ".csv"), "name,baseLevel,perLevelBonus,regeneration,perLevelRegenerationBonus\n" + string.Join("\n", rows));
        // Filling the format with the book id and the animal name gives the path of a file written
        // above, such as "book Wolf.csv".
        LANRIDORCloud.sheetUrlFormat = new Uri(sheets).AbsoluteUri + "/{0} {1}.csv";
        LANRIDORCloud.currentBookId = "book";
    }

    static AudioSource Source(AudioClip clip)
    {
        // Searches the SoundManager's child sources, inactive ones included, for the source
        // holding the clip; Array.Find returns null when none matches.
        return Array.Find(Object.FindObjectOfType<SoundManager>().GetComponentsInChildren<AudioSource>(true), s => s.clip == clip);
    }

    [Fact]
    public void StatsRegenerateEverySecondAndShowOnThePlayersBar()
    {
        var player = Game();
        var health = player.GetAbility<Health>();
        var endurance = player.GetAbility<Endurance>();
        health.baseRegeneration = 4;
        health.Value = 50;
        endurance.Value = 50;
        Host.Run(1);
        // Health regenerates 4 per second (50 to 54); endurance goes from 50 to 52, its default
        // regeneration of 2 per second; the health bar shows 54 / 100 = 0.54.
        Assert.Equal(54, health.Value, 2);
        Assert.Equal(52, endurance.Value, 2);
        Assert.Equal(0.54f, health.statBar.image.fillAmount, 2);
    }

    [Fact]
    public void StatValueIsClampedIgnoredWhileInactiveAndTheLevelSetsItsMaximum()
    {
        var player = Game();
        var endurance = player.GetAbility<Endurance>();
        // Values are clamped to the range from 0 to maxValue.
        endurance.Value = 150;
        Assert.Equal(100, endurance.Value);
        endurance.Value = -5;
        Assert.Equal(0, endurance.Value);
        endurance.perLevelBonus = 10;
        endurance.level = 2;
        endurance.maxValueMultiplier = 1.5f;
        endurance.UpdateLevel();
        // (100 + 10 × 2) × 1.5 = 180.
        Assert.Equal(180, endurance.maxValue);
        endurance.Value = 170;
        Assert.Equal(170, endurance.Value);
        Host.Run(0.1f);
        // Regeneration reaches only about 170.2 in 0.1 s, still below 180, so the bar is not full.
        Assert.True(endurance.statBar.image.fillAmount < 1);
        var value = endurance.Value;
        // While endurance is deactivated, its bar shows full and writes to Value are ignored.
        endurance.AddDeactivator(player);
        Assert.Equal(1, endurance.statBar.image.fillAmount);
        endurance.Value = 10;
        Assert.Equal(value, endurance.Value);
    }

    [Fact]
    public void JoystickMovesThePlayerOnceATickWithAnimationAndSound()
    {
        var player = Game();
        var move = player.GetAbility<MoveAbility>();
        move.moveSound = new AudioClip();
        player.Joystick = new Vector2(0, 1);
        // The fake contact with the bot must be cleared by the next tick, as the empty
        // animalsContacts shows.
        move.AnimalOnCollisionStay(new Collision { collider = Object.FindObjectOfType<Bot>().cc, contacts = new ContactPoint[1] });
        Host.Run(1);
        Assert.Empty(move.animalsContacts);
        // Full forward joystick for 1 s moves the player 4 units, and the position stays there
        // once the joystick is released.
        Assert.Equal(4, player.transform.position.z, 2);
        Assert.Equal(1, player.animators[0].GetFloat("moveForward"), 2);
        Assert.True(Source(move.moveSound).isPlaying);
        player.Joystick = Vector2.zero;
        Host.Run(0.2f);
        Assert.Equal(4, player.transform.position.z, 2);
        Assert.False(Source(move.moveSound).isPlaying);
    }

    [Fact]
    public void PlayerBacksSlowlyTurnsAtRotateSpeedHalvesWithAMultiplierAndTiltsToARamp()
    {
        var player = Game();
        var move = player.GetAbility<MoveAbility>();
        player.Joystick = new Vector2(0, -1);
        Host.Run(1);
        // Moving backwards covers only 1.2 units per second, against 4 units forward.
        Assert.Equal(-1.2f, player.transform.position.z, 2);
        player.Joystick = new Vector2(1, 0);
        Host.Run(1);
        // The sideways joystick turns the player to face +x within the second, and the rotate
        // animator float reads 1.
        Assert.Equal(90, player.transform.eulerAngles.y, 1);
        Assert.Equal(1, player.animators[0].GetFloat("rotate"));
        player.Joystick = new Vector2(0, 1);
        // With the 0.5 multiplier, forward speed falls to 4 × 0.5 = 2, so the player reaches x = 2
        // in one second.
        move.AddMultiplier(player, 0.5f);
        Host.Run(1);
        Assert.Equal(2, player.transform.position.x, 2);

        player.Joystick = Vector2.zero;
        player.useGravity = false;
        move.rotateToGround = true;
        // With rotateToGround on, the player tilts to the ramp's 20° slope, so its forward vector
        // rises to sin 20° ≈ 0.34.
        Scenes.Box("Ramp", new Vector3(2, -0.5f, -1.2f), new Vector3(10, 1, 10), false).transform.eulerAngles = new Vector3(0, 0, 20);
        Host.Run(1);
        Assert.Equal(0.34f, player.transform.forward.y, 2);
    }

    [Fact]
    public void BotWalksToItsTargetStopsAndTurnsToFaceIt()
    {
        // The target is 10 units away; at moveSpeed 2 the bot has 8 s to walk there, and it stops
        // 1.9 to 2 units short of it.
        var path = Walker(new Vector3(-6, 0, 8), true);
        var bot = path.animal;
        Host.Run(8);
        Assert.True(path.TargetReached);
        Assert.InRange((path.target.position - bot.transform.position).XZ().magnitude, 1.9f, 2);
        var stop = bot.transform.position;
        // The target moves 1.5 units to the bot's side; the bot turns to within 3° of it without
        // moving.
        path.target.position = stop + bot.transform.right * 1.5f;
        Host.Run(4);
        Assert.InRange(Vector3.Angle(bot.transform.forward, path.target.position - stop), 0, 3);
        Assert.Equal(stop, bot.transform.position);
    }

    [Fact]
    public void BotWithoutLookingStaysTurnedAndStopsWhenItsTargetIsGone()
    {
        // The target starts 1.5 units away, so the bot neither walks nor turns; with looking off,
        // the bot keeps its heading.
        var path = Walker(new Vector3(1.5f, 0, 0), false);
        var bot = path.animal;
        Host.Run(1);
        Assert.Equal(0, bot.transform.eulerAngles.y, 1);
        Assert.Equal(Vector3.zero, bot.transform.position);
        path.target.position = new Vector3(0, 0, 10);
        Host.Run(1);
        // Once the target is destroyed, the bot stops walking for good: its position after 0.1 s
        // is the same one second later.
        Object.Destroy(path.target.gameObject);
        Host.Run(0.1f);
        var at = bot.transform.position;
        Host.Run(1);
        Assert.True(at.z > 1);
        Assert.Equal(at, bot.transform.position);
    }

    [Fact]
    public void LongJumpFliesForwardDrainsEnduranceAndLands()
    {
        var player = Game();
        var jump = player.GetAbility<LongJumpAbility>();
        var move = player.GetAbility<MoveAbility>();
        var endurance = player.GetAbility<Endurance>();
        endurance.baseRegeneration = 0;
        // The button switches the jump on, stops movement and hides the button until the jump
        // lands.
        jump.jumpButton.onClick.Invoke();
        Assert.True(jump.active);
        Assert.False(move.active);
        Assert.False(jump.jumpButton.gameObject.activeSelf);
        Host.Run(0.1f);
        Assert.True(player.transform.position.y > 0.05f);
        // Regeneration is 0, so any endurance lost shows directly: 100 falls to 98 after 0.1 s of
        // jump.
        Assert.Equal(98, endurance.Value, 2);
        Host.Run(0.5f);
        Assert.False(jump.active);
        Assert.True(move.active);
        Assert.True(jump.jumpButton.gameObject.activeSelf);
        Assert.Equal(0, player.transform.position.y, 2);
        Assert.True(player.transform.position.z > 0.3f);
    }

    [Fact]
    public void LongJumpNeedsEnduranceAndEndsAfterMaxTimeOrWhenEnduranceRunsOut()
    {
        var player = Game();
        var jump = player.GetAbility<LongJumpAbility>();
        var endurance = player.GetAbility<Endurance>();
        endurance.baseRegeneration = 0;
        endurance.Value = 0.3f;
        // With only 0.3 endurance the jump refuses to start.
        jump.Act();
        Assert.False(jump.active);

        // Starting at a height of 50 keeps the jump from landing, so it ends only by maxJumpTime:
        // still active at 0.4 s, ended by 0.6 s, with movement and collisions restored.
        player.transform.position = new Vector3(0, 50, 0);
        endurance.Value = 100;
        jump.maxJumpTime = 0.5f;
        jump.Act();
        Host.Run(0.4f);
        Assert.True(jump.active);
        Host.Run(0.2f);
        Assert.False(jump.active);
        Assert.True(player.GetAbility<MoveAbility>().active);
        Assert.True(player.cc.detectCollisions);

        player.transform.position = new Vector3(0, 50, 0);
        // With 2 endurance, the jump ends within 0.2 s when endurance reaches 0, while the player
        // is still high above the ground.
        endurance.Value = 2;
        jump.maxJumpTime = 3;
        jump.Act();
        Host.Run(0.2f);
        Assert.False(jump.active);
        Assert.Equal(0, endurance.Value);
        Assert.True(player.transform.position.y > 45);
    }

    [Fact]
    public void JumpAttackLaunchesHitsAndKillsTheEnemyWhoseBodyFallsAndSinks()
    {
        Bot boar = null;
        var player = Game(() => boar = Boar());
        var attack = player.GetAbility<JumpAttackAbility>();
        Animal killed = null;
        Health attacked = null;
        attack.Attacked += (source, health) => attacked = health;
        attack.Kill += animal => killed = animal;
        // The bar is hidden first so that the assertion below sees the hit show it again.
        attack.enemyHealthBar.gameObject.SetActive(false);
        var mark = boar.mapMark;
        attack.button.onClick.Invoke();
        // Pressing the button costs 10 endurance.
        Assert.Equal(90, player.GetAbility<Endurance>().Value, 2);
        Assert.False(attack.button.interactable);
        Assert.True(player.animators[0].GetBool("specialAttack"));
        Assert.True(player.GetAbility<LongJumpAbility>().active);
        Host.Frame();
        Assert.Same(boar.GetAbility<Health>(), attacked);
        Assert.Same(boar, killed);
        Assert.True(attack.enemyHealthBar.gameObject.activeSelf);
        Host.Run(1);
        // The dead boar's body falls to the ground within 1 s, and its map mark is still there.
        Assert.Equal(0, boar.transform.position.y, 2);
        Assert.True(mark != null);
        Host.Run(2.1f);
        Assert.False(attack.enemyHealthBar.gameObject.activeSelf);
        // Later the body sinks below the ground; finally the boar and its map mark both compare
        // equal to null, meaning they were destroyed.
        Host.Run(5);
        Assert.True(boar.transform.position.y < -1);
        Host.Run(5);
        Assert.True(boar == null);
        Assert.True(mark == null);
    }

    [Fact]
    public void JumpAttackCooldownAndDamageGrowWithLevelAndItRefusesWithoutEnduranceOrAttack()
    {
        Bot boar = null;
        var player = Game(() => boar = Boar(200));
        var attack = player.GetAbility<JumpAttackAbility>();
        var endurance = player.GetAbility<Endurance>();
        // The she-wolf ally stands in the same trigger, so the test can check that the attack
        // leaves her health at 100.
        var ally = attack.triggerCollider.collidedObjects.Find(o => o.name == "She-wolf").GetComponent<Animal>().GetAbility<Health>();
        int attacks = 0;
        bool killed = false;
        attack.Attack += () => attacks++;
        attack.Kill += animal => killed = true;
        endurance.Value = 5;
        // With only 5 endurance, Act still raises Attack but spends nothing, keeps the button
        // usable and starts no jump.
        attack.Act();
        Assert.Equal(1, attacks);
        Assert.Equal(5, endurance.Value);
        Assert.True(attack.button.interactable);
        Assert.False(player.GetAbility<LongJumpAbility>().active);

        endurance.Value = 100;
        attack.level = 2;
        attack.baseCooldown = 3;
        attack.Act();
        Host.Frame();
        // The 200 health boar survives with 80; the enemy bar shows 80 / 200 = 0.4.
        Assert.Equal(80, boar.GetAbility<Health>().Value);
        Assert.Equal(100, ally.Value);
        Assert.False(killed);
        Assert.Equal(0.4f, attack.enemyHealthBar.fillAmount, 2);
        // The button is still disabled at 0.9 s and usable again by 1.1 s.
        Host.Run(0.9f);
        Assert.False(attack.button.interactable);
        Host.Run(0.2f);
        Assert.True(attack.button.interactable);

        // Deactivating the player's AttackAbility also switches off the jump attack and hides its
        // button after one frame.
        player.GetAbility<AttackAbility>().AddDeactivator(player);
        Host.Frame();
        Assert.False(attack.active);
        Assert.False(attack.button.gameObject.activeSelf);
    }

    [Fact]
    public void JumpAttackOnAnEnemyWithoutHealthEndsOnContact()
    {
        // Rock has no Health ability; the attack must still end on contact and leave movement free
        // to act again.
        var player = Game(() => Scenes.Animal<Bot>("Rock", 1, new Vector3(-1, 1, 2)).useGravity = false);
        var attack = player.GetAbility<JumpAttackAbility>();
        attack.Act();
        Host.Frame();
        Assert.DoesNotContain(attack, player.GetAbility<MoveAbility>().deactivators);
    }

    [Fact]
    public void BalanceSheetSetsTheNamedAbilitiesWhenTheAnimalStarts()
    {
        // Column order is name, baseLevel, perLevelBonus, regeneration, perLevelRegenerationBonus;
        // the jump attack row sets a cooldown of 8 and a per-level cooldown bonus of -2.
        Sheet("Wolf", "MoveAbility,7", "Health,200,10,3,1", "JumpAttackAbility,50,30,8,-2");
        Bot boar = null;
        var player = Game(() =>
        {
            // The cloudName of each ability is set to its type name so that the sheet rows apply
            // to it.
            foreach (var ability in Object.FindObjectOfType<Player>().GetComponentsInChildren<Ability>(true)) { ability.cloudName = ability.GetType().Name; }
            boar = Boar();
        });
        var health = player.GetAbility<Health>();
        var attack = player.GetAbility<JumpAttackAbility>();
        Assert.Equal(7, player.GetAbility<MoveAbility>().moveSpeed);
        // Health's maximum, current value and regeneration all equal the sheet's base columns.
        Assert.Equal((200f, 200f), (health.maxValue, health.Value));
        Assert.Equal(3, health.Regeneration);
        Assert.Equal(8, attack.baseCooldown);
        Assert.Equal(-2, attack.perLevelCoolDownBonus);
        attack.level = 1;
        attack.button.onClick.Invoke();
        Host.Frame();
        // At level 1 the damage is 50 + 30 × 1 = 80, so the boar keeps 100 - 80 = 20.
        Assert.Equal(20, boar.GetAbility<Health>().Value, 2);
    }

    [Fact]
    public void CloudRowsReachOnlyAbilitiesOfTheirNameAndClonesReadTheirPrefabsSheet()
    {
        // A row with an empty name reaches no ability; only MoveAbility has a cloudName here, so
        // endurance keeps its regeneration of 2 and health keeps its base stats of 100.
        Sheet("Wolf", ",9,9,9,9", "MoveAbility,7");
        Sheet("Wolf cub", "MoveAbility,3");
        var player = Game(() => Object.FindObjectOfType<Player>().GetComponentInChildren<MoveAbility>().cloudName = "MoveAbility");
        Assert.Equal(7, player.GetAbility<MoveAbility>().moveSpeed);
        Assert.Equal(2, player.GetAbility<Endurance>().baseRegeneration);
        Assert.Equal(100, player.GetAbility<Health>().baseStats);
        GamePrefabs.Prefabs.allies[0].GetComponentInChildren<MoveAbility>(true).cloudName = "MoveAbility";
        var cub = Object.Instantiate(GamePrefabs.Prefabs.allies[0]);
        Host.Frame();
        // The clone reads the "Wolf cub" sheet and gets speed 3; once that file is deleted, a new
        // clone keeps speed 1 and does not take the Wolf sheet's 7.
        Assert.Equal(3, cub.GetAbility<MoveAbility>().moveSpeed);
        File.Delete(Path.Combine(sheets, "book Wolf cub.csv"));
        cub = Object.Instantiate(GamePrefabs.Prefabs.allies[0]);
        Host.Frame();
        Assert.Equal(1, cub.GetAbility<MoveAbility>().moveSpeed);
    }
}
