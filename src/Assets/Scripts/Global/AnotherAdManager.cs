/*
 * Wraps the Simpleton ad SDK. The constructor starts the SDK, routes its callbacks to this
 * instance and initializes the banner, interstitial and rewarded units. The callbacks drive the
 * state: a loaded reward marks the rewarded ad ready, and reward and close set the rewarded status
 * and raise game events. SDK init success shows the banner. Interstitials are gated by the no-ad
 * and VIP flags, a level check and a time lock that a DOTween delayed call releases, and a granted
 * reward restarts that lock.
 */
using DG.Tweening;
using UnityEngine;
using Firebase.Analytics;
using System.Collections.Generic;

public class AnotherAdManager
{
    private ClientApp clientApp;

    /// <summary>
    /// True while the interstitial cooldown runs; only the tween in LockInterstitial sets it back
    /// to false.
    /// </summary>
    bool interstitial_lock;
    Tween interstitial_lock_tween;
    int interstitial_counter;

    /// <summary>
    /// ShowRewardedAd resets this to IDLE, adRewarded sets FINISH and a reward close sets CLOSE, so
    /// callers can read the outcome afterwards.
    /// </summary>
    public AD_REWARD_STATUS rewarded = AD_REWARD_STATUS.IDLE;

    public AnotherAdManager(ClientApp clientApp)
    {
        this.clientApp = clientApp;

        InitAndroidSDK();
    }

    void InitIosSDK()
    {
    }
    
    /// <summary>
    /// The full arrays go to the SDK init, but the show and hide calls use only element 0.
    /// </summary>
    string[] bannerIds = { "YOUR_BANNER_AD_UNIT_ID" };
    string[] interIds = { "YOUR_INTERSTITIAL_AD_UNIT_ID" };
    string[] videoIds = { "YOUR_REWARDED_AD_UNIT_ID" };

    /// <summary>
    /// Only "reward" changes state: it sets the flag that IsRewardedAdAvailable returns. Banner and
    /// interstitial loads are only tracked.
    /// </summary>
    public void adLoaded(string adType, string hippoPlacementId)
    {
        Simpleton.AndroidLogE("-------unity回调adloaded---------" + adType + "---" + hippoPlacementId);
        Debug.Log("hippo_sdk : adloaded|" + adType + "|" + hippoPlacementId);
        if (adType == "reward")
        {
            rewarded_loaded = true;
            TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("rev_filled");

        }
        if (adType == "banner")
        {
            TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("banner_filled");

        }
        if (adType == "interest")
        {
            TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("ins_filled");

        }
    }

    /// <summary>
    /// The status is set to FINISH before OnRewardAdFinish fires, so listeners read the final
    /// value. The lock then holds off interstitials for the configured delay, unless a caller
    /// passes noProbability.
    /// </summary>
    public void adRewarded(string hippoPlacementId)
    {
        Simpleton.AndroidLogE("-------unity回调adRewarded---------" + hippoPlacementId);
        Debug.Log("hippo_sdk : adRewarded|" + hippoPlacementId);
        rewarded = AD_REWARD_STATUS.FINISH;
        EventManager.TriggerEvent(EVENT_TYPE.OnRewardAdFinish, null);
        LockInterstitial(TSingleton<Global>.Singleton.configManager.interstitialDelay);
        TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("video_show");
        TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("RewardAdFinish");
        TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("video_show", null);
    }

    /// <summary>
    /// Errors are only logged; the loaded flag is left as it was.
    /// </summary>
    public void adError(string adType, string errorMessage)
    {
        Simpleton.AndroidLogE("-------unity回调adError---------adType==" + adType + "---" + errorMessage);

        Debug.Log("hippo_sdk : adRewarded|" + errorMessage);
    }

    /// <summary>
    /// A reward close sets CLOSE and raises OnRewardAdClosed. An interstitial close is where the
    /// interstitial_show events are recorded.
    /// </summary>
    public void adClosed(string adType, string hippoPlacementId)
    {
        Simpleton.AndroidLogE("-------unity回调adClosed------adType==" + adType + "---" + hippoPlacementId);
        Debug.Log("hippo_sdk : adRewarded|" + hippoPlacementId);
        if (adType == "reward")
        {
            rewarded = AD_REWARD_STATUS.CLOSE;
            EventManager.TriggerEvent(EVENT_TYPE.OnRewardAdClosed, null);

            TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("RewardClose", null);
        }

        if (adType == "interest")
        {
            TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("IntersitialAdClose", null);

            TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("interstitial_show");
            TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("interstitial_show", null);
        }
    }

