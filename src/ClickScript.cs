using UnityEngine;
using UnityEngine.EventSystems;

public class ClickScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// True while the pointer is down on this button.
    /// </summary>
    public bool clickedIs;

    public void OnPointerDown(PointerEventData eventData)
    {
        clickedIs = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        clickedIs = false;
    }
}
