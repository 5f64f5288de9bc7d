using UnityEngine;

public class ChangeBackground : MonoBehaviour
{
    /// <summary>
    /// The screen's width over its height.
    /// </summary>
    public static float ratio
    {
        get { return (float)Screen.width / Screen.height; }
    }

    Vector3? startPosition;

    void Awake()
    {
        ResetBackground();
    }

    /// <summary>
    /// Puts the background back where it started.
    /// </summary>
    public void ResetBackground()
    {
        if (startPosition == null)
        {
            startPosition = transform.localPosition;
        }
        transform.localPosition = startPosition.Value;
    }
}
