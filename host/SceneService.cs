// The services' part of the scene: the cheat tools, each on its own object, and the level hot-fix check's server; and the
// Hippo SDK's demo scenes. When game_config turns the check on, the hot-fix address is pointed at a local replacement
// serving the shipped StreamingAssets, unless a test already pointed it at its own.
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    public static readonly string HotfixAddress = "http://hotfix.example/fruit/" + Application.version + "/";
    static HotfixServer hotfixServer;

    static partial void BuildServices()
    {
        if (JsonMapper.ToObject(ResourceHelper.LoadConfigString("game_config"))["ab_hotfix"]["value"].ToString() == "1"
            && !EngineHost.urlRewrites.ContainsKey(HotfixAddress))
        {
            hotfixServer ??= new HotfixServer(Application.streamingAssetsPath);
            EngineHost.urlRewrites[HotfixAddress] = hotfixServer.url;
        }
        GameObject cheat = Root("CheatToolkit");
        Child(cheat, "RestoreButton", typeof(Image), typeof(Button));
        cheat.AddComponent<CheatToolkit>();
        Root("EditorToolkit").AddComponent<EditorToolkit>();
    }

    // The Hippo SDK's demo scenes: SimpletonDemo's five buttons wired to its handlers; ObsoleteDemo draws its own OnGUI buttons.
    static partial void BuildDemo(string name)
    {
        GameObject root = Root(name);
        if (name == "ObsoleteDemo") root.AddComponent<ObsoleteDemo>();
        if (name != "SimpletonDemo") return;
        SimpletonDemo demo = root.AddComponent<SimpletonDemo>();
        demo.mInitSDKBtn = Wire(root, "Init", demo.InitHippoSDK);
        demo.mShowBannerBtn = Wire(root, "ShowBanner", demo.ShowBannerAd);
        demo.mHideBannerBtn = Wire(root, "HideBanner", demo.HideBannerAd);
        demo.mShowInterstitialBtn = Wire(root, "ShowInterstitial", demo.ShowInterstitialAd);
        demo.mShowRewardvideoBtn = Wire(root, "ShowVideo", demo.ShowRewardvideoAd);
    }
}
