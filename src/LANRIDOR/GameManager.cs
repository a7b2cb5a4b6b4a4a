/*
 * Drives one scene's screen-state machine and its player money. SetGameState turns on the Panel
 * entries for the new state whose interface type fits, turns off the others, plays that panel's
 * music and, when leaving a main-camera panel for one that is not, freezes the main camera's view
 * as the canvas background. Awake picks music and menu or game mode from the lowercased scene
 * name, loads the saved money and shows the loading panel until OnAdsLoaded runs Init, which sets
 * the opening state and finds the ShopController. Button handlers pair each state change with a
 * Time.timeScale of 0 or 1, or reload a scene. Money is kept in scores and copied to
 * saveCell.MONEY, the "scores" PlayerPrefs key and the UI by AddMoney and Buy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LANRIDOR {
    public class GameManager : MonoBehaviour {

        #region SINGLETONE
        private static GameManager instance;
        /// <summary>
        /// Found with FindObjectOfType on first use and cached; while no GameManager exists the
        /// search runs again on every access and null is returned.
        /// </summary>
        public static GameManager Instance {
            get {
                if (instance == null) {
                    instance = FindObjectOfType<GameManager>();
                }
                return instance;
            }
        }
        #endregion

        #region SERIALIZED
        public GameManagerSettings settings;
        private static string balanceSheet = null;
        /// <summary>
        /// Resolved once and cached in a static field that outlives scene loads:
        /// LANRIDORCloud.currentBookId wins when set, otherwise settings.cloudId; if both are null
        /// the lookup is tried again next time.
        /// </summary>
        public static string balanceSheetId {
            get {
                if (balanceSheet == null) {
                    if (LANRIDORCloud.currentBookId != null) {
                        balanceSheet = LANRIDORCloud.currentBookId;
                    }
                    if (balanceSheet == null) {
                        balanceSheet = Instance.settings.cloudId;
                    }
                }
                return balanceSheet;
            }
        }
        /// <summary>
        /// Set in Awake: false only when the lowercased scene name is exactly "game", true for
        /// every other scene.
        /// </summary>
        public static bool inMenu { get; private set; }
        #endregion

        /// <summary>
        /// Last state passed to SetGameState.
        /// </summary>
        public GameState state;

        public enum GameState {
            Game,
            Pause,
            Shop,
            Win,
            Lose,
            Map,
            Tutorial,
            Menu,
            SelectMode,
            SelectOnline
        }

        /// <summary>
        /// Several entries may share one state (for example one per interface type); SetGameState
        /// may enable more than one of them, and the next and previous buttons step over neighbours
        /// with the same state.
        /// </summary>
        [System.Serializable]
        public class Panel {
            [HideInInspector]
            public string name;
            public GameState state;
            //Группа объектов, отвечающих за данный образ.
            public GameObject[] gameObjects;
            //Используемый интерфейс
            public InterfaceTypes interfaceType;
            public Vector2 initialSize;
            //используется для выбора фоновой музыки.
            public int targetMusicIndex;
            //должна ли для отображения использоваться основная камера
            public bool useMainCam = true;
        }

        /// <summary>
        /// Called by the Editor; copies each entry's state name into the hidden name field so the
        /// Inspector list shows states instead of "Element 0".
        /// </summary>
        void OnValidate() {
            if (panels != null) {
                foreach (var item in panels) {
                    item.name = item.state.ToString();
                }
            }
        }

        public void OpenGameURL(string sURL) {
            Application.OpenURL(sURL);
        }

        /// <summary>
        /// Used by ButtonRestart before the game scene is reloaded.
        /// </summary>
        public void ResetProgress() {
            if (MissionManager.Instance != null) {
                MissionManager.Instance.Restart();
            }
            MakeChildAbility makeChild = Player.Instance.GetAbility<MakeChildAbility>();
            if (makeChild != null) {
                makeChild.Restart();
            }
        }

        /// <summary>
        /// List order matters: ButtonNextPanel and ButtonPrevPanel walk it by index, and in menu
        /// scenes Init may remove the SelectMode entries from it.
        /// </summary>
        public List<Panel> panels;
        /// <summary>
        /// Null until the first SetGameState; while it is null that call skips SetCanvasBackground,
        /// which needs a previous panel to compare with.
        /// </summary>
        protected Panel currentPanel;

        [Header("Game Parameters")]
        [SerializeField] bool isAngryAnimal = false;
        /// <summary>
        /// True if either the local flag or settings.isAngryAnimal is set; it makes Init drop the
        /// SelectMode panels and makes Lose pay out through CalculateRecords.
        /// </summary>
        public bool IsAngryAnimal {
            get { return isAngryAnimal || settings.isAngryAnimal; }
        }
        public AudioClip[] music;
        public int paidVersionStartMoney {
            get { return settings.amazonStartMoney; }
        }

        /// <summary>
        /// Заработанные монетки на уровне.
        /// </summary>
        public int ScoresOnCurrentLevel;
        /// <summary>
        /// Количество монеток на аккаунте игрока
        /// </summary>
        public int scores;

        /// <summary>
        /// Игровая валюта на аккаунте игрока.
        /// </summary>
        public int crystals;
        public int xp;

        [Header("GUI")]
        public GameObject[] starsEnabled;
        /// <summary>
        /// SetStars indexes slots 0 to 2 of both arrays, so each needs at least three entries, with
        /// slot i of one matching slot i of the other.
        /// </summary>
        public GameObject[] starsDisabled;
        public GameObject noMoneyPanel;
        /// <summary>
        /// Shown in Awake and hidden by OnAdsLoaded; ButtonNextPanel shows it again while the game
        /// scene loads.
        /// </summary>
        public GameObject loadingPanel;
        public Text infoText;
        private Coroutine infoCoroutine; // Для отслеживания запущенной корутины
        public Text textScores;

        [Header("Main Camera")]
        public Camera cameraMain;
        public Camera otherCamera;
        public RawImage backgroundCamImage; //картинка на канвасе.
        /// <summary>
        /// Created in Awake at the screen size of that moment with a 16-bit depth buffer;
        /// SetCanvasBackground renders the main camera into it.
        /// </summary>
        internal RenderTexture mainScreenRenderTexture;
        /// <summary>
        /// Holds the latest RTImage copy; SetCanvasBackground destroys the old one before taking a
        /// new one.
        /// </summary>
        internal Texture2D tempTexture2D;

        public Transform mapMarksContainer;

        /// <summary>
        /// Overwritten in Awake with the active scene name in lower case.
        /// </summary>
        private string sceneName = "menu";

        /// <summary>
        /// True in the game scene when "tutorialShown" is 0, which includes a missing key; Init
        /// then pauses and opens the Tutorial state.
        /// </summary>
        bool tutorial;
        public Text levelReward;

        /// <summary>
        /// В меню магазина каждая кнопка отвечает за определённое действие.
        /// показывается покупка монет, костюмов, чито-панель и прочее для конкретного животного
        /// </summary>
        [HideInInspector]
        public ShopController shopController;

        /// <summary>
        /// Контроллер-скрипт, меняющий интерфейсы
        /// </summary>
        public InterfaceChanger interfaceChanger;
        /// <summary>
        /// Флаг, отвечающий за используемый интерфейс
        /// </summary>
        [HideInInspector]
        public bool isAlternativeUI;

        void Awake() {

            // Falls back to the singleton when nothing was assigned in the Inspector; if both are
            // missing, isAlternativeUI stays false.
            if (interfaceChanger == null) {
                interfaceChanger = InterfaceChanger.Instance;
            }
            if (interfaceChanger != null) {
                isAlternativeUI = (interfaceChanger.interfaceType == InterfaceTypes.Alternative);
            }
            // Slot 0 is always overwritten below, so an empty or missing array is replaced with
            // one of length 1.
            if (music == null || music.Length == 0) {
                music = new AudioClip[1];
            }
            // After lowercasing, Contains matches any name holding "game" ("Game", "game2"), while
            // the mode check below needs an exact "game", so "game2" gets game music but menu
            // mode.
            sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.ToLower();
            //на основе массива из клипов выбираем музыку для данной сцены
            if (sceneName.Contains("game")) {
                GBNHZshow.Instance.SetGameSceneFlag(true);
                music[0] = settings.inGameMusic;
                // Subscribed only in game-like scenes; OnDestroy removes it in every scene, and
                // removing an absent handler does nothing.
                LANRIDORCheatGUI.OnWinLevel += CompleteMission;
            } else {
                GBNHZshow.Instance.SetGameSceneFlag(false);
                music[0] = settings.inMenuMusic;
            }
            // Runs only on first launch, when the "scores" key is absent and a save cell exists:
            // both stores start at 0 and are saved.
            if (!PlayerPrefs.HasKey("scores") && SaveManager.Instance && SaveManager.Instance.saveCell) {
                PlayerPrefs.SetInt("scores", 0);
                SaveManager.Instance.saveCell.MONEY = 0;
                SaveManager.Instance.SaveData();
            }
            // Seeds the balanceSheetId cache early so later reads pick up the cloud id.
            if (balanceSheet == null && LANRIDORCloud.currentBookId != null) {
                balanceSheet = LANRIDORCloud.currentBookId;
            }

            SettingsManager.Instance.licensesText.text = settings.licensesText;
            if (sceneName.CompareTo("game") == 0 || sceneName.CompareTo("Game") == 0) {
                inMenu = false;
                // PlayerPrefs.GetInt returns 0 for a missing key, so the tutorial is shown the
                // first time the game scene opens.
                tutorial = PlayerPrefs.GetInt("tutorialShown") == 0;
                // The singleton is preferred; otherwise a child ShopController is searched for,
                // inactive ones included. Init may replace this choice with the one from the
                // active interface's Shop panel.
                if (ShopController.Instance) {
                    shopController = ShopController.Instance;
                } else {
                    shopController = GetComponentInChildren<ShopController>(true);
                }
                if (shopController) {
                    shopController.Initialize();
                }
            } else {
                inMenu = true;
            }

            ScoresOnCurrentLevel = 0;
            // The level's coin count restarts at 0, and the account total is read from the save
            // cell, or 0 if none exists.
            if (SaveManager.Instance && SaveManager.Instance.saveCell) {
                scores = SaveManager.Instance.saveCell.MONEY;
            } else {
                scores = 0;
            }
            UIController.Instance.SetMoney(scores);

            // Later screen size changes are not followed; the texture keeps this size.
            mainScreenRenderTexture = new RenderTexture(Screen.width, Screen.height, 16);
            loadingPanel.SetActive(true);

            //баннерная реклама инициализируется непередвиженно, Start компонента вызывается быстрее, 
            //чем общий Init, потому OnAdsLoaded скрывает баннерную рекламу: от этого есть защита.
            if (FindObjectOfType<GBNHZinit>() != null) {
                GBNHZinit.AddOnLoadListener(OnAdsLoaded);
            } else {
                // With no GBNHZinit in the scene, OnAdsLoaded runs right away, so Init runs inside
                // Awake and the loading panel is hidden at once.
                OnAdsLoaded(true);
            }

            // These are static events: OnDestroy unsubscribes them again, so each press acts once.
            LANRIDORCheatGUI.OnAddMoney += AddMoney;
            LANRIDORCheatGUI.OnClearPrefs += ClearPrefs;
        }

        /// <summary>
        /// Wipes the saved data and reloads build index 0 asynchronously.
        /// </summary>
        void ClearPrefs() {
            SaveManager.Instance.ClearData();
            SceneManager.LoadSceneAsync(0);
        }

        /// <summary>
        /// Completes the current mission task by reporting exactly the missing amount: for
        /// neededProgress 10 and progress 4 it calls Progress(type, 6). It does nothing outside the
        /// exact "game" scene or without a Mission.
        /// </summary>
        void CompleteMission() {
            if (sceneName.CompareTo("game") == 0 || sceneName.CompareTo("Game") == 0) {
                if (Mission.Instance) {
                    Mission.Progress(
                        Mission.Instance.tasks[Mission.Instance.currentTask].type,
                        Mission.Instance.tasks[Mission.Instance.currentTask].neededProgress -
                        Mission.Instance.tasks[Mission.Instance.currentTask].progress
                    );
                }
            }
        }

        /// <summary>
        /// Adds 10000 straight to saveCell.MONEY and saves; unlike AddMoney(int), scores and the
        /// money display stay as they were.
        /// </summary>
        void AddMoney() {
            if (SaveManager.Instance && SaveManager.Instance.saveCell) {
                SaveManager.Instance.saveCell.MONEY += 10000;
                SaveManager.Instance.SaveData();
            }
        }
        /// <summary>
        /// В зависимости от типа заработанной валюты выполняется одно из трёх действий:
        /// начисление дополнительного заработка, удаление выделенного рекламой блока
        /// из интерфейса, или продолжение игры после неудачного исхода уровня.
        /// </summary>
        public void GetReward() {
            // Types 0 and 1 pay GBNHZinit.GetDelay("reward0") or GetDelay("reward1") cast to int,
            // which truncates; type 1 also hides noMoneyPanel. Other type values do nothing.
            int currentRewardType = GBNHZshow.Instance.currentRewardType;
            switch (currentRewardType) {
                case 0:
                    LANRIDORFlurry.Instance.pSetEventStr("Earned Reward FreeMoney Shop");
                    AddMoney((int)GBNHZinit.GetDelay("reward" + currentRewardType));
                    break;
                case 1:
                    LANRIDORFlurry.Instance.pSetEventStr("Earned Reward NoMoney Shop");
                    AddMoney((int)GBNHZinit.GetDelay("reward" + currentRewardType));
                    if (noMoneyPanel) {
                        noMoneyPanel.SetActive(false);
                    }
                    break;
                case 2:
                    LANRIDORFlurry.Instance.pSetEventStr("Earn Ressurection");
                    Resurrect();
                    break;
            }
        }

        /// <summary>
        /// The flag is ignored; Init must run before the loading panel is hidden.
        /// </summary>
        void OnAdsLoaded(bool check) {
            Init();
            loadingPanel.SetActive(false);
        }

        void OnDestroy() {
            GBNHZinit.RemoveOnLoadListener(OnAdsLoaded);
            LANRIDORCheatGUI.OnWinLevel -= CompleteMission;
            LANRIDORCheatGUI.OnAddMoney -= AddMoney;
            LANRIDORCheatGUI.OnClearPrefs -= ClearPrefs;
        }

        /// <summary>
        /// Runs once, after ads load or directly from Awake. It first asks CloudHelper to load
        /// data, then sets the opening state, then finds the shop.
        /// </summary>
        void Init() {
            if (CloudHelper.Instance != null) {
                CloudHelper.Instance.LoadData();
            }

            Scene currentScene = SceneManager.GetActiveScene();
            // Compares the scene name as it is, case included, unlike the lowercased sceneName
            // used in Awake.
            if (!currentScene.name.Equals("game")) {
                //Removing SelectMode panel for angry animal.
                if (IsAngryAnimal) {
                    Debug.Log("AngryAnimal, панель выбора режима удалена");
                    // Removes the entries from this scene's list for good, so ButtonNextPanel goes
                    // straight past the mode choice.
                    panels.RemoveAll(o => o.state == GameState.SelectMode);
                }
                SetGameState(GameState.Menu);
            } else {
                if (!tutorial) {
                    SetGameState(GameState.Game);
                } else {
                    // The game stays frozen during the tutorial until ExitTutorial sets timeScale
                    // back to 1.
                    Time.timeScale = 0f;
                    SetGameState(GameState.Tutorial);
                    // Marked as shown as soon as it opens, so the next game scene starts in Game
                    // even if the tutorial was not finished.
                    PlayerPrefs.SetInt("tutorialShown", 1);
                }
            }
            //Автоматический поиск 
            //для текущего интерфейса компонента, отвечающего за отображение кнопок покупки.
            bool shopControllerFoundFlag = false;
            // Takes the first ShopController, inactive ones included, found under the objects of a
            // Shop panel that matches the current interface type.
            if (interfaceChanger != null) {
                foreach (GameManager.Panel item in panels) {
                    if (item.state == GameManager.GameState.Shop && interfaceChanger.interfaceType == item.interfaceType) {
                        foreach (var go in item.gameObjects) {
                            shopController = go.GetComponentInChildren<ShopController>(true);
                            if (shopController != null) {
                                shopControllerFoundFlag = true;
                                break;
                            }
                        }
                    }
                    if (shopControllerFoundFlag) {
                        break;
                    }
                }
            }
            // Falls back to a ShopController among this object's children, which may be null.
            if (!shopControllerFoundFlag) {
                shopController = GetComponentInChildren<ShopController>(true);
            }
        }

        public void ExitTutorial() {
            SetGameState(GameState.Game);
            Time.timeScale = 1f;
        }

        /// <summary>
        /// Moves to the first later panel whose state differs from the current one. For [Menu,
        /// Menu, SelectMode] with Menu at index 0, index 1 is skipped and SelectMode opens. Past
        /// the end, outside the game scene, it loads "game".
        /// </summary>
        public void ButtonNextPanel() {
            int currentPanelIdx = panels.IndexOf(currentPanel);
            int nextIdx = currentPanelIdx;
            while ((++nextIdx) < panels.Count) {
                if (panels[currentPanelIdx].state != panels[nextIdx].state) {
                    SetGameState(panels[nextIdx].state);
                    return;
                }
            }
            if (!SceneManager.GetActiveScene().name.Equals("game")) {
                loadingPanel.SetActive(true);
                SceneManager.LoadScene("game");
            }
        }

        /// <summary>
        /// Mirror of ButtonNextPanel going backwards; at the start of the list it does nothing.
        /// </summary>
        public void ButtonPrevPanel() {
            int currentPanelIdx = panels.IndexOf(currentPanel);
            int nextIdx = currentPanelIdx;
            while ((--nextIdx) >= 0) {
                if (panels[currentPanelIdx].state != panels[nextIdx].state) {
                    SetGameState(panels[nextIdx].state);
                    return;
                }
            }
        }

        /// <summary>
        /// Time.timeScale is global and survives scene loads, so it is reset to 1 before reloading;
        /// otherwise a paused game would reload frozen.
        /// </summary>
        public void ButtonRestart() {
            LANRIDORFlurry.Instance.pSetEventStr("Tap Replay PW");
            ResetProgress();
            Time.timeScale = 1f;
            SceneManager.LoadScene("game");
        }

        /// <summary>
        /// Levels are tracked per animal under "currentLevel" plus CURRENT_ANIMAL. With current 4
        /// and "levelMax" 5 it becomes 5; at 5 it stays 5 and the same level reloads. The log
        /// prints the stored value plus 1.
        /// </summary>
        public void ButtonNextLevel() {
            Debug.Log("<color=yellow><b>Уровень " + (PlayerPrefs.GetInt("currentLevel" + SaveManager.Instance.saveCell.CURRENT_ANIMAL) + 1).ToString() + " загружен</b></color>");

            Time.timeScale = 1f;

            //если ещё не дошли до последнего уровня, то игрой начинается следущий за текущим
            if (PlayerPrefs.GetInt("currentLevel" + SaveManager.Instance.saveCell.CURRENT_ANIMAL) < PlayerPrefs.GetInt("levelMax")) {
                PlayerPrefs.SetInt("currentLevel" + SaveManager.Instance.saveCell.CURRENT_ANIMAL, PlayerPrefs.GetInt("currentLevel" + SaveManager.Instance.saveCell.CURRENT_ANIMAL) + 1);
            }

            SceneManager.LoadScene("game");
        }

        public void ButtonMainMenu() {
            Time.timeScale = 1f;
            LANRIDORFlurry.Instance.pSetEventStr("Tap Main Menu PW");
            SceneManager.LoadScene("menu");
        }

        /// <summary>
        /// Pausing also asks GBNHZshow to show its "pause" item; resuming restores time and the
        /// Game state.
        /// </summary>
        public void ButtonPause(bool pauseOn) {

            if (pauseOn) {
                Time.timeScale = 0f;
                SetGameState(GameState.Pause);
                GBNHZshow.Instance.Show("pause");
            } else {
                Time.timeScale = 1f;
                LANRIDORFlurry.Instance.pSetEventStr("Tap Resume PW");
                SetGameState(GameState.Game);
            }
        }

        /// <summary>
        /// Interval ads are held while the shop is open and restarted when it closes, both only if
        /// GBNHZshow exists.
        /// </summary>
        public void ButtonShop(bool shopOn) {
            if (shopOn) {
                Time.timeScale = 0f;
                if (GBNHZshow.Instance) {
                    GBNHZshow.Instance.Show("shop");
                    GBNHZshow.Instance.PauseIntervalAd();
                }
                SetGameState(GameState.Shop);
            } else {
                Time.timeScale = 1f;
                if (GBNHZshow.Instance) {
                    GBNHZshow.Instance.StartIntervalAd();
                }
                SetGameState(GameState.Game);
            }
        }

        public void ButtonMap(bool mapOn) {

            if (mapOn) {
                UIController.Instance.mapController.OnOpen();
                Time.timeScale = 0f;
                GBNHZshow.Instance.Show("entermap");
                if (MapLegendController.Instance) {
                    MapLegendController.Instance.OpenMap();
                }
                SetGameState(GameState.Map);
            } else {
                Time.timeScale = 1f;
                SetGameState(GameState.Game);
            }
        }

        /// <summary>
        /// Stores the choice as 1 (missions) or 0 (free play) under "MissionsMode", then moves on
        /// as the next button does.
        /// </summary>
        public void ButtonSelectMode(bool missionMode) {
            LANRIDORFlurry.Instance.pSetEventStr("Start Mode " + (missionMode ? "Missions" : "Free Play"));
            PlayerPrefs.SetInt("MissionsMode", missionMode ? 1 : 0);
            ButtonNextPanel();
        }

        /// <summary>
        /// Passes taps on only while CoolTool.cheats is set and a Cheats instance exists.
        /// </summary>
        public void TapEnableCheats(bool left) {
            if (CoolTool.cheats && Cheats.Instance != null) {
                Cheats.Instance.TapEnableCheats(left);
            }
        }
        public void _FlurryEvent(string eventName) {
            LANRIDORFlurry.Instance.pSetEventStr(eventName);
        }

        /// <summary>
        /// The level's coins go into saveCell.MONEY only; scores and the display are not changed
        /// and nothing is saved here.
        /// </summary>
        public void Win() {
            Time.timeScale = 0f;
            int stars = 0;
            //После завершения уровня монетки заработанные передаются
            //на аккаунт пользователя.
            if (SaveManager.Instance && SaveManager.Instance.saveCell) {
                SaveManager.Instance.saveCell.MONEY += ScoresOnCurrentLevel;
            }
            SetGameState(GameState.Win);
            stars = SetStars();
            // Keeps the best result per level: a stored 2 is not replaced by a new 1, but is
            // replaced by a 3.
            if (PlayerPrefs.GetInt("levelStars" + PlayerPrefs.GetInt("levelCurrent").ToString()) < stars) {
                PlayerPrefs.SetInt("levelStars" + PlayerPrefs.GetInt("levelCurrent").ToString(), stars);
            }
        }

        /// <summary>
        /// Turns the level's coins into 1 to 3 stars and shows them. Example: 250 coins gives 2,
        /// lighting slots 0 and 1 and dimming slot 2. Below 200, including 0, it still gives 1.
        /// </summary>
        private int SetStars() {
            int stars = 0;
            if (ScoresOnCurrentLevel >= 300) {
                stars = 3;
            } else if (ScoresOnCurrentLevel >= 200) {
                stars = 2;
            } else {
                stars = 1;
            }

            for (int i = 0; i < stars; i++) {
                starsEnabled[i].SetActive(true);
                starsDisabled[i].SetActive(false);
            }
            for (int i = stars; i < 3; i++) {
                starsEnabled[i].SetActive(false);
                starsDisabled[i].SetActive(true);
            }
            return stars;
        }

        public void Lose() {
            Time.timeScale = 0f;
            SetGameState(GameState.Lose);
            if (IsAngryAnimal) {
                CalculateRecords();
            }
        }

        /// <summary>
        /// Payout example: meters 100 gives 50, killedReward 30 gives 30, spawnedAnimals 3 gives 7
        /// (7.5 truncated), for 87 in total. The total is shown and then credited through AddMoney.
        /// </summary>
        private void CalculateRecords() {
            RecordsCounter recordCounter = RecordsCounter.Instance;
            int meters = (int)(recordCounter.meters * 0.5f);
            int kills = (int)(recordCounter.killedReward);
            int spawned = (int)(recordCounter.spawnedAnimals * 2.5f);
            ScoresOnCurrentLevel = meters + kills + spawned;
            UIController.Instance.ShowTotalRecords(
                (int)recordCounter.meters,
                recordCounter.killedAnimals,
                recordCounter.spawnedAnimals,
                ScoresOnCurrentLevel);

            AddMoney(ScoresOnCurrentLevel);
        }

        /// <summary>
        /// Needs cam.targetTexture to be set. Returns a new Texture2D that the caller owns, and
        /// restores the previously active RenderTexture.
        /// </summary>
        private Texture2D RTImage(Camera cam) {
            // The Render Texture in RenderTexture.active is the one
            // that will be read by ReadPixels.
            var currentRT = RenderTexture.active;
            RenderTexture.active = cam.targetTexture;

            // Render the camera's view.
            cam.Render();

            // Make a new texture and read the active Render Texture into it.
            Texture2D image = new Texture2D(cam.targetTexture.width, cam.targetTexture.height);
            image.ReadPixels(new Rect(0, 0, cam.targetTexture.width, cam.targetTexture.height), 0, 0);
            image.Apply();

            // Replace the original active Render Texture.
            RenderTexture.active = currentRT;
            return image;
        }

        /// <summary>
        /// Every panel is switched on or off. A matching panel is also filtered by interface type
        /// (Any or the current one) when an InterfaceChanger exists. Each enabled match becomes
        /// currentPanel and restarts music in list order, so the last match wins. An object shared
        /// by several panels ends in the state set by the last panel holding it.
        /// </summary>
        public void SetGameState(GameState _state) {
            state = _state;

            foreach (Panel item in panels) {
                bool enable = (item.state == state);
                if (InterfaceChanger.Instance != null) {
                    if (enable) {
                        enable = (item.interfaceType == InterfaceTypes.Any || item.interfaceType == interfaceChanger.interfaceType);
                    }
                }
                foreach (GameObject go in item.gameObjects) {
                    if (go != null) {
                        go.SetActive(enable);
                    }
                }
                if (enable) {
                    if (currentPanel != null) {
                        SetCanvasBackground(item);
                    }
                    currentPanel = item;
                    SoundManager.PlayMusic(
                        music[currentPanel.targetMusicIndex],
                        1f,
                        true,
                        true,
                        0.5f,
                        0.5f);
                }
            }
        }

        /// <summary>
        /// Runs only when both cameras are assigned. Going from a main-camera panel to one without
        /// it renders the main camera into mainScreenRenderTexture, which the RawImage then shows,
        /// freezing the last game frame behind the overlay. The cameras and the image are then
        /// switched for the new panel.
        /// </summary>
        void SetCanvasBackground(Panel panel) {
            if (cameraMain != null && otherCamera != null) {
                if (currentPanel.useMainCam && !panel.useMainCam) {
                    cameraMain.targetTexture = mainScreenRenderTexture;
                    cameraMain.Render();
                    Destroy(tempTexture2D);
                    tempTexture2D = RTImage(cameraMain);
                    cameraMain.targetTexture = null;
                    backgroundCamImage.texture = mainScreenRenderTexture;
                }
                cameraMain.gameObject.SetActive(panel.useMainCam);
                otherCamera.gameObject.SetActive(!panel.useMainCam);
                backgroundCamImage.gameObject.SetActive(!panel.useMainCam);
            }
        }

        public void PaidResurrect() {
        }

        /// <summary>
        /// Returns to play: Game state, normal time, then Health.Resurrect on the player.
        /// </summary>
        public void Resurrect() {
            SetGameState(GameState.Game);
            Time.timeScale = 1f;
            Health hero = Player.Instance.GetAbility<Health>();
            hero.Resurrect();
        }

        /// <summary>
        /// Используется для блокировки кнопки покупки или визуального оповещения о нехватке средтв.
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        public bool Buy(int price) {

            if (scores >= price) {
                scores -= price;
                SaveManager.Instance.saveCell.MONEY = scores;
                PlayerPrefs.SetInt("scores", scores);
                UIController.Instance.SetMoney(scores);
                return true;
            } else {
                if (noMoneyPanel) {
                    noMoneyPanel.SetActive(true);
                }
                return false;
            }
        }

        /// <summary>
        /// Начисляет монетки на аккаунт игрока и сохраняет их.
        /// </summary>
        /// <param name="add"></param>
        public void AddMoney(int add) {
            // Overwrites saveCell.MONEY with scores instead of adding to it, then saves and
            // updates PlayerPrefs and the UI.
            scores += add;
            SaveManager.Instance.saveCell.MONEY = scores;
            SaveManager.Instance.SaveData();
            PlayerPrefs.SetInt("scores", scores);
            UIController.Instance.SetMoney(scores);
        }

        /// <summary>
        /// Информация для игрока, появляется над кнопкой.
        /// </summary>
        /// <param name="info"></param>
        public void ShowInfo(string info) {
            // Stopping the previous run lets a new message restart the full display time.
            if (infoCoroutine != null) {
                StopCoroutine(infoCoroutine);
            }
            infoCoroutine = StartCoroutine(ShowInfoCoroutine(info));
        }

        /// <summary>
        /// Uses real time, so it also runs while timeScale is 0. Text stays opaque white for 3
        /// seconds, then alpha falls from 1 to 0 over one second (0.75 at 0.25 seconds) and ends at
        /// exactly 0.
        /// </summary>
        private IEnumerator ShowInfoCoroutine(string info) {
            infoText.text = info;
            Color color = Color.white;
            infoText.color = color;
            yield return new WaitForSecondsRealtime(3f);
            var realTimeSinceStartup = Time.realtimeSinceStartup;
            while (realTimeSinceStartup + 1f > Time.realtimeSinceStartup && color.a > 0) {
                color.a = realTimeSinceStartup + 1f - Time.realtimeSinceStartup;
                infoText.color = color;
                yield return 0;
            }
            color.a = 0;
            infoText.color = color;
        }

        /// <summary>
        /// Sets only the local flag; while settings.isAngryAnimal is true, IsAngryAnimal stays
        /// true.
        /// </summary>
        public void SetAngryAnimal(bool isAngryAnimal) {
            this.isAngryAnimal = isAngryAnimal;
        }

        int garbageCollectorHelper = 0;
    }
}
