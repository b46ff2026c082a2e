// Stand-in for the Hippo ad SDK's old C# API (HippoSdk, HippoVideoAd, HippoBannerAd, HippoInterstitialAd) used by
// src/Assets/HippoSDK/Demo/ObsoleteDemo.cs; it hands on to the same ad stand-in as the Android side (HippoAndroid).
using System.Collections.Generic;
using HippoAndroid;

public delegate void HippoVideoAdLoaded();
public delegate void HippoVideoAdReward();
public delegate void HippoVideoAdClose();
public delegate void HippoVideoAdClick();
public delegate void HippoVideoAdError(string adType, string errorMessage);

public static class HippoSdk
{
    public const string CHANNEL_GOOGLEPLAY = "googleplay";

    public static void debugMode() { HippoAds.Record("debugMode"); }

    public static void init(string appId, string appKey, string channel)
    {
        HippoAds.Record("HippoSdk.init", appId, appKey, channel);
        SimpletonJava.init(null, appId, appKey, null);
    }
}

public class HippoVideoAd
{
    static readonly Dictionary<string, HippoVideoAd> instances = new Dictionary<string, HippoVideoAd>();

    public readonly string placementId;
    public HippoVideoAdLoaded CallBack_AdLoad;
    public HippoVideoAdReward CallBack_AdReward;
    public HippoVideoAdClose CallBack_AdClose;
    public HippoVideoAdClick CallBack_AdClick;
    public HippoVideoAdError CallBack_AdError;

    HippoVideoAd(string placementId) { this.placementId = placementId; }

    public static HippoVideoAd getInstance(string placementId)
    {
        if (!instances.TryGetValue(placementId, out var ad)) instances[placementId] = ad = new HippoVideoAd(placementId);
        return ad;
    }

    public void registCallBack()
    {
        // Removing before adding keeps one subscription per instance however often this runs;
        // HippoAds.Reset drops all of them.
        HippoAds.OldApi -= OnSdkEvent;
        HippoAds.OldApi += OnSdkEvent;
    }

    public void loadAd() { SimpletonJava.initRewardedVideoAd(placementId); }
    public void showAd() { SimpletonJava.showVideoAd(placementId, "hippo_default"); }

    void OnSdkEvent(string method, object[] args)
    {
        string last = (string)args[args.Length - 1];
        switch (method)
        {
            case "onAdLoadSucceed": if (last == placementId) CallBack_AdLoad?.Invoke(); break;
            case "onVideoCompleteRewarded": if (last == placementId) CallBack_AdReward?.Invoke(); break;
            case "onAdClicked": if (last == placementId) CallBack_AdClick?.Invoke(); break;
            case "onAdClosed": if (last == placementId) CallBack_AdClose?.Invoke(); break;
            // A load error carries no placement id here, so every subscribed instance hears each
            // reward load error, with the error message passed as its second argument.
            case "onAdLoadError": if ((string)args[0] == "reward") CallBack_AdError?.Invoke((string)args[0], last); break;
        }
    }
}

public class HippoBannerAd
{
    readonly string placementId;
    public HippoBannerAd(string placementId) { this.placementId = placementId; }
    public void loadAd() { SimpletonJava.initBannerAd(placementId); }
    public void showAd() { SimpletonJava.showBannerAd(placementId, "hippo_default"); }
}

public class HippoInterstitialAd
{
    readonly string placementId;
    public HippoInterstitialAd(string placementId) { this.placementId = placementId; }
    public void loadAd() { SimpletonJava.initInterstitialAd(placementId); }
    public void showAd() { SimpletonJava.showInterstitialAd(placementId, "hippo_default"); }
}
