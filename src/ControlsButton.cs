/*
 * Forwards Unity pointer events on a UI element to optional callbacks, passing the event data and
 * the button itself. The active flag turns true on down or enter and false on up or exit, so it
 * reflects whichever of those happened last.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ControlsButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Action<PointerEventData, ControlsButton> Drag;
    public Action<PointerEventData, ControlsButton> PointerUp;
    public Action<PointerEventData, ControlsButton> PointerDown;
    public Action<PointerEventData, ControlsButton> PointerEnter;
    public Action<PointerEventData, ControlsButton> PointerExit;

    public bool active;
    public bool forward;

    public void OnDrag(PointerEventData data)
    {
        // Drag leaves active unchanged.
        if (Drag != null) Drag(data, this);
    }

    public void OnPointerUp(PointerEventData data)
    {
        active = false;
        if (PointerUp != null) PointerUp(data, this);
    }

    public void OnPointerDown(PointerEventData data)
    {
        active = true;
        if (PointerDown != null) PointerDown(data, this);
    }

    public void OnPointerEnter(PointerEventData data)
    {
        active = true;
        if (PointerEnter != null) PointerEnter(data, this);
    }

    public void OnPointerExit(PointerEventData data)
    {
        active = false;
        if (PointerExit != null) PointerExit(data, this);
    }
}
