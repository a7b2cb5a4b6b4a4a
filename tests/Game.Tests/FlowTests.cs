/*
 * Tests the flow that GameManager drives: the menu waiting for ads, panel navigation with music,
 * the tutorial, money and rewards, mission wins with stars, losing with records, leaving a level,
 * the cheat panel and the fading info text. Press runs a button handler, then one frame, so scene
 * loads and deferred changes finish before assertions. Game loads the example game past its
 * tutorial. Panel returns the first object of the first panel registered for a state.
 */
using LANRIDOR;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using S = LANRIDOR.GameManager.GameState;

public class FlowTests : World
{
    static GameManager Gm => GameManager.Instance;
    static string Scene => SceneManager.GetActiveScene().name;
    static string Money => UIController.Instance.moneyText.text;
    /// <summary>
    /// Find returns the first match, so a panel for the same state inserted later in the list is
    /// never returned here.
    /// </summary>
    static GameObject Panel(S state) => Gm.panels.Find(p => p.state == state).gameObjects[0];

    static void Press(System.Action press)
    {
        press();
        Host.Frame();
    }

    static void Game()
    {
        LoadExample("game");
        Gm.ExitTutorial();
    }

    [Fact]
    public void MenuShowsWhenAdsAreReadyAndNextPanelsLeadIntoTheGame()
    {
        Scenes.Register();
        Host.LoadScene("menu");
        // The loading panel stays up until the first frame, when the menu is shown.
        Assert.True(Gm.loadingPanel.activeSelf);
        Host.Frame();
        Assert.False(Gm.loadingPanel.activeSelf);
        Assert.Equal(S.Menu, Gm.state);
        Assert.Equal((true, false), (Panel(S.Menu).activeSelf, Panel(S.SelectMode).activeSelf));
        var other = new GameManager.Panel { state = S.Menu, interfaceType = InterfaceTypes.Alternative, gameObjects = new[] { Scenes.Go("AltMenu") } };
        // Inserting the alternative menu at index 1 moves the select mode panel to index 2, whose
        // music index 1 then plays on Next.
        Gm.panels.Insert(1, other);
        Gm.music = new[] { new AudioClip(), new AudioClip() };
        Gm.panels[2].targetMusicIndex = 1;
        Press(Gm.ButtonNextPanel);
        Assert.Equal(S.SelectMode, Gm.state);
        Assert.Same(Gm.music[1], Object.FindObjectOfType<AudioSource>().clip);
        Press(Gm.ButtonPrevPanel);
        // Going back shows the classic menu, keeps the alternative one hidden and plays music 0
        // again.
        Assert.Equal((S.Menu, true, false), (Gm.state, Panel(S.Menu).activeSelf, other.gameObjects[0].activeSelf));
        Assert.Same(Gm.music[0], Object.FindObjectOfType<AudioSource>().clip);
        Assert.True(Object.FindObjectOfType<AudioSource>().isPlaying);
        Press(Gm.ButtonNextPanel);
        Press(() => Gm.ButtonSelectMode(true));
        // Selecting mode true stores MissionsMode = 1 and loads the game scene.
        Assert.Equal(1, PlayerPrefs.GetInt("MissionsMode"));
        Assert.Equal("game", Scene);
    }

    [Fact]
    public void WithoutAdsTheMenuShowsAtOnceAndAnAngryAnimalSkipsSelectMode()
    {
        Scenes.Register();
        Host.RegisterScene("angry", () =>
        {
            Scenes.Menu();
            // With the GBNHZinit object off, the menu shows at once; with an angry animal, Next
            // loads the game and skips select mode.
            Object.FindObjectOfType<GBNHZinit>().gameObject.SetActive(false);
            Object.FindObjectOfType<GameManager>().settings.isAngryAnimal = true;
        });
        Host.LoadScene("angry");
        Assert.Equal((S.Menu, false), (Gm.state, Gm.loadingPanel.activeSelf));
        Press(Gm.ButtonNextPanel);
        Assert.Equal("game", Scene);
    }

    [Fact]
    public void FirstGameRunShowsTheTutorialAndLaterRunsStartInGame()
    {
        PlayerPrefs.SetInt("scores", 250);
        PlayerPrefs.SetInt("MONEY", 250);
        ShopController classic = null;
        Host.RegisterScene("menu", Scenes.Menu);
        Host.RegisterScene("game", () =>
        {
            Scenes.Game();
            classic = Object.FindObjectOfType<ShopController>();
            var alternative = Scenes.Add<ShopController>("AltShop").gameObject;
            Object.FindObjectOfType<GameManager>().panels.Insert(2, new GameManager.Panel { state = S.Shop, interfaceType = InterfaceTypes.Alternative, gameObjects = new[] { alternative } });
        });
        Host.LoadScene("game");
        Host.Frame();
        // The first run enters the tutorial with time stopped, showing the seeded 250 coins;
        // ExitTutorial restores time.
        Assert.Equal((S.Tutorial, 0f, "250"), (Gm.state, Time.timeScale, Money));
        Gm.ExitTutorial();
        Assert.Equal((S.Game, 1f), (Gm.state, Time.timeScale));

        Host.LoadScene("game");
        Host.Frame();
        Assert.Equal((S.Game, 1f, true, false), (Gm.state, Time.timeScale, Panel(S.Game).activeSelf, Panel(S.Tutorial).activeSelf));
        // After the reload, the scene goes straight into the game, and GameManager keeps the
        // classic shop even though an alternative shop panel was added.
        Assert.Same(classic, Gm.shopController);
    }