    /// <summary>
    /// Setting bannerShowed makes later ShowBanner calls return early. Nothing shown here clears
    /// it, HideBanner included.
    /// </summary>
    public void adShown(string adType, string hippoPlacementId)
    {
        Simpleton.AndroidLogE("-------unity回调adShown-----adType==" + adType + "---" + hippoPlacementId+"--CurrentThread:"+ Simpleton.CurrentThread());
        Debug.Log("hippo_sdk : adShown|" + hippoPlacementId);
        if (adType == "banner")
        {
            TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("banner_show");
            TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("banner_show", null);
            bannerShowed = true;
        }

    }

    public void adClicked(string adType, string hippoPlacementId)
    {
        Simpleton.AndroidLogE("-------unity回调adClicked-----adType==" + adType + "---" + hippoPlacementId + "--CurrentThread:" + Simpleton.CurrentThread());
        Debug.Log("hippo_sdk : adClicked|" + hippoPlacementId);
        if (adType == "banner")
        {
            TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("banner_tap");
            TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("banner_click", null);
        }
        if (adType == "reward")
        {
            TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("video_tap");
            TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("video_click", null);
        }
        if (adType == "interest")
        {
            TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("interstitial_tap");
            TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("interstitial_click", null);
        }

    }

    void InitAndroidSDK()
    {
        //第二步： 初始化SDK

        Simpleton.HippoSDKInitListenerProxy listener = new Simpleton.HippoSDKInitListenerProxy();
        listener.initSucess = new Simpleton.HippoSDKInitSucess(HippoSDKInitSucess);
        listener.initError = new Simpleton.HippoSDKInitError(HippoSDKInitError);
        Simpleton.init("YOUR_APP_ID", "YOUR_APP_KEY", listener);

                // These delegates route the SDK's load, reward, error, close, show and click
                // events to the handler methods of this instance.
                Simpleton.callback_adload = new Simpleton.HippoAdLoaded(adLoaded);
                Simpleton.callback_reward = new Simpleton.HippoRewarded(adRewarded);
                Simpleton.callback_error = new Simpleton.HippoAdError(adError);
                Simpleton.callback_closed = new Simpleton.HippoAdClosed(adClosed);
                Simpleton.callback_shown = new Simpleton.HippoAdShown(adShown);
                Simpleton.callback_clicked = new Simpleton.HippoAdClicked(adClicked);

                Simpleton.registCallBack();

        //注意:使用Simpleton.initXxx  (initBannerAd, initInterstitialAd,initRewardedVideoAd)，之前必须调用registCallBack()方法进行回调注册

        Simpleton.initBannerAd(bannerIds);
        Simpleton.initInterstitialAd(interIds);
        Simpleton.initRewardedVideoAd(videoIds);
    }

    string ad_origin = string.Empty;

    public void ShowInterstitialAd(string origin, bool noProbability = false)
    {
        ad_origin = origin;
        Debug.Log("Request show interstitial");

        // The no-ad and VIP check always applies. noProbability skips only the cooldown and level
        // check.
        if (!NeedShowInterstitialAd())
        {
            return;
        }

        if (noProbability == false && !CanShowInterstitialAd())
        {
            Debug.Log("Checking CD...Not Ready");
            return;
        }
        Debug.Log("Checking CD...Pass");

        // The lock starts before the request is sent, whether or not a network is present.
        LockInterstitial(TSingleton<Global>.Singleton.configManager.interstitialDelay);
        if (CheckNetworkConnection())
        {
            TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("RequestIntersitialAd", null);
            TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("IntersitialAdRequest");
        }
        else
        {
            TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("RequestIntersitialAd_NoNetwork", null);
            TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("IntersitialAdRequest_NotNetwork");
        }

        Simpleton.showInterstitialAd(interIds[0]);
    }

    /// <summary>
    /// Killing the old tween stops an earlier timer from unlocking too soon. Example: lock(25) and
    /// then lock(25) ten seconds later unlocks at 35 seconds, not 25. Callers here pass
    /// configManager.interstitialDelay instead of the default.
    /// </summary>
    public void LockInterstitial(float time = 25f)
    {
        interstitial_lock = true;
        if (interstitial_lock_tween != null)
        {
            interstitial_lock_tween.Kill();
        }
        interstitial_lock_tween = DOVirtual.DelayedCall(time, () => { interstitial_lock = false; });
    }

