/*
 * Drives the booted game through host commands and checks its service side: when rewarded and
 * interstitial ads pay or show, the banner after start, the notices when no ad can play, analytics
 * records and first-time flags, the level download from a server, the SDK demo scenes, the cheat
 * restore button and the UTC clock. Most tests start on a fresh data folder; a test that needs a
 * restart keeps the folder and starts on it again. Ad showings are counted by kind in
 * HippoAds.Shown, and local HotfixServer instances are reached by mapping the game's addresses in
 * EngineHost.urlRewrites.
 */
using System;
using System.IO;
using System.Linq;
using HippoAndroid;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Ads through the ad SDK's stand-in, analytics, the level hot-fix against the local replacement server, the SDK demos, the cheat tool.
public class ServiceTests
{
    static AnotherAdManager Ads => Global.Singleton.adManager;
    /// <summary>
    /// Counts recorded ad showings of one kind; the kinds checked here are "banner", "interest" and
    /// "reward".
    /// </summary>
    static int Shown(string kind) => HippoAds.Shown.Count(a => a.Kind == kind);
    /// <summary>
    /// Reads the text of the notice popup under the Canvas; the chain throws if no notice is up, so
    /// call it only right after an action that should raise one.
    /// </summary>
    static string Notice() => GameObject.Find("Canvas").transform.Find("notice(Clone)/Image/Text").GetComponent<Text>().text;

    [Fact]
    public void RewardedAdPaysOnlyWhenWatchedToTheEndAndAClosedAdIsReported()
    {
        Host.Start();
        int closed = 0;
        // Counts every rewarded-ad close event, whether the video was watched through or closed
        // early.
        EventManager.StartListening(EVENT_TYPE.OnRewardAdClosed, p => closed++);
        // The first video is closed early, so the click below must pay nothing yet still raise one
        // close event.
        HippoAds.NextVideoSkipped = true;
        Host.Run("wait 1", "click Canvas/BasePanel/Panel/SingInMenuPanel/DoubleRewardButton");   // the sign-in's triple award by video
        Assert.Equal((0, 1), (Host.Save.GetCoin(), closed));
        // A skipped video still leaves an ad available for the retry.
        Assert.True(Ads.CheckAdAvailable());
        Host.Run("click Canvas/BasePanel/Panel/SingInMenuPanel/DoubleRewardButton");
        // Watched to the end, the second click pays 600 coins and raises the second close event.
        Assert.Equal((600, 2), (Host.Save.GetCoin(), closed));
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(1, 0)]
    public void QuittingALevelShowsAnInterstitialUnlessThePlayerBoughtNoAds(int noAd, int shown)
    {
        Host.Start();
        // Level 3 is past the early levels where an unforced interstitial is held back (see
        // InterstitialRules).
        Host.Data.level.SetValue(3);
        Host.Data.noAd = noAd;
        // Signs in, taps into the level, then opens the back hint and confirms quitting, which is
        // where the interstitial is asked for.
        Host.Run("wait 1", "click Canvas/BasePanel/Panel/SingInMenuPanel/OKButton", "wait 2", "tap", "wait 1",
            "click Canvas/BasePanel/Panel/GameMenuPanel/GoBackButton", "click Canvas/BasePanel/Panel/GameMenuPanel/GoBackHint/BGImage/QuitButton");
        Assert.Equal(shown, Shown("interest"));
    }

    /// <summary>
    /// Columns are noAd, VIP, level, forced and whether one interstitial shows; forcing lifts the
    /// early-level rule but not no-ads or VIP.
    /// </summary>
    [Theory]
    [InlineData(1, false, 3, true, false)]   // no-ads player: never, even forced
    [InlineData(0, true, 3, true, false)]    // VIP: never
    [InlineData(0, false, 2, false, false)]  // levels 1-2: only when forced
    [InlineData(0, false, 2, true, true)]
    public void InterstitialRules(int noAd, bool vip, int level, bool force, bool shown)
    {
        Host.Start();
        Host.Data.noAd = noAd;
        UIPanelSwitch.instan.isVip = vip;
        Host.Data.level.SetValue(level);
        Ads.ShowInterstitialAd("ins1", force);
        Assert.Equal(shown ? 1 : 0, Shown("interest"));
    }

