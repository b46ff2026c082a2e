using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A level from the main menu: throws, cuts, pieces, the win and its save, a miss, pause/resume/quit.
public class CoreTests
{
    static GameManager Game => Global.Singleton.gameManager;
    static Piece CurrentPiece => Game.pieceManager.GetCurrentPiece();
    static bool Active(string panel) => HostGame.FindPath("Canvas/BasePanel/Panel/" + panel).activeSelf;

    // Signs in (the sign-in panel then closes itself to the main menu) and taps to start level 1.
    static string StartLevel()
    {
        string data = Host.Start();
        Host.Run("wait 1", "click Canvas/BasePanel/Panel/SingInMenuPanel/OKButton", "wait 2");
        Assert.True(Active("MainMenuPanel"));
        Host.Run("tap", "wait 1");
        return data;
    }

    // Taps when a fruit still to cut is on the knife's path (hit) or when none is near it (miss), then lets the knife land.
    static void Throw(bool hit)
    {
        // Up to 600 frames for the previous knife to land and play to be back at START.
        for (int i = 0; i < 600 && Game.GetGameStatus != GAME_STATUS.START; i++) EngineHost.Frame();
        Func<Fruit, float> x = f => Math.Abs(f.transform.position.x);
        // The query is lazy, so each frame of the wait below reads the fruits afresh and skips
        // those cut meanwhile.
        var live = CurrentPiece.GetAllFruits().Where(f => !f.IsRemove());
        // A hit waits for a live fruit within 0.3 of the centre line, a miss for none within 1.4;
        // either wait gives up after 600 frames and taps anyway.
        for (int i = 0; i < 600 && (hit ? !live.Any(f => x(f) < 0.3f) : live.Any(f => x(f) < 1.4f)); i++) EngineHost.Frame();
        Host.Run("tap", "wait 0.5");
    }

    // A knife laid over a fruit for one frame: the engine's trigger cuts it as a flying knife would.
    static Knife Knife() => UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Knife/dao_1")).GetComponent<Knife>();
    static void Cut(Knife knife, Fruit fruit)
    {
        knife.transform.position = fruit.transform.position;
        EngineHost.Frame();
    }

    [Fact]
    public void LevelOneIsPlayedToTheWinAndSaved()
    {
        string data = StartLevel();
        Assert.True(Active("GameMenuPanel"));
        Assert.True(Game.tutorial.activeSelf);
        Assert.Equal(2, Game.pieceManager.pieceRoot.GetComponentsInChildren<Piece>(true).Length);
        // At most 20 throws, so a run that never wins ends on the assertion below.
        for (int i = 0; i < 20 && Game.GetGameStatus != GAME_STATUS.WIN; i++) Throw(true);
        Assert.Equal(GAME_STATUS.WIN, Game.GetGameStatus);
        Assert.Equal(200 + 2, Host.Save.GetCoin());        // sign-in 200, the first piece's juice 2
        // The success panel opens only some time after the win.
        Assert.False(Active("SucceedMenuPanel"));
        Host.Run("wait 3");
        Assert.True(Active("SucceedMenuPanel"));
        Assert.Equal(3, Host.Save.GetDiamond());            // the last piece's finish juice
        int juice = Assert.Single(Host.Data.juices);
        Assert.Equal(0, Global.Singleton.configManager.juiceConfigs[juice].ingame);
        Assert.Equal(2, Host.Data.level.GetValue());
        // Restarting on the same folder reloads the save, so the level and the juice must survive
        // it.
        Host.Start(data);
        Assert.Equal(2, Host.Data.level.GetValue());
        Assert.Equal(juice, Host.Data.juices.Single());
    }

    [Fact]
    public void AMissCostsTheLifeAndOpensTheContinuePanel()
    {
        StartLevel();
        while (CurrentPiece.GetFruitRemainCount() > 1) Throw(true);
        int score = Game.GetScore();
        Throw(false);
        Assert.Equal(GAME_STATUS.FAIL, Game.GetGameStatus);
        Host.Run("wait 1.5");
        Assert.True(Active("ContinuedLifeMenuPanel"));
        Assert.False(Active("GameMenuPanel"));
        // A miss keeps the score and leaves the level at 1.
        Assert.Equal(score, Game.GetScore());
        Assert.Equal(1, Host.Data.level.GetValue());
    }

