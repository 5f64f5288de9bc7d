using UnityEngine;

public class Table_loader : MonoBehaviour
{
    public static int publishCount;

    void Awake()
    {
        // A new start counts on from the stored figure.
        publishCount = PlayerPrefs.GetInt("publishCount");
    }
}
