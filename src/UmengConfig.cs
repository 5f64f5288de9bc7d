using UnityEngine;

public class UmengConfig
{
    public const string Umeng_iOS_AppId = "YOUR_UMENG_IOS_APPKEY";
    public const string Umeng_Android_AppId = "YOUR_UMENG_ANDROID_APPKEY";

    public static string UmengAppId {
        get {
            string umengAppId = string.Empty;
            #if UNITY_ANDROID
            umengAppId = Umeng_Android_AppId;
            #endif
            return umengAppId;
        }
    }


    public static string ChannelName {
        get {
            string channelName = "Official";
            //test
            channelName = "vivo";
            return channelName;
        }
    }
}
