/*
 * Exposes the most recently awakened instance statically so other code can play its AudioSource.
 */
using UnityEngine;

public class effectPlay : MonoBehaviour
{
    public static effectPlay instance;
     void Awake() {
        instance = this;
    }
    public void Play(){
        GetComponent<AudioSource>().Play();
    }
}
