/*
 * Exposes a Java ad class as static C# methods through Unity's Android bridge. Static fields hold
 * the Java class, the Unity player's current activity and six callback delegates, which
 * registCallBack copies into a listener proxy for Java. Callers run init with an init listener,
 * set the callback_ fields, call registCallBack and register placement ids through the init*Ad
 * methods. They can then show or hide ads. Show and hide calls are posted to the Android UI
 * thread, while the other calls go straight to Java on the caller's thread.
 */
using UnityEngine;

public class Simpleton 
{

    /// <summary>
    /// Every obsolete one-argument show overload passes this as the scene, so those calls all
    /// report the same scene.
    /// </summary>
    static string HippoDefaultScence = "hippo_default";

	/// <summary>
	/// Static initializers run in textual order, so unityPlayer exists before currentActivity reads
	/// from it. The activity is fetched once, when the class is first used, and is reused by init,
	/// the resume and pause calls and RunOnUIThread.
	/// </summary>
	static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
	public class HippoSDKInitListenerProxy : AndroidJavaProxy
	{
		public HippoSDKInitSucess initSucess;

		public HippoSDKInitError initError;

		/// <summary>
		/// The base constructor binds this proxy to the named Java interface. Java reaches the
		/// methods by name, so onInitSuccess and onInitFailed must keep these exact names and
		/// parameter lists.
		/// </summary>
		public HippoSDKInitListenerProxy() : base("com.jaguar.ads.HippoSDKInitListener")
		{
		}

		public void onInitSuccess()
		{
			if (initSucess != null) {
				initSucess ();
			}
		}

		public void onInitFailed(string message)
		{
			if (initError != null) {
				initError (message);
			}
		}
	}

    /// <summary>
    /// Forwards the Java listener's six ad events to C# delegates. Each method logs and invokes its
    /// delegate only when one is set, so an unset event produces neither a log line nor a call. The
    /// methods run on whatever thread the Java side uses for the call.
    /// </summary>
    public class SimpletonListenerProxy : AndroidJavaProxy
    {

        public HippoAdLoaded adLoaded;

        public HippoRewarded rewarded;

        public HippoAdError adError;

        public HippoAdShown adShown;

        public HippoAdClicked adClicked;

        public HippoAdClosed adClosed;

        public SimpletonListenerProxy() : base("com.jaguar.ads.simple.SimpletonListener")
        {
        }

        public void onAdLoadSucceed(string adType, string hippoPlacementId)
        {
            if (adLoaded != null)
            {
                Simpleton.AndroidLogE("-------unity回调onAdLoadSucceed---------"+hippoPlacementId);
                adLoaded(adType, hippoPlacementId);
            }
        }

        public void onAdShown(string adType, string hippoPlacementId)
        {
            if (adShown != null)
            {
                Simpleton.AndroidLogE("-------unity回调onAdShown---------" + hippoPlacementId);
                adShown(adType, hippoPlacementId);
            }
        }

        public void onAdClicked(string adType, string hippoPlacementId)
        {
            if (adClicked != null)
            {
                Simpleton.AndroidLogE("-------unity回调adClicked---------" + hippoPlacementId);
                adClicked(adType, hippoPlacementId);
            }
        }

        public void onVideoCompleteRewarded(string hippoPlacementId)
        {
            if (rewarded != null)
            {
                Simpleton.AndroidLogE("-------unity回调onVideoCompleteRewarded---------" + hippoPlacementId);
                rewarded(hippoPlacementId);
            }
        }

        /// <summary>
        /// For this event the second argument is an error message rather than a placement id, and
        /// the log shows both the ad type and that message.
        /// </summary>
        public void onAdLoadError(string adType, string errorMessage)
        {
            if (adError != null)
            {
                Simpleton.AndroidLogE("-------unity回调onAdLoadError---------"+adType + "---errorMessage：" + errorMessage);
                adError(adType, errorMessage);
            }
        }

        public void onAdClosed(string adType, string hippoPlacementId)
        {
            if (adClosed != null)
            {
                Simpleton.AndroidLogE("-------unity回调onAdClosed---------" + adType + "---"+ hippoPlacementId);
                adClosed(adType, hippoPlacementId);
            }
        }
    }
    
    public delegate void HippoSDKInitSucess();

	public delegate void HippoSDKInitError(string errorMessage);

