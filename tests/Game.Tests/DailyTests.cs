/*
 * Drives sign-in, the daily lottery wheel, achievement counting and claiming, and the free-spin
 * notification through the Host harness. Tests set saved fields on Host.Data (dates, counts, owned
 * weapons) after Host.Start, or save, quit and restart from the returned data so the game reads
 * them on load. Click returns the harness's reply trimmed: "" means the click landed, and "nothing
 * to click…" means the target was not there. Rewarded and Troop judge an action afterwards, from
 * the last recorded ad and from balance differences.
 */
using System;
using System.Globalization;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Daily rewards: sign-in streak, the daily wheel, achievements and the free-spin reminder.
public class DailyTests
{
    const string P = "Canvas/BasePanel/Panel/";
    /// <summary>
    /// Trim removes the reply's line ending, so a successful click compares equal to "".
    /// </summary>
    static string Click(string path) => Host.Run("click " + P + path).Trim();
    /// <summary>
    /// Uses the current culture's short date, the same form last_signin_date holds (the first test
    /// checks Day(0) against it).
    /// </summary>
    static string Day(int daysAgo) => DateTime.Now.AddDays(-daysAgo).ToShortDateString();
    /// <summary>
    /// Day/month/year/hour/minute/second, with single-digit parts not padded.
    /// </summary>
    static string SpinTime(double hoursAgo) => DateTime.Now.AddHours(-hoursAgo).ToString("d/M/yyyy/H/m/s");
    /// <summary>
    /// True only when the last recorded ad is a reward that paid out; Last throws if no ad was
    /// shown.
    /// </summary>
    static bool Rewarded() => HippoAndroid.HippoAds.Shown.Last() is { Kind: "reward", Rewarded: true };

    [Fact]
    public void SignInTwoDaysInARowThenAfterAMissedDay()
    {
        string data = Host.Start();
        // The first sign-in pays 200 coins.
        Assert.Equal("", Click("SingInMenuPanel/OKButton"));
        Assert.Equal(200, Host.Save.GetCoin());
        // The panel closes after the first click, so a second one finds no button.
        Assert.Equal("nothing to click on " + P + "SingInMenuPanel/OKButton", Click("SingInMenuPanel/OKButton"));
        Host.Run("wait 2");
        Assert.StartsWith("panels: MainMenuPanel", Host.Run("show"));
        Assert.Equal(Day(0), Host.Data.last_signin_date);

        // Signed yesterday continues the streak to 2 and pays 300; signed two days ago breaks it,
        // resets to 1 and pays 200.
        foreach (var (daysAgo, pay, streak) in new[] { (1, 300, 2), (2, 200, 1) })
        {
            // The date is saved and the game restarted from the saved data, so the sign-in panel
            // opens again and reads it on load.
            Host.Data.last_signin_date = Day(daysAgo);
            Host.Save.SaveData();
            Host.Run("quit");
            Host.Start(data);
            int coins = Host.Save.GetCoin();
            Assert.Equal("", Click("SingInMenuPanel/OKButton"));
            Assert.Equal(coins + pay, Host.Save.GetCoin());
            Assert.Equal(streak, Host.Save.GetTotalSignin());
        }
    }

    // Day N of the streak (yesterday signed, N-1 days before): OK pays once, the ad ("rev2") three times;
    // day 7 unlocks the first locked weapon of the sign-in page (20 diamonds when none is left) and wraps the streak.
    [Theory]
    [InlineData(1, false, false, 300, 0, 0)]
    [InlineData(2, true, false, 0, 30, 0)]
    [InlineData(6, false, false, 0, 0, 62)]
    [InlineData(6, true, false, 100, 0, 62)]
    [InlineData(6, false, true, 0, 20, 0)]
    public void SignInPaysTheStreakDay(int streak, bool ad, bool noWeaponLeft, int coins, int diamonds, int weapon)
    {
        Host.Start();
        Host.Data.last_signin_date = Day(1);
        // The count is the days already signed, so the click pays day streak + 1. A streak of 1
        // pays 300 coins, and a streak of 6 pays the day-7 weapon, 62 here.
        Host.Data.total_signin_count = streak;
        // Owning ids 62 to 68 leaves the day-7 reward no locked weapon, so it pays 20 diamonds
        // instead.
        if (noWeaponLeft) Host.Data.weapons.AddRange(Enumerable.Range(62, 7));
        // Taken before the click, so an unchanged count shows no weapon was paid.
        int weaponCount = Host.Data.weapons.Count;
        Assert.Equal("", Click(ad ? "SingInMenuPanel/DoubleRewardButton" : "SingInMenuPanel/OKButton"));
        // Lets the payment and the ad reward settle before the balances are read.
        Host.Run("wait 1");
        Assert.Equal(coins, Host.Save.GetCoin());
        Assert.Equal(diamonds, Host.Save.GetDiamond());
        if (weapon != 0) Assert.Contains(weapon, Host.Data.weapons);
        else Assert.Equal(weaponCount, Host.Data.weapons.Count);
        // The streak wraps: from 6 it goes to 0, otherwise up by one.
        Assert.Equal((streak + 1) % 7, Host.Save.GetTotalSignin());
        if (ad) Assert.True(Rewarded());
    }

