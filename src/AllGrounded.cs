/*
 * Publishes in static allGrounded whether any "vehicle"-tagged object has a grounded Wheel, and
 * drives this object's AudioSource from static volume and pitch; Search must run before Update.
 */
using UnityEngine;

public class AllGrounded : MonoBehaviour
{
    GameObject[] wheels;
    public static bool allGrounded = false;
    AudioSource sound;

    public static float volume;
    public static float pitch;

    public void Search()
    {
        wheels = GameObject.FindGameObjectsWithTag("vehicle");
        sound = GetComponent<AudioSource>();
        sound.enabled = true;
    }

    void Update()
    {
        sound.volume = volume;
        sound.pitch = pitch;
        // An empty wheels array leaves allGrounded at its previous value.
        for (int i = 0; i < wheels.Length; i++)
        {
            if (wheels[i].GetComponent<Wheel>() != null && wheels[i].GetComponent<Wheel>().grounded)
            {
                allGrounded = true;
                return;
            }
            allGrounded = false;
        }
    }
}
