/*
 * Spawns groups of prefabs at the children of point containers, keeps them topped up, and exposes
 * the shared GamePrefabsSO asset. Awake uses the saved current animal to choose groups: when its
 * home prefab is known, only the matching home group spawns and food groups follow the saved
 * hunter flag. Herbivore-only groups also require a herbivore. Start then runs a half-second loop
 * that checks one spawned object per group, freeing its point once it is gone. Find and FindAll
 * search every group's prefab list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class GamePrefabs : MonoBehaviour
{
    private static GamePrefabs instance;
    public static GamePrefabs Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<GamePrefabs>();
            }

            return instance;
        }
    }

    [SerializeField]
    private GamePrefabsSO prefabs;
    /// <summary>
    /// Requires a GamePrefabs component in the scene.
    /// </summary>
    public static GamePrefabsSO Prefabs { get { return Instance.prefabs; } }

    public enum ItemtType
    {
        FOOD,
        HOME,
        ANOTHER,
    }

    [Serializable]
    public class GameItem
    {
        public string name;
        public bool spawn = true;
        public bool onlyForHerbivore;

        public ItemtType type = ItemtType.ANOTHER;
        
        [Prefix("Тэг для спауна", "Выставляется при спауне объекта. Не изменяет тэг, если строка пуста.", PrefixAttribute.PrefixType.Show)]
        public string tag;

        public List<Object> items;

        [Prefix("Контейнер точек", null, PrefixAttribute.PrefixType.Show)]
        public Transform pointsContainer;
        [HideInInspector]
        public Transform container;
        [HideInInspector]
        public Transform[] points;

        [Prefix("Спаун сразу по всем точкам", null, PrefixAttribute.PrefixType.Show)]
        public bool spawnAll = true;
        [Prefix("Количество элементов для спауна", null, PrefixAttribute.PrefixType.Show)]
        public int spawnCount;
        [Prefix("Поддерживать количество", null, PrefixAttribute.PrefixType.Show)]
        public bool keepCount;
        [Prefix("Случайный поворот по Y", null, PrefixAttribute.PrefixType.Show)]
        public bool randomYRotation = true;

        private int checkIndex;

        private List<Spawned> spawned;
        private List<Transform> usefulPoints;

        public class Spawned
        {
            public GameObject go;
            public Transform point;

            public Spawned(GameObject _go, Transform _point)
            {
                go = _go;
                point = _point;
            }
        }

        public void Spawn()
        {
            // Points are re-read on every call, but the container and lists are created only on
            // the first call, so later calls keep the existing occupancy.
            points = pointsContainer.Childs();

            if (container == null) {
                container = new GameObject(name).transform;
                container.parent = GamePrefabs.Instance.transform;

                usefulPoints = new List<Transform>(points);

                spawned = new List<Spawned>();
            }

            if (spawnAll) {
                for (int i = 0; i < points.Length; i++) {
                    SpawnItem(points[i]);
                }
            }
            else {
                // Random mode draws spawnCount points from the free list, and each spawn takes its
                // point out of that list.
                for (int i = 0; i < spawnCount; i++) {
                    SpawnItem(usefulPoints.RandomItem());
                }
            }
        }

        private void SpawnItem(Transform point)
        {
            // With randomYRotation on, the point's own rotation is ignored.
            var rotation = (randomYRotation) ? QuaternionExtensions.RandomYRotation() : point.rotation;
            var go = Instantiate(items.RandomItem(), point.position, rotation) as GameObject;
            go.transform.parent = container;

            if (!Equals(tag, string.Empty)) {
                go.tag = tag;
            }

            spawned.Add(new Spawned(go, point));
            // Removing the point keeps random spawns off occupied points.
            usefulPoints.Remove(point);
        }

        /// <summary>
        /// Objects created here are not added to spawned, so CheckSpawned never replaces them.
        /// </summary>
        public TSpawned CreateNewWithParent<TSpawned>(Transform parent) where TSpawned : MonoBehaviour
        {
            // Without random rotation, the object gets identity local rotation rather than a
            // point's rotation.
            var rotation = (randomYRotation) ? QuaternionExtensions.RandomYRotation() : Quaternion.identity;
            var go = Instantiate(items.RandomItem(), parent) as GameObject;
            var cmpt = go.GetComponent<TSpawned>();
            go.transform.localRotation = rotation;
            go.transform.localPosition = Vector3.zero;

            if (!Equals(tag, string.Empty)) {
                go.tag = tag;
            }

            return cmpt;
        }

        public TSpawned CreateNewWithParent<TSpawned>(Transform parent, Vector3 localPosition) where TSpawned : MonoBehaviour
        {
            var cmpt = CreateNewWithParent<TSpawned>(parent);
            // The offset is added to the zero local position set above, so it becomes the final
            // local position.
            cmpt.transform.localPosition += localPosition;
            return cmpt;
        }

        /// <summary>
        /// Checks one entry per call. Once the index passes the end, it resets to 0 and that call
        /// checks nothing. A destroyed object frees its point; with keepCount, a replacement is
        /// spawned first on another free point. Example: with entry 1 destroyed, it is removed and
        /// the index stays 1, so the next call checks the entry that moved into slot 1.
        /// </summary>
        public void CheckSpawned()
        {
            if (checkIndex < 0 || checkIndex >= spawned.Count) {
                checkIndex = 0;
                return;
            }

            if (spawned[checkIndex].go == null) {
                if (keepCount && usefulPoints.Count > 0) {
                    SpawnItem(usefulPoints.RandomItem());
                }

                usefulPoints.Add(spawned[checkIndex].point);
                spawned.RemoveAt(checkIndex);
                checkIndex--;
            }

            checkIndex++;
        }
    }


    public List<GameItem> items;

    private string sceneName;
    private bool isHerbivore;

    /// <summary>
    /// One shared wait instruction is reused on every loop pass.
    /// </summary>
    private YieldInstruction checkWait = new WaitForSeconds(0.5f);

    private void Awake()
    {
        // The menu scene skips all spawning, and Start checks the same name.
        sceneName = SceneManager.GetActiveScene().name.ToLower();
        if (sceneName.Equals("menu")) {
            return;
        }

        if (SaveManager.Instance && SaveManager.Instance.saveCell) {
            GameObject home = null;
            // The current animal is looked up by its upper-cased name.
            var currentAnimalName = SaveManager.Instance.saveCell.Animals[SaveManager.Instance.saveCell.CURRENT_ANIMAL].name.ToUpper();

            if (SaveManager.Instance.animalKindsDictionary != null && SaveManager.Instance.animalKindsDictionary.ContainsKey(currentAnimalName)) {
                home = SaveManager.Instance.animalKindsDictionary[currentAnimalName].homePrefab;
                isHerbivore = !SaveManager.Instance.animalKindsDictionary[currentAnimalName].isHunter;
            }

            if (home != null) {
                foreach (var item in items) {
                    if (item.type == ItemtType.HOME) {
                        // A home group spawns only if its first item is this animal's home prefab.
                        item.spawn = item.items[0].Equals(home);
                    }
                    else if (item.type == ItemtType.FOOD) {
                        item.spawn = !SaveManager.Instance.saveCell.Animals[SaveManager.Instance.saveCell.CURRENT_ANIMAL].isHunter;
                    }
                }
            }
        }

        foreach (var item in items) {
            if (item.spawn) {
                // isHerbivore stays false without save data or a dictionary entry, so
                // herbivore-only groups are skipped in that case.
                if (isHerbivore || !item.onlyForHerbivore) {
                    item.Spawn();
                }
            }
        }
    }

    private void Start()
    {
        if (sceneName.Equals("menu")) {
            return;
        }

        // Car points are written into the shared asset at runtime.
        if (prefabs.carPointsContainer != null) {
            prefabs.carPoints = prefabs.carPointsContainer.Childs();
        }

        StartCoroutine(CheckPrefabs());
    }

    private IEnumerator CheckPrefabs()
    {
        while (true) {
            yield return checkWait;
            foreach (var item in items) {
                if (item.spawn) {
                    if (isHerbivore || !item.onlyForHerbivore) {
                        item.CheckSpawned();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first match, searching groups in order. The cast throws if that match is not a
    /// T.
    /// </summary>
    public T Find<T>(Predicate<Object> match) where T : Object
    {
        foreach (var item in items) {
            T def = (T)item.items.Find(match);
            if (def) {
                return def;
            }
        }

        return null;
    }

    /// <summary>
    /// Collects matches from every group, keeping duplicates that appear across groups.
    /// </summary>
    public List<Object> FindAll(Predicate<Object> match)
    {
        var list = new List<Object>();

        foreach (var item in items) {
            list.AddRange(item.items.FindAll(match));
        }

        return list;
    }
}
