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
}
