using UnityEngine;

/// <summary>
/// The map screen: a top-down camera put above the player when the map opens.
/// </summary>
public class MapController : MonoBehaviour
{
    private static MapController instance;
    public static MapController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MapController>();
            }
            return instance;
        }
    }

    public float cameraHeight = 100;
    public Camera mapCamera;

    public void OnOpen()
    {
        var playerPosition = Player.Instance.transform.position;
        mapCamera.transform.position = new Vector3(playerPosition.x, cameraHeight, playerPosition.z);
    }
}