    [Fact]
    public void BuyAddMoneyAndRewardsChangeTheShownBalance()
    {
        Game();
        Gm.AddMoney(300);
        Assert.Equal(("300", 300), (Money, PlayerPrefs.GetInt("MONEY")));
        Assert.True(Gm.Buy(100));
        // The spent balance is saved and still shown after a reload; a purchase above the balance
        // fails and opens the no-money panel.
        Assert.Equal(("200", 200), (Money, SaveManager.Instance.saveCell.MONEY));
        Host.LoadScene("game");
        Host.Frame();
        Assert.Equal("200", Money);
        Assert.False(Gm.Buy(500));
        Assert.Equal(("200", true), (Money, Gm.noMoneyPanel.activeSelf));

        // These entries set what the two reward types pay here: type 0 gives 200 + 50 = 250 and
        // keeps the no-money panel, and type 1 gives 250 + 70 = 320 and closes it.
        GBNHZinit.delays["reward0"] = 50;
        GBNHZinit.delays["reward1"] = 70;
        Gm.GetReward();
        Assert.Equal(("250", true), (Money, Gm.noMoneyPanel.activeSelf));
        GBNHZshow.Instance.currentRewardType = 1;
        Gm.GetReward();
        Assert.Equal(("320", false), (Money, Gm.noMoneyPanel.activeSelf));

        var health = Player.Instance.GetAbility<Health>();
        health.ApplyDamage(null, "test", health.Value);
        Assert.Equal(S.Lose, Gm.state);
        // After death, reward type 2 resumes the game at full health with time running.
        GBNHZshow.Instance.currentRewardType = 2;
        Gm.GetReward();
        Assert.Equal((S.Game, 1f, health.maxValue), (Gm.state, Time.timeScale, health.Value));
    }

