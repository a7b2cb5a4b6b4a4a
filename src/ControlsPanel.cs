/*
 * Turns pointer drags into a per-frame vector. Drag adds up the movement, and Update scales that
 * sum by multiplier over screen height and then clears it. PointerDown must run first so that
 * lastPoint holds the start position.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class ControlsPanel : MonoBehaviour
{
    private static ControlsPanel instance;
    public static ControlsPanel Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<ControlsPanel>();
            }

            return instance;
        }
    }
    [Space]
    public Vector3 currentVector;
    public bool active { get; private set; }
    public float multiplier = 5;

    private Vector2 deltaVector2;
    private Vector2 lastPoint;

    public void PointerDown(BaseEventData eventData)
    {
        var ped = eventData as PointerEventData;
        lastPoint = ped.position;
        active = true;
    }

    public void Drag(BaseEventData eventData)
    {
        var ped = eventData as PointerEventData;
        // The delta is previous minus current, so moving from x 500 to x 510 adds -10.
        deltaVector2 += (lastPoint - ped.position);
        lastPoint = ped.position;
        active = true;
    }

    public void PointerExit(BaseEventData eventData)
    {
        active = false;
        currentVector = Vector3.zero;
    }

    public void Update()
    {
        // Example: a sum of (-10, 0) with multiplier 5 and screen height 1000 gives (-0.05, 0, 0).
        currentVector = multiplier * deltaVector2 / Screen.height;
        deltaVector2 = Vector2.zero;
    }
}