    // Seed 1 wins coins first (then the extra spin by ad), seed 3 a weapon (then equip it); with every weapon of the
    // lucky-spin page owned, the weapon is left out of the free spin (seed 17) and of the spin by ad (seed 6).
    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    [InlineData(17, true)]
    [InlineData(6, true)]
    public void DailyWheelFreeSpinExtraSpinByAdThenRefusedUntilTomorrow(int seed, bool allOwned = false)
    {
        // The seed fixes the random rolls, so each seed wins a known prize.
        Host.Start(null, seed);
        // Ids 49 to 56 make every weapon of the lucky-spin page owned.
        if (allOwned) Host.Data.weapons.AddRange(Enumerable.Range(49, 8));
        Host.Run("click " + P + "SingInMenuPanel/OKButton", "wait 2");
        // The dot marks a free spin as available.
        Assert.True(HostGame.FindPath(P + "MainMenuPanel/ClickButtonPlane/DailyLottery/DotImage").activeSelf);
        Assert.Equal("", Click("MainMenuPanel/ClickButtonPlane/DailyLottery"));
        int coins = Host.Save.GetCoin(), diamonds = Host.Save.GetDiamond(), weapons = Host.Data.weapons.Count;
        var rows = Global.Singleton.configManager.dailyLotteryConfigs.Values.ToList();
        // Weights are copied before spinning and compared after both spins, so leaving the weapon
        // out must not alter the stored three_weight values.
        var weights = rows.Select(r => r.three_weight).ToList();
        Assert.Equal("", Click("DailyLotteryMenuPanel/SpinButton"));
        // Six seconds let the wheel stop and pay.
        Host.Run("wait 6");
        Assert.False(string.IsNullOrEmpty(Host.Data.last_freeLottery_date));
        int won = Troop(coins, diamonds, weapons);
        Assert.NotEqual(0, won);
        coins = Host.Save.GetCoin(); diamonds = Host.Save.GetDiamond(); weapons = Host.Data.weapons.Count;
        // A weapon win leads to equipping it; any other prize leads to the extra spin by ad.
        if (won != 3)
        {
            Assert.Equal("", Click("DailyLotteryMenuPanel/SpinButtonThree"));
            Host.Run("wait 6");
            Assert.True(Rewarded());
            int second = Troop(coins, diamonds, weapons);
            Assert.NotEqual(0, second);
            // The ad spin pays a different troop from the free spin.
            Assert.NotEqual(won, second);
        }
        else
        {
            Assert.Equal("", Click("DailyLotteryMenuPanel/GetWeaponImage/EquipButton"));
            // Equipping makes the newest owned weapon the equipped one.
            Assert.Equal(Host.Data.weapons.Last(), Host.Save.GetWeaponEquiped());
        }
        Assert.Equal(weights, rows.Select(r => r.three_weight));
        Host.Run("wait 3");
        Assert.StartsWith("panels: MainMenuPanel", Host.Run("show"));
        Assert.False(HostGame.FindPath(P + "MainMenuPanel/ClickButtonPlane/DailyLottery/DotImage").activeSelf);
        // The free spin just used, so the countdown reads just under 24 hours, between 23:58:00
        // and 23:59:59.
        Assert.Matches("^23:5[89]:[0-5][0-9]$", HostGame.FindPath(P + "MainMenuPanel/ClickButtonPlane/DailyLottery/Text").GetComponent<Text>().text);

        Host.Run("click " + P + "MainMenuPanel/ClickButtonPlane/DailyLottery", "wait 1.5");
        // The spin button is gone until the free spin returns.
        Assert.StartsWith("nothing to click", Click("DailyLotteryMenuPanel/SpinButton"));
        Assert.Matches("^23:5[89]:[0-5][0-9]$", HostGame.FindPath(P + "DailyLotteryMenuPanel").GetComponent<DailyLottery>().btnSpinText.text);
        // Only the ad-funded spin stays on offer.
        Assert.True(HostGame.FindPath(P + "DailyLotteryMenuPanel/VideoSpinButton").activeSelf);
    }