    [Fact]
    public void TheLastMissionTaskWinsWithStarsByLevelCoins()
    {
        Game();
        PlayerPrefs.SetInt("levelCurrent", 2);
        Gm.ScoresOnCurrentLevel = 250;
        Mission.Progress(TaskType.MoveFemaleToHome, 1);
        // Finishing only the first task does not win; the second task wins and stops time.
        Assert.Equal(S.Game, Gm.state);
        Mission.Progress(TaskType.MakeAChild, 1);
        Assert.Equal((S.Win, 0f, true), (Gm.state, Time.timeScale, Panel(S.Win).activeSelf));
        // 250 scores give 2 stars on level 2 and 300 give 3; a later 199 shows fewer stars but
        // leaves the saved best at 3.
        Assert.Equal(new[] { true, true, false }, System.Array.ConvertAll(Gm.starsEnabled, s => s.activeSelf));
        Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(Gm.starsDisabled, s => s.activeSelf));
        Assert.Equal(2, PlayerPrefs.GetInt("levelStars2"));
        Gm.ScoresOnCurrentLevel = 300;
        Gm.Win();
        Assert.True(Gm.starsEnabled[2].activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("levelStars2"));
        Gm.ScoresOnCurrentLevel = 199;
        Gm.Win();
        Assert.False(Gm.starsEnabled[1].activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("levelStars2"));
        Press(Gm.ButtonNextLevel);
        Assert.Equal("749", Money);
    }

    [Fact]
    public void DeathLosesAndAnAngryAnimalEarnsItsRecords()
    {
        Host.RegisterScene("game", () =>
        {
            Scenes.Game();
            var boar = Scenes.Animal<Bot>("Boar", 1, new Vector3(-1, 1, 2));
            boar.useGravity = false;
            Scenes.Ability<Health>(boar);
        });
        Game();
        var player = Player.Instance;
        // The jump attack kills the boar, then the player walks forward for a second before dying.
        player.GetAbility<JumpAttackAbility>().Act();
        Host.Run(1);
        player.Joystick = new Vector2(0, 1);
        Host.Run(1);
        var health = player.GetAbility<Health>();
        health.ApplyDamage(null, "test", health.Value);
        var ui = UIController.Instance;
        // A plain animal's death shows the lose panel with time stopped and no records.
        Assert.Equal((S.Lose, 0f, true, "0", false), (Gm.state, Time.timeScale, Panel(S.Lose).activeSelf, Money, ui.recordsPanel.activeSelf));

        Gm.SetAngryAnimal(true);
        Gm.Lose();
        // As an angry animal, Lose shows 4 metres, 1 kill, 0 spawned and a total of 12, and adds
        // the 12 to the saved money.
        Assert.Equal(new[] { "4", "1", "0", "12" }, new[] { ui.metersText.text, ui.killsText.text, ui.spawnedText.text, ui.totalText.text });
        Assert.Equal((true, "12", 12), (ui.recordsPanel.activeSelf, Money, PlayerPrefs.GetInt("MONEY")));
    }

    [Fact]
    public void RestartNextLevelAndMainMenuLeaveTheLevel()
    {
        Game();
        Mission.Progress(TaskType.MoveFemaleToHome, 1);
        var mission = Mission.Instance;
        PlayerPrefs.SetInt("childsCount0", 3);
        Gm.ButtonPause(true);
        Press(Gm.ButtonRestart);
        // Restart resets the mission, clears childsCount0 and resumes time; a new Mission instance
        // replaces the old one.
        Assert.Equal((0, 0, 0, 1f), (mission.currentTask, mission.tasks[0].progress, PlayerPrefs.GetInt("childsCount0"), Time.timeScale));
        Assert.NotSame(mission, mission = Mission.Instance);

        PlayerPrefs.SetInt("levelMax", 2);
        PlayerPrefs.SetInt("currentLevel0", 1);
        Press(Gm.ButtonNextLevel);
        // From level 1 with levelMax 2, Next goes to level 2; pressing it again stays at 2.
        Assert.Equal(2, PlayerPrefs.GetInt("currentLevel0"));
        Assert.NotSame(mission, Mission.Instance);
        Press(Gm.ButtonNextLevel);
        Assert.Equal(2, PlayerPrefs.GetInt("currentLevel0"));
        Press(Gm.ButtonMainMenu);
        Assert.Equal("menu", Scene);
    }

    /// <summary>
    /// Set by CheatGame each time the scene is built, so it always refers to the current scene's
    /// panel.
    /// </summary>
    static GameObject cheatPanel;

    static void CheatGame()
    {
        Scenes.Game();
        cheatPanel = Scenes.Go("CheatPanel", null, typeof(LANRIDORCheatGUI));
        cheatPanel.SetActive(false);
        Scenes.Add<Cheats>("Cheats").cheatPanel = cheatPanel;
    }

    [Fact]
    public void TheCheatPanelOpensByTapsAndEachButtonActsOncePerPress()
    {
        Host.RegisterScene("menu", Scenes.Menu);
        Host.RegisterScene("game", CheatGame);
        Host.LoadScene("game");
        Host.Frame();
        foreach (var left in new[] { true, true, false, false, true, false }) { Gm.TapEnableCheats(left); }
        // Without CoolTool.cheats the taps leave the panel closed; with it, the panel opens only
        // on the final tap.
        Assert.False(cheatPanel.activeSelf);
        CoolTool.cheats = true;
        foreach (var left in new[] { true, true, false, true, true, false, false, true }) { Gm.TapEnableCheats(left); }
        Assert.False(cheatPanel.activeSelf);
        Gm.TapEnableCheats(false);
        Assert.True(cheatPanel.activeSelf);

        Host.LoadScene("game");
        Host.Frame();
        var gui = cheatPanel.GetComponent<LANRIDORCheatGUI>();
        gui.AddMoney();
        // AddMoney sets the balance to 10000, and WinLevel moves the mission on one task while the
        // game continues.
        Assert.Equal(10000, PlayerPrefs.GetInt("MONEY"));
        gui.WinLevel();
        Assert.Equal((1, S.Game), (Mission.Instance.currentTask, Gm.state));
        gui.ClearPrefs();
        // ClearPrefs deletes the saved keys, and after one frame the menu scene is loaded.
        Assert.False(PlayerPrefs.HasKey("MONEY"));
        Host.Frame();
        Assert.Equal("menu", Scene);
    }

    [Fact]
    public void InfoShowsThreeSecondsThenFadesInRealTime()
    {
        LoadExample("menu");
        Gm.ShowInfo("first");
        Host.Run(2);
        // The second message restarts the timer, so its alpha is still 1 at 2.9 s.
        Gm.ShowInfo("second");
        Host.Run(2.9f);
        Assert.Equal(("second", 1f), (Gm.infoText.text, Gm.infoText.color.a));
        Host.Run(0.1f);
        // The fade runs in real time: with time stopped, 0.5 s brings the alpha to about 0.5, and
        // 0.6 s more brings it to 0.
        Time.timeScale = 0;
        Host.Run(0.5f);
        Assert.Equal(0.5f, Gm.infoText.color.a, 1);
        Host.Run(0.6f);
        Assert.Equal(0, Gm.infoText.color.a);
    }
}
