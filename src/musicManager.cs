/*
 * Spawns one persistent Audio copy; the static flag makes later managers skip this.
 */
using UnityEngine;

public class musicManager : MonoBehaviour
{

    public static bool instance;
    public GameObject Audio;
    void Start()
    {
        if (!instance)
        {

            instance = true;
            DontDestroyOnLoad(Instantiate(Audio));

        }

    }
}
