/*
 * Drives the privacy and terms dialog. On first launch it opens with agree and refuse buttons, and
 * after agreement only an exit button is shown.
 */
using UnityEngine;

public class Private_controll : MonoBehaviour
{
    public GameObject agree;
    public GameObject refuse;
    public GameObject exit;
    public GameObject content_private;
    public GameObject content_term;
    public GameObject ShowPrivate;

    void Start()
    {
        content_private.SetActive(true);
        content_term.SetActive(false);
        // GetInt returns 0 when the key has never been stored, so a fresh install counts as not
        // agreed.
        if (PlayerPrefs.GetInt("AgreePrivate") == 0)
        {
            agree.SetActive(true);
            refuse.SetActive(true);
            exit.SetActive(false);
            Open();
        }
        else
        {
            agree.SetActive(false);
            refuse.SetActive(false);
            exit.SetActive(true);
        }
    }

    public void Open()
    {
        ShowPrivate.SetActive(true);
    }

    public void ClickPrivate()
    {
        content_private.SetActive(true);
        content_term.SetActive(false);
    }

    public void ClickTerm()
    {
        content_private.SetActive(false);
        content_term.SetActive(true);
    }

    public void Agree()
    {
        // Storing 1 stops the dialog from opening on later starts.
        PlayerPrefs.SetInt("AgreePrivate", 1);
        ShowPrivate.SetActive(false);
    }
}
