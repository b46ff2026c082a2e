/*
 * Drives the challenge mode end to end through the Host harness. Each test first calls Enter,
 * which starts the game, passes the sign-in and sets the saved level, weapons, coins and network
 * state before clicking the challenge button, so those values are in place when the mode checks
 * entry. Runs are started from the challenge home and played by PlayToTheEnd, which taps until the
 * game manager reports FAIL and returns the weapon of each life. UI, Team and On read live state
 * from the Global singleton and Host.Data on every access, so they describe whatever scene is open
 * when they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests
{
    /// <summary>
    /// Every panel path is built from P; Home extends it, so "click " + Home + "StartButton"
    /// addresses a button under the challenge home panel.
    /// </summary>
    const string P = "Canvas/BasePanel/Panel/", Home = P + "ChallengeHomePanel/";
    static ChallengeUIManager UI => Global.Singleton.modeSwitch.challengeUIManager;
    /// <summary>
    /// ToList copies the ids, so a team taken before a reroll still holds the old values when
    /// compared with one taken after.
    /// </summary>
    static List<int> Team => Host.Data.challenge_weapons.Select(w => w.GetValue()).ToList();
    /// <summary>
    /// activeSelf, so a component counts as on even when a parent object is inactive.
    /// </summary>
    static bool On(Component c) => c.gameObject.activeSelf;

    // A player past the sign-in at `level` with weapons 1..`unlocked` and `coins` clicks the main menu's challenge button.
    static void Enter(int level = 15, int unlocked = 7, int coins = 0, bool network = true)
    {
        Host.Start();
        // Signing in first matters: the sign-in pays coins (see DailyTests), and the values set
        // below then overwrite whatever it changed.
        Host.Run("wait 1", "click " + P + "SingInMenuPanel/OKButton", "wait 2");
        Host.Data.level.SetValue(level);
        Host.Data.weapons = Enumerable.Range(1, unlocked).ToList();
        // Overwrites the sign-in payment, so coins is the exact balance the test starts from.
        Host.Data.coin.SetValue(coins);
        // Set before the click, so the challenge button sees this reachability when it decides
        // whether to open the mode.
        EngineHost.reachability = network ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        Host.Run("click " + P + "MainMenuPanel/ClickButtonPlane/ChallengeMainButton", "wait 1.5");
    }

    // Taps until the run fails, noting the weapon of each life (its knife in the challenge world); atFail runs before the
    // failure is handled. A tap waits (at most 1.5 s) for the widest gap in the knife's path to pass, so some knives miss.
    static List<int> PlayToTheEnd(Action atFail = null)
    {
        // The cast assumes the challenge mode's manager is current; it throws if the run did not
        // start in challenge mode.
        var gm = (ChallengeGameManager)Global.Singleton.gameManager;
        // Gap is the smallest |x| among the current piece's live, active fruits, i.e. how close
        // the nearest fruit is to the knife's path at x = 0. Fruits at x -0.4 and 1.2 give 0.4;
        // with none left it returns 9, so an empty piece reads as wide open.
        float Gap() => gm.pieceManager.GetCurrentPiece().GetAllFruits().Where(f => !f.IsRemove() && f.gameObject.activeInHierarchy)
            .Select(f => Mathf.Abs(f.transform.position.x)).DefaultIfEmpty(9).Min();
        var weapons = new List<int>();
        // At most 300 taps, so a run that never fails cannot loop forever.
        for (int i = 0; i < 300 && gm.GetGameStatus != GAME_STATUS.FAIL; i++)
        {
            // Outside START (between lives, during transitions) it only polls every 0.1 s, so no
            // tap lands in a non-playing state.
            if (gm.GetGameStatus != GAME_STATUS.START) { Host.Run("wait 0.1"); continue; }
            // A changed weapon id marks a new life. Equal ids in a row are recorded once, so the
            // list has one entry per life only while adjacent lives use different weapons.
            if (weapons.Count == 0 || weapons.Last() != gm.GetWeaponID())
            {
                weapons.Add(gm.GetWeaponID());
                // The knife shown must be a clone of that weapon's image prefab: an active child
                // of the challenge scene's knives holder whose name starts with the image name
                // plus "(".
                Assert.Contains(Scene.challenge.transform.Find("knives").Cast<Transform>(),
                    k => k.gameObject.activeSelf && k.name.StartsWith(Global.Singleton.configManager.weaponConfigs[weapons.Last()].image + "("));
            }
            float last = 0, end = Time.time + 1.5f;
            // Waits a frame while the gap grows or stays under 0.85, and taps once it shrinks
            // after reaching 0.85 or when 1.5 s pass. Gaps 0.5, 0.9, 1.1, 1.0 keep waiting through
            // 1.1 and tap at 1.0, just after the widest point.
            for (float gap; Time.time < end && ((gap = Gap()) >= last || last < 0.85f); last = gap) Host.Run("wait 0.016");
            Host.Run("tap", "wait 0.1");
        }
        // Called before the wait below, so a score set here is the one the failure handling reads
        // when choosing between the continue offer and the result.
        atFail?.Invoke();
        Host.Run("wait 1.5");
        return weapons;
    }

    [Fact]
    public void RunFromTheMainMenu_OneLifePerWeapon_ResultPrizeAndBackToNormal()
    {
        Enter(coins: 50);
        Assert.True(On(UI.uiHome) && On(Global.Singleton.gameManager));
        Assert.False(Scene.game.activeSelf || HostGame.FindPath(P + "MainMenuPanel").activeSelf);
        Assert.Contains("\"challenge_tutorial\":1", PlayerPrefs.GetString("playerdata"));
        Host.Run("click " + Home + "GiftButton", "wait 0.5");   // the prize table
        Assert.Equal(new[] { "50", "30", "20", "200", "100" }, UI.uiPrize.prizes.Select(t => t.text));
        Host.Run("click " + P + "ChallengePrizePanel/OKButton");
        Assert.False(On(UI.uiPrize));
        // Nine bot scores 1000 to 1008 for group 7, dated now. Any score this run makes stays
        // below them, so the player ranks 10th: the result shows "10", "TEAM 7", and pays 100
        // coins.
        new ChallengeToptenSave(new ChallengeToptenJson { group = 7, lastupdate = Global.Singleton.GetTimeStampOfDate(DateTime.Now),
            names = Enumerable.Repeat("Bot", 9).ToList(), scores = Enumerable.Range(1000, 9).ToList() }).SaveData();

        Host.Run("click " + Home + "StartButton", "wait 6");
        List<int> team = Team;
        // Seven unlocked weapons give a full team of five distinct ids.
        Assert.Equal(5, team.Distinct().Count());
        // Each life uses the next team weapon in order, so the lives' weapons equal the team list.
        Assert.Equal(team, PlayToTheEnd());
        int score = Global.Singleton.gameManager.GetScore();
        Assert.True(score > 0 && On(UI.uiContinue));   // above 70 % of a best of 0

        // Cancel declines the continue offer, which opens the result over the challenge home.
        Host.Run("wait 2", "click " + P + "ChallengeContinuePanel/CancelButton", "wait 1.5");
        Assert.True(On(UI.uiResult) && On(UI.uiHome));
        Assert.Equal(score, Host.Data.challenge_highscore.GetValue());
        Assert.Equal(0, Host.Data.highscore.GetValue());   // the normal mode's best stays
        Assert.Equal("10", UI.uiResult.no.text);
        Assert.Equal("TEAM 7", UI.uiResult.team.text);
        // The result panel lists each team weapon by its image sprite, in team order.
        Assert.Equal(team.Select(id => Global.Singleton.configManager.weaponConfigs[id].image), UI.uiResult.weapons.Select(w => w.sprite.name));
        int coins = Host.Save.GetCoin();
        Host.Run("click " + P + "ChallengeResultPanel/GetButton", "wait 1.5");   // 10th: 100 coins
        // The tuple checks both balances at once; the 10th-place prize adds no diamonds.
        Assert.Equal((coins + 100, 0), (Host.Save.GetCoin(), Host.Save.GetDiamond()));
        Assert.False(On(UI.uiResult));

        Host.Run("click " + Home + "BackButton", "wait 1.5");
        Assert.True(Scene.game.activeSelf && HostGame.FindPath(P + "MainMenuPanel").activeSelf && !Scene.challenge.activeSelf);
        // the button counts down to the next top ten (Thursday or Sunday 0:00), as the challenge home does
        DateTime now = DateTime.Now, end = now.Date.AddDays(((int)now.DayOfWeek > 3 ? 7 : 4) - (int)now.DayOfWeek);
        string timer = HostGame.FindPath(P + "MainMenuPanel/ClickButtonPlane/ChallengeMainButton").GetComponent<ChallengeMainButton>().timer.text;
        // The hours are the number before 'h'. A timer with no 'h' counts as 0, which matches when
        // under an hour is left.
        Assert.Equal((int)(end - now).TotalHours, timer.Contains('h') ? int.Parse(timer.Split('h')[0]) : 0);
        // Back in the normal game exactly one knife is active under the game scene's knives
        // holder, named dao_1(Clone).
        Assert.Equal(new[] { "dao_1(Clone)" }, Scene.game.transform.Find("knives").Cast<Transform>().Where(k => k.gameObject.activeSelf).Select(k => k.name));
    }

    [Theory]
    [InlineData(14, true)]
    [InlineData(15, false)]
    public void EntryNeedsLevel15AndANetwork(int level, bool network)
    {
        // Level 14 with a network and level 15 without each lack one requirement, so the challenge
        // must not open.
        Enter(level, network: network);
        Assert.False(Scene.challenge.activeSelf || On(UI.uiHome));
        // The tutorial flag stays 0 because the challenge home never opened.
        Assert.Equal(0, Host.Data.challenge_tutorial);
        var button = HostGame.FindPath(P + "MainMenuPanel/ClickButtonPlane/ChallengeMainButton").GetComponent<ChallengeMainButton>();
        // The hint on the button shows in the low-level case and stays hidden in the no-network
        // case.
        Assert.Equal(network, button.NotSufficientFundsHintObj.gameObject.activeSelf);
        // Without a network a notice object appears under Canvas showing the "tip_1" translation.
        // With a network none is found, and ?. yields null.
        Transform notice = HostGame.FindPath("Canvas").transform.Cast<Transform>().FirstOrDefault(t => t.name.StartsWith("notice"));
        Assert.Equal(network ? null : Global.Singleton.langManager.GetTranslation("tip_1"), notice?.Find("Image/Text").GetComponent<Text>().text);
    }

    [Theory]
    [InlineData(3, 3)]
    [InlineData(7, 5)]
    public void TeamIsUpToFiveUnlockedWeapons_RerollCosts20Coins(int unlocked, int size)
    {
        // 39 coins allow one reroll at 20, leaving 19, which is too few for a second.
        Enter(unlocked: unlocked, coins: 39);
        Host.Run("click " + Home + "ChangeButton", "wait 0.5");
        List<int> team = Team;
        Assert.Equal(size, team.Distinct().Count());
        Assert.All(team, id => Assert.InRange(id, 1, unlocked));
        Assert.Equal(19, Host.Save.GetCoin());
        // The home shows each member's image with an "_s" suffix in the first size slots, in team
        // order.
        Assert.Equal(team.Select(id => Global.Singleton.configManager.weaponConfigs[id].image + "_s"), UI.uiHome.weaponImages.Take(size).Select(i => i.sprite.name));
        Host.Run("click " + Home + "ChangeButton", "wait 0.5");   // 19 coins: nothing happens
        Assert.Equal(team, Team);
        Assert.Equal(19, Host.Save.GetCoin());
    }

    [Theory]
    [InlineData(100, 71, true)]
    [InlineData(100, 70, false)]
    [InlineData(100, 0, false)]
    public void ContinueOnceARun_OnlyAboveSeventyPercentOfTheBest(int best, int score, bool offered)
    {
        Enter();
        Host.Data.challenge_highscore.SetValue(best);
        Host.Run("click " + Home + "StartButton", "wait 6");
        var gm = (ChallengeGameManager)Global.Singleton.gameManager;
        List<int> team = Team;
        // At the fail the score is moved to exactly `score` by adding the difference. 71 of a best
        // of 100 is above 70 %, so it is offered; 70 and 0 are not.
        PlayToTheEnd(() => gm.AddScore(score - gm.GetScore()));
        Assert.Equal(offered, On(UI.uiContinue));
        Assert.Equal(!offered, On(UI.uiResult));
        if (!offered)
        {
            Host.Run("wait 2");   // the home counts up to the run's score, 0 too
            Assert.Equal(score.ToString(), UI.uiHome.score.text);
            return;
        }

        Host.Run("click " + P + "ChallengeContinuePanel/ContinueButton", "wait 4");   // rewarded ad: a skill weapon not in the team, one more life
        Assert.Contains(HippoAndroid.HippoAds.Shown, a => a.Kind == "reward");
        Assert.True(On(UI.uiGame) && gm.GetGameStatus == GAME_STATUS.START);
        int extra = gm.GetWeaponID();
        // The extra life's weapon comes from outside the team and must have a skill.
        Assert.DoesNotContain(extra, team);
        Assert.True(Global.Singleton.configManager.weaponConfigs[extra].skill > 0);
        // The one extra life is played with that weapon only.
        Assert.Equal(new[] { extra }, PlayToTheEnd());
        Assert.False(On(UI.uiContinue));   // not a second time
        Assert.True(On(UI.uiResult));
    }

    [Theory]
    [InlineData(150, 0, 50)]    // 1st
    [InlineData(85, 0, 20)]     // 3rd
    [InlineData(65, 200, 0)]    // 5th
    public void PrizeGoesByPlace(int best, int coins, int diamonds)
    {
        Enter();
        // Nine scores from 100 down to 20. A best of 150 places 1st, 85 places 3rd (after 100 and
        // 90), and 65 places 5th (after 100, 90, 80 and 70).
        new ChallengeToptenSave(new ChallengeToptenJson { lastupdate = Global.Singleton.GetTimeStampOfDate(DateTime.Now),
            names = Enumerable.Repeat("Bot", 9).ToList(), scores = new List<int> { 100, 90, 80, 70, 60, 50, 40, 30, 20 } }).SaveData();
        Host.Data.challenge_highscore.SetValue(best);
        // Settles the top ten and opens the result directly, without playing a run.
        UI.toptenManager.OnDefeated();
        Host.Run("click " + P + "ChallengeResultPanel/GetButton", "wait 1.5");
        // Both balances start at 0 after Enter, so they equal the prize.
        Assert.Equal((coins, diamonds), (Host.Save.GetCoin(), Host.Save.GetDiamond()));
    }

    // Hits only: each cleared piece is followed by one from the next challenge_list row, the last row too, then again from the first repeat row.
    [Fact]
    public void PiecesFollowTheChallengeListToItsLastRowThenRepeat()
    {
        Enter();
        Host.Run("click " + Home + "StartButton", "wait 6");
        var gm = (ChallengeGameManager)Global.Singleton.gameManager;
        // Each row is a comma-separated list of piece names.
        string[] rows = Global.Singleton.configManager.challengeJson.pieces;
        var seen = new List<int>();
        Piece last = null;
        // Ends after six distinct pieces, a fail, or 100 taps.
        for (int n = 0; n < 100 && seen.Count < 6 && gm.GetGameStatus != GAME_STATUS.FAIL; n++)
        {
            for (int i = 0; i < 600 && gm.GetGameStatus != GAME_STATUS.START; i++) EngineHost.Frame();
            Piece piece = gm.pieceManager.GetCurrentPiece();
            // A piece is recorded only when it changes. Its index is the first row listing its
            // name without "(Clone)", or -1 if no row does.
            if (piece != last) seen.Add(Array.FindIndex(rows, r => r.Split(',').Contains(piece.name.Replace("(Clone)", ""))));
            last = piece;
            // Waits until a live fruit is within 0.3 of the knife's path, so each tap hits.
            for (int i = 0; i < 600 && !piece.GetAllFruits().Any(f => !f.IsRemove() && Mathf.Abs(f.transform.position.x) < 0.3f); i++) EngineHost.Frame();
            Host.Run("tap", "wait 0.5");
        }
        // Rows 0 to 4 in turn, then row 1: the repeat restarts at row 1, not row 0.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 1 }, seen);
    }
}
