/*
 * Runs an ad demo screen wired to Unity UI buttons. InitHippoSDK initializes the SDK, sets the
 * Simpleton callbacks and registers placement ids, and the load callback enables the matching
 * button. Start disables the ad buttons first. Each show or hide handler flips button states
 * before calling the wrapper with the first id of its array.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpletonDemo : MonoBehaviour {

    public Button mInitSDKBtn;

	public Button mShowBannerBtn;

	public Button mHideBannerBtn;

	public Button mShowInterstitialBtn;

    public Button mShowRewardvideoBtn;

    /// <summary>
    /// Each whole array goes to its init*Ad call, while show and hide use only element 0, so each
    /// array needs at least one entry.
    /// </summary>
    private string[] bannerIds = { "YOUR_BANNER_PLACEMENT_ID" };
    private string[] interIds = { "YOUR_INTERSTITIAL_PLACEMENT_ID" };
    private string[] videoIds = { "YOUR_REWARDED_VIDEO_PLACEMENT_ID" };

    /// <summary>
    /// Picks a button by adType: "banner" enables the hide button, "interest" the interstitial show
    /// button and "reward" the video show button. Any other type only logs.
    /// </summary>
    public void adLoaded(string adType, string hippoPlacementId)
    {
        if ("banner".Equals(adType))
        {
            //横幅广告加载完成

            mHideBannerBtn.interactable = true;
        }
        else if ("interest".Equals(adType))
        {
            //插屏广告加载完成

            mShowInterstitialBtn.interactable = true;
        }
        else if ("reward".Equals(adType))
        {
            //激励视频广告加载完成

            mShowRewardvideoBtn.interactable = true;
        }

        Debug.Log("hippo_sdk unity: adloaded|" + adType + "|" + hippoPlacementId + ", CurrentThread:" + Simpleton.CurrentThread());
    }

    public void adRewarded(string hippoPlacementId)
    {
        Debug.Log("hippo_sdk unity: adRewarded|" + hippoPlacementId + ", CurrentThread:" + Simpleton.CurrentThread());
    }

    public void adError(string adType, string errorMessage)
    {
        Debug.Log("hippo_sdk unity: adError|" + errorMessage + ", CurrentThread:" + Simpleton.CurrentThread());
    }

    public void adClosed(string adType, string hippoPlacementId)
    {
        Debug.Log("hippo_sdk unity: adClosed|" + hippoPlacementId + "，CurrentThread:" + Simpleton.CurrentThread());
    }

    public void adShown(string adType, string hippoPlacementId)
    {
        Debug.Log("hippo_sdk unity: adShown|" + hippoPlacementId + ", CurrentThread:" + Simpleton.CurrentThread());
    }

    public void adClicked(string adType, string hippoPlacementId)
    {
        Debug.Log("hippo_sdk unity: adClicked|" + hippoPlacementId + "，CurrentThread:" + Simpleton.CurrentThread());
    }

    public void HippoSDKInitSucess()
    {
        Debug.Log("hippo_sdk unity: HippoSDK Init Sucess，CurrentThread:" + Simpleton.CurrentThread());
    }

    /// <summary>
    /// Re-enabling the init button lets the user retry after a failure; on success it stays
    /// disabled.
    /// </summary>
    public void HippoSDKInitError(string errorMessage)
    {
        Simpleton.AndroidLogE("hippo_sdk unity: HippoSDK Init Failed, errorMessage:" + errorMessage + ", CurrentThread:" + Simpleton.CurrentThread());
        mInitSDKBtn.interactable = true;
    }

    /// <summary>
    /// The callback fields are set before registCallBack because it copies their current values
    /// into the Java listener.
    /// </summary>
    public void InitHippoSDK()
    {
        mInitSDKBtn.interactable = false;
        Simpleton.logMode();

        Simpleton.HippoSDKInitListenerProxy listenerProxy = new Simpleton.HippoSDKInitListenerProxy();
        listenerProxy.initSucess = HippoSDKInitSucess;
        listenerProxy.initError = HippoSDKInitError;
        Simpleton.init("YOUR_APP_KEY", "YOUR_APP_SECRET", listenerProxy);
		//广告回调监听
		Simpleton.callback_adload = new Simpleton.HippoAdLoaded(adLoaded);
        Simpleton.callback_reward = new Simpleton.HippoRewarded(adRewarded);
        Simpleton.callback_error = new Simpleton.HippoAdError(adError);
        Simpleton.callback_closed = new Simpleton.HippoAdClosed(adClosed);
        Simpleton.callback_shown = new Simpleton.HippoAdShown(adShown);
        Simpleton.callback_clicked = new Simpleton.HippoAdClicked(adClicked);
        Simpleton.registCallBack();
		//初始化横幅广告
		Simpleton.initBannerAd(bannerIds);
		//初始化插屏广告
		Simpleton.initInterstitialAd(interIds);
		//初始化激励视频广告
		Simpleton.initRewardedVideoAd(videoIds);
    }

    /// <summary>
    /// Called from Start so every ad button begins disabled; only adLoaded or the show and hide
    /// handlers enable them later.
    /// </summary>
    private void InitButtonStatus()
    {
		mShowBannerBtn.interactable = false;
        mHideBannerBtn.interactable = false;
        mShowInterstitialBtn.interactable = false;
        mShowRewardvideoBtn.interactable = false;
    }

    /// <summary>
    /// Uses the obsolete one-argument overload, so the banner gets the default scene name;
    /// ShowInterstitialAd and ShowRewardvideoAd do the same.
    /// </summary>
    public void ShowBannerAd()
    {
        mShowBannerBtn.interactable = false;
        mHideBannerBtn.interactable = true;
		Simpleton.showBannerAd(bannerIds[0]);
    }

    public void HideBannerAd()
    {
        mShowBannerBtn.interactable = true;
        mHideBannerBtn.interactable = false;
		Simpleton.hideBannerAd(bannerIds[0]);
    }

    /// <summary>
    /// The show button stays disabled until adLoaded reports another interstitial load.
    /// </summary>
    public void ShowInterstitialAd()
    {
        mShowInterstitialBtn.interactable = false;
		Simpleton.showInterstitialAd(interIds[0]);
    }

    public void ShowRewardvideoAd()
    {
		mShowRewardvideoBtn.interactable = false;
        Simpleton.showVideoAd(videoIds[0]);
    }

    public void ShowFloatVideoAd()
    {
    }

    // Use this for initialization
    void Start()
    {
        InitButtonStatus();
    }

    void OnGUI()
    {
    }
}
