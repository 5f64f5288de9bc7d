using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class AdsTests : GameTest
{
    AdsManager Boot()
    {
        Host.AddResource("AdsManager", Host.Prefab(() => { var g = new GameObject("AdsManager"); g.AddComponent<AdsManager>(); return g; }));
        Host.AddScene("Menu", 1, () => new GameObject("Canvas"));
        Button start = null;
        Load(() => { var load = new GameObject("Load").AddComponent<LoadScene>(); start = load.gameObject.AddComponent<Button>(); start.onClick.AddListener(load.LoadMenuScene); }, "Load", 0);
        start.onClick.Invoke();
        Host.RunFrames(2);
        return GameObject.Find("AdsManager").GetComponent<AdsManager>();
    }

    [Fact]
    public void BootStartsAnalyticsAndAdBridgeAndKeepsAdsManagerInMenu()
    {
        string output = Output(() => Boot());
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(("YOUR_UMENG_ANDROID_APPKEY", "vivo"), (Umeng.Analytics.appKey, Umeng.Analytics.channelId));
        Assert.IsType<JavaAd>(AdsManager.AdInstance);
        Assert.Contains("dev:current adInstance = JavaAd", output);
    }
}