    // The prize paid since the counts given: troop 1 = 100 coins, 2 = 5 diamonds, 3 = a weapon, 4 = 200/300 coins.
    static int Troop(int coins, int diamonds, int weapons)
    {
        // Checked in order: a new weapon means 3, then 100 coins means 1, then 5 diamonds means 2,
        // then 200 or 300 coins means 4. A gain of 300 coins gives 4; no matching change gives 0.
        int dc = Host.Save.GetCoin() - coins, dd = Host.Save.GetDiamond() - diamonds;
        if (Host.Data.weapons.Count > weapons) return 3;
        return dc == 100 ? 1 : dd == 5 ? 2 : dc == 200 || dc == 300 ? 4 : 0;
    }

    // The free spin comes back 24 hours after the last one; until then the countdown shows what is left.
    [Theory]
    [InlineData(0.01, false, 24 * 3600 - 36)]
    [InlineData(5, false, 19 * 3600)]
    [InlineData(23.99, false, 36)]
    [InlineData(24.01, true, 0)]
    [InlineData(5, false, 19 * 3600, "dd.MM.yyyy")]   // a device whose dates read day.month.year
    public void DailySpinIsFreeAfter24Hours(double hoursAgo, bool free, int secondsLeft, string shortDate = null)
    {
        Host.Start();
        Host.Data.last_freeLottery_date = SpinTime(hoursAgo);
        // The culture is changed only for the time check and then reset to invariant. 0.01 h is 36
        // s ago, leaving 24 × 3600 - 36 s.
        if (shortDate != null) CultureInfo.CurrentCulture = Host.ShortDates(shortDate);
        UIPanelSwitch.instan.TI.GetFreeDailyLotteryTime();
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal(free, UIPanelSwitch.instan.TI.isDailyFreeLottery);
        // ±3 s allows for time passing during the test.
        if (!free) Assert.InRange(UIPanelSwitch.instan.DailyFreeLotteryCD, secondsLeft - 3, secondsLeft + 3);
    }

    [Fact]
    public void ReminderScheduledOnPauseForTheNextFreeSpinAndCancelledOnFocus()
    {
        string data = Host.Start();
        // A spin 5 h ago leaves 19 h until the next free one.
        Host.Data.last_freeLottery_date = SpinTime(5);
        Host.Save.SaveData();
        Host.Run("quit");
        Host.Start(data);
        Host.Run("click " + P + "SingInMenuPanel/OKButton", "wait 2");
        // Clears what earlier tests scheduled, so Single counts only this pause.
        NotificationManager.CancelAll();
        // Two pauses still schedule a single reminder.
        Host.Run("pause", "pause");
        var sent = Assert.Single(NotificationManager.Scheduled);
        Assert.Equal("Today's free Spin is here!", sent.Message);
        // The delay matches the 19 h left, to within about half a minute.
        Assert.InRange(sent.Delay.TotalHours, 18.99, 19.01);
        // Regaining focus cancels the reminder.
        Host.Run("resume");
        Assert.Empty(NotificationManager.Scheduled);
        Host.Run("quit");
        // Quitting schedules it again.
        Assert.Single(NotificationManager.Scheduled);
    }

