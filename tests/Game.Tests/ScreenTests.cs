/*
 * Tests for the game's screens and input: pause, shop and map panels, choosing the interface
 * layout, map legend and marks, level buttons, shop setup, touch controls and the named event
 * manager. Most tests build a scene through Load or LoadExample, set fields on the components,
 * then call the public entry points and check active flags, sprites, colors, positions, time scale
 * and logged callbacks. GameManager.Instance is read through Gm, and its game states through the S
 * alias. Some tests set engine statics such as Time.timeScale and Screen.height directly to force
 * the case they check.
 */
using System;
using System.Collections.Generic;
using CowsomizePlugin;
using LANRIDOR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using S = LANRIDOR.GameManager.GameState;

public class ScreenTests : World
{
    static GameManager Gm => GameManager.Instance;

    [Fact]
    public void PauseShopAndMapOpenAndCloseWithTimeStopped()
    {
        LoadExample("game");
        Gm.ExitTutorial();
        Player.Instance.transform.position = new Vector3(3, 0, 4);
        var mark = Player.Instance.mapMark.transform;
        mark.position = new Vector3(3, 150, 4);
        Gm.cameraMain = Scenes.Add<Camera>("Main");
        Gm.otherCamera = Scenes.Add<Camera>("Other");
        Gm.backgroundCamImage = Scenes.Add<RawImage>("Background");
        // Only the panel for the Game state uses the main camera; the others use the other camera.
        Gm.panels.ForEach(p => p.useMainCam = p.state == S.Game);
        var shots = new List<Texture2D>();
        // Each pair is a state and the GameManager button that opens (true) or closes (false) its
        // panel.
        foreach (var (state, button) in new (S, Action<bool>)[] { (S.Pause, Gm.ButtonPause), (S.Shop, Gm.ButtonShop), (S.Map, Gm.ButtonMap) })
        {
            var panel = Gm.panels.Find(p => p.state == state).gameObjects[0];
            button(true);
            // Keeps the texture reference taken right after opening, so the check after the loop
            // can see which captures still exist a frame later.
            shots.Add(Gm.tempTexture2D);
            // Opening stops time, shows the state's panel and hides the first panel in the list.
            Assert.Equal((state, 0f, true, false), (Gm.state, Time.timeScale, panel.activeSelf, Gm.panels[0].gameObjects[0].activeSelf));
            button(false);
            // Closing returns to the Game state with time at 1 and the panel hidden.
            Assert.Equal((S.Game, 1f, false), (Gm.state, Time.timeScale, panel.activeSelf));
        }
        // The map camera sits at the player's x and z at height 100.
        Assert.Equal(new Vector3(3, 100, 4), MapController.Instance.mapCamera.transform.position);
        // The player's map mark, moved to y = 150, is brought down to 95 once the map has opened.
        Assert.Equal(95, mark.position.y, 3);
        Host.Frame();
        // One frame later, only the texture captured when the map opened still compares as
        // non-null.
        Assert.Equal(new[] { false, false, true }, shots.ConvertAll(t => t != null));
    }

    [Fact]
    public void InterfaceChangerTurnsOnTheChosenLayoutAndBindsItsBars()
    {
        InterfaceChanger first = null, second = null;
        StatBar classicBar = null, alternativeBar = null;
        Load(() =>
        {
            Scenes.Game();
            first = Object.FindObjectOfType<InterfaceChanger>();
            // The first changer starts at Any; the test checks that this resolves to Classic.
            first.interfaceType = InterfaceTypes.Any;
            var health = Object.FindObjectOfType<Player>().GetComponentInChildren<Health>();
            classicBar = first.interfaces[0].abilities[0].bar = Scenes.Bar("ClassicHealth", null);
            alternativeBar = Scenes.Bar("AltHealth", null);
            // The alternative layout gets its own health bar, so the test can show the Classic bar
            // is the one bound.
            first.interfaces[1].abilities.Add(new BarAbility { bar = alternativeBar, ability = health });
            // Hides a Classic start object so the test can see the changer turn it back on.
            first.interfaces[0].StartGameObjects[0].SetActive(false);
            second = Scenes.Add<InterfaceChanger>("Second");
            second.interfaceType = InterfaceTypes.Alternative;
            // A second changer sharing the same layouts; the test expects it to be destroyed and
            // the first to stay the instance.
            second.interfaces = first.interfaces;
        });
        Assert.Equal(InterfaceTypes.Classic, first.interfaceType);
        Assert.Same(first, InterfaceChanger.Instance);
        // Classic's start object is active again and the alternative layout's is inactive.
        Assert.Equal((true, false), (first.interfaces[0].StartGameObjects[0].activeSelf, first.interfaces[1].StartGameObjects[0].activeSelf));
        Assert.Same(classicBar, Player.Instance.GetAbility<Health>().statBar);
        Assert.True(second == null);
    }

