/*
 * Grows a UI element toward toScale while the pointer is over it and shrinks it back toward
 * defaultScale when the pointer leaves, stepping both axes by speedVector every delay seconds
 * after an animationTime wait; each pointer event cancels the opposite repeat.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonAnimationController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Vector2 defaultScale;
    public Vector2 toScale;
    public float delay;
    public float speedVector;
    public float animationTime;

    void Scaling()
    {
        // Only x is compared, and steps can overshoot: from 1.0 by 0.15 toward 1.2, the scale
        // stops at 1.3.
        if (transform.localScale.x < toScale.x)
        {
            transform.localScale = new Vector2(transform.localScale.x + speedVector, transform.localScale.y + speedVector);
        }
        else
        {
            CancelInvoke("Scaling");
        }
    }

    void DeScaling()
    {
        if (transform.localScale.x > defaultScale.x)
        {
            transform.localScale = new Vector2(transform.localScale.x - speedVector, transform.localScale.y - speedVector);
        }
        else
        {
            CancelInvoke("DeScaling");
        }
    }

    void OnEnable()
    {
        // Resets the scale on enable so an unfinished animation does not persist.
        transform.localScale = defaultScale;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        CancelInvoke("DeScaling");
        InvokeRepeating("Scaling", animationTime, delay);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        CancelInvoke("Scaling");
        InvokeRepeating("DeScaling", animationTime, delay);
    }
}
