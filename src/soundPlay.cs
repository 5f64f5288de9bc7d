/*
 * Each Update starts or stops the hover and helicopter sources so that whether they play follows
 * the static flags playHover and playHelic.
 */
using UnityEngine;

public class soundPlay : MonoBehaviour
{
    public static bool playHover;
    public static bool playHelic;
    public AudioSource hover;
    public AudioSource helicopter;

    void Update()
    {
        Keep(hover, playHover);
        Keep(helicopter, playHelic);
    }

    /// <summary>
    /// Play or Stop is called only on a change, so a source that is already playing is not
    /// restarted every frame.
    /// </summary>
    static void Keep(AudioSource source, bool play)
    {
        if (play && !source.isPlaying)
        {
            source.Play();
        }
        else if (!play && source.isPlaying)
        {
            source.Stop();
        }
    }
}
