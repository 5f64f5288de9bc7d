using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the Canvas's "Error" panel with a message; the panel's "Button" hides it.
/// </summary>
public class ErrorCatcher : MonoBehaviour
{
    static Transform Panel()
    {
        return GameObject.Find("Canvas").transform.Find("Error");
    }

    void Start()
    {
        Transform panel = Panel();
        panel.Find("Button").GetComponent<Button>().onClick.AddListener(() => panel.gameObject.SetActive(false));
    }

    public void Error(string message)
    {
        Transform panel = Panel();
        panel.Find("Text").GetComponent<Text>().text = message;
        panel.gameObject.SetActive(true);
    }
}
