// Stand-in for the Umeng analytics SDK: it prints and keeps what it is given.
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static string appKey, channelId;

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Analytics.appKey = appKey;
            Analytics.channelId = channelId;
            Debug.Log("dev:Umeng analytics started, app key " + appKey + ", channel " + channelId);
        }
    }
}