    // Each event counts its own chain to its end (the last id of the table too), and nothing else.
    [Theory]
    [InlineData("juice", 53, 57)]
    [InlineData("level", 29, 41)]
    [InlineData("weapon", 15, 19)]
    [InlineData("cut", 42, 52)]
    public void AchievementEventsCountTheirWholeChain(string kind, int first, int last)
    {
        Host.Start();
        // A copy, so changes made by the event can be compared against it.
        var before = Host.Data.achievements.ToDictionary(p => p.Key, p => p.Value);
        if (kind == "juice") EventManager.TriggerEvent(EVENT_TYPE.OnJuiceGet, 0);
        if (kind == "level") EventManager.TriggerEvent(EVENT_TYPE.OnGameFinishLevel, null);
        // Unlocking a weapon fires the weapon chain.
        if (kind == "weapon") Host.Save.SetWeaponUnlock(2);
        if (kind == "cut")
        {
            var fruit = new GameObject("grape").AddComponent<Fruit>();
            fruit.type = FRUIT_TYPE.GRAPE;
            EventManager.TriggerEvent(EVENT_TYPE.OnFruitCut, fruit);
        }
        // Changed keys are listed in the dictionary's order, and the expected ranges are
        // ascending, so the dictionary order must be ascending for the test to pass.
        var changed = Host.Data.achievements.Where(p => p.Value != before[p.Key]).Select(p => p.Key).ToList();
        var expected = Enumerable.Range(first, last - first + 1).ToList();
        // A grape cut also counts id 3, listed ahead of the cut chain.
        if (kind == "cut") expected.Insert(0, 3);
        Assert.Equal(expected, changed);
    }

    // Signs in, taps into level 1 and throws whenever a fruit still to cut is on the knife's path, up to the win.
    static string PlayLevelOne()
    {
        string data = Host.Start();
        Host.Run("click " + P + "SingInMenuPanel/OKButton", "wait 2", "tap", "wait 1");
        GameManager game = Global.Singleton.gameManager;
        // At most 30 throws to reach the win.
        for (int i = 0; i < 30 && game.GetGameStatus != GAME_STATUS.WIN; i++)
        {
            for (int f = 0; f < 600 && game.GetGameStatus != GAME_STATUS.START; f++) EngineHost.Frame();
            var live = game.pieceManager.GetCurrentPiece().GetAllFruits().Where(x => !x.IsRemove());
            // Waits up to 600 frames until a live fruit is within 0.3 of the knife's path, so each
            // tap hits.
            for (int f = 0; f < 600 && !live.Any(x => Math.Abs(x.transform.position.x) < 0.3f); f++) EngineHost.Frame();
            Host.Run("tap", "wait 0.5");
        }
        // Lets the win be handled and the success panel open.
        Host.Run("wait 3");
        Assert.Equal(GAME_STATUS.WIN, game.GetGameStatus);
        return data;
    }

    // Level 1 cuts apple, banana, grape, orange, lemon, pear, strawberry once each and makes juice: each fruit's
    // chain, the total cuts, the levels cleared (29, target 1) and the juices (53, target 1) are counted.
    [Fact]
    public void AchievementsCountedByPlayClaimedInTheAllTabAndEquippedInTheMineTab()
    {
        string data = PlayLevelOne();
        // One count each for the seven fruits, one id per fruit.
        Assert.All(new[] { 1, 2, 3, 5, 7, 8, 10 }, id => Assert.Equal(1, Host.Save.GetAchievementCount(id)));
        // Id 42 counts every cut, 7 in all.
        Assert.Equal(7, Host.Save.GetAchievementCount(42));
        Assert.Equal(1, Host.Save.GetAchievementCount(29));
        Assert.True(Host.Save.GetAchievementCount(53) >= 1);
        Host.Start(data);
        Host.Run("wait 2", "click " + P + "MainMenuPanel/AchievementButton", "wait 1");
        Transform rows = HostGame.FindPath(P + "AchimentMenuPanel/AllAchimentScroll View/Viewport/Content").transform;
        Transform Row(string title) => rows.Cast<Transform>().First(r => r.Find("IconImage/NameText").GetComponent<Text>().text == title);
        string Claim(string title) => Click("AchimentMenuPanel/AllAchimentScroll View/Viewport/Content/" + Row(title).name + "/GetImage/AwardButton");
        int diamonds = Host.Save.GetDiamond();
        Assert.StartsWith("nothing to click", Claim("Fruit Ninja 1"));     // 7 of 10 cuts
        Assert.Equal("", Claim("Adventurer 1"));
        // Claiming Adventurer 1 pays 2 diamonds and marks 29 finished.
        Assert.Equal(diamonds + 2, Host.Save.GetDiamond());
        Assert.Contains(29, Host.Data.achievement_finished);
        // The next stage shows progress as current/target, 1 of 2.
        Assert.Equal("1/2", Row("Adventurer 2").Find("Image/ScheduleText/CurrentScheduleText").GetComponent<Text>().text + "/"
            + Row("Adventurer 2").Find("Image/ScheduleText/SumScheduleText").GetComponent<Text>().text);
        Assert.Equal("", Click("AchimentMenuPanel/BackgroundImage/MineImage"));
        Transform mine = HostGame.FindPath(P + "AchimentMenuPanel/MineAchimentScroll View/Viewport/Content").transform;
        // Rows in the Mine tab are named by achievement id.
        Assert.Equal(new[] { "28", "29" }, mine.Cast<Transform>().Select(t => t.name));
        Assert.Equal("", Click("AchimentMenuPanel/MineAchimentScroll View/Viewport/Content/29"));
        Assert.Equal(29, Host.Data.achievement_equiped);
        // Equipping clears 29 from the new list.
        Assert.DoesNotContain(29, Host.Data.newAchiments);
    }

