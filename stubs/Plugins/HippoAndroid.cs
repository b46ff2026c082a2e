// Stand-in for the Hippo ad SDK's Android side (Java class com.jaguar.ads.simple.Simpleton) that
// src/Assets/HippoSDK/Demo/Simpleton.cs calls through AndroidJavaClass (the engine stand-in answers UnityPlayer).
// Ads load at once and are watched to the end; tests can make a load fail or a video be skipped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HippoAndroid
{
    public class ShownAd
    {
        public string Kind;          // "banner", "interest" or "reward", as the SDK names ad types
        public string PlacementId;
        public string Scene;
        public bool Rewarded;        // a video watched to the end
    }

    // What tests and the host use.
    public static class HippoAds
    {
        public static bool NextLoadFails;      // the next ad load answers onAdLoadError
        public static bool NextVideoSkipped;   // the next rewarded video is closed before its end: no reward
        public static readonly List<ShownAd> Shown = new List<ShownAd>();
        public static readonly List<string> Calls = new List<string>();   // every call to the SDK, "name(arg, ...)"

        internal static AndroidJavaProxy listener;
        internal static event Action<string, object[]> OldApi;   // the old C# API's listeners (HippoVideoAd)
        internal static readonly Dictionary<string, string> kinds = new Dictionary<string, string>();
        internal static readonly HashSet<string> loaded = new HashSet<string>();
        static readonly List<Action> pending = new List<Action>();
        static GameObject runner;

        public static void Register()
        {
            AndroidJavaClass.Register("com.jaguar.ads.simple.Simpleton", typeof(SimpletonJava));
        }

        // forget listeners, loaded ads, records and switches
        public static void Reset()
        {
            NextLoadFails = NextVideoSkipped = false;
            Shown.Clear();
            Calls.Clear();
            listener = null;
            OldApi = null;
            kinds.Clear();
            loaded.Clear();
            pending.Clear();
        }

        internal static void Record(string name, params object[] args)
        {
            Calls.Add(name + "(" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + ")");
        }

        internal static void Notify(string method, params object[] args)
        {
            if (listener != null) listener.Invoke(method, args);
            OldApi?.Invoke(method, args);
        }

        internal static void Load(string id, string kind)
        {
            kinds[id] = kind;
            if (NextLoadFails)
            {
                NextLoadFails = false;
                loaded.Remove(id);
                Notify("onAdLoadError", kind, "no fill");
                return;
            }
            loaded.Add(id);
            Notify("onAdLoadSucceed", kind, id);
        }

        // an ad shown once is used up and loaded again; one not loaded starts loading instead
        internal static bool Take(string id, string kind, string scene)
        {
            if (!loaded.Remove(id))
            {
                Debug.Log("HippoSDK: " + kind + " " + id + " not loaded yet");
                Load(id, kind);
                return false;
            }
            Shown.Add(new ShownAd { Kind = kind, PlacementId = id, Scene = scene });
            return true;
        }

        // run in the next frame, as the SDK answers later on the main thread
        internal static void Later(Action action)
        {
            pending.Add(action);
            if (runner == null)
            {
                runner = new GameObject("HippoSDK");
                runner.AddComponent<HippoMainThread>();
                UnityEngine.Object.DontDestroyOnLoad(runner);
            }
        }

        internal static void RunPending()
        {
            var actions = pending.ToArray();
            pending.Clear();
            foreach (var action in actions) action();
        }
    }

    public class HippoMainThread : MonoBehaviour
    {
        void Update() { HippoAds.RunPending(); }
    }

    // com.jaguar.ads.simple.Simpleton
    public static class SimpletonJava
    {
        public static void init(object activity, string appKey, string appSecret, AndroidJavaProxy initListener)
        {
            HippoAds.Record("init", appKey, appSecret);
            if (initListener != null) HippoAds.Later(() => initListener.Invoke("onInitSuccess"));
        }

        public static void hippoSDKELog(string message) { Debug.Log("HippoSDK: " + message); }
        public static void onUmengResume(object activity) { HippoAds.Record("onUmengResume"); }
        public static void onUmengPause(object activity) { HippoAds.Record("onUmengPause"); }

        public static void setSimpletonListener(AndroidJavaProxy listener)
        {
            HippoAds.Record("setSimpletonListener");
            HippoAds.listener = listener;
        }

        public static void initBannerAd(string id) { HippoAds.Record("initBannerAd", id); HippoAds.Load(id, "banner"); }
        public static void initInterstitialAd(string id) { HippoAds.Record("initInterstitialAd", id); HippoAds.Load(id, "interest"); }
        public static void initRewardedVideoAd(string id) { HippoAds.Record("initRewardedVideoAd", id); HippoAds.Load(id, "reward"); }
        public static void initFloatVideoAd(string id) { HippoAds.Record("initFloatVideoAd", id); }

        public static void showBannerAd(string id, string scene)
        {
            HippoAds.Record("showBannerAd", id, scene);
            if (!HippoAds.loaded.Contains(id))
            {
                HippoAds.Take(id, "banner", scene);
                return;
            }
            // a banner stays loaded while it is up
            HippoAds.Shown.Add(new ShownAd { Kind = "banner", PlacementId = id, Scene = scene });
            HippoAds.Notify("onAdShown", "banner", id);
        }

        public static void hideBannerAd(string id) { HippoAds.Record("hideBannerAd", id); }

        public static void showInterstitialAd(string id, string scene)
        {
            HippoAds.Record("showInterstitialAd", id, scene);
            if (!HippoAds.Take(id, "interest", scene)) return;
            HippoAds.Notify("onAdShown", "interest", id);
            HippoAds.Notify("onAdClosed", "interest", id);
            HippoAds.Load(id, "interest");
        }

        public static void showVideoAd(string id, string scene)
        {
            HippoAds.Record("showVideoAd", id, scene);
            if (!HippoAds.Take(id, "reward", scene)) return;
            bool skipped = HippoAds.NextVideoSkipped;
            HippoAds.NextVideoSkipped = false;
            HippoAds.Shown[HippoAds.Shown.Count - 1].Rewarded = !skipped;
            HippoAds.Notify("onAdShown", "reward", id);
            if (!skipped) HippoAds.Notify("onVideoCompleteRewarded", id);
            HippoAds.Notify("onAdClosed", "reward", id);
            HippoAds.Load(id, "reward");
        }

        public static void showFloatVideoAd(string id, string scene) { HippoAds.Record("showFloatVideoAd", id, scene); }
        public static void hideFloatVideoAd(string id) { HippoAds.Record("hideFloatVideoAd", id); }

        public static bool isLoaded(string id) { return HippoAds.loaded.Contains(id); }
    }
}
