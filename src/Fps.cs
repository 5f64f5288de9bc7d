/*
 * Counts frames and, each updateInterval of unscaled real time, divides them by the elapsed
 * seconds to get the frame rate. It can also cap the frame rate in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
public class Fps : MonoBehaviour
{
    public float updateInterval = 0.5f;
    float lastInterval;
    int frames = 0;
    float fps;
    public Text text;
    public int targetFrame = 60;
    public bool targetFrameOn;
    public bool showFps;
    void Awake()
    {
        if (targetFrameOn)
        {
            Application.targetFrameRate = targetFrame;
        }
    }

    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    void Update()
    {
        frames++;
        if (Time.realtimeSinceStartup >= lastInterval + updateInterval)
        {
            // Example: 30 frames over 0.5 s gives 60.0.
            fps = frames / (Time.realtimeSinceStartup - lastInterval);
            frames = 0;
            lastInterval = Time.realtimeSinceStartup;
            if (showFps)
            {
                text.text = fps.ToString("F1");
            }
        }
    }
}
