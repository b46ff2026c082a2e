using System;
using System.Linq;
using DG.Tweening;
using HippoAndroid;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// After a level: success and next level, juice lottery, continue by ad, defeat screen, bonus level.
public class LevelTests
{
    const string M = "Canvas/BasePanel/Panel/";
    static GameManager Game => Global.Singleton.gameManager;
    /// <summary>
    /// Gives false for a path that does not resolve; Text throws on one.
    /// </summary>
    static bool Active(string path) => HostGame.FindPath(M + path) is GameObject go && go.activeInHierarchy;
    static string Text(string path) => HostGame.FindPath(M + path).GetComponent<Text>().text;
    /// <summary>
    /// The host output, trimmed; an empty string means the click landed.
    /// </summary>
    static string Click(string path) => Host.Run("click " + M + path, "wait 0.1").Trim();
    static int Shown(string kind) => HippoAds.Shown.Count(a => a.Kind == kind);
    static int Coins => Host.Save.GetCoin();
    static int Diamonds => Host.Save.GetDiamond();

    // Signs in and taps into a level; allAchieved: every achievement already reached, so none advances in the game.
    static void StartLevel(int level = 1, bool allAchieved = false)
    {
        Host.Start();
        Host.Data.level.SetValue(level);
        if (allAchieved) foreach (int id in Host.Data.achievements.Keys.ToList()) Host.Data.achievements[id] = 1000000;
        Host.Run("wait 1", "click " + M + "SingInMenuPanel/OKButton", "wait 2", "tap", "wait 1");
        Assert.True(Active("GameMenuPanel"));
    }

    // Taps when a fruit still to cut is on the knife's path (hit) or none is near it (miss).
    static void Throw(bool hit)
    {
        // Taps are ignored outside START, so the knife must be ready before the aim is judged.
        for (int i = 0; i < 600 && Game.GetGameStatus != GAME_STATUS.START; i++) EngineHost.Frame();
        Func<Fruit, float> x = f => Math.Abs(f.transform.position.x);
        // live is a deferred query: it is re-read on every frame, so fruits cut meanwhile drop
        // out, while the piece stays the one current at this line.
        var live = Game.pieceManager.GetCurrentPiece().GetAllFruits().Where(f => !f.IsRemove());
        // Hit waits until some live fruit is within 0.3 of x = 0; miss waits until none is within
        // 1.4. After 600 frames it taps anyway, so a stuck scene fails an assert instead of
        // hanging.
        for (int i = 0; i < 600 && (hit ? !live.Any(f => x(f) < 0.3f) : live.Any(f => x(f) < 1.4f)); i++) EngineHost.Frame();
        Host.Run("tap", "wait 0.5");
    }

    static void Win()
    {
        // The cap of 40 throws keeps a level that never wins from looping forever; the assert then
        // fails.
        for (int i = 0; i < 40 && Game.GetGameStatus != GAME_STATUS.WIN; i++) Throw(true);
        Host.Run("wait 3");
        Assert.True(Active("SucceedMenuPanel"));
    }

