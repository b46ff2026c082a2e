/*
 * Drives the settings, store, VIP and rate flows from the main menu through host clicks and checks
 * the saved player data, often after a quit and a restart on the same folder. ToMain boots and
 * passes the sign-in panel; Go turns panel-relative paths into clicks and passes waits and taps
 * through unchanged; Console captures standard output so the store link a rating opens can be
 * read. Purchases go through StoreStandIn: owned lists the account's purchases and payNext decides
 * whether the next purchase is paid, so the test that buys clears owned before and after.
 */
using System;
using System.IO;
using System.Linq;
using HippoAndroid;
using MoreMountains.NiceVibrations;
using Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingTests
{
    /// <summary>
    /// P is the panel root every Go path is relative to; B is the main menu's button strip under
    /// it.
    /// </summary>
    const string P = "Canvas/BasePanel/Panel/", B = "MainMenuPanel/ClickButtonPlane/";

    // host commands; a path is clicked under the panel root
    static string Go(params string[] steps) => Host.Run(steps.Select(s => s.StartsWith("wait") || s == "tap" ? s : "click " + P + s).ToArray());
    static GameObject Find(string path) => HostGame.FindPath(P + path);
    static bool Active(string path) => Find(path).activeInHierarchy;
    /// <summary>
    /// Counts the ad showings of one kind recorded so far.
    /// </summary>
    static int Ads(string kind) => HippoAds.Shown.Count(a => a.Kind == kind);

    // boots and takes today's sign-in reward (on a later start the panel closes itself) to reach the main menu
    static string ToMain(string data = null)
    {
        // Null starts a fresh install; a saved folder restarts that install.
        data = Host.Start(data);
        Go("wait 0.5", "SingInMenuPanel/OKButton", "wait 3");
        Assert.True(Active("MainMenuPanel"));
        return data;
    }

    // the main menu shown a second time, through the settings panel
    static void ShowMainAgain() => Go(B + "SettingButton", "wait 0.5", "SettingMenuPanel/CloseButton", "wait 0.5");

    /// <summary>
    /// Runs the action with Console.Out redirected and returns what it wrote; finally puts the old
    /// writer back even if the action throws.
    /// </summary>
    static string Console(Action run)
    {
        TextWriter old = System.Console.Out;
        var writer = new StringWriter();
        System.Console.SetOut(writer);
        try { run(); } finally { System.Console.SetOut(old); }
        return writer.ToString();
    }

    [Fact]
    public void SoundAndVibrationTogglesAreSavedAndMuteSilencesSounds()
    {
        string data = ToMain();
        Go(B + "SettingButton", "wait 0.5");
        Assert.True(Active("SettingMenuPanel"));
        // One click each from a fresh install turns both off: mute 1, vibrate 0 and a listener
        // volume of 0.
        Go("SettingMenuPanel/SoundButton", "SettingMenuPanel/VibrationButton");
        Assert.Equal((1, 0, 0f), (Host.Data.mute, Host.Data.vibrate, AudioListener.volume));
        Assert.True(Active("SettingMenuPanel/SoundButton/OffImage") && Active("SettingMenuPanel/VibrationButton/OffImage"));
        // While muted PlaySFX returns null, no sound having started.
        Assert.Null(Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK));
        // Cleared so only a vibration from the next call would count.
        MMVibrationManager.Played.Clear();
        Global.Singleton.audioManager.Vibrate(VIBRATE_TYPE.LIGHT);
        Assert.Empty(MMVibrationManager.Played);
        Go("SettingMenuPanel/CloseButton", "wait 0.5");
        Assert.True(Active("MainMenuPanel") && !Active("SettingMenuPanel"));

        Host.Run("quit");
        // Restart on the same folder: the saved flags load and the volume is 0 again.
        Host.Start(data);
        Assert.Equal((1, 0, 0f), (Host.Data.mute, Host.Data.vibrate, AudioListener.volume));
    }

    [Fact]
    public void RemoveAdsIsRefusedUnpaidAndOnlyAPaidPurchaseStopsAdsAndIsRestored()
    {
        // Starts with an empty store account so restore has nothing to give.
        StoreStandIn.owned.Clear();
        string data = ToMain();
        Host.Data.level.SetValue(5);
        Go(B + "SettingButton", "wait 0.5");
        Button remove = Find("SettingMenuPanel/RemoveADSButton").GetComponent<Button>();

        // nothing bought yet: restore grants nothing; the store answers the purchase unpaid
        Go("SettingMenuPanel/RestoreButton", "wait 1");
        Assert.Equal(0, Host.Data.noAd);
        // The click itself works; the button then stays disabled while the purchase is pending, so
        // a second click finds nothing.
        Assert.Equal("", Go("SettingMenuPanel/RemoveADSButton").Trim());
        Assert.False(remove.interactable);
        Assert.StartsWith("nothing to click on", Go("SettingMenuPanel/RemoveADSButton").Trim());
        // A second later the unpaid answer is back and the button is usable again.
        Host.Run("wait 1");
        Assert.True(remove.interactable);
        Assert.Equal(0, Host.Data.noAd);
        // At level 5 an unforced interstitial still shows for a player with ads.
        int shown = Ads("interest");
        Global.Singleton.adManager.ShowInterstitialAd("ins1");
        Assert.Equal(shown + 1, Ads("interest"));

        // the store pays only when the test says so
        StoreStandIn.payNext = true;
        // A paid purchase sets noAd and hides both store buttons.
        Go("SettingMenuPanel/RemoveADSButton", "wait 1");
        Assert.Equal(1, Host.Data.noAd);
        Assert.False(Active("SettingMenuPanel/RemoveADSButton") || Active("SettingMenuPanel/RestoreButton"));
        // Even forced, no interstitial shows once ads are removed.
        Global.Singleton.adManager.ShowInterstitialAd("ins1", true);
        Assert.Equal(shown + 1, Ads("interest"));

        Host.Run("quit");
        Host.Start(data);
        Host.Run("wait 1");
        // On restart the saved noAd keeps the banner away.
        Assert.Equal((1, 0), (Host.Data.noAd, Ads("banner")));

        // a new install gets it back from the store account
        ToMain();
        // A fresh folder is a new install with ads, so it shows one banner before restore.
        Assert.Equal(1, Ads("banner"));
        Go(B + "SettingButton", "wait 0.5", "SettingMenuPanel/RestoreButton", "wait 1");
        Assert.Equal(1, Host.Data.noAd);
        Assert.False(Active("SettingMenuPanel/RemoveADSButton"));
        // Leaves the shared store account empty for the next test.
        StoreStandIn.owned.Clear();
    }

    [Fact]
    public void VipPanelOpensFromBothMenusAndItsBuyButtonTurnsVipOn()
    {
        ToMain();
        Host.Save.ChangeDiamond(100);                       // the weapon menu opens on the diamond box
        // The weapon menu's VIP button replaces the weapon menu with the VIP panel.
        Go(B + "WeaponButton", "wait 1", "WeaponBarMenuPanel/BtnPanel3/Ordinary/VIPButton", "wait 0.5");
        Assert.True(Active("VipMenuPanel"));
        Assert.False(Active("WeaponBarMenuPanel"));
        Go("VipMenuPanel/CloseButton", "wait 0.5");
        Assert.True(Active("MainMenuPanel"));

        Go(B + "VIPButton", "wait 0.5");
        Assert.True(Active("VipMenuPanel"));
        Assert.False(Active("MainMenuPanel"));
        // Buying sets the VIP flag, disables the button and hides the banner.
        Go("VipMenuPanel/GetButton");
        Assert.True(UIPanelSwitch.instan.isVip);
        Assert.False(Find("VipMenuPanel/GetButton").GetComponent<Button>().interactable);
        Assert.Contains(HippoAds.Calls, c => c.StartsWith("hideBannerAd"));
        Assert.True(Find("WeaponBarMenuPanel/BtnPanel3/VIP").activeSelf);       // the diamond box's weekly free draw
        Assert.False(Find("WeaponBarMenuPanel/BtnPanel3/Ordinary").activeSelf);
        Go("VipMenuPanel/CloseButton", "wait 0.5");
        // Once VIP, the main menu shows OwnedVIPButton instead, which only opens a hint.
        Assert.False(Active(B + "VIPButton"));
        Go(B + "OwnedVIPButton", "wait 0.1");
        Assert.True(Active("MainMenuPanel/Panel/VIPHint/Image"));
        Global.Singleton.adManager.ShowInterstitialAd("ins5", true);
        // A VIP gets no interstitial, even a forced one.
        Assert.Equal(0, Ads("interest"));
    }

    // cuts the piece's fruits down to one, then throws while none is near the knife's path: a miss with the single life
    static void Miss()
    {
        GameManager game = Global.Singleton.gameManager;
        var live = game.pieceManager.GetCurrentPiece().GetAllFruits().Where(f => !f.IsRemove());
        for (bool last = false; !last; )
        {
            // Read before the throw, so the final pass is the one that starts with a single fruit
            // left.
            last = live.Count() == 1;
            // Waits up to 600 frames for the game to return to START after the previous throw.
            for (int i = 0; i < 600 && game.GetGameStatus != GAME_STATUS.START; i++) EngineHost.Frame();
            // The loop runs while the test equals last: with last false it waits until a fruit is
            // within 0.3 of the centre (a hit), with last true until none is within 1.4 (a miss).
            for (int i = 0; i < 600 && live.Any(f => Math.Abs(f.transform.position.x) < (last ? 1.4f : 0.3f)) == last; i++) EngineHost.Frame();
            Host.Run("tap", "wait 0.5");
        }
        Host.Run("wait 1.5");
        Assert.True(Active("ContinuedLifeMenuPanel"));
    }

    [Fact]
    public void VipContinuesFreeOncePerLevel()
    {
        ToMain();
        // Buys VIP, closes the panel and taps into the level.
        Go(B + "VIPButton", "wait 0.5", "VipMenuPanel/GetButton", "VipMenuPanel/CloseButton", "wait 0.5", "tap", "wait 1");
        Miss();
        Assert.True(Active("ContinuedLifeMenuPanel/ContinueButton/VIP"));
        Assert.False(Active("ContinuedLifeMenuPanel/ContinueButton/Ordinary"));
        Go("ContinuedLifeMenuPanel/ContinueButton/VIP", "wait 3");
        Assert.True(Active("GameMenuPanel"));
        Assert.Equal(GAME_STATUS.START, Global.Singleton.gameManager.GetGameStatus);
        // The VIP continue shows no rewarded ad.
        Assert.Equal(0, Ads("reward"));
        // A second miss in the same level offers only the ordinary continue.
        Miss();
        Assert.True(Active("ContinuedLifeMenuPanel/ContinueButton/Ordinary"));
        Assert.False(Active("ContinuedLifeMenuPanel/ContinueButton/VIP"));
    }

    [Fact]
    public void VipButtonIsHiddenWhenGameConfigTurnsVipOff()
    {
        Host.Start();
        // Set before the sign-in is passed, so the main menu shown next has no VIP button.
        Global.Singleton.configManager.gameConfig.vip_open.value = 0;
        Go("wait 0.5", "SingInMenuPanel/OKButton", "wait 3");
        Assert.False(Active(B + "VIPButton"));
    }

    // the rate panel comes with a later main-menu show, from level 4 with weapon 5 and not yet rated
    [Theory]
    [InlineData(4, true, 0, true)]
    [InlineData(3, true, 0, false)]
    [InlineData(4, false, 0, false)]
    [InlineData(4, true, 1, false)]
    public void RatePanelShowsOnlyUnderItsConditions(int level, bool weapon5, int rated, bool shows)
    {
        ToMain();
        // Set after the first main-menu show, so only the second show checks the conditions.
        Host.Data.level.SetValue(level);
        if (weapon5) Host.Save.SetWeaponUnlock(5);
        Host.Data.rateus = rated;
        ShowMainAgain();
        Assert.Equal(shows, Active("MainMenuPanel/RateUs"));
        if (!shows) return;
        Go("wait 3", "MainMenuPanel/RateUs/ThanksButton");   // thanks is usable after 3 s and closes it as rated
        Assert.Equal((false, 1), (Active("MainMenuPanel/RateUs"), Host.Data.rateus));
    }

    [Theory]
    [InlineData(4, true)]
    [InlineData(2, false)]
    public void RatingOpensTheStoreFromFourStarsAndIsAskedOnce(int stars, bool opensStore)
    {
        string data = ToMain();
        Host.Data.level.SetValue(4);
        Host.Save.SetWeaponUnlock(5);
        ShowMainAgain();
        // Right after the panel opens, before any star is picked, neither button can be clicked.
        Assert.StartsWith("nothing to click on", Go("MainMenuPanel/RateUs/RateButton").Trim());
        Assert.StartsWith("nothing to click on", Go("MainMenuPanel/RateUs/ThanksButton").Trim());
        Go("MainMenuPanel/RateUs/Star" + stars);
        // Picking star N fills stars 1 through N, so the full-star count equals N.
        Assert.Equal(stars, Enumerable.Range(1, 5).Count(i => Active("MainMenuPanel/RateUs/Star" + i + "/Full")));
        // The store opening shows only as a logged OpenURL line; 4 stars opens it, 2 does not.
        string output = Console(() => Go("MainMenuPanel/RateUs/RateButton"));
        Assert.Equal(opensStore, output.Contains("OpenURL market://details?id=com.zalletor.JuicySlice"));
        Assert.False(Active("MainMenuPanel/RateUs"));

        Host.Run("quit");
        ToMain(data);
        // Rating with either star count saves rateus as 1, which keeps the panel from showing
        // after the restart.
        Assert.Equal(1, Host.Data.rateus);
        ShowMainAgain();
        Assert.False(Active("MainMenuPanel/RateUs"));
    }
}
