// The host's part: builds in code what the "menu" and "game" scenes hold for the scripts, as the engine
// would load them (the builders run inside Host.LoadScene, so Awake comes after every field is set).
using System;
using System.Collections.Generic;
using HomeSurvival2;
using LANRIDOR;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Only registers the builders by name; each one runs later, when Host.LoadScene loads "menu"
    /// or "game", so this must be called before either scene is loaded.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("menu", Menu);
        Host.RegisterScene("game", Game);
    }

    /// <summary>
    /// Makes a named object with the given component types. SetParent with false keeps the new
    /// local values, so a child starts at its parent's origin; with no parent the object stays at
    /// the scene root.
    /// </summary>
    public static GameObject Go(string name, Transform parent = null, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null) { go.transform.SetParent(parent, false); }
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        // Returns the T that Go just added, so the caller can set its fields at once.
        return Go(name, parent, typeof(T)).GetComponent<T>();
    }

    public static BoxCollider Box(string name, Vector3 position, Vector3 size, bool trigger, Transform parent = null)
    {
        var box = Add<BoxCollider>(name, parent);
        // The position is local, so it is a world position only when no parent is given.
        box.transform.localPosition = position;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    public static StatBar Bar(string name, Transform parent)
    {
        var bar = Add<StatBar>(name, parent);
        bar.image = bar.gameObject.AddComponent<Image>();
        return bar;
    }

    /// <summary>A button whose click calls the action; with a btnCd child for ability buttons.</summary>
    public static Button Button(string name, Transform parent, UnityAction onClick, bool cooldown = false)
    {
        var button = Add<Button>(name, parent);
        button.onClick.AddListener(onClick);
        // Only ability buttons built in Game pass true; the Jump and Next buttons get no Cooldown
        // child.
        if (cooldown) { Go("Cooldown", button.transform, typeof(Image), typeof(btnCd)); }
        return button;
    }

    /// <summary>An animal root with its character controller and a model holding the Animator.</summary>
    public static T Animal<T>(string name, int side, Vector3 position, Transform parent = null) where T : Animal
    {
        var animal = Add<T>(name, parent);
        // Side 0 is shared by the player, the she-wolf and the cub prefab; only the bear gets 1.
        animal.side = side;
        animal.transform.position = position;
        var cc = animal.gameObject.AddComponent<CharacterController>();
        // The stub controller treats these values as a box with extents (0.5, max(0.5, 0.5), 0.5)
        // around y + 0.5, so it spans one unit up from the animal's position, and an animal placed
        // at y 0 rests on the ground box.
        cc.center = new Vector3(0, 0.5f, 0);
        cc.radius = 0.5f;
        cc.height = 1;
        Go("Model", animal.transform, typeof(Animator));
        return animal;
    }

    /// <summary>An ability on its own child object, with its refresh type as a prefab holds it.</summary>
    public static T Ability<T>(Animal animal, PassiveAbility.RefreshType type = PassiveAbility.RefreshType.Update) where T : Ability
    {
        // The child is named after the type, so two abilities of one type on an animal share a
        // name. The refresh type is applied only when T derives from PassiveAbility and is ignored
        // otherwise.
        var ability = Add<T>(typeof(T).Name, animal.transform);
        var passive = ability as PassiveAbility;
        if (passive != null) { passive.type = type; }
        return ability;
    }

    public static PlayerTriggerCollider Trigger(Animal animal)
    {
        // A 3 by 2 by 3 trigger centred one unit ahead and half a unit up covers local x -1.5 to
        // 1.5, y -0.5 to 1.5 and z -0.5 to 2.5. Game shares it among the jump-attack, eat, allies
        // and make-child abilities.
        var box = Box("Trigger", new Vector3(0, 0.5f, 1), new Vector3(3, 2, 3), true, animal.transform);
        return box.gameObject.AddComponent<PlayerTriggerCollider>();
    }

    static GameManager.Panel Panel(GameManager.GameState state, Transform canvas)
    {
        // The panel holds one object named after its state, for example "Shop" for GameState.Shop,
        // placed directly under the canvas.
        return new GameManager.Panel { state = state, gameObjects = new[] { Go(state.ToString(), canvas) } };
    }

    /// <summary>Switched off, as the scene holds what the scripts open.</summary>
    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static GameObject Stars(Transform parent)
    {
        // Each call makes a separate inactive Star, so Common's six calls give six objects.
        return Off(Go("Star", parent));
    }

    /// <summary>What both scenes hold: managers, canvas, panels of the given states, save, ads, sound.</summary>
    public static GameManager Common(params GameManager.GameState[] states)
    {
        // The canvas is not stored; Game finds it again as the loading panel's parent, so that
        // panel must stay directly under it.
        var canvas = Go("Canvas", null, typeof(Canvas)).transform;
        var changer = Add<InterfaceChanger>("InterfaceChanger");
        changer.interfaceType = InterfaceTypes.Classic;
        // Classic must stay first, because Game writes the health and endurance bars into
        // interfaces[0].
        changer.interfaces = new[]
        {
            new InterfaceElements { interfaceName = InterfaceTypes.Classic, StartGameObjects = new List<GameObject> { Go("ClassicUI", canvas) }, abilities = new List<BarAbility>() },
            new InterfaceElements { interfaceName = InterfaceTypes.Alternative, StartGameObjects = new List<GameObject> { Go("AlternativeUI", canvas) }, abilities = new List<BarAbility>() },
        };
        var save = Add<SaveManager>("SaveManager");
        // The save cell and the kind list each start with one Wolf entry; Game gives
        // animalKinds[0] its home prefab, so that entry must exist.
        save.saveCell = ScriptableObject.CreateInstance<SaveCell>();
        save.saveCell.Animals.Add(new AnimalSave { name = "Wolf" });
        save.animalKinds.Add(new AnimalKind { name = "Wolf" });
        Add<GBNHZinit>("Ads");
        Add<SoundManager>("SoundManager");
        Add<DestroyManager>("DestroyManager");
        Add<SettingsManager>("SettingsManager").licensesText = Add<Text>("Licenses", canvas);

        var mapController = Add<MapController>("MapController");
        mapController.cameraHeight = 100;
        mapController.mapCamera = Add<Camera>("MapCamera");
        var ui = Add<UIController>("UIController");
        ui.mapController = mapController;
        ui.moneyText = Add<Text>("Money", canvas);
        ui.fadeImage = Add<Image>("Fade", canvas);
        ui.fadeImage.color = new Color(0, 0, 0, 0);
        ui.progressPanel = Off(Go("Progress", canvas));
        ui.progressIcon = Add<Image>("Icon", ui.progressPanel.transform);
        ui.progressBar = Bar("Bar", ui.progressPanel.transform);
        ui.recordsPanel = Off(Go("Records", canvas));
        ui.metersText = Add<Text>("Meters", ui.recordsPanel.transform);
        ui.killsText = Add<Text>("Kills", ui.recordsPanel.transform);
        ui.spawnedText = Add<Text>("Spawned", ui.recordsPanel.transform);
        ui.totalText = Add<Text>("Total", ui.recordsPanel.transform);

        var legend = Add<MapLegendController>("MapLegend");
        legend.MapCamTransform = mapController.mapCamera.transform;
        legend.MapMarksContainer = Go("MapMarks").transform;
        var template = Go("LegendPoint", canvas, typeof(Image));
        Add<Text>("Label", template.transform);
        legend.LegendPanels.Add(new MapLegendController.MapPanel
        {
            legendPanel = Off(Go("Legend", canvas)),
            interfaceType = InterfaceTypes.Classic,
            templateLegendPoint = template,
            MapMarkTemplate = Go("MapMark", Go("MapMarkTemplates").transform, typeof(SpriteRenderer)),
            mapMarks = new[]
            {
                new MapLegendController.LegendPoint { pointType = LegendPointType.Player, pointColor = Color.white, pointDescription = "you" },
                new MapLegendController.LegendPoint { pointType = LegendPointType.Enemy, pointColor = Color.red, pointDescription = "enemy" },
            },
        });
        // LegendPanels[0] is the panel just added. Switching off MapMarkTemplates, the template's
        // parent, leaves the map mark template inactive in the hierarchy.
        legend.LegendPanels[0].MapMarkTemplate.transform.parent.gameObject.SetActive(false);

        var gm = Add<GameManager>("GameManager");
        gm.settings = ScriptableObject.CreateInstance<GameManagerSettings>();
        gm.settings.licensesText = "Licenses";
        gm.interfaceChanger = changer;
        gm.loadingPanel = Off(Go("Loading", canvas));
        gm.noMoneyPanel = Off(Go("NoMoney", canvas));
        gm.infoText = Add<Text>("Info", canvas);
        gm.starsEnabled = new[] { Stars(canvas), Stars(canvas), Stars(canvas) };
        gm.starsDisabled = new[] { Stars(canvas), Stars(canvas), Stars(canvas) };
        // Panels follow the order of the states passed, so panels[0] is Menu in the menu scene and
        // Game in the game scene.
        foreach (var state in states) { gm.panels.Add(Panel(state, canvas)); }
        return gm;
    }

    public static void Menu()
    {
        var gm = Common(GameManager.GameState.Menu, GameManager.GameState.SelectMode);
        foreach (var panel in gm.panels)
        {
            Button("Next", panel.gameObjects[0].transform, gm.ButtonNextPanel);
        }
    }

    public static void Game()
    {
        var gm = Common(GameManager.GameState.Game, GameManager.GameState.Pause, GameManager.GameState.Shop,
            GameManager.GameState.Win, GameManager.GameState.Lose, GameManager.GameState.Map, GameManager.GameState.Tutorial);
        // Common made the loading panel directly under the canvas, so its parent is the canvas.
        var canvas = gm.loadingPanel.transform.parent;
        var shop = gm.panels.Find(p => p.state == GameManager.GameState.Shop);
        shop.interfaceType = InterfaceTypes.Classic;
        Add<ShopItem>("Item", Add<ShopController>("ShopController", shop.gameObjects[0].transform).transform);
        // A solid 400 by 1 by 400 box centred at y -0.5; its top face is at y 0, where the animals
        // start.
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400), false);

        // Prefabs lie under an inactive object, as assets do: they run only as clones.
        var prefabs = Go("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        var so = ScriptableObject.CreateInstance<GamePrefabsSO>();
        // A mask of 1 has only bit 0 set, so it selects layer 0 alone.
        so.onDeathFallLayerMask = 1;
        so.makeChildParticles = Go("MakeChildParticles", prefabs);
        so.childGrowUpParticles = Go("GrowUpParticles", prefabs);
        so.egg = Go("Egg", prefabs);
        so.mapMark = Go("MapMark", prefabs);
        // The cub is built like a live animal, but under the inactive Prefabs object.
        var ally = Animal<Bot>("Wolf cub", 0, Vector3.zero, prefabs);
        Ability<AllyAbility>(ally);
        Ability<ChildAbility>(ally);
        Ability<AgeAbility>(ally).growTime = 30;
        Ability<Health>(ally);
        Ability<MoveAbility>(ally);
        Ability<PathFindAbility>(ally);
        so.allies = new[] { ally };

        var food = Box("Apple", Vector3.zero, Vector3.one, true, prefabs).gameObject.AddComponent<Food>();
        food.size = 1;
        food.healthRestore = 25;
        var home = Box("Home", Vector3.zero, new Vector3(4, 2, 4), true, prefabs).gameObject.AddComponent<Home>();
        home.spawnObjectsTarget = Go("Spawn", home.transform).transform;
        // SaveManager.Instance is the manager Common made, and animalKinds[0] is its Wolf kind.
        SaveManager.Instance.animalKinds[0].homePrefab = home.gameObject;

        var gamePrefabs = Add<GamePrefabs>("GamePrefabs");
        // The prefabs field is private, so it is set through reflection. If GamePrefabs had no
        // such instance field, GetField would return null and SetValue would throw.
        typeof(GamePrefabs).GetField("prefabs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(gamePrefabs, so);
        // The food group spawns at three points: (0, 0, 6), (-5, 0, 4) and (5, 0, 4). The home
        // group below spawns at one point, (0, 0, 15).
        gamePrefabs.items.Add(Group("Food", GamePrefabs.ItemtType.FOOD, food.gameObject, new Vector3(0, 0, 6), new Vector3(-5, 0, 4), new Vector3(5, 0, 4)));
        gamePrefabs.items.Add(Group("Homes", GamePrefabs.ItemtType.HOME, home.gameObject, new Vector3(0, 0, 15)));

        // The player has no parent, so it is active and its position is in world space.
        var player = Animal<Player>("Wolf", 0, Vector3.zero);
        player.gameObject.AddComponent<MapMarkCreater>().ObjectType = LegendPointType.Player;
        var trigger = Trigger(player);
        var controls = Go("Controls", canvas).transform;
        var move = Ability<MoveAbility>(player);
        move.moveSpeed = 4;
        move.layerMask = 1;
        var endurance = Ability<Endurance>(player);
        endurance.baseRegeneration = 2;
        endurance.statBar = Bar("EnduranceBar", canvas);
        var health = Ability<Health>(player);
        health.statBar = Bar("HealthBar", canvas);
        // Replaces the Classic interface's empty ability list, which Common put at index 0.
        gm.interfaceChanger.interfaces[0].abilities = new List<BarAbility>
        {
            new BarAbility { bar = health.statBar, ability = health },
            new BarAbility { bar = endurance.statBar, ability = endurance },
        };
        // The jump refreshes in FixedUpdate, so refreshTime is taken from Time.fixedDeltaTime to
        // match one physics step.
        var jump = Ability<LongJumpAbility>(player, PassiveAbility.RefreshType.FixedUpdate);
        jump.refreshTime = Time.fixedDeltaTime;
        jump.jumpButton = Button("Jump", controls, jump.Act);
        var attack = Ability<AttackAbility>(player);
        attack.button = Button("Attack", controls, attack.Act, true);
        var jumpAttack = Ability<JumpAttackAbility>(player);
        jumpAttack.disableAbilityItself = false;
        jumpAttack.triggerCollider = trigger;
        jumpAttack.button = Button("JumpAttack", controls, jumpAttack.Act, true);
        jumpAttack.enemyHealthBar = Bar("EnemyHealth", canvas);
        var eat = Ability<EatAbility>(player);
        eat.triggerCollider = trigger;
        eat.button = Button("Eat", controls, eat.Act, true);
        var allies = Ability<GetAllysAbility>(player);
        allies.triggerCollider = trigger;
        allies.button = Button("Allies", controls, allies.Act, true);
        var makeChild = Ability<MakeChildAbility>(player);
        makeChild.disableAbilityItself = false; // it deactivates itself while its birth coroutine runs
        makeChild.triggerCollider = trigger;
        makeChild.button = Button("MakeChild", controls, makeChild.Act, true);
        Ability<ParentAbility>(player);
        // panels[0] is the Game panel; adding the controls to it shows and hides them with that
        // panel.
        gm.panels[0].gameObjects = new[] { gm.panels[0].gameObjects[0], controls.gameObject };
        UIController.Instance.controlButtons.Add(controls.gameObject);

        // The she-wolf carries an AllyAbility, so inside the player's trigger she can become an
        // activator for GetAllysAbility. At (1.2, 0, 2) her box spans x 0.7 to 1.7 and z 1.5 to
        // 2.5. This overlaps the trigger's x -1.5 to 1.5 and z -0.5 to 2.5 while the player stands
        // unrotated at the origin.
        var female = Animal<Bot>("She-wolf", 0, new Vector3(1.2f, 0, 2));
        Ability<AllyAbility>(female);
        Ability<Health>(female);
        Ability<MoveAbility>(female);
        Ability<PathFindAbility>(female);
        var enemy = Animal<Bot>("Bear", 1, new Vector3(10, 0, 20));
        // The bear, side 1, paths to the player at move speed 1 and stops 2 units away.
        enemy.mustLookOnTarget = true;
        enemy.gameObject.AddComponent<MapMarkCreater>().ObjectType = LegendPointType.Enemy;
        Ability<Health>(enemy);
        Ability<MoveAbility>(enemy).moveSpeed = 1;
        var path = Ability<PathFindAbility>(enemy);
        path.target = player.transform;
        path.stopDistance = 2;

        var mission = Add<Mission>("Mission");
        // The tasks are added in order: first moving the female home, then making a child, each
        // needing progress 1.
        mission.tasks.Add(new MissionTask { type = TaskType.MoveFemaleToHome, neededProgress = 1 });
        mission.tasks.Add(new MissionTask { type = TaskType.MakeAChild, neededProgress = 1 });
        // With this mission assigned, MissionManager.Restart uses it rather than falling back to
        // Mission.Instance.
        Add<MissionManager>("MissionManager").mission = mission;
        Add<RecordsCounter>("RecordsCounter").rewardPerKill = 10;
    }

    /// <summary>An item group spawning the prefab at points of its own container.</summary>
    public static GamePrefabs.GameItem Group(string name, GamePrefabs.ItemtType type, GameObject prefab, params Vector3[] points)
    {
        // The container sits at the scene root and is named for example "FoodPoints", so each
        // point's world position is the one given.
        var container = Go(name + "Points").transform;
        foreach (var point in points) { Go("Point", container).transform.position = point; }
        return new GamePrefabs.GameItem { name = name, type = type, tag = name, items = new List<UnityEngine.Object> { prefab }, pointsContainer = container };
    }
}