    [Fact]
    public void InterstitialWaitsOutTheLockAfterAnAd()
    {
        Host.Start();
        Host.Data.level.SetValue(3);
        // A rewarded ad starts the lock that holds back unforced interstitials, so the request
        // just after it shows nothing.
        Ads.ShowRewardedAd("rev11");
        Ads.ShowInterstitialAd("ins1");
        Assert.Equal(0, Shown("interest"));
        // Waiting 31 seconds lets that lock run out before the next request.
        Host.Run("wait 31");
        Ads.ShowInterstitialAd("ins1");
        Ads.ShowInterstitialAd("ins3");        // locked by the one before
        Ads.ShowInterstitialAd("ins5", true);  // forced: shown inside the lock
        // Two shown: ins1 after the wait and the forced ins5; ins3 fell inside the lock that ins1
        // started.
        Assert.Equal(2, Shown("interest"));
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(1, 0)]
    public void BannerShowsAfterInitOnlyForAPlayerWithAds(int noAd, int banners)
    {
        // The folder is kept so the second start loads the saved noAd flag, the banner being
        // decided at init.
        string data = Host.Start();
        Host.Data.noAd = noAd;
        Host.Run("quit");
        Host.Start(data);
        Host.Run("wait 0.1");
        Assert.Equal(banners, Shown("banner"));
    }

    [Fact]
    public void AdCheckNamesNoNetworkThenAVideoThatFailedToLoad()
    {
        Host.Start();
        // With no reachability the check fails on the network first and says so.
        EngineHost.reachability = NetworkReachability.NotReachable;
        Assert.False(Ads.CheckAdAvailable());
        Assert.Equal("No network connection", Notice());
        EngineHost.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        HippoAds.NextLoadFails = true;   // the video loaded after this one fails: adError
        // Showing this video makes the next load fail, so the following check reports the load
        // error rather than the network.
        Ads.ShowRewardedAd("rev11");
        Assert.False(Ads.CheckAdAvailable());
        Assert.Equal("Video not ready, try again later", Notice());
    }

