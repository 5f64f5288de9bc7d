/*
 * Supplies AdsManager's ad backend, returning a new JavaAd on each call.
 */
using UnityEngine;

public class AdFactory
{
    public static IAd CreateAdInstance()
    {
        return new JavaAd();
    }
}