    [Fact]
    public void MapLegendAndMarksFollowTheCurrentInterface()
    {
        var sprite = new Sprite();
        MapLegendController legend = null;
        GameObject alternative = null;
        Bot fox = null;
        Load(() =>
        {
            Scenes.Game();
            legend = Object.FindObjectOfType<MapLegendController>();
            var panel = legend.LegendPanels[0];
            panel.mapMarks = new List<MapLegendController.LegendPoint>(panel.mapMarks)
            {
                new MapLegendController.LegendPoint { pointType = LegendPointType.Home, pointSprite = sprite, pointColor = Color.red, pointDescription = "home" },
            }.ToArray();
            alternative = Scenes.Go("AltLegend");
            // Inserting at index 0 moves the original panel to index 1. The new panel shares that
            // panel's template, marks and mark template but is for the Alternative interface.
            legend.LegendPanels.Insert(0, new MapLegendController.MapPanel { legendPanel = alternative, interfaceType = InterfaceTypes.Alternative, templateLegendPoint = panel.templateLegendPoint, mapMarks = panel.mapMarks, MapMarkTemplate = panel.MapMarkTemplate });
            fox = Scenes.Animal<Bot>("Fox", 1, new Vector3(5, 0, 5));
            Scenes.Ability<Health>(fox);
            fox.gameObject.AddComponent<MapMarkCreater>().ObjectType = LegendPointType.Enemy;
        });
        var points = legend.LegendPanels[1].legendPanel.transform;
        // Only the panel for the current interface is shown and filled. The alternative one stays
        // inactive with no children, while the original one is active and holds three children.
        Assert.Equal((false, 0, true, 3), (alternative.activeSelf, alternative.transform.childCount, points.gameObject.activeSelf, points.childCount));
        Assert.Equal(Color.red, points.GetChild(1).GetComponent<Image>().color);
        Assert.Equal(" - enemy", points.GetChild(1).GetComponentInChildren<Text>().text);
        // The added Home entry shows its sprite, but its image stays white although its point
        // color is red. The enemy entry's image is red.
        Assert.Equal((sprite, Color.white), (points.GetChild(2).GetComponent<Image>().sprite, points.GetChild(2).GetComponent<Image>().color));
        // The template entry is hidden after the legend copies it.
        Assert.False(legend.LegendPanels[1].templateLegendPoint.activeSelf);

        // The player's mark is placed at height 50 at the player's x and z.
        Assert.Equal(new Vector3(0, 50, 0), Player.Instance.mapMark.transform.position);
        Assert.Same(legend.MapMarksContainer, fox.mapMark.transform.parent);
        Assert.Equal(Color.red, fox.mapMark.GetComponent<SpriteRenderer>().color);
        legend.CreateMapMark(LegendPointType.Home, fox.transform.GetChild(0));
        var home = legend.MapMarksContainer.GetChild(legend.MapMarksContainer.childCount - 1);
        // A Home mark made for the fox's first child sits at the fox's x and z at height 100 and
        // uses the legend's Home sprite.
        Assert.Equal(new Vector3(5, 100, 5), home.position);
        Assert.Same(sprite, home.GetComponent<SpriteRenderer>().sprite);

        legend.MapCamTransform.position = new Vector3(0, 100, 0);
        fox.GetAbility<Health>().ApplyDamage(null, "test", 1000);
        fox.mapMark.transform.position = new Vector3(5, 150, 5);
        // Opening the map with its camera at height 100 moves the home mark to 95 and leaves the
        // player's mark at 50. The dead fox's mark stays where it was put, at 150.
        legend.OpenMap();
        Assert.Equal(95, home.position.y, 3);
        Assert.Equal(50, Player.Instance.mapMark.transform.position.y, 3);
        Assert.Equal(150, fox.mapMark.transform.position.y, 3);
    }

