/*
 * Checks the ad and purchase paths of the game. It covers the boot scene leading into the menu
 * with analytics and the ad bridge set up, and reward answers coming back through SendMessage. It
 * also covers interstitial requests, which are read back from Host.activityCalls, and Show_Ad's
 * cadence driven by its static kol. The no-ads purchase is checked through Purchaser, both without
 * a store and with a store that pays at once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class AdsTests : GameTest
{
    /// <summary>
    /// A store controller that answers each purchase at once by handing the product back to the
    /// listener's ProcessPurchase, so a purchase is finished before InitiatePurchase returns.
    /// </summary>
    class PaidStore : IStoreController, IExtensionProvider
    {
        public IStoreListener listener;
        /// <summary>
        /// The only product is the non-consumable "noads".
        /// </summary>
        public ProductCollection products { get; } = new ProductCollection(new[] { new Product(new ProductDefinition("noads", ProductType.NonConsumable), true) });
        public void InitiatePurchase(Product product) { listener.ProcessPurchase(new PurchaseEventArgs(product)); }
    }

    [Fact]
    public void BootStartsAnalyticsAndTheAdBridgeAndKeepsAdsManagerInTheMenu()
    {
        Scenes.Register();
        // Build index 0 is the first scene Scenes.Register set up; the frame applies the pending
        // load.
        SceneManager.LoadScene(0);
        Host.Frame();
        var load = Object.FindObjectOfType<LoadScene>();
        load.ShowHealthGameCanvas();
        Assert.True(load.healthGame.activeSelf);
        // Two frames let the load of the next scene take effect after the start button's listener
        // runs; console output is captured to check the ad log line.
        string output = Output(() => { Scenes.start.onClick.Invoke(); Host.RunFrames(2); });
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(("YOUR_UMENG_ANDROID_APPKEY", "vivo"), (Umeng.Analytics.appKey, Umeng.Analytics.channelId));
        Assert.IsType<JavaAd>(AdsManager.AdInstance);
        Assert.Contains("dev:current adInstance = JavaAd", output);
        // The AdsManager object is still found after the load into Menu, so it is kept across
        // scene loads.
        Assert.NotNull(GameObject.Find("AdsManager").GetComponent<AdsManager>());
    }

    [Fact]
    public void RewardAdAnswerReachesTheCallback()
    {
        var ads = new GameObject("AdsManager").AddComponent<AdsManager>();
        ads.Init();
        bool? result = null;
        // The request is one activity call, and the answer comes back by message: "1" gives true
        // and "0" gives false, and both answers reach the same callback.
        ads.ShowRewardAd(ok => result = ok);
        Assert.Equal("showRewardVideo", Host.activityCalls.Single());
        GameObject.Find("AdsManager").SendMessage("RewardVideoCallback", "1");
        Assert.True(result);
        GameObject.Find("AdsManager").SendMessage("RewardVideoCallback", "0");
        Assert.False(result);
    }

    [Fact]
    public void WithoutAdBridgeNothingIsAsked()
    {
        var ads = new GameObject("AdsManager").AddComponent<AdsManager>();
        // AdInstance is static and is cleared after AddComponent, so no earlier setup can leave a
        // bridge in place.
        AdsManager.AdInstance = null;
        Assert.Contains("dev:no AdInstance", Output(() => ads.ShowRewardAd(ok => { })));
        Assert.Empty(Host.activityCalls);
    }

    [Fact]
    public void InterstitialsAskTheActivity()
    {
        var ads = new GameObject("AdsManager").AddComponent<AdsManager>();
        ads.Init();
        ads.ShowStaticIntersAd();
        ads.ShowVideoIntersAd();
        Assert.Equal(new[] { "showInterstitial", "showInterstitial" }, Host.activityCalls);
    }

    [Fact]
    public void AdCadence()
    {
        var ad = new GameObject("Ad").AddComponent<Show_Ad>();
        // AdPlay asks for one interstitial at once, and five AdNext calls end with exactly one
        // video interstitial, as the last call.
        ad.AdPlay();
        Assert.Equal("interstitialADShow", Host.activityCalls.Single());
        for (int i = 0; i < 5; i++) ad.AdNext();
        Assert.Equal("interstitialVideoShow", Host.activityCalls.Last());
        Assert.Equal(1, Host.activityCalls.Count(c => c == "interstitialVideoShow"));
        Host.activityCalls.Clear();
        // With kol at 1, the first Ad call asks nothing and the second asks for one interstitial.
        Show_Ad.kol = 1;
        ad.Ad();
        Assert.Empty(Host.activityCalls);
        ad.Ad();
        Assert.Equal("interstitialADShow", Host.activityCalls.Single());
    }

    [Fact]
    public void NoAdsPurchaseGoesToTheStoreWhichAnswersUnpaid()
    {
        new GameObject("Shop").AddComponent<Purchaser>();
        // No store is given to this Purchaser, so the frame's setup leaves the purchase to fail,
        // and nothing is stored under "noads".
        Host.Frame();
        string output = Output(() => new GameObject("Button").AddComponent<IAPManager>().ByNoAds());
        Assert.Contains("OnPurchaseFailed", output);
        Assert.False(PlayerPrefs.HasKey("noads"));
    }

    [Fact]
    public void PaidNoAdsPurchaseStopsAds()
    {
        var purchaser = new GameObject("Shop").AddComponent<Purchaser>();
        var store = new PaidStore { listener = purchaser };
        // The fake store acts as both the controller and the extension provider, so ByNoAds goes
        // straight through ProcessPurchase.
        purchaser.OnInitialized(store, store);
        try
        {
            new GameObject("Button").AddComponent<IAPManager>().ByNoAds();
            Assert.Equal("true", PlayerPrefs.GetString("noads"));
            Show_Ad.kol = 2;
            // Once "noads" is "true", Ad asks the activity for nothing even with kol at 2.
            new GameObject("Ad").AddComponent<Show_Ad>().Ad();
            Assert.Empty(Host.activityCalls);
            var other = new Product(new ProductDefinition("coins", ProductType.Consumable), true);
            // "noads" is blanked first so the check shows that a purchase of a different product
            // is still Complete but writes nothing under "noads".
            PlayerPrefs.SetString("noads", "");
            Assert.Equal(PurchaseProcessingResult.Complete, purchaser.ProcessPurchase(new PurchaseEventArgs(other)));
            Assert.Equal("", PlayerPrefs.GetString("noads"));
        }
        finally { purchaser.OnInitialized(null, null); }
    }
}
