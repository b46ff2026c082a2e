/*
 * Runs a test screen for ad calls. Start turns on debug mode, initializes the SDK, and creates one
 * rewarded video, one banner and one interstitial object. It then wires log-only video callbacks.
 * OnGUI draws six buttons that load or show each ad object.
 */
using UnityEngine;

public class ObsoleteDemo : MonoBehaviour {
    /// <summary>
    /// These static fields are shared by every instance of this component, and video is the null
    /// check that each of the six buttons in OnGUI tests.
    /// </summary>
    private static HippoVideoAd video = null;
    private static HippoBannerAd bannerAd = null;
    private static HippoInterstitialAd interstitialAd;
    private static HippoVideoAdLoaded adLoadedCallback;
    private static HippoVideoAdError adErrorCallback;
    private static HippoVideoAdReward adRewardCallback;
    private static HippoVideoAdClick adClickCallback;
    private static HippoVideoAdClose adCloseCallback;
    // Use this for initialization
    void Start () {
        HippoSdk.debugMode();
        HippoSdk.init("YOUR_APP_KEY","YOUR_APP_SECRET", HippoSdk.CHANNEL_GOOGLEPLAY);
        video = HippoVideoAd.getInstance("test_reward");
        bannerAd = new HippoBannerAd("test_banner");
        interstitialAd = new HippoInterstitialAd("test_interest");
        //以下的回调操作是比较简单的，这里考虑到高级用户会对代码优化，所以作了publiclize.
        video.CallBack_AdLoad = () => {
            UnityEngine.Debug.Log("hippo_sdk : adload");
        };
        video.CallBack_AdError = (a, b) => {
            UnityEngine.Debug.Log("hippo_sdk : ad1error");
        };
        video.CallBack_AdReward = () => {
            UnityEngine.Debug.Log("hippo_sdk : adreward");
        };
        video.CallBack_AdClick = () => {
            UnityEngine.Debug.Log("hippo_sdk : adclick");
        };
        video.CallBack_AdClose = () => {
            UnityEngine.Debug.Log("hippo_sdk : adclose");
        };
        video.registCallBack();    //切忌忘记写


    }

    private void OnGUI()
    {
        // GUI.Button returns true only on the OnGUI pass that handles the click, and the &&
        // short-circuit still draws the button but skips the ad call while video is null. Buttons
        // are 400 by 150 and sit 200 pixels apart, from y=100 down to y=1100.
        if (GUI.Button(new Rect(100, 100, 400, 150), "loadBanner") && video != null)
        {
            bannerAd.loadAd();
        }

        if (GUI.Button(new Rect(100, 300, 400, 150), "showBanner") && video != null)
        {
            bannerAd.showAd();
        }

        if (GUI.Button(new Rect(100, 500, 400, 150), "loadInterstitial") && video != null)
        {
            interstitialAd.loadAd();
        }
        if (GUI.Button(new Rect(100, 700, 400, 150), "showInterstitial") && video != null)
        {
            interstitialAd.showAd();
        }

        if (GUI.Button(new Rect(100, 900, 400, 150), "loadVideo") && video != null)
        {
            video.loadAd();
        }
        if(GUI.Button(new Rect(100, 1100, 400, 150), "showVideo") && video != null)
        {
        video.showAd();
    }
    }
}
