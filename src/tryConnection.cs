/*
 * Counts any network reachability, local network or carrier, as internet; nothing is sent to check
 * it.
 */
using UnityEngine;

public class tryConnection
{
    public static bool isInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
