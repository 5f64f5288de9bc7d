using UnityEngine;

public class OppoManager : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // Keeps this object alive across scene loads.
        DontDestroyOnLoad(this);
    }
}