    bool rewarded_loaded;

    public void ShowRewardedAd(string origin)
    {
        ad_origin = origin;
        // Resetting the status and clearing the loaded flag means IsRewardedAdAvailable stays
        // false until adLoaded reports the next "reward". The show call is made with or without a
        // network.
        rewarded = AD_REWARD_STATUS.IDLE;
        if (CheckNetworkConnection())
        {
            TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("RequestRewardedAd", null);
            TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("videotrigger_network");
        }
        else
        {
            TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("RequestRewardedAd_NoNetwork", null);
            TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("videotrigger_NotNetwork");
        }
        rewarded_loaded = false;

        Simpleton.showVideoAd(videoIds[0]);
    }

    public bool IsRewardedAdAvailable()
    {
        return rewarded_loaded;
    }

    // Check if can show ad
    private bool NeedShowInterstitialAd()
    {
        // True only when noAd is 0 and there is either no UIPanelSwitch instance or it is not VIP;
        // NeedShowBanner applies the same rule.
        return TSingleton<Global>.Singleton.saveManager.playerData.noAd == 0 && (UIPanelSwitch.instan == null || UIPanelSwitch.instan.isVip == false);
    }

    private bool CanShowInterstitialAd()
    {
        // The level must exceed 2, so a player at level 2 never passes this check.
        return (!interstitial_lock && TSingleton<Global>.Singleton.saveManager.playerData.level.GetValue() > 2);
    }

    private readonly string[] _bannerAdUnits =
    {
        "YOUR_BANNER_AD_UNIT_ID"
    };

    private readonly string[] _interstitialAdUnits =
        { "YOUR_INTERSTITIAL_AD_UNIT_ID" };

    private readonly string[] _rewardedVideoAdUnits =
        { "YOUR_REWARDED_AD_UNIT_ID" };

    bool bannerShowed = false;

    public void ShowBanner()
    {
        if (bannerShowed)
        {
            return;
        }
        if (!NeedShowBanner())
        {
            return;
        }
        Simpleton.showBannerAd(bannerIds[0]);
    }

    public void HideBanner()
    {
        Simpleton.hideBannerAd(bannerIds[0]);
    }

    private bool NeedShowBanner()
    {
        return TSingleton<Global>.Singleton.saveManager.playerData.noAd == 0 && (UIPanelSwitch.instan == null || UIPanelSwitch.instan.isVip == false);
    }

    public bool CheckNetworkConnection()
    {
        // Any reachability other than NotReachable counts as connected. The value reports the kind
        // of network available, not a working connection.
        return Application.internetReachability == NetworkReachability.NotReachable ? false : true;
    }

    public void HippoSDKInitSucess()
    {
        TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("SDKInitSucc", null);
        TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("SDKInitSucc");
        Simpleton.AndroidLogE("HippoSDK初始化成功-----HippoSDKInitSucess");
        // On success the banner is requested, still subject to bannerShowed and NeedShowBanner.
        ShowBanner();
    }

    public void HippoSDKInitError(string errorMessage)
    {
        Dictionary<string, object> paramDic = new Dictionary<string, object>();
        paramDic.Add(Firebase.Analytics.FirebaseAnalytics.ParameterContent, errorMessage);
        // The error text goes in as content, and the item id records connectivity as "1" or "0".
        paramDic.Add(Firebase.Analytics.FirebaseAnalytics.ParameterItemId, CheckNetworkConnection() ? "1" : "0");
        TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("SDKInitFailv2", paramDic);
        TSingleton<Global>.Singleton.socialAndStats.AdjustEvent("SDKInitFail");
        Simpleton.AndroidLogE("HippoSDK初始化失败-----errorMessage=" + errorMessage);
    }

    //广告有效性检查，，已经把网络连接、广告有效加载、现实具体的提示信息文案放在了Ad里面
    public bool CheckAdAvailable()
    {
        // The network is checked first, so a player offline sees tip_1 even when no ad is loaded.
        // ShowRewardedAd does no such check itself.
        if (!CheckNetworkConnection())
        {
            TSingleton<Global>.Singleton.ShowNotice(TSingleton<Global>.Singleton.langManager.GetTranslation("tip_1"));
            return false;
        }
        if (!IsRewardedAdAvailable())
        {
            TSingleton<Global>.Singleton.ShowNotice(TSingleton<Global>.Singleton.langManager.GetTranslation("tip_2"));
            return false;
        }

        return true;
    }
}
