/*
 * Forwards a no-ads purchase request to the shared Purchaser instance.
 */
using UnityEngine;

public class IAPManager : MonoBehaviour
{
    public void ByNoAds(){
        Purchaser.Instance.BuyNoAds();
    }
}