    [Fact]
    public void LevelButtonShowsLockedOrOpenedAndLoadsItsLevel()
    {
        LevelButton level = null;
        Scenes.Register();
        Load(() =>
        {
            level = Scenes.Add<LevelButton>("Level2");
            level.gameObject.AddComponent<Image>();
            level.gameObject.AddComponent<Button>();
            var t = level.transform;
            level.levelNumber = 2;
            level.textLevelNumber = Scenes.Add<Text>("Number", t);
            level.spriteButtonOpened = new Sprite();
            level.spriteButtonLocked = new Sprite();
            level.locker = Scenes.Add<Image>("Locker", t);
            level.needInfo = Scenes.Go("NeedInfo", t);
            level.buyLevel = Scenes.Go("Buy", t);
            level.starsBack = Scenes.Go("StarsBack", t);
            level.starsOpened = new[] { Scenes.Go("On", t), Scenes.Go("On", t), Scenes.Go("On", t) };
            level.starsLocked = Array.ConvertAll(level.starsOpened, s => Scenes.Go("Off", t));
            level.needInfoFlags = new[] { false, true };
            level.buyLevelFlags = new[] { true, false };
        });
        // A negative star count shows the locked look: the locked sprite, a disabled button, an
        // empty number and no stars. The locked state matches the second entry of each flag array.
        level.SetStars(-1);
        Assert.Same(level.spriteButtonLocked, level.GetComponent<Image>().sprite);
        Assert.Equal((false, true, false, false, ""), (level.GetComponent<Button>().enabled, level.needInfo.activeSelf, level.buyLevel.activeSelf, level.starsBack.activeSelf, level.textLevelNumber.text));
        Assert.DoesNotContain(level.starsOpened, s => s.activeSelf);

        // Turns the third star on by hand to show that SetStars also turns off stars past the
        // count.
        level.starsOpened[2].SetActive(true);
        level.SetStars(2);
        Assert.Same(level.spriteButtonOpened, level.GetComponent<Image>().sprite);
        Assert.Equal((false, false, "2"), (level.locker.enabled, level.needInfo.activeSelf, level.textLevelNumber.text));
        // Two stars: the first two opened stars are on and the third is off again.
        Assert.Equal(new[] { true, true, false }, Array.ConvertAll(level.starsOpened, s => s.activeSelf));

        Time.timeScale = 0;
        // Time is stopped first so the test can see LoadLevel restore it to 1. LoadLevel also
        // stores level 2 as levelCurrent and loads the game scene by the next frame.
        level.LoadLevel();
        Host.Frame();
        Assert.Equal((2, 1f, "game"), (PlayerPrefs.GetInt("levelCurrent"), Time.timeScale, SceneManager.GetActiveScene().name));
    }

    [Fact]
    public void ShopInitializePutsThePlayersCustomOnTheMannequin()
    {
        var fired = new List<bool>();
        CustomizeMaterialAbility look = null;
        Load(() =>
        {
            Scenes.Game();
            var player = Scenes.Ability<CustomizeMaterialAbility>(Object.FindObjectOfType<Player>());
            player.selected = 1;
            var shop = Object.FindObjectOfType<ShopController>().transform;
            var page = Scenes.Go("Page", shop);
            // The page holding the new Skins item is inactive.
            page.SetActive(false);
            var item = Scenes.Add<ShopItem>("Skins", page.transform);
            item.mannequin = Scenes.Add<Mannequin>("Mannequin", page.transform);
            look = item.mannequin.mainCustomize = Scenes.Add<CustomizeMaterialAbility>("Look", item.mannequin.transform);
            look.renderers = new List<Renderer> { item.mannequin.gameObject.AddComponent<MeshRenderer>() };
            look.customs = new List<Material> { new Material(), new Material() };
            var checker = Scenes.Add<DeadAnimalChecker>("Checker");
            checker.playerCustomize = player;
            checker.deadAnimalItem = item;
            // GetComponentInChildren skips inactive objects by default, so this subscribes to an
            // active ShopItem in the scene, not the one on the hidden page.
            shop.GetComponentInChildren<ShopItem>().InitializeEvent += fired.Add;
        });
        Gm.shopController.Initialize();
        // Initializing the shop raises that item's event once, with false.
        Assert.Equal(new[] { false }, fired);
        // The mannequin's look is given the player's selected custom, index 1, and its renderer
        // shows the second material.
        Assert.Equal((1, look.customs[1]), (look.selected, look.renderers[0].material));
    }

