/*
 * On Start, asks the legend controller for a mark of ObjectType placed 50 units below the map
 * camera height.
 */
using UnityEngine;

public class MapMarkCreater : MonoBehaviour
{
    public LegendPointType ObjectType;

    void Start()
    {
        if(MapLegendController.Instance != null && MapController.Instance != null)
        {
            MapLegendController.Instance.CreateMapMark(ObjectType, transform, MapController.Instance.cameraHeight - 50);
        }
    }
}
