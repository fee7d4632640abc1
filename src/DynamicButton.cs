/*
 * Exposes whether a UI element is held down; the flag is set on pointer down and cleared on
 * pointer up, so other scripts can poll it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DynamicButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool isStillBeingPressed;

    public void OnPointerDown(PointerEventData data)
    {
        isStillBeingPressed = true;
    }

    public void OnPointerUp(PointerEventData data)
    {
        isStillBeingPressed = false;
    }
}