	public delegate void HippoAdLoaded(string adType, string hippoPlacementId);

    public delegate void HippoRewarded(string hippoPlacementId);
    
    public delegate void HippoAdError(string adType, string errorMessage);

    public delegate void HippoAdShown(string adType, string errorMessage);
    
    public delegate void HippoAdClicked(string adType, string errorMessage);

	public delegate void HippoAdClosed(string adType, string hippoPlacementId);

	static AndroidJavaClass simpleton = new AndroidJavaClass("com.jaguar.ads.simple.Simpleton");

	/// <summary>
	/// The init result comes back through the listener's onInitSuccess or onInitFailed, not as a
	/// return value.
	/// </summary>
	public static void init(string appkey, string appsecret, HippoSDKInitListenerProxy initListener)
    {
		simpleton.CallStatic("init",currentActivity, appkey, appsecret,initListener);
    }

    public static void AndroidLogE(string message)
    {
        simpleton.CallStatic("hippoSDKELog", message);
    }

    public static void onUmengResume()
    {
        simpleton.CallStatic("onUmengResume", currentActivity);
    }

    public static void onUmengPause()
    {
        simpleton.CallStatic("onUmengPause", currentActivity);
    }

    /// <summary>
    /// registCallBack reads these only when it runs, so assign them first. Changing one afterwards
    /// does not reach a proxy already handed to Java.
    /// </summary>
    public static HippoAdLoaded callback_adload = null;
    public static HippoRewarded callback_reward = null;
    public static HippoAdShown callback_shown = null;
    public static HippoAdClicked callback_clicked = null;
    public static HippoAdError callback_error = null;
    public static HippoAdClosed callback_closed = null;

    /// <summary>
    /// Each call builds a new proxy from the fields' values at that moment and passes it to Java's
    /// setSimpletonListener.
    /// </summary>
    public static void registCallBack()
    {
        SimpletonListenerProxy listener = new SimpletonListenerProxy();
        listener.adLoaded = callback_adload;
        listener.rewarded = callback_reward;
        listener.adError = callback_error;
        listener.adClosed = callback_closed;
        listener.adShown = callback_shown;
        listener.adClicked = callback_clicked;
        AndroidLogE("-------unity回调registCallBack---------");
        simpleton.CallStatic("setSimpletonListener", listener);
    }

    /// <summary>
    /// Creates a handle to the Java Console class and sets its static LOG_FLAG to true.
    /// </summary>
    public static void logMode()
    {
        AndroidJavaClass console = new AndroidJavaClass("com.jaguar.debug.Console");
        console.SetStatic<bool>("LOG_FLAG", true);
    }

