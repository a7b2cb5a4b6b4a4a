/*
 * Builds the map legend for the active interface type and manages map marks placed above tracked
 * objects. Awake reads the type from InterfaceChanger, shows only the matching legend panel and
 * fills it from that panel's LegendPoint entries. CreateMapMark spawns marks styled from the same
 * entries and tracks them; for animals with Health, DeleteMapMark drops the entry on death.
 * OpenMap lowers marks that sit at or above the map camera and resets their rotation.
 * currentMapPanel is set only when Awake finds a matching panel, and HasType and CreateMapMark
 * read it directly.
 */
using System;
using CowsomizePlugin;
using HomeSurvival2;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapLegendController : MonoBehaviour
{
    private static MapLegendController instance;
    public InterfaceChanger interfaceChanger;
    public List<MapPanel> LegendPanels;
    InterfaceTypes interfaceType;
    MapPanel currentMapPanel;

    public static MapLegendController Instance
    {
        // Finds the controller in the scene on first access and caches it; nothing here assigns it
        // from Awake.
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MapLegendController>();
            }
            return instance;
        }
    }

    /// <summary>
    /// These are the tracked marks: CreateMapMark adds every mark it makes, and only DeleteMapMark
    /// removes entries, for animals.
    /// </summary>
    List<MapObject> mapObjectsList = new List<MapObject>();

    /// <summary>
    /// Links a spawned mark to the transform it was placed above and, when one is found, to the
    /// Animal under that transform.
    /// </summary>
    [Serializable]
    public class MapObject
    {
        public Animal objectAnimal;
        public Transform mapMark;
        public Transform mapObjectTransform;
        public LegendPointType objectType;
        public bool isPlayer;
    }
    /// <summary>
    /// One legend entry: the sprite is used when set, and the color only when the sprite is empty.
    /// </summary>
    [Serializable]
    public struct LegendPoint
    {
        public LegendPointType pointType;
        public Sprite pointSprite;
        public Color pointColor;
        public string pointDescription;


    }
    /// <summary>
    /// Per-interface setup: the panel to show, its legend entries, the template cloned for each
    /// legend row and the template cloned for each map mark.
    /// </summary>
    [Serializable]
    public class MapPanel
    {
        public GameObject legendPanel;
        public InterfaceTypes interfaceType;
        public LegendPoint[] mapMarks;
        public GameObject templateLegendPoint;
        public GameObject MapMarkTemplate;
    }

    public Transform MapMarksContainer;//родительский объект для контейнеров с иконками на миникарте
    public Transform MapCamTransform;
    Quaternion zeroRotation = Quaternion.identity;

    void Awake()
    {
        // When no changer is assigned, the singleton is used if it already exists at this point.
        if (interfaceChanger == null && InterfaceChanger.Instance != null)
        {
            interfaceChanger = InterfaceChanger.Instance;
        }
        if (interfaceChanger != null && LegendPanels.Count > 0)
        {
            interfaceType = interfaceChanger.interfaceType;
            foreach (var panel in LegendPanels)
            {
                if (panel != null)
                {
                    // Every non-null panel is toggled; if several share the type, the last one
                    // becomes current.
                    var isCurrent = panel.interfaceType == interfaceType;
                    panel.legendPanel.SetActive(isCurrent);
                    if (isCurrent)
                    {
                        currentMapPanel = panel;
                    }
                }
            }

            if (currentMapPanel != null)
            {
                CreateLegend();
            }
        }
    }
    void CreateLegend()
    {
        // Each entry clones the template row, sets its image and its " - description" text, and
        // parents the clone under the panel; the template is then hidden so only the clones show.
        if (currentMapPanel.templateLegendPoint != null && currentMapPanel.mapMarks.Length > 0)
        {
            foreach (var point in currentMapPanel.mapMarks)
            {
                var newPoint = Instantiate(currentMapPanel.templateLegendPoint);
                var pointImage = newPoint.GetComponentInChildren<Image>();
                if (pointImage)
                {
                    if (point.pointSprite != null)
                    {
                        pointImage.sprite = point.pointSprite;
                    }
                    else
                    {
                        pointImage.color = point.pointColor;
                    }
                }
                var pointText = newPoint.GetComponentInChildren<Text>();
                if (pointText)
                {
                    pointText.text = " - " + point.pointDescription;
                }
                newPoint.transform.SetParent(currentMapPanel.legendPanel.transform);
                // SetParent keeps world transform by default, so scale is reset to one after
                // reparenting.
                newPoint.transform.localScale = Vector3.one;
            }
            currentMapPanel.templateLegendPoint.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true on the first entry of that type in the current panel; otherwise returns false
    /// after scanning all entries.
    /// </summary>
    public bool HasType(LegendPointType pointType)
    {
        for (int i = 0; i < currentMapPanel.mapMarks.Length; i++)
        {
            if (currentMapPanel.mapMarks[i].pointType == pointType)
            {
                return true;
            }
        }
        return false;
    }

    public void OpenMap() //функция перерасчета позиции легенды отображения в зависимости от положения карты
    {
        if (MapCamTransform != null)
        {
            for (int i = 0; i < mapObjectsList.Count; i++)
            {
                if (mapObjectsList[i] != null && mapObjectsList[i].mapMark)
                {
                    var position = mapObjectsList[i].mapMark.position;
                    // A mark at or above the map camera is set to five units below it; for
                    // example, camera at 200 and mark at 210 gives 195. Marks already below keep
                    // their height.
                    if (position.y >= MapCamTransform.position.y)
                    {
                        mapObjectsList[i].mapMark.position = new Vector3(mapObjectsList[i].mapMark.position.x,
                            MapCamTransform.position.y - 5, mapObjectsList[i].mapMark.position.z);
                    }
                    // Rotation is reset for every tracked mark, whether or not it was moved.
                    mapObjectsList[i].mapMark.localRotation = zeroRotation;
                }
            }
        }
    }

    /// <summary>
    /// height is added to the target's Y; MapMarkCreater passes the camera height minus 50.
    /// </summary>
    public void CreateMapMark(LegendPointType pointType, Transform targetPos, float height = 100)
    {
        if (currentMapPanel.MapMarkTemplate != null && targetPos != null)
        {
            var newMarkPoint =
                Instantiate(currentMapPanel.MapMarkTemplate, targetPos.position + new Vector3(0, height, 0), Quaternion.identity);
            if (MapMarksContainer != null)
            {
                newMarkPoint.transform.SetParent(MapMarksContainer);
            }
            //если нужно создать маркер для animal: находим его и запоминаем
            var newMapObject = new MapObject();
            newMapObject.mapMark = newMarkPoint.transform;
            newMapObject.mapObjectTransform = targetPos;
            newMapObject.objectType = pointType;

            var pointSprite = newMarkPoint.GetComponentInChildren<SpriteRenderer>();
            var pointMesh = newMarkPoint.GetComponentInChildren<MeshRenderer>();
            // Styling uses the first legend entry of the same type. A SpriteRenderer gets that
            // entry's sprite, or its color when the sprite is empty; otherwise a MeshRenderer gets
            // the color. Without a matching entry, the template's look is kept.
            if (pointSprite != null || pointMesh != null)
            {
                if (currentMapPanel.mapMarks.Length > 0)
                {
                    for (int i = 0; i < currentMapPanel.mapMarks.Length; i++)
                    {
                        if (currentMapPanel.mapMarks[i].pointType == pointType)
                        {
                            if (pointSprite != null)
                            {
                                if (currentMapPanel.mapMarks[i].pointSprite != null)
                                {
                                    pointSprite.sprite = currentMapPanel.mapMarks[i].pointSprite;
                                }
                                else
                                {
                                    pointSprite.color = currentMapPanel.mapMarks[i].pointColor;
                                }
                            }
                            else if (pointMesh != null)
                            {
                                // Reading .material gives this renderer its own material instance,
                                // so each mark's color is independent.
                                pointMesh.material.color = currentMapPanel.mapMarks[i].pointColor;
                            }
                            break;
                        }
                    }
                }
            }

            // Searches the target and its children, inactive ones included, for an Animal.
            var objectAnimal = targetPos.GetComponentInChildren<Animal>(true);
            if (objectAnimal != null)
            {
                newMapObject.isPlayer = (objectAnimal == Player.Instance);
                newMapObject.objectAnimal = objectAnimal;
                objectAnimal.mapMark = newMarkPoint;
                var objectAnimalHealth = objectAnimal.GetAbility<Health>();
                if (objectAnimalHealth != null)
                {
                    // Subscribing to Death lets the tracking entry be dropped when the animal
                    // dies.
                    objectAnimalHealth.Death += DeleteMapMark;
                }
            }
            // Every created mark is tracked, animal or not, so OpenMap adjusts it.
            mapObjectsList.Add(newMapObject);
        }
    }
    /// <summary>
    /// Unsubscribes first, then removes only the first tracked entry for that animal. The break
    /// ends the foreach right after the list changes, and the mark's GameObject is left in place.
    /// </summary>
    public void DeleteMapMark(Health objectAnimalHealth, string source)
    {
        if (objectAnimalHealth != null)
        {
            objectAnimalHealth.Death -= DeleteMapMark;
            var animal = objectAnimalHealth.animal;
            if (animal != null)
            {
                foreach (var mapObject in mapObjectsList)
                {
                    if (mapObject.objectAnimal != null && mapObject.objectAnimal.Equals(animal))
                    {
                        mapObjectsList.Remove(mapObject);
                        break;
                    }
                }
            }
        }
    }
}