    [Fact]
    public void AnalyticsRecordALevelAndKeepTheFirstTimeFlags()
    {
        string data = Host.Start();
        // One session: sign in, enter the game, three taps with waits, then quit.
        Host.Run("wait 1", "click Canvas/BasePanel/Panel/SingInMenuPanel/OKButton", "wait 2", "tap", "wait 1", "tap", "wait 1", "tap", "wait 1", "quit");
        var records = Global.Singleton.socialAndStats.records;
        foreach (string r in new[] { "OnApplicationStart", "OpenSignIn", "OnFirstSignIn", "OnEnterMainMenu", "OnFirstPlayGame",
            "OnEnterGame", "OnStatsStartPiece 1", "OnFirstKnife", "OnCustomEvent SDKInitSucc", "AdjustEvent tk0009" })
            Assert.Contains(r, records);
        // The first-knife event is recorded once although three knives were thrown.
        Assert.Single(records, "OnFirstKnife");
        // Restarting on the same folder: the first-time flags saved last session keep every
        // OnFirst record away.
        Host.Start(data);
        Host.Run("wait 1", "click Canvas/BasePanel/Panel/SingInMenuPanel/OKButton", "wait 2", "tap", "wait 1", "tap", "wait 1");
        Assert.DoesNotContain(Global.Singleton.socialAndStats.records, r => r.StartsWith("OnFirst"));
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 0 }, new[] { Host.Data.firstOpenSignIn, Host.Data.firstOpenMainMenu, Host.Data.firstPlayGame,
            Host.Data.firstOpenGameScene, Host.Data.firstFlyKnife, Host.Data.firstKnifeMiss });
    }

    [Fact]
    public void HotfixDownloadsTheLevelFilesWhoseMd5DiffersFromTheServer()
    {
        // the server holds the shipped files with one level changed, and its version file says so
        string server = Path.Combine(Host.NewData(), "server"), shipped = Application.streamingAssetsPath;
        // Mirrors every shipped file into the server folder with the same relative paths.
        foreach (string f in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(f.Replace(shipped, server)));
            File.Copy(f, f.Replace(shipped, server));
        }
        // Only level_list_b.json changes; swapping its old hash for the new one in the version
        // file marks just that file as different.
        string level = server + "/android/levels/level_list_b.json", version = server + "/android_version.txt";
        string oldHash = AbUtils.GetFileHash(level);
        File.WriteAllText(level, "{\"changed\": 1}");
        File.WriteAllText(version, File.ReadAllText(version).Replace(oldHash, AbUtils.GetFileHash(level)));
        // The server is disposed when the test ends, and the address mapping is removed in finally
        // so later tests are not redirected.
        using var hotfix = new HotfixServer(server);
        EngineHost.urlRewrites[Scene.HotfixAddress] = hotfix.url;
        try
        {
            string data = Host.Start();
            Host.Run("wait 0.5", "quit");
            // The server's version file and the changed level land in the data folder, and the
            // unchanged level_list.json holds the shipped content.
            Assert.Equal(File.ReadAllText(version), File.ReadAllText(data + "/android_version.txt"));
            Assert.Equal(File.ReadAllText(level), File.ReadAllText(data + "/levels/level_list_b.json"));
            Assert.Equal(File.ReadAllText(shipped + "/android/levels/level_list.json"), File.ReadAllText(data + "/levels/level_list.json"));
            // a level spoilt on the device is fetched again on the next start
            File.WriteAllText(data + "/levels/level_list.json", "spoilt");
            // On this start the spoilt file's hash no longer matches the version file, so it is
            // downloaded again.
            Host.Start(data);
            Host.Run("wait 0.5");
            Assert.Equal(File.ReadAllText(shipped + "/android/levels/level_list.json"), File.ReadAllText(data + "/levels/level_list.json"));
        }
        finally
        {
            EngineHost.urlRewrites.Remove(Scene.HotfixAddress);
        }
    }

    [Fact]
    public void DemosInitTheSdkAndShowEachKindOfAd()
    {
        Host.Start(scene: "SimpletonDemo");
        foreach (string button in new[] { "Init", "HideBanner", "ShowBanner", "ShowInterstitial", "ShowVideo" })
            Assert.Equal("", Host.Run("wait 0.1", "click SimpletonDemo/" + button).Trim());
        // Three showings in click order; Init and HideBanner show nothing.
        Assert.Equal(new[] { "banner", "interest", "reward" }, HippoAds.Shown.Select(a => a.Kind));
        Assert.All(HippoAds.Shown, a => Assert.StartsWith("YOUR_", a.PlacementId));

        // Starting another scene must clear the earlier showings, since the sequence below is
        // checked exactly.
        Host.Start(scene: "ObsoleteDemo");
        foreach (string button in new[] { "loadBanner", "showBanner", "loadInterstitial", "showInterstitial", "loadVideo", "showVideo" })
            Assert.Equal("", Host.Run("wait 0.1", "click " + button).Trim());
        Assert.Equal(new[] { "test_banner", "test_interest", "test_reward" }, HippoAds.Shown.Select(a => a.PlacementId));
    }

    [Fact]
    public void CheatRestoreButtonUnlocksWeapons1To80()
    {
        Host.Start();
        Host.Run("wait 0.1", "click CheatToolkit/RestoreButton");
        // Sorted because only the set of weapons counts; a duplicate or a gap would fail the
        // equality.
        Assert.Equal(Enumerable.Range(1, 80), Host.Data.weapons.OrderBy(w => w));
    }

    // The UTC time: from the clock server's reply (an afternoon one too), else from the local clock; the caller hears back either way.
    [Theory]
    [InlineData(null, null)]
    [InlineData("{\"serviceResponse\":null}", null)]
    [InlineData("{\"currentDateTime\":\"2017-09-04T16:46Z\"}", "2017-09-04T16:46Z")]
    public void UtcTimeAnswersFromTheReplyOrTheLocalClock(string reply, string utc)
    {
        Host.Start();
        string folder = Host.NewData();
        // This folder is the clock server's root, answering on api/json/utc/now.
        Directory.CreateDirectory(folder + "/api/json/utc");
        // With no file the request finds nothing (first case); a reply without currentDateTime is
        // the second.
        if (reply != null) File.WriteAllText(folder + "/api/json/utc/now", reply);
        using var clock = new HotfixServer(folder);
        EngineHost.urlRewrites["http://worldclockapi.com/"] = clock.url;
        bool answered = false;
        // The coroutine runs on a scene object so the host's frames advance it; the callback must
        // fire in every case.
        UIPanelSwitch.instan.StartCoroutine(Global.Singleton.GetUtcTime(() => answered = true));
        Host.Run("wait 0.1");
        Assert.True(answered);
        // Expected is now for the local-clock fallback, else the reply's instant; the range allows
        // utcTime up to 5000 ms before that.
        long expected = (utc == null ? DateTimeOffset.UtcNow : DateTimeOffset.Parse(utc)).ToUnixTimeMilliseconds();
        Assert.InRange(Global.Singleton.utcTime, expected - 5000, expected);
    }
}
