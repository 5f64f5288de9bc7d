/*
 * Evaluates one level goal each time MissionsController calls MissionCheck, which happens every
 * frame. It reads shared state from Timer, Finish, Massive and Array, swaps its own images to show
 * success or failure, and raises a notification. Time and bonus goals destroy this component on
 * success, so they are no longer checked. The detail-count goal keeps the component and records
 * its result in passed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Mission : MonoBehaviour
{
    public enum MissionType { Time, CountDetails, Bonuses}
    public MissionType missionType = MissionType.Time;
    public int countBonuses;
    public int countDetails;
    public Sprite checkOut;
    public Sprite background;
    public Sprite checkIn;
    public Sprite grayGround;
    [HideInInspector]
    public int time;
    public Notifications notifications;
    public string missionText;
    /// <summary>
    /// check marks that the detail-count goal has been judged this run. Massive.Restart clears it
    /// along with isFail.
    /// </summary>
    public bool check = false;
    public bool passed = false;
    public bool isFail = false;

    public void MissionCheck()
    {
        if (missionType == MissionType.Time)
        {
            // Succeeds only once the level is finished within time. While playing past the limit,
            // the failure notice fires once, guarded by isFail.
            if(Timer.time <= time && Finish.finished)
            {
                transform.GetComponent<Image>().sprite = background;
                transform.Find("Image").GetComponent<Image>().sprite = checkOut;
                notifications.ShowNotification(missionText);
                Destroy(this);
            }
            else if(Massive.isPlaying && Timer.time > time && !isFail)
            {
                notifications.ShowFailNotification(missionText);
                isFail = true;
            }
        }
        else if(missionType == MissionType.Bonuses)
        {
            // Needs an exact match with the collected bonus count.
            if(Array.checkBonuses == countBonuses)
            {
                transform.GetComponent<Image>().sprite = background;
                transform.Find("Image").GetComponent<Image>().sprite = checkOut;
                notifications.ShowNotification(missionText);
                Destroy(this);
            }
            else if (Finish.isRun && !isFail)
            {
                notifications.ShowFailNotification(missionText);
                isFail = true;
            }
        }
        else if (missionType == MissionType.CountDetails && !check && Massive.isPlaying)
        {
            // Judged once per run. For example, with countDetails 5, a car of 4 parts passes and a
            // car of 6 fails.
            if (Massive.detailCount <= countDetails)
            {
                check = true;
                transform.GetComponent<Image>().sprite = background;
                transform.Find("Image").GetComponent<Image>().sprite = checkOut;
                notifications.ShowNotification(missionText);
                passed = true;
            }
            else if(!isFail)
            {
                transform.GetComponent<Image>().sprite = grayGround;
                transform.Find("Image").GetComponent<Image>().sprite = checkIn;
                notifications.ShowFailNotification(missionText);
                check = true;
                passed = false;
                isFail = true;
            }
        }
    }
}