    static void Fail()
    {
        while (Game.pieceManager.GetCurrentPiece().GetFruitRemainCount() > 1) Throw(true);
        Throw(false);
        Host.Run("wait 1.5");
        Assert.True(Active("ContinuedLifeMenuPanel"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AWinShowsTheLevelAndJuiceAndNextStartsTheNextLevel(bool allAchieved)
    {
        StartLevel(1, allAchieved);
        Win();
        Assert.Equal("Cleared level 1", Text("SucceedMenuPanel/ScoreImage/PanelImage/LevelText"));
        Assert.True(Active("SucceedMenuPanel/FruitFrame/Slot0/Juice"));
        Assert.False(Active("SucceedMenuPanel/FruitFrame/Slot1/Juice"));
        Assert.Equal("", Click("SucceedMenuPanel/FruitJuiceButton"));   // at once, the juice still dropping in: already on
        Host.Run("wait 0.5");
        // the first cleared level is an achievement; with none advancing, the next level starts
        Assert.Equal((!allAchieved, allAchieved), (Active("NewAchimentShowPanel"), Active("GameMenuPanel")));
        Assert.Equal(2, Host.Data.level.GetValue());
        // The true flag counts inactive pieces too.
        if (allAchieved) Assert.Equal(3, Game.pieceManager.pieceRoot.GetComponentsInChildren<Piece>(true).Length);
    }

    // Wins with three juices saved; the fourth opens the lottery, whose free spin shows after the juices fly in.
    static void ToLottery()
    {
        // Three saved juices plus the one this win adds make four.
        Host.Data.juices.AddRange(new[] { 5, 6, 7 });
        Win();
        Assert.True(Active("SucceedMenuPanel/FruitFrame/Slot3/Juice"));
        HostGame.FindPath(M + "SucceedMenuPanel/FruitFrame").transform.localPosition = new Vector3(0, -300, 0);   // the frames' place on the screen
        Click("SucceedMenuPanel/FruitJuiceButton");
        Assert.True(Active("JuiceLotteryMenuPanel"));
        // each juice starts in its frame where the success screen had it
        Assert.Equal(HostGame.FindPath(M + "SucceedMenuPanel/FruitFrame/Slot0/Frame").transform.localPosition,
            HostGame.FindPath(M + "JuiceLotteryMenuPanel/FruitFramePanel/Frame0/Juice").transform.localPosition);
        // Opening the lottery spends the saved juices.
        Assert.Empty(Host.Data.juices);
        Host.Run("wait 3.5");
    }

    /// <summary>
    /// Sets four_weight of every lottery row from its troop, and three_weight only when that
    /// function is given; otherwise three_weight is kept. For example, Weigh(t =&gt; t == 1 ? 1 :
    /// 0) makes troop 1 the only four-juice prize.
    /// </summary>
    static void Weigh(Func<int, int> four, Func<int, int> three = null) => Global.Singleton.configManager.juiceLotteryConfigs.Values.ToList()
        .ForEach(row => { row.four_weight = four(row.troop); row.three_weight = three?.Invoke(row.troop) ?? row.three_weight; });

    // The free spin pays its prize (troop 1 coins, troop 3 a locked weapon of the lucky-spin page, equipped on demand);
    // close goes on through the forced interstitial, which a no-ads player still doesn't get. With every weapon of that
    // page owned the weapon troop is left out, however heavy.
    [Theory]
    [InlineData(1, 0)]
    [InlineData(1, 1)]
    [InlineData(3, 0)]
    [InlineData(1, 0, true)]
    public void FourJuicesOpenTheLotteryWhoseFreeSpinPays(int troop, int noAd, bool allOwned = false)
    {
        StartLevel(1, true);
        Host.Data.noAd = noAd;
        // Range(49, 8) is weapons 49 to 56, the same span the weapon prize is checked against
        // below.
        if (allOwned) Host.Data.weapons.AddRange(Enumerable.Range(49, 8));
        // With allOwned, troop 3 weighs 99 against 1, so only its exclusion, not chance, lets the
        // coin troop win.
        Weigh(t => t == troop ? 1 : allOwned && t == 3 ? 99 : 0);
        ToLottery();
        int coins = Coins, interstitials = Shown("interest");
        Assert.Equal("", Click("JuiceLotteryMenuPanel/SpinButton"));
        Host.Run("wait 6");
        Assert.Equal(1, Host.Data.firstJuiceLottery);
        if (troop == 3)
        {
            int weapon = Host.Data.weapons.Last();
            Assert.InRange(weapon, 49, 56);
            Click("JuiceLotteryMenuPanel/GetWeaponImage/EquipButton");
            Assert.Equal(weapon, Host.Save.GetWeaponEquiped());
        }
        else
        {
            Assert.Contains(Coins - coins, new[] { 50, 100 });
            Click("JuiceLotteryMenuPanel/CloseButton");
            // A noAd of 0 adds one interstitial and a noAd of 1 adds none: interstitials + 1 -
            // noAd.
            Assert.Equal(interstitials + 1 - noAd, Shown("interest"));
        }
        Host.Run("wait 2");
        Assert.True(Active("GameMenuPanel"));
    }

    // The spin by ad draws by three_weight without the troop just won; the next lottery of the session may draw it again.
    [Fact]
    public void TheAdSpinDrawsByThreeWeightWithoutTheFirstPrize()
    {
        StartLevel(1, true);
        Weigh(t => 0, t => t == 2 || t == 4 ? 1 : 0);
        // The second pass, in the same session, shows the troop excluded before can be drawn first
        // again.
        foreach (int first in new[] { 2, 4 })
        {
            // Each round's first prize is the one troop that weighs; the ad spin then has only the
            // other three_weight troop left. Either order pays 5 + 10 = 15 diamonds.
            Weigh(t => t == first ? 1 : 0);
            ToLottery();
            int diamonds = Diamonds, ads = Shown("reward");
            Click("JuiceLotteryMenuPanel/SpinButton");
            Host.Run("wait 6");
            Click("JuiceLotteryMenuPanel/SpinButtonThree");
            Host.Run("wait 7");
            Assert.Equal(ads + 1, Shown("reward"));
            Assert.Equal(diamonds + 5 + 10, Diamonds);                    // troop 2: 5 diamonds, troop 4: 10
            Assert.True(Active("GameMenuPanel"));
        }
    }

    // Continue by ad, free once for a VIP, and for a muted player (no countdown sound): the same piece goes on.
    [Theory]
    [InlineData(false, false)]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void AFailContinuedGoesOnAtTheSamePiece(bool vip, bool muted)
    {
        StartLevel();
        UIPanelSwitch.instan.isVip = vip;
        Host.Data.mute = muted ? 1 : 0;
        Fail();
        // Snapshot taken before continuing, to prove the same piece, fruits and score go on.
        int ads = Shown("reward"), score = Game.GetScore(), piece = Game.pieceManager.GetPieceIndex;
        int left = Game.pieceManager.GetCurrentPiece().GetFruitRemainCount();
        Assert.Equal(vip, Active("ContinuedLifeMenuPanel/ContinueButton/VIP"));
        Click("ContinuedLifeMenuPanel/ContinueButton/" + (vip ? "VIP" : "Ordinary"));
        // The VIP continue costs no reward ad.
        Assert.Equal(vip ? ads : ads + 1, Shown("reward"));
        Host.Run("wait 3");
        Assert.True(Active("GameMenuPanel"));
        Assert.Equal((GAME_STATUS.START, piece, left, score), (Game.GetGameStatus, Game.pieceManager.GetPieceIndex,
            Game.pieceManager.GetCurrentPiece().GetFruitRemainCount(), Game.GetScore()));
        if (vip) Fail();                                                    // free once until a level is won
        // DOKill returns how many tweens it stopped; 1 proves the second showing did not start a
        // second pulse.
        if (vip) Assert.Equal(1, HostGame.FindPath(M + "ContinuedLifeMenuPanel/ContinueButton").transform.DOKill());   // one button pulse, not one a showing
        Assert.Equal(vip, Active("ContinuedLifeMenuPanel/ContinueButton/Ordinary"));
        while (!vip && Game.pieceManager.GetPieceIndex == piece) Throw(true);
        Assert.Equal(vip ? piece : piece + 1, Game.pieceManager.GetPieceIndex);
    }

    // No network / no ad loaded: the notice, no ad, the countdown goes on; an ad closed early resumes the countdown.
    [Theory]
    [InlineData("network", "tip_1")]
    [InlineData("load", "tip_2")]
    [InlineData("skip", null)]
    public void ContinueWithoutAFinishedAdGivesNothing(string trouble, string notice)
    {
        StartLevel();
        Fail();
        if (trouble == "network") EngineHost.reachability = NetworkReachability.NotReachable;
        // The first click uses up the failing load; the count is taken after it, so only the
        // second click is judged.
        if (trouble == "load") { HippoAds.NextLoadFails = HippoAds.NextVideoSkipped = true; Click("ContinuedLifeMenuPanel/ContinueButton/Ordinary"); }
        if (trouble == "skip") HippoAds.NextVideoSkipped = true;
        int ads = HippoAds.Shown.Count;
        Click("ContinuedLifeMenuPanel/ContinueButton/Ordinary");
        // Only the skipped video is actually shown; the other two cases show a notice instead.
        Assert.Equal(notice == null ? ads + 1 : ads, HippoAds.Shown.Count);
        if (notice != null)
            Assert.Equal(Global.Singleton.langManager.GetTranslation(notice), GameObject.Find("Canvas").GetComponentsInChildren<Text>()
                .Last(t => t.transform.parent.parent.name.StartsWith("notice")).text);
        Host.Run("wait 6");
        Assert.True(Active("DefeatedMenuPanel"));
    }

    static void GiveUp()
    {
        Fail();
        Assert.StartsWith("nothing to click on", Click("ContinuedLifeMenuPanel/RefuseLifeButton"));   // not before 2 s
        Host.Run("wait 2");
        Click("ContinuedLifeMenuPanel/RefuseLifeButton");
        Host.Run("wait 0.5");
        Assert.True(Active("DefeatedMenuPanel"));
    }

    // Score and saved best, share, retry; then (shown at random) coins by video and the weapon-menu shortcut; home.
    [Fact]
    public void AGiveUpShowsTheDefeatScreen()
    {
        StartLevel();
        GiveUp();
        int score = Game.GetScore();
        Assert.Equal(score.ToString(), Text("DefeatedMenuPanel/ScoreBGImage/CurrentScoreText"));
        Assert.Equal("Best " + score, Text("DefeatedMenuPanel/ScoreBGImage/BestScoreText"));
        Assert.True(Active("DefeatedMenuPanel/ScoreBGImage/NewBestImage"));
        NativeShare.Shared.Clear();
        Click("DefeatedMenuPanel/ShareButton");
        string shot = System.IO.Path.Combine(Application.persistentDataPath, "shared_img.png");
        Assert.Equal(shot, NativeShare.Shared.Single().Files.Single());
        Assert.True(System.IO.File.Exists(shot));
        // The video button shows at random, so this retries the level up to 10 times; i == 0
        // forces at least one retry, so the retry is always checked.
        for (int i = 0; i < 10 && (i == 0 || !Active("DefeatedMenuPanel/VideoAbveButton")); i++)
        {
            Click("DefeatedMenuPanel/TautologyButton");
            Assert.True(Active("GameMenuPanel"));
            // A retry restarts at score 0 on the same level.
            Assert.Equal((0, 1), (Game.GetScore(), Host.Data.level.GetValue()));
            Fail();
            Host.Run("wait 6");                                             // the countdown runs out
            Assert.True(Active("DefeatedMenuPanel"));
        }
        Assert.Equal("Best " + score, Text("DefeatedMenuPanel/ScoreBGImage/BestScoreText"));
        int coins = Coins, ads = Shown("reward");
        Click("DefeatedMenuPanel/VideoAbveButton");
        Assert.Equal(ads + 1, Shown("reward"));
        Assert.Equal(coins + Global.Singleton.configManager.gameConfig.video_coin.value, Coins);
        Click("DefeatedMenuPanel/WeaponMenuButton");
        Assert.True(Active("WeaponBarMenuPanel") && Active("DefeatedMenuPanel"));   // opened on top
        coins = Coins;
        Click("WeaponBarMenuPanel/BtnPanel1/Ordinary/ADAwardButton");   // the weapon menu's video pays once, not the defeat screen's too
        Assert.Equal(coins + Global.Singleton.configManager.gameConfig.video_coin.value, Coins);
        Click("DefeatedMenuPanel/GoHomeButton");
        Assert.True(Active("MainMenuPanel"));
        Host.Run("quit");
        // Restarting from the same data folder proves the best score was saved, not just shown.
        Host.Start(Application.persistentDataPath);
        Assert.Equal(score, Host.Data.highscore.GetValue());
    }

    // A bonus level begins with the round (cuts count, misses don't, no score), settles its coins once or tripled by ad,
    // then the level's pieces follow, and the win clears bonusPassed for the next bonus level.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ABonusLevelBeginsWithTheRoundThenSettlesItsCoins(bool triple)
    {
        StartLevel(3, true);
        Assert.True(Game.bonusLevel.IsBonus());
        // Taps up to 60 times while the bonus round lasts.
        for (int i = 0; i < 60 && Game.bonusLevel.IsBonus(); i++) Host.Run("tap", "wait 0.3");
        Host.Run("wait 0.5");
        Assert.True(Active("GoldAccountMenuPanel"));
        int cuts = Game.bonusLevel.cutCount.GetValue(), coins = Coins, ads = Shown("reward"), bonusJuices = Game.juicer.bonus_list.Count;
        Assert.InRange(cuts, 1, BonusLevel.MAX_CUT);
        Assert.Equal((0, 1), (Game.GetScore(), Host.Data.bonusPassed));
        Assert.Equal("+ " + cuts, Text("GoldAccountMenuPanel/Gold/Text"));
        // The juice index scales cuts onto the list, capped at its last entry. For example, with 4
        // juices and MAX_CUT 20, 10 cuts give 10 * 4 / 20 = 2, and 20 cuts give 4, capped to 3.
        int juice = Game.juicer.bonus_list[Math.Min(cuts * bonusJuices / BonusLevel.MAX_CUT, bonusJuices - 1)];
        Assert.Equal(Global.Singleton.configManager.juiceConfigs[juice].image,
            HostGame.FindPath(M + "GoldAccountMenuPanel").GetComponent<UIGoldAccountMenu>().juiceImage.sprite.name);
        Assert.StartsWith("nothing to click on", Click("GoldAccountMenuPanel/NoThankButton"));   // until its text is in
        Host.Run("wait 2");
        Click("GoldAccountMenuPanel/" + (triple ? "TripleButton" : "NoThankButton"));
        Host.Run("wait 2.5");
        Assert.Equal(triple ? ads + 1 : ads, Shown("reward"));
        Assert.Equal(coins + (triple ? 3 : 1) * cuts, Coins);   // the ad pays the 3N that the screen shows
        Assert.True(Active("GameMenuPanel"));
        Assert.True(Game.pieceManager.GetCurrentPiece().gameObject.activeSelf);
        Win();
        // Winning level 3 moves to level 4 and resets bonusPassed to 0.
        Assert.Equal((0, 4), (Host.Data.bonusPassed, Host.Data.level.GetValue()));
    }
}
