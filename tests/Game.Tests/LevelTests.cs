using System;
using System.Linq;
using HippoAndroid;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// After a level: success and next level, juice lottery, continue by ad, defeat screen, bonus level.
public class LevelTests
{
    const string M = "Canvas/BasePanel/Panel/";
    static GameManager Game => Global.Singleton.gameManager;
    static bool Active(string path) => HostGame.FindPath(M + path) is GameObject go && go.activeInHierarchy;
    static string Text(string path) => HostGame.FindPath(M + path).GetComponent<Text>().text;
    static string Click(string path) => Host.Run("click " + M + path, "wait 0.1").Trim();
    static int Rewarded => HippoAds.Shown.Count(a => a.Kind == "reward");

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
        for (int i = 0; i < 600 && Game.GetGameStatus != GAME_STATUS.START; i++) EngineHost.Frame();
        Func<Fruit, float> x = f => Math.Abs(f.transform.position.x);
        var live = Game.pieceManager.GetCurrentPiece().GetAllFruits().Where(f => !f.IsRemove());
        for (int i = 0; i < 600 && (hit ? !live.Any(f => x(f) < 0.3f) : live.Any(f => x(f) < 1.4f)); i++) EngineHost.Frame();
        Host.Run("tap", "wait 0.5");
    }

    static void Win()
    {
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
        // at once, while the juice still drops in: the button is already on
        Assert.Equal("", Click("SucceedMenuPanel/FruitJuiceButton"));
        Host.Run("wait 0.5");
        // the first cleared level is an achievement; with none advancing, the next level starts
        Assert.Equal(!allAchieved, Active("NewAchimentShowPanel"));
        Assert.Equal(allAchieved, Active("GameMenuPanel"));
        Assert.Equal(2, Host.Data.level.GetValue());
        if (allAchieved) Assert.Equal(3, Game.pieceManager.pieceRoot.GetComponentsInChildren<Piece>(true).Length);
    }

    // Wins with three juices saved; the fourth opens the lottery, whose free spin shows after the juices fly in.
    static void ToLottery()
    {
        Host.Data.juices.AddRange(new[] { 5, 6, 7 });
        Win();
        Assert.True(Active("SucceedMenuPanel/FruitFrame/Slot3/Juice"));
        Click("SucceedMenuPanel/FruitJuiceButton");
        Assert.True(Active("JuiceLotteryMenuPanel"));
        Assert.Empty(Host.Data.juices);
        Host.Run("wait 3.5");
    }

    static int Coins => Host.Save.GetCoin();
    static int Diamonds => Host.Save.GetDiamond();

    [Fact]
    public void FourJuicesOpenTheLotteryWhoseSpinsPayAndCloseShowsTheForcedInterstitial()
    {
        StartLevel(1, true);
        ToLottery();
        int coins = Coins, diamonds = Diamonds, weapons = Host.Data.weapons.Count;
        Assert.Equal("", Click("JuiceLotteryMenuPanel/SpinButton"));
        Host.Run("wait 6");
        Assert.Equal(1, Host.Data.firstJuiceLottery);
        Assert.True(Coins > coins || Diamonds > diamonds || Host.Data.weapons.Count > weapons);
        if (Host.Data.weapons.Count > weapons) Click("JuiceLotteryMenuPanel/GetWeaponImage/GoBackButton");
        else
        {
            int interstitials = HippoAds.Shown.Count(a => a.Kind == "interest");
            Click("JuiceLotteryMenuPanel/CloseButton");
            Assert.Equal(interstitials + 1, HippoAds.Shown.Count(a => a.Kind == "interest"));
        }
        Host.Run("wait 2");
        Assert.True(Active("GameMenuPanel"));
    }

    // The free spin draws by four_weight, the spin by ad by three_weight without the troop already won; the second
    // lottery of the session draws again from every troop the table weighs (the first winner is not struck for good).
    [Fact]
    public void SpinsDrawByTheirWeightsAndTheAdSpinSkipsTheFirstPrize()
    {
        StartLevel(1, true);
        var rows = Global.Singleton.configManager.juiceLotteryConfigs.Values;
        foreach (var row in rows) { row.four_weight = row.troop == 2 ? 1 : 0; row.three_weight = row.troop == 2 || row.troop == 4 ? 1 : 0; }
        ToLottery();
        int diamonds = Diamonds;
        Click("JuiceLotteryMenuPanel/SpinButton");
        Host.Run("wait 6");
        Assert.Equal(diamonds + 5, Diamonds);                    // troop 2: 5 diamonds
        Click("JuiceLotteryMenuPanel/SpinButtonThree");
        Host.Run("wait 7");
        Assert.Equal(diamonds + 5 + 10, Diamonds);               // troop 4, the only other one: 10 diamonds
        Assert.True(Active("GameMenuPanel"));

        foreach (var row in rows) row.four_weight = row.troop == 4 ? 1 : 0;
        ToLottery();
        diamonds = Diamonds;
        Click("JuiceLotteryMenuPanel/SpinButton");
        Host.Run("wait 6");
        Click("JuiceLotteryMenuPanel/SpinButtonThree");
        Host.Run("wait 7");
        Assert.Equal(diamonds + 10 + 5, Diamonds);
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
        int ads = Rewarded, score = Game.GetScore(), piece = Game.pieceManager.GetPieceIndex;
        int left = Game.pieceManager.GetCurrentPiece().GetFruitRemainCount();
        Assert.Equal(vip, Active("ContinuedLifeMenuPanel/ContinueButton/VIP"));
        Click(vip ? "ContinuedLifeMenuPanel/ContinueButton/VIP" : "ContinuedLifeMenuPanel/ContinueButton/Ordinary");
        Assert.Equal(vip ? ads : ads + 1, Rewarded);
        Host.Run("wait 3");
        Assert.True(Active("GameMenuPanel"));
        Assert.Equal(GAME_STATUS.START, Game.GetGameStatus);
        Assert.Equal(piece, Game.pieceManager.GetPieceIndex);
        Assert.Equal(left, Game.pieceManager.GetCurrentPiece().GetFruitRemainCount());
        Assert.Equal(score, Game.GetScore());
        if (vip)
        {
            Throw(false);
            Host.Run("wait 1.5");
            Assert.True(Active("ContinuedLifeMenuPanel/ContinueButton/Ordinary"));
            Assert.False(Active("ContinuedLifeMenuPanel/ContinueButton/VIP"));   // free once until a level is won
            return;
        }
        while (Game.pieceManager.GetPieceIndex == piece) Throw(true);
        Assert.Equal(piece + 1, Game.pieceManager.GetPieceIndex);      // its fruits cut: on to the next piece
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
        if (trouble == "load") { HippoAds.NextLoadFails = HippoAds.NextVideoSkipped = true; Click("ContinuedLifeMenuPanel/ContinueButton/Ordinary"); }
        if (trouble == "skip") HippoAds.NextVideoSkipped = true;
        int ads = HippoAds.Shown.Count;
        Click("ContinuedLifeMenuPanel/ContinueButton/Ordinary");
        Assert.Equal(notice == null ? ads + 1 : ads, HippoAds.Shown.Count);
        if (notice != null)
            Assert.Equal(Global.Singleton.langManager.GetTranslation(notice), GameObject.Find("Canvas").GetComponentsInChildren<Text>().Last(t => t.name == "Text" && t.transform.parent.parent.name.StartsWith("notice")).text);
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

    [Fact]
    public void AGiveUpShowsScoreAndSavedBestThenShareRetryAndHome()
    {
        StartLevel();
        GiveUp();
        int score = Game.GetScore();
        Assert.True(score > 0);
        Assert.Equal(score.ToString(), Text("DefeatedMenuPanel/ScoreBGImage/CurrentScoreText"));
        Assert.Equal("Best " + score, Text("DefeatedMenuPanel/ScoreBGImage/BestScoreText"));
        Assert.True(Active("DefeatedMenuPanel/ScoreBGImage/NewBestImage"));
        NativeShare.Shared.Clear();
        Click("DefeatedMenuPanel/ShareButton");
        string shot = System.IO.Path.Combine(Application.persistentDataPath, "shared_img.png");
        Assert.Equal(shot, NativeShare.Shared.Single().Files.Single());
        Assert.True(System.IO.File.Exists(shot));
        Click("DefeatedMenuPanel/TautologyButton");
        Assert.True(Active("GameMenuPanel"));
        Assert.Equal(0, Game.GetScore());
        Assert.Equal(1, Host.Data.level.GetValue());
        Fail();
        Host.Run("wait 6");                                       // the countdown runs out
        Assert.True(Active("DefeatedMenuPanel"));
        Assert.Equal("Best " + score, Text("DefeatedMenuPanel/ScoreBGImage/BestScoreText"));
        Click("DefeatedMenuPanel/GoHomeButton");
        Assert.True(Active("MainMenuPanel"));
        Host.Run("quit");
        Host.Start(Application.persistentDataPath);
        Assert.Equal(score, Host.Data.highscore.GetValue());
    }

    // The defeat screen shows, at random, coins by video or the weapon-menu shortcut; the video pays video_coin.
    [Fact]
    public void DefeatVideoPaysCoinsThenTheWeaponShortcutOpensTheWeaponMenu()
    {
        StartLevel();
        GiveUp();
        for (int i = 0; i < 10 && !Active("DefeatedMenuPanel/VideoAbveButton"); i++)
        {
            Assert.True(Active("DefeatedMenuPanel/WeaponMenuButton"));
            Click("DefeatedMenuPanel/TautologyButton");
            GiveUp();
        }
        int coins = Coins, ads = Rewarded;
        Click("DefeatedMenuPanel/VideoAbveButton");
        Host.Run("wait 0.5");
        Assert.Equal(ads + 1, Rewarded);
        Assert.Equal(coins + Global.Singleton.configManager.gameConfig.video_coin.value, Coins);
        Assert.False(Active("DefeatedMenuPanel/VideoAbveButton"));
        Click("DefeatedMenuPanel/WeaponMenuButton");
        Assert.True(Active("WeaponBarMenuPanel"));
        Assert.True(Active("DefeatedMenuPanel"));                 // opened on top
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
        for (int i = 0; i < 60 && Game.bonusLevel.IsBonus(); i++) Host.Run("tap", "wait 0.3");
        Host.Run("wait 0.5");
        Assert.True(Active("GoldAccountMenuPanel"));
        int cuts = Game.bonusLevel.cutCount.GetValue(), coins = Coins, ads = Rewarded;
        Assert.InRange(cuts, 1, BonusLevel.MAX_CUT);
        Assert.Equal(0, Game.GetScore());
        Assert.Equal(1, Host.Data.bonusPassed);
        Assert.Equal("+ " + cuts, Text("GoldAccountMenuPanel/Gold/Text"));
        int juice = Game.juicer.bonus_list[cuts * Game.juicer.bonus_list.Count / BonusLevel.MAX_CUT];
        Assert.Equal(Global.Singleton.configManager.juiceConfigs[juice].image, Menu<UIGoldAccountMenu>("GoldAccountMenuPanel").juiceImage.sprite.name);
        Assert.StartsWith("nothing to click on", Click("GoldAccountMenuPanel/NoThankButton"));   // until its text is in
        Host.Run("wait 2");
        Click(triple ? "GoldAccountMenuPanel/TripleButton" : "GoldAccountMenuPanel/NoThankButton");
        Host.Run("wait 2.5");
        Assert.Equal(triple ? ads + 1 : ads, Rewarded);
        Assert.Equal(coins + (triple ? 3 : 1) * cuts, Coins);
        Assert.True(Active("GameMenuPanel"));
        Assert.True(Game.pieceManager.GetCurrentPiece().gameObject.activeSelf);
        Win();
        Assert.Equal(0, Host.Data.bonusPassed);
        Assert.Equal(4, Host.Data.level.GetValue());
    }

    static T Menu<T>(string panel) => HostGame.FindPath(M + panel).GetComponent<T>();
}
