/*
 * Shows one notification panel in a success or failure style with a message, and hides it timeNot
 * seconds later. instance holds the last Notifications object to run Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notifications : MonoBehaviour
{
    public static Notifications instance;

    public Transform notification;

    public float timeNot;

    private void Awake()
    {
        instance = this;
    }
    public void ShowNotification(string text)
    {
        notification.Find("Complete").gameObject.SetActive(true);
        notification.Find("Fail").gameObject.SetActive(false);
        notification.Find("text").GetComponent<Text>().text = text;
        notification.gameObject.SetActive(true);
        // Cancelling first restarts the countdown, so a new message stays up for the full timeNot
        // even if an earlier one was still showing.
        CancelInvoke("Disable");
        Invoke("Disable", timeNot);
    }

    public void ShowNotification(string text, string header)
    {
        notification.Find("Complete").gameObject.SetActive(true);
        // Overwrites the Complete label's text with the header. Later calls to the other overloads
        // keep that text.
        notification.Find("Complete").gameObject.GetComponent<Text>().text = header;
        notification.Find("Fail").gameObject.SetActive(false);
        notification.Find("text").GetComponent<Text>().text = text;
        notification.gameObject.SetActive(true);
        CancelInvoke("Disable");
        Invoke("Disable", timeNot);
    }

    public void ShowFailNotification(string text)
    {
        notification.Find("Complete").gameObject.SetActive(false);
        notification.Find("Fail").gameObject.SetActive(true);
        notification.Find("text").GetComponent<Text>().text = text;
        notification.gameObject.SetActive(true);
        CancelInvoke("Disable");
        Invoke("Disable", timeNot);
    }

    public void Disable()
    {
        notification.gameObject.SetActive(false);
    }
}
