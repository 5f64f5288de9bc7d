/*
 * Shows mission completion as a percentage label and a fill bar, worked out from the sibling
 * Missions_list each time this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionsProgress : MonoBehaviour
{
    Text percent;
    Image fill;
    Transform missionsList;
    private void Awake()
    {
        
        percent = transform.Find("text").GetComponent<Text>();
        fill = transform.Find("fill").GetComponent<Image>();
        missionsList = transform.parent.Find("Missions_list");
    }
    private void OnEnable()
    {
        float donePercent = 0;
        float doneFraction = 0;
        float doneCount = 0;
        for (int i = 0; i < missionsList.childCount; i++)
        {
            // A child counts as done if it has no Mission, as happens after a mission destroys its
            // component, or if its mission passed. With 3 children and 2 done, the label shows 67
            // and the fill is about 0.67.
            if (missionsList.GetChild(i).GetComponent<Mission>() == null || missionsList.GetChild(i).GetComponent<Mission>().passed) doneCount++;
        }
        donePercent = doneCount / missionsList.childCount * 100f;
        doneFraction = doneCount / missionsList.childCount;
        percent.text = Mathf.Round(donePercent) + "% 完成";
        fill.fillAmount = doneFraction;
    }
}