    /// <summary>
    /// 初始化横幅广告id
    /// </summary>
    /// <param name="ids">广告id</param>
    public static void initBannerAd(string[] ids)
    {
        // A null array is skipped and an empty one makes no calls; otherwise each id gets its own
        // Java call, so {"a","b"} makes two initBannerAd calls. The three methods below follow the
        // same pattern.
        if (ids != null)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                simpleton.CallStatic("initBannerAd", ids[i]);
            }
        }
    }

    /// <summary>
    /// 初始化插屏广告id
    /// </summary>
    /// <param name="ids">广告id</param>
    public static void initInterstitialAd(string[] ids)
    {
        if (ids != null)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                simpleton.CallStatic("initInterstitialAd", ids[i]);
            }
        }
    }

    /// <summary>
    /// 初始化激励视频广告id
    /// </summary>
    /// <param name="ids">广告id</param>
    public static void initRewardedVideoAd(string[] ids)
    {
        if (ids != null)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                simpleton.CallStatic("initRewardedVideoAd", ids[i]);
            }
        }
    }

    /// <summary>
    /// 初始化浮动视频广告id
    /// </summary>
    /// <param name="ids">广告id</param>
    public static void initFloatVideoAd(string[] ids)
    {
        if (ids != null)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                simpleton.CallStatic("initFloatVideoAd", ids[i]);
            }
        }
    }

    /// <summary>
    /// 打开横幅广告
    /// </summary>
    /// <param name="hippoPlacementId">当前广告位子id</param>
    [System.Obsolete("This function is obsolete", false)]
    public static void showBannerAd(string hippoPlacementId)
    {
        // The false flag on Obsolete makes callers get a compiler warning, not an error, and the
        // call goes ahead with the default scene.
        showBannerAd(hippoPlacementId, HippoDefaultScence);
    }

	/// <summary>
	/// 打开横幅广告
	/// </summary>
	/// <param name="hippoPlacementId">当前广告位子id</param>
	/// <param name="scence">展示场景（必传）,字符长度不超过32</param>
	public static void showBannerAd(string hippoPlacementId, string scence)
	{
        // The Java call is posted to the Android UI thread, so this returns before it runs; every
        // show and hide wrapper below works the same way.
        RunOnUIThread (delegate() {
            simpleton.CallStatic("showBannerAd", hippoPlacementId, scence);
        });
	}

	/// <summary>
	/// 关闭横幅广告
	/// </summary>
	/// <param name="hippoPlacementId">当前广告位子id</param>
	public static void hideBannerAd(string hippoPlacementId)
	{
        RunOnUIThread (delegate() {
            simpleton.CallStatic("hideBannerAd", hippoPlacementId);
        });
	}

	/// <summary>
	/// 打开插屏广告
	/// </summary>
	/// <param name="hippoPlacementId">当前广告位子id</param>
	[System.Obsolete("This function is obsolete", false)]
	public static void showInterstitialAd(string hippoPlacementId)
	{
        showInterstitialAd(hippoPlacementId, HippoDefaultScence);
	}

	/// <summary>
	/// 打开插屏广告
	/// </summary>
	/// <param name="hippoPlacementId">当前广告位子id</param>
	/// <param name="scence">展示场景（必传）,字符长度不超过32</param>
	public static void showInterstitialAd(string hippoPlacementId, string scence)
	{
        RunOnUIThread (delegate() {
            simpleton.CallStatic("showInterstitialAd", hippoPlacementId, scence);
        });
	}

    /// <summary>
	/// 打开激励视频广告
	/// </summary>
	/// <param name="hippoPlacementId">当前广告位子id</param>
    [System.Obsolete("This function is obsolete", false)]
    public static void showVideoAd(string hippoPlacementId)
    {
        showVideoAd(hippoPlacementId, HippoDefaultScence);
    }

	/// <summary>
	/// 打开激励视频广告
	/// </summary>
	/// <param name="hippoPlacementId">当前广告位子id</param>
	/// <param name="scence">展示场景（必传）,字符长度不超过32</param>
	public static void showVideoAd(string hippoPlacementId, string scence)
	{
        RunOnUIThread (delegate() {
            simpleton.CallStatic("showVideoAd", hippoPlacementId, scence);
        });
	}
    
    /// <summary>
	/// 打开浮动视频广告
	/// </summary>
	/// <param name="hippoPlacementId">当前广告位子id</param>
	/// <param name="scence">展示场景（必传）,字符长度不超过32</param>
	public static void showFloatVideoAd(string hippoPlacementId, string scence)
    {
        RunOnUIThread (delegate() {
            simpleton.CallStatic("showFloatVideoAd", hippoPlacementId, scence);
        });
    }

	/// <summary>
	/// 关闭浮动视频广告
	/// </summary>
	/// <param name="hippoPlacementId">当前广告位子id</param>
	public static void hideFloatVideoAd(string hippoPlacementId)
    {
        RunOnUIThread (delegate() {
            simpleton.CallStatic("hideFloatVideoAd", hippoPlacementId);
        });
    }

    /// <summary>
    /// The anonymous delegates above convert to AndroidJavaRunnable, which Unity passes to
    /// Activity.runOnUiThread as a Java Runnable.
    /// </summary>
    private static void RunOnUIThread(AndroidJavaRunnable r)
    {
        currentActivity.Call ("runOnUiThread", r);
    }

    /// <summary>
    /// 广告是否已经缓存
    /// </summary>
    /// <param name="hippoPlacementId">当前广告位子id</param>
    public static bool IsLoadedAd(string hippoPlacementId)
    {	
        // Unlike show and hide, this runs synchronously on the calling thread and returns Java's
        // boolean for the placement.
        return simpleton.CallStatic<bool>("isLoaded",hippoPlacementId);
    }

    public static string CurrentThread()
    {
        // Appending "" turns the managed thread id into text; the demo logs it to show which
        // thread each callback ran on.
        return System.Threading.Thread.CurrentThread.ManagedThreadId + "";
    }
}
