/*
 * Halves the RectTransform's anchored y at Start when ChangeBackground.ratio is below 1.66,
 * leaving x unchanged.
 */
using UnityEngine;

public class buildPlansh : MonoBehaviour
{
    void Start()
    {
        if (ChangeBackground.ratio < 1.66f)
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, GetComponent<RectTransform>().anchoredPosition.y / 2);
        }
    }
}
