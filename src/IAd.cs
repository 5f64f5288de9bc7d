/// <summary>
/// An ad network bridge, made by AdFactory and held by AdsManager.
/// </summary>
public interface IAd
{
    void Init();
    void ShowRewardAd(string placeId);
    void ShowStaticIntersAd(string placeId);
    void ShowVideoIntersAd(string placeId);
}
