/*
 * Drives the weapon menu end to end through the Host command runner. Each test boots the game,
 * dismisses the sign-in panel and prepares the save through SaveManager. It then clicks or drags
 * UI paths and checks the save, the player data and the shown texts. Open is the shared entry
 * point, and its setup callback runs after the coins are zeroed and before the menu opens, so the
 * page the menu picks sees only what setup added. Purchases, ads and box draws are judged by their
 * effects on coins, diamonds, unlocked weapons and counters, and by HippoAds.Shown.
 */
using System;
using System.Globalization;
using System.Linq;
using HippoAndroid;
using Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponTests
{
    /// <summary>
    /// C is the scroll content; its pages are named Panel_&lt;page&gt;_&lt;type&gt; and hold one
    /// tile per weapon id, so Panel_2_1 is the second page of type 1.
    /// </summary>
    const string P = "Canvas/BasePanel/Panel/", W = P + "WeaponBarMenuPanel/", C = W + "WeaponScrollView/Viewport/Content/";
    const string Card = P + "WeaponLotteryPanel/GetWeaponImage/";

    // Boots (on data if given), takes the sign-in reward, empties the wallet, runs setup, opens the weapon menu from the main menu.
    static UIWeaponMenu Open(Action<SaveManager> setup = null, string data = null)
    {
        // With a data string from an earlier Host.Start or Host.NewData, the boot reads that save,
        // which lets a test reopen the same save after "quit".
        Host.Start(data);
        Host.Run("wait 1", "click " + P + "SingInMenuPanel/OKButton", "wait 2");
        // Subtracting the current balance leaves zero coins, so setup fixes the exact amount;
        // diamonds are not reset here.
        Host.Save.ChangeCoin(-Host.Save.GetCoin());
        setup?.Invoke(Host.Save);
        Host.Run("click " + P + "MainMenuPanel/ClickButtonPlane/WeaponButton", "wait 1");
        return UIPanelSwitch.instan.wm;
    }

    static string Text(string path) => HostGame.FindPath(path).GetComponent<Text>().text;
    static string Tr(string key) => Global.Singleton.langManager.GetTranslation(key);
    static WeaponConfig Weapon(int id) => Global.Singleton.configManager.weaponConfigs[id];
    /// <summary>
    /// Boxes 1 and 2 are bought with gold and box 3 with diamonds, so BuyButton(3) is W +
    /// "BtnPanel3/Ordinary/DiamondBuyButton".
    /// </summary>
    static string BuyButton(int box) => W + "BtnPanel" + box + "/Ordinary/" + (box < 3 ? "GoldBuyButton" : "DiamondBuyButton");
    static bool HintShown => HostGame.FindPath(W + "NotSufficientFundsHint/Image").activeSelf;

    [Fact]
    public void ATileShowsItsWeaponAndOnlyAnUnlockedOneIsEquippedForTheNextLevel()
    {
        UIWeaponMenu wm = Open(s => s.SetWeaponUnlock(11));
        // Seven type pages with 16, 16, 16, 8, 5, 7 and 12 tiles; sixteen is the page size that
        // the last test goes past.
        Assert.Equal(new[] { 16, 16, 16, 8, 5, 7, 12 }, Enumerable.Range(0, 7).Select(i => wm.content.GetChild(i).childCount));
        Assert.True(HostGame.FindPath(C + "Panel_1_1/11/NewImage").activeSelf);

        // A click on an unlocked tile both equips it and puts it in newEquipWeapons; the name and
        // skill texts are translations of config keys.
        Host.Run("click " + C + "Panel_1_1/11");
        Assert.Equal(11, Host.Save.GetWeaponEquiped());
        Assert.Equal(Tr(Weapon(11).desc), Text(W + "WeaponNameText"));
        Assert.Equal(Tr(Global.Singleton.configManager.skillConfigs[Weapon(11).skill].desc), Text(W + "ExplainText"));
        Assert.Contains(11, Host.Data.newEquipWeapons);

        Host.Run("click " + C + "Panel_1_1/12");   // locked: shown black, not equipped; the selection moved, so 11 is no longer new
        Assert.Equal(11, Host.Save.GetWeaponEquiped());
        Assert.Equal("", Text(W + "WeaponNameText"));
        Assert.DoesNotContain(11, Host.Data.newEquipWeapons);
        Assert.False(HostGame.FindPath(C + "Panel_1_1/11/NewImage").activeSelf);

        Host.Run("click " + W + "GoBackButton", "wait 1");
        // The "show" command lists the open panels; after going back, the main menu must be among
        // them.
        Assert.Contains("panels: MainMenuPanel", Host.Run("show"));
        Host.Run("tap", "wait 1");
        GameManager gm = Global.Singleton.gameManager;
        // The tap starts a level, and the equipped weapon is found as an active knife whose name
        // is its config image followed by "(", the clone suffix.
        Assert.Contains(gm.knifeRoot.Cast<Transform>(), k => k.gameObject.activeSelf && k.name.StartsWith(Weapon(11).image + "("));
        Assert.IsType<SkillBig>(gm.skill.skill);
    }

    [Theory]
    [InlineData("free", 0)]       // first level won and box 1 not yet drawn
    [InlineData("new", 4)]        // a new weapon of type 5
    [InlineData("diamonds", 2)]   // the best box the player can pay
    [InlineData("coins500", 1)]
    [InlineData("coins250", 0)]
    [InlineData("none", 2)]       // nothing to draw: the equipped weapon's page
    public void TheMenuOpensOnThePageTheCodeChooses(string state, int page)
    {
        // Each state is set on an emptied wallet: "coins250" can pay only box 1, so page 0, while
        // "coins500" reaches box 2, so page 1.
        UIWeaponMenu wm = Open(s =>
        {
            if (state == "free") s.SetFinishFirstLevel();
            if (state == "new") s.SetWeaponUnlock(58);
            if (state == "diamonds") s.ChangeDiamond(100);
            if (state.StartsWith("coins")) s.ChangeCoin(int.Parse(state.Substring(5)));
            // Weapon 33 is unlocked, equipped and taken off the new list, so the page comes from
            // the equipped weapon alone.
            if (state == "none") { s.SetWeaponUnlock(33); s.SetWeaponEquiped(33); s.RemoveNewWeapon(33); }
        });
        Assert.Equal(page, (int)wm.sb.page);
        Assert.True(wm.sb.BtnList[page].activeSelf);
    }

    [Theory]
    [InlineData(1, "free", 0)]
    [InlineData(1, "coins", 250)]
    [InlineData(2, "coins", 500)]
    [InlineData(3, "diamonds", 100)]
    [InlineData(3, "vip", 0)]      // a VIP player's weekly free box
    public void ABoxTakesItsPriceAndItsReelsUnlockAWeaponOfItsPage(int box, string pay, int price)
    {
        Open(s =>
        {
            if (pay == "free") s.SetFinishFirstLevel();
            if (pay == "coins") s.ChangeCoin(price);
            if (pay == "diamonds") s.ChangeDiamond(price);
            if (pay == "vip") { UIPanelSwitch.instan.isVip = true; UIPanelSwitch.instan.VipBtnSwitch(); }
        });
        // The draw counter in achievements[15] is read before buying; a finished draw must add
        // exactly one.
        int achievement = Host.Data.achievements[15];
        HostGame.FindPath("Canvas").transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f);   // a screen canvas sits at the screen's centre
        GameObject freeHint = HostGame.FindPath(BuyButton(1) + "/FreeGetWeaponHint");
        Assert.Equal(pay == "free", freeHint.activeSelf);
        // The VIP case clicks the VIP variant of box 3's button, not the ordinary one.
        Host.Run("click " + (pay == "vip" ? W + "BtnPanel3/VIP/DiamondBuyButton" : BuyButton(box)), "wait 0.1");
        // Setup gave exactly the price, or nothing for the free and VIP cases, so any payment
        // leaves coins plus diamonds at zero.
        Assert.Equal(0, Host.Save.GetCoin() + Host.Save.GetDiamond());
        // The weapon is picked at the click but unlocked only when the reels stop; the
        // eight-second wait covers them.
        int id = UIPanelSwitch.instan.wbe.weaponId;
        Assert.Equal(box, Weapon(id).type);
        Assert.False(Host.Save.IsWeaponUnlocked(id));   // the reels turn first
        Assert.Contains("WeaponLotteryPanel", Host.Run("show"));

        Host.Run("wait 8");
        Assert.True(Host.Save.IsWeaponUnlocked(id));
        Assert.Contains(id, Host.Data.newEquipWeapons);
        Assert.Equal(achievement + 1, Host.Data.achievements[15]);
        Host.Run("click " + Card + "EquipButton", "wait 1");
        Assert.Equal(id, Host.Save.GetWeaponEquiped());
        Assert.Equal(0f, HostGame.FindPath(P + "WeaponLotteryPanel/AwardImage").transform.localPosition.x);   // back in place for the next draw
        Assert.DoesNotContain("WeaponLotteryPanel", Host.Run("show"));
        Assert.Equal(pay != "vip", HippoAds.Shown.Any(a => a.Kind == "interest"));   // the forced "ins5", none for a VIP
        if (pay == "free") Assert.False(Host.Save.IsFreeWeaponLottery() || freeHint.activeSelf);
        // The free VIP draw stores today in "d/M/yyyy", the same format the weekly test writes.
        if (pay == "vip") Assert.Equal(DateTime.Today.ToString("d/M/yyyy"), Host.Save.GetLastWeaponLotteryDate());
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void TheFirstDrawOfBoxesOneAndTwoIsAWeaponWithoutSkill(int box)
    {
        // Lists the box's weapons whose skill is 0; unlocking all but the last leaves that one as
        // the only skill-less weapon still locked, so it must be drawn.
        int[] plain = Global.Singleton.configManager.weaponConfigs.Values.Where(w => w.type == box && w.skill == 0).Select(w => w.id).ToArray();
        Open(s =>
        {
            foreach (int id in plain.Take(plain.Length - 1)) s.SetWeaponUnlock(id);
            s.playerData.newEquipWeapons.Clear();
            // The price comes from weaponCatalogConfigs, so the wallet holds exactly one draw.
            s.ChangeCoin(Global.Singleton.configManager.weaponCatalogConfigs[box].price);
        });
        Host.Run("click " + BuyButton(box), "wait 0.1");
        Assert.Equal(plain.Last(), UIPanelSwitch.instan.wbe.weaponId);
    }

    [Theory]
    [InlineData(6, false)]
    [InlineData(7, true)]
    [InlineData(7, true, "dd.MM.yyyy")]
    public void AVipPlayersDiamondBoxIsFreeAWeekAfterTheLastFreeOne(int daysAgo, bool free, string shortDate = null)
    {
        // The date is written on a first boot, then "quit" and Open reboot on that data so it is
        // read at start: six days ago is not free, seven is.
        string data = Host.Start();
        Host.Save.SetLastWeaponLotteryDate(DateTime.Today.AddDays(-daysAgo).ToString("d/M/yyyy"));
        Host.Run("quit");
        Open(s => { UIPanelSwitch.instan.isVip = true; s.SetWeaponUnlock(33); s.SetWeaponEquiped(33); s.RemoveNewWeapon(33); }, data);
        if (shortDate != null)   // the check again, the time server unreachable, on a device whose dates read day.month.year
        {
            CultureInfo.CurrentCulture = Host.ShortDates(shortDate);
            // isFreeLottery starts at the opposite of the expected answer, so the assertion passes
            // only if GetFreeWeaponLotteryTime sets it again.
            UIPanelSwitch.instan.TI.isFreeLottery = !free;
            UIPanelSwitch.instan.TI.GetFreeWeaponLotteryTime();
            Host.Run("wait 0.1");
            // The invariant culture is restored once the check has run.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }
        Host.Run("click " + BuyButton(3), "wait 0.1");
        Assert.Equal(free, HostGame.FindPath(P + "WeaponLotteryPanel").activeSelf);
        Assert.Equal(!free, HintShown);
    }

    [Theory]
    [InlineData(1, 249, 1)]
    [InlineData(3, 99, 33)]
    public void WithoutEnoughMoneyTheHintShowsAndNothingIsTaken(int box, int money, int equipped)
    {
        Open(s =>
        {
            // One short of the price: 249 coins for box 1 at 250, 99 diamonds for box 3 at 100.
            if (box == 3) s.ChangeDiamond(money); else s.ChangeCoin(money);
            // An equipped weapon that is no longer new makes the menu open on its page, the page
            // whose buy button is clicked next.
            s.SetWeaponUnlock(equipped); s.SetWeaponEquiped(equipped); s.RemoveNewWeapon(equipped);
        });
        Host.Run("click " + BuyButton(box), "wait 0.1");
        Assert.True(HintShown);
        Assert.Equal(money, Host.Save.GetCoin() + Host.Save.GetDiamond());
        Assert.False(HostGame.FindPath(P + "WeaponLotteryPanel").activeSelf);
    }

    [Fact]
    public void ABoxWithNoLockedWeaponLeftHasItsButtonOff()
    {
        // Weapon 1 is owned at start, so unlocking 2 to 15 leaves 16 as the last locked weapon of
        // box 1, and 250 coins pay one draw.
        Open(s => { for (int id = 2; id <= 15; id++) s.SetWeaponUnlock(id); s.playerData.newEquipWeapons.Clear(); s.AddWeaponLotteryCount(0); s.ChangeCoin(250); });
        Button buy = HostGame.FindPath(BuyButton(1)).GetComponent<Button>();
        Assert.True(buy.interactable);
        Host.Run("click " + BuyButton(1), "wait 8", "click " + Card + "GoBackButton", "wait 1");
        Assert.True(Host.Save.IsWeaponUnlocked(16));
        // Once 16 is unlocked the button is no longer interactable, and the runner then reports
        // nothing to click.
        Assert.False(buy.interactable);
        Assert.Equal("nothing to click on " + BuyButton(1), Host.Run("click " + BuyButton(1)).Trim());

        // and no button draws box 3 for free (UIWeaponMenuButtonEvent.FreeLottery has no caller)
        var persistent = typeof(UnityEngine.Events.UnityEventBase).GetField("persistent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        // Reads each onClick's non-public field named persistent by reflection, on inactive
        // buttons too, and checks that none of its delegates targets a method named FreeLottery.
        foreach (Button b in HostGame.FindPath("Canvas").GetComponentsInChildren<Button>(true))
            Assert.DoesNotContain(((System.Collections.IList)persistent.GetValue(b.onClick)).Cast<Delegate>(), d => d.Method.Name == "FreeLottery");
    }

    [Fact]
    public void AnAdWeaponIsUnlockedAfterItsViews()
    {
        Open();
        Host.Run("click " + C + "Panel_1_5/57");
        // The view button counts as "views/adunlock"; the weapon stays locked until the last view.
        Assert.Equal("0/" + Weapon(57).adunlock, Text(W + "ViewButton/Text"));
        for (int i = 1; i <= Weapon(57).adunlock; i++)
        {
            Assert.False(Host.Save.IsWeaponUnlocked(57));
            Host.Run("click " + W + "ViewButton", "wait 1");
            Assert.Equal(i + "/" + Weapon(57).adunlock, Text(W + "ViewButton/Text"));
        }
        Assert.True(Host.Save.IsWeaponUnlocked(57));
        Assert.Equal(Tr(Weapon(57).desc), Text(W + "WeaponNameText"));
        // Each view must appear in HippoAds.Shown as a rewarded ad.
        Assert.Equal(Weapon(57).adunlock, HippoAds.Shown.Count(a => a.Kind == "reward" && a.Rewarded));
    }

    [Fact]
    public void AdsGiveCoinsAndDiamondsEveryFourthTripleWithTheCountersSavedAndNeedALoadedAd()
    {
        // One save string serves both Open calls, so the ad counters carry over the "quit".
        string data = Host.NewData();
        Open(s => s.ChangeDiamond(100), data);   // opens on the diamond box
        for (int i = 0; i < 5; i++) Host.Run("click " + W + "BtnPanel3/Ordinary/ADAwardButton", "wait 1");
        // The fourth diamond ad pays 15 instead of 5; the fifth starts a new count, saved as
        // videoDiamond 1.
        Assert.Equal(100 + 5 + 5 + 5 + 15 + 5, Host.Save.GetDiamond());
        Host.Run("quit");

        Open(s => s.ChangeDiamond(-s.GetDiamond()), data);   // nothing to buy: opens on the equipped weapon's page, box 1
        // The diamond counter survived the restart.
        Assert.Equal(1, Host.Data.videoDiamond.GetValue());
        int coin = Global.Singleton.configManager.gameConfig.video_coin.value;
        for (int i = 0; i < 5; i++)
        {
            HippoAds.NextLoadFails = i == 4;   // the ad after the fifth does not load
            Host.Run("click " + W + "BtnPanel1/Ordinary/ADAwardButton", "wait 1");
        }
        Assert.Equal(coin * 3 + coin * 3 + coin, Host.Save.GetCoin());
        Assert.Equal(1, Host.Data.videoCoin.GetValue());

        // With no ad loaded, the sixth click adds no coins and shows a notice whose text is the
        // tip_2 translation.
        Host.Run("click " + W + "BtnPanel1/Ordinary/ADAwardButton", "wait 1");
        Assert.Equal(coin * 7, Host.Save.GetCoin());
        Transform notice = GameObject.Find("Canvas").transform.Cast<Transform>().First(t => t.name.StartsWith("notice"));
        Assert.Equal(Tr("tip_2"), notice.Find("Image/Text").GetComponent<Text>().text);
    }

    [Fact]
    public void APackageIsRefusedByTheStoreAndGrantedOnlyWhenTheTestPays()
    {
        Open();
        string item = C + "Panel_1_7/72/p1", result = null;
        // The first click fails with package_1 and grants nothing: only weapon 1 is owned and no
        // package.
        Assert.Equal("$1.99", Text(item + "/price"));
        EventManager.StartListening(EVENT_TYPE.Purchase_failed, p => result = "failed " + p);
        EventManager.StartListening(EVENT_TYPE.Purchase_finish, p => result = "finish " + p);
        Host.Run("click " + item, "wait 1");
        Assert.Equal("failed package_1", result);
        Assert.Equal(new[] { 1 }, Host.Data.weapons);
        Assert.Empty(Host.Data.packageOwned);

        // payNext makes the next purchase succeed; StoreStandIn.owned is emptied after that click.
        StoreStandIn.payNext = true;
        Host.Run("click " + item, "wait 1");
        StoreStandIn.owned.Clear();
        Assert.Equal("finish package_1", result);
        // The package grants weapons 69 to 72 and records package 1, hiding its p1 tile and
        // showing p2 on tile 76.
        Assert.Equal(new[] { 1, 69, 70, 71, 72 }, Host.Data.weapons);
        Assert.Equal(new[] { 1 }, Host.Data.packageOwned);
        Assert.False(HostGame.FindPath(item).activeSelf);
        Assert.True(HostGame.FindPath(C + "Panel_1_7/76/p2").activeSelf);
    }

    // A swipe to the left turns one page: its box button and type name; a drag too short leaves it; the last page holds.
    [Fact]
    public void SwipingTurnsTheWeaponPages()
    {
        Open();
        // A page counts as shown when its box panel is active and the type name text is the
        // translation of catalog_<n>.
        bool Page(int n) => HostGame.FindPath(W + "BtnPanel" + n).activeSelf && Text(W + "TypeNameText") == Tr("catalog_" + n);
        Assert.True(Page(1));
        Host.Run("drag " + W + "WeaponScrollView -300", "wait 1");
        Assert.True(Page(2) && !HostGame.FindPath(W + "BtnPanel1").activeSelf);
        // Empty output means the click found page 2's buy button, unlike the "nothing to click on"
        // reply.
        Assert.Equal("", Host.Run("click " + BuyButton(2)).Trim());
        Host.Run("drag " + W + "WeaponScrollView -50", "wait 1");
        Assert.True(Page(2));
        // From page 2, five swipes reach page 7; the sixth checks that the last page holds.
        for (int i = 0; i < 6; i++) Host.Run("drag " + W + "WeaponScrollView -300", "wait 1");
        Assert.True(Page(7));
    }

    // A type's weapons past the sixteenth go to its next page, where the menu finds the equipped one.
    [Fact]
    public void ASeventeenthWeaponOfATypeIsOnItsSecondPage()
    {
        Host.Start();
        // Weapon 81 becomes a seventeenth type-1 weapon using weapon 16's image and description,
        // added before the scene reloads.
        Global.Singleton.configManager.weaponConfigs.Add(81, new WeaponConfig { id = 81, type = 1, image = Weapon(16).image, desc = Weapon(16).desc });
        Host.Save.SetWeaponUnlock(81);
        Host.Save.SetWeaponEquiped(81);
        EngineHost.LoadScene("Game");   // the menus are built again from the tables
        Host.Run("wait 1", "click " + P + "SingInMenuPanel/OKButton", "wait 2", "click " + P + "MainMenuPanel/ClickButtonPlane/WeaponButton", "wait 1");
        // Page 1 stays at sixteen tiles, 81 lands on Panel_2_1 with PichImage active, and the name
        // shows 16's description because 81 shares it.
        Assert.Equal(16, HostGame.FindPath(C + "Panel_1_1").transform.childCount);
        Assert.True(HostGame.FindPath(C + "Panel_2_1/81/PichImage").activeSelf);
        Assert.Equal(Tr(Weapon(16).desc), Text(W + "WeaponNameText"));
    }
}