    [Fact]
    public void TouchControlsRelayPointerEventsAndEventsReachTheirListeners()
    {
        ControlsButton button = null, bare = null;
        ControlsPanel panel = null;
        Load(() =>
        {
            var canvas = Scenes.Go("Canvas", null, typeof(Canvas)).transform;
            button = Scenes.Add<ControlsButton>("Button", canvas);
            bare = Scenes.Add<ControlsButton>("Bare", canvas);
            panel = Scenes.Add<ControlsPanel>("Panel", canvas);
        });
        var data = new PointerEventData { position = new Vector2(100, 500) };
        var log = new List<string>();
        // Each handler logs its name plus whether it got the same event data and the same button.
        // A correct call therefore logs, for example, "enterTrue".
        Action<PointerEventData, ControlsButton> Log(string name) => (d, b) => log.Add(name + (d == data && b == button));
        (button.PointerDown, button.PointerUp, button.Drag, button.PointerEnter, button.PointerExit) = (Log("down"), Log("up"), Log("drag"), Log("enter"), Log("exit"));
        button.OnPointerEnter(data);
        // Enter and down make the button active; exit and up make it inactive again.
        Assert.True(button.active);
        button.OnPointerExit(data);
        Assert.False(button.active);
        button.OnPointerDown(data);
        Assert.True(button.active);
        button.OnDrag(data);
        button.OnPointerUp(data);
        Assert.False(button.active);
        Assert.Equal(new[] { "enterTrue", "exitTrue", "downTrue", "dragTrue", "upTrue" }, log);
        // A button with no handlers set must accept the same events without failing.
        bare.OnPointerDown(data);
        bare.OnDrag(data);
        bare.OnPointerUp(data);

        // Sets the screen height to 1000 for the drag test.
        Screen.height = 1000;
        panel.PointerDown(data);
        panel.Drag(new PointerEventData { position = new Vector2(100, 450) });
        panel.Drag(new PointerEventData { position = new Vector2(100, 400) });
        Host.Frame();
        // Two drags, from y = 500 down to 450 and then to 400, give a vector of (0, 0.5, 0) after
        // one frame.
        Assert.Equal((true, new Vector3(0, 0.5f, 0)), (panel.active, panel.currentVector));
        Host.Frame();
        // With no drag during the next frame the vector falls back to zero, so it only holds
        // movement from the latest frame.
        Assert.Equal(Vector3.zero, panel.currentVector);
        panel.Drag(new PointerEventData { position = new Vector2(100, 300) });
        Host.Frame();
        panel.PointerExit(data);
        // Leaving the panel clears both the active flag and the vector.
        Assert.Equal((false, Vector3.zero), (panel.active, panel.currentVector));

        int a = 0, b = 0;
        UnityEngine.Events.UnityAction addA = () => a++, addB = () => b++;
        LANRIDOREventManager.AddEventListener("screen", addA);
        // The same listener added twice is called twice per trigger, so the first trigger gives a
        // = 2 and b = 1.
        LANRIDOREventManager.AddEventListener("screen", addA);
        LANRIDOREventManager.AddEventListener("screen", addB);
        LANRIDOREventManager.TriggerEvent("screen");
        LANRIDOREventManager.RemoveEventListener("screen", addB);
        // Removing from an event name that has no listeners is allowed, and so is triggering one.
        LANRIDOREventManager.RemoveEventListener("unknown", addB);
        LANRIDOREventManager.TriggerEvent("screen");
        LANRIDOREventManager.TriggerEvent("unknown");
        LANRIDOREventManager.RemoveEventListener("screen", addA);
        LANRIDOREventManager.RemoveEventListener("screen", addA);
        // After addB is removed the second trigger only adds to a, giving a = 4 and b = 1.
        // Removing addA twice must not fail either.
        Assert.Equal((4, 1), (a, b));
    }
}
