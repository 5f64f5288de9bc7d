/*
 * Implements IAd by calling named Java methods on the current Android activity through one static
 * helper. The place id argument is ignored, and both interstitial variants call the same
 * "showInterstitial" method.
 */
using UnityEngine;

public class JavaAd : IAd
{
    public static void CallCurrentActivityMethod(string methodName, params object[] args)
    {
        Debug.Log("dev:CallCurrentActivityMethod methodName="+methodName + " args=" + args);
        using AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        using AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // The call only starts the ad; nothing is returned to the caller.
        currentActivity.Call(methodName,args);
    }

    public void Init()
    {
        Debug.Log("dev:current adInstance = " + GetType().Name);
    }

    public void ShowRewardAd(string placeId)
    {
        CallCurrentActivityMethod("showRewardVideo");
    }

    public void ShowStaticIntersAd(string placeId)
    {
        CallCurrentActivityMethod("showInterstitial");
    }

    public void ShowVideoIntersAd(string placeId)
    {
        CallCurrentActivityMethod("showInterstitial");
    }

}
