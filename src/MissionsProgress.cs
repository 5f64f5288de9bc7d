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
        float k = 0;
        float k1 = 0;
        float temp = 0;
        for (int i = 0; i < missionsList.childCount; i++)
        {
            if (missionsList.GetChild(i).GetComponent<Mission>() == null || missionsList.GetChild(i).GetComponent<Mission>().passed) temp++;
        }
        k = temp / missionsList.childCount * 100f;
        k1 = temp / missionsList.childCount;
        percent.text = Mathf.Round(k) + "% 完成";
        fill.fillAmount = k1;
    }
}
