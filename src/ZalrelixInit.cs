using UnityEngine;

public class ZalrelixInit : MonoBehaviour {

    static bool _inited = false;


    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Calls exit on UnityPlayer's current activity through JNI, so this only works in Android
    /// builds.
    /// </summary>
    public void ExitGame()
    {
        AndroidJavaClass jc = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("exit");
    }

}
