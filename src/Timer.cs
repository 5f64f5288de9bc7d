using UnityEngine;

public class Timer : MonoBehaviour
{
    /// <summary>
    /// The seconds played while a level is playing and not paused.
    /// </summary>
    public static float time;

    void Update()
    {
        if (Massive.isPlaying && !Massive.isPause)
        {
            time += Time.deltaTime;
        }
    }
}
