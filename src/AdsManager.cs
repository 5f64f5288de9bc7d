/*
 * Keeps one persistent manager that starts analytics, builds the ad backend through AdFactory and
 * forwards ad requests to it. A reward request stores the caller's callback. The result later
 * arrives through RewardVideoCallback, which turns its string argument into a success flag. Init
 * must run before any Show call, or requests only log that no backend exists.
 */
using UnityEngine;
using Unity.Linq;
using UnityEngine.SceneManagement;

public class AdsManager : MonoBehaviour
{
    private static AdsManager _instance;
    public static IAd AdInstance;
    private static System.Action<bool> _rewardCallback;

    public static AdsManager Instance
    {
        get
        {
            // The Resources prefab is instantiated only on first access; Start then reassigns the
            // field and keeps the object across scene loads.
            if (_instance == null)
            {
                _instance = (Instantiate(Resources.Load("AdsManager")) as GameObject).GetComponent<AdsManager>();
                // Replaces the default "(Clone)" name so the object can be found under the fixed
                // name "AdsManager".
                _instance.name = "AdsManager";
            }
            return _instance;
        }
    }

    private void Start()
    {
        _instance = this;
        DontDestroyOnLoad(this.gameObject);
    }


    public void Init()
    {
        print("dev: UmengAppId=" + UmengConfig.UmengAppId + " ChannelName=" + UmengConfig.ChannelName);
        Umeng.Analytics.StartWithAppKeyAndChannelId(UmengConfig.UmengAppId, UmengConfig.ChannelName);

        AdInstance = AdFactory.CreateAdInstance();
        if (AdInstance != null)
        {
            AdInstance.Init();
        }
    }

    public void ShowRewardAd(System.Action<bool> callback)
    {
        print("dev:AdsManager ShowRewardVideo");
        // Each call overwrites the previous callback, and the callback stays stored after it has
        // run.
        _rewardCallback = callback;
        if (AdInstance != null)
        {
            AdInstance.ShowRewardAd(string.Empty);
        }
        else
        {
            print("dev:no AdInstance");
        }
    }

    public void ShowStaticIntersAd()
    {
        print("dev:AdsManager ShowStaticIntersAd");
        if (AdInstance != null)
        {
            AdInstance.ShowStaticIntersAd(string.Empty);
        }
        else
        {
            print("dev:no AdInstance");
        }
    }

    public void ShowVideoIntersAd()
    {
        print("dev:AdsManager ShowVideoIntersAd");
        if (AdInstance != null)
        {
            AdInstance.ShowVideoIntersAd(string.Empty);
        }
        else
        {
            print("dev:no AdInstance");
        }
    }

    public void RewardVideoCallback(string argStr = "1")
    {
        print("dev:AdsManager RewardVideoCallback success=" + argStr);
        // Only the exact string "1" counts as success; "0", an empty string or anything else
        // yields false.
        bool success = argStr == "1";
        if (_rewardCallback != null)
        {
            _rewardCallback(success);
        }
    }
}