    [Fact]
    public void PauseStopsThrowsResumeGoesOnQuitEndsTheLevel()
    {
        StartLevel();
        GameObject pause = HostGame.FindPath("Canvas/BasePanel/Panel/GameMenuPanel/GoBackButton");
        EngineHost.Click(pause);                            // a press on a UI object pauses and throws nothing
        EngineHost.Tap(Vector3.zero);
        Host.Run("wait 0.1", "tap", "wait 0.5");            // nor does a tap while paused
        Assert.True(Active("GameMenuPanel/GoBackHint"));
        Assert.Equal(0, Game.knifeManager.knifeFlies);
        Host.Run("click Canvas/BasePanel/Panel/GameMenuPanel/GoBackHint/BGImage/ResumeButton");
        Assert.False(Active("GameMenuPanel/GoBackHint"));
        Host.Run("tap", "tap", "wait 0.5");                 // the second tap comes before the next knife is ready
        Assert.Equal(1, Game.knifeManager.knifeFlies);
        Assert.True(Game.GetScore() > 0);
        Host.Run("click Canvas/BasePanel/Panel/GameMenuPanel/GoBackButton", "click Canvas/BasePanel/Panel/GameMenuPanel/GoBackHint/BGImage/QuitButton");
        Assert.True(Active("MainMenuPanel"));
        Assert.False(Active("GameMenuPanel"));
        // Quitting resets the score and clears the pieces without advancing the level.
        Assert.Equal(0, Game.GetScore());
        Assert.Empty(Game.pieceManager.pieceRoot.GetComponentsInChildren<Piece>(true));
        Assert.Equal(1, Host.Data.level.GetValue());
    }

    [Fact]
    public void EachCutScoresTheKnifesComboAndMovesTheLevelOn()
    {
        StartLevel();
        Knife knife = Knife();
        Slider progress = HostGame.FindPath("Canvas/BasePanel/LevelSetting/LevelProgressSlider").GetComponent<Slider>();
        var fruits = CurrentPiece.GetAllFruits();
        Cut(knife, fruits[0]);
        // The score adds each cut's combo: 1, then 1 + 2 = 3.
        Assert.Equal((1, 1), (knife.combo, Game.GetScore()));
        Assert.Equal(1f / 3 / 2, progress.value, 3);        // a third of the first of two pieces
        Cut(knife, fruits[1]);
        Assert.Equal((2, 3), (knife.combo, Game.GetScore()));
        // Two of the piece's three fruits: 2/3 of a half, about 0.333.
        Assert.Equal(2f / 3 / 2, progress.value, 3);
        Host.Run("wait 1");
        Assert.Equal(2, Game.juicer.juice_root.Cast<Transform>().Count(t => t.gameObject.activeSelf));   // a layer a cut fruit
        // One fruit of three is still uncut.
        Assert.False(CurrentPiece.CheckFinished());
    }

    [Fact]
    public void ABossSplitsIntoFruitsToCutAndACoinFruitPaysACoin()
    {
        StartLevel();
        for (int round = 0; round < 2; round++)             // the second boss's fruits come from the pool, cut before
        {
            var piece = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Piece/p_14_17_s4")).GetComponent<Piece>();
            piece.transform.position = new Vector3(20, 0);  // clear of the level's own piece
            EngineHost.Frame();
            Knife knife = Knife();
            // Fruit 1 pays a coin: 200 from sign-in, plus one for each round.
            Cut(knife, piece.GetAllFruits()[1]);
            Assert.Equal(201 + round, Host.Save.GetCoin());
            Cut(knife, piece.GetAllFruits()[0]);
            UnityEngine.Object.Destroy(knife.gameObject);
            Host.Run("wait 0.5");
            // The coin fruit and the boss come first, and the split fruits follow them.
            var split = piece.GetAllFruits().Skip(2).ToList();
            Assert.InRange(split.Count, 2, 4);              // game_config boss_split_min..max
            Assert.All(split, f => Assert.Equal(FRUIT_TYPE.BANANA, f.type));
            Assert.False(piece.CheckFinished());
            foreach (Fruit f in split) { knife = Knife(); Cut(knife, f); UnityEngine.Object.Destroy(knife.gameObject); }
            // The piece finishes only when every split fruit is cut too.
            Assert.True(piece.CheckFinished());
            Host.Run("wait 0.5");                           // the cut split fruits go back to the pool
            UnityEngine.Object.Destroy(piece.gameObject);
        }
    }
}
