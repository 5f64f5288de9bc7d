/*
 * Asks the current Android activity, reached through UnityPlayer.currentActivity, to show an
 * interstitial or video interstitial by calling its Java methods by name. The using declarations
 * release both Java references when each method returns.
 */
using UnityEngine;
namespace DraroTra
{
    public class Chartboost
    {
        public static void showInterstitial()
        {
            using AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("interstitialADShow");
            Debug.Log("ads:interstitialADShow");
        }

        public static void showVideoInterAd()
        {
            using AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("interstitialVideoShow");
            Debug.Log("ads:showVideoInterAd");
        }
    }
}