    // After the game the groups that reached a stage show in NewAchimentShowPanel (as the success panel opens it)
    // and its button pays their diamonds: levels cleared 1 (2) and juices 1 (5).
    [Fact]
    public void NewAchievementsOfTheGameShowAfterItAndTheirClaimPays()
    {
        PlayLevelOne();
        var amb = UIPanelSwitch.instan.amb;
        Assert.True(amb.IsTheGameGetNewAchiment());
        int diamonds = Host.Save.GetDiamond();
        // Set first, so the switch behaves as if the success panel opened the new-achievement
        // panel.
        UIPanelSwitch.instan.preSwitchMenuName = UITool.SucceedMenuPanel;
        UIPanelSwitch.instan.PanelSwitch(UITool.SucceedMenuPanel, UITool.NewAchimentShowPanel, UIAnEnum.nll);
        Host.Run("wait 1");
        Transform content = HostGame.FindPath(P + "NewAchimentShowPanel/Content").transform;
        // Sorted as strings, so "2" comes before "5".
        Assert.Equal(new[] { "2", "5" }, content.Cast<Transform>().Select(t => t.Find("BonusText").GetComponent<Text>().text).OrderBy(t => t));
        Assert.Equal("", Click("NewAchimentShowPanel/GetButton"));
        // 2 + 5 diamonds from the two stages.
        Assert.Equal(diamonds + 7, Host.Save.GetDiamond());
        Assert.Contains(29, Host.Data.achievement_finished);
        Assert.Contains(53, Host.Data.achievement_finished);
        Host.Run("wait 1");
        // After claiming, the panel returns to the game menu.
        Assert.StartsWith("panels: GameMenuPanel", Host.Run("show"));
    }

    // Every count reached, apples (1, a group of one stage) and the table's last row (57) claimed: the All tab still
    // shows the juices' next stage, and its last row claims its stage, the list opened twice.
    [Fact]
    public void AchievementsListEveryGroupLeftWhenTheFirstGroupAndTheLastRowAreClaimed()
    {
        string data = Host.Start();
        // Every counter is set to 1,000,000, so every stage is reached.
        foreach (int id in Host.Data.achievements.Keys.ToList()) Host.Data.achievements[id] = 1000000;
        // Marks 1 and 57 as claimed before reload.
        Host.Data.achievement_finished.AddRange(new[] { 1, 57 });
        Host.Save.SaveData();
        Host.Run("quit");
        Host.Start(data);
        Host.Run("click " + P + "SingInMenuPanel/OKButton", "wait 2");
        Transform rows = HostGame.FindPath(P + "AchimentMenuPanel/AllAchimentScroll View/Viewport/Content").transform;
        // Opened twice, so the list must rebuild correctly after a claim.
        for (int open = 0; open < 2; open++)
        {
            Assert.Equal("", Click("MainMenuPanel/AchievementButton"));
            Assert.Contains(rows.Cast<Transform>(), r => r.gameObject.activeSelf && r.Find("IconImage/NameText").GetComponent<Text>().text == "Juicer 1");
            int diamonds = Host.Save.GetDiamond();
            // The last child is the bottom row; claiming it must pay diamonds.
            Assert.Equal("", Click("AchimentMenuPanel/AllAchimentScroll View/Viewport/Content/" + rows.GetChild(rows.childCount - 1).name + "/GetImage/AwardButton"));
            Assert.True(Host.Save.GetDiamond() > diamonds);
            Assert.Equal("", Click("AchimentMenuPanel/GoBackButton"));
        }
    }
}
