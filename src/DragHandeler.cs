using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A block's drag handler. Dropped on an empty grid slot (one of Massive.slots) the block stays
/// there and counts in Massive.matches; dropped anywhere else it goes back to the slot it started in.
/// </summary>
public class DragHandeler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    Transform startParent;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (startParent == null)
        {
            startParent = transform.parent;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GameObject slot = eventData.pointerEnter;
        bool placed = transform.parent != startParent;
        if (slot != null && System.Array.IndexOf(FindObjectOfType<Massive>().slots, slot) >= 0 && slot.transform.childCount == 0)
        {
            if (!placed) Massive.matches++;
            transform.SetParent(slot.transform);
            transform.localPosition = Vector3.zero;
        }
        else
        {
            if (placed) Massive.matches--;
            toStartParent();
        }
    }

    public void toStartParent()
    {
        transform.SetParent(startParent);
        transform.localPosition = Vector3.zero;
    }
}
