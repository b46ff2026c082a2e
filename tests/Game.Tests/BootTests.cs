/*
 * Boot and save tests: each boots the game with Host.Start, acts through Host.Save, Host.Data or
 * Host.Run commands, and asserts on the outcome. For persistence a test keeps the string
 * Host.Start returns, runs "quit", then boots again with that string, so the second boot reads
 * what the first one saved; "wait <seconds>" lets frames pass for timed UI and scene changes.
 */
using System.Collections.Generic;
using System.Linq;
using MoreMountains.NiceVibrations;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootLoadsConfigsMakesPoolsAndKeepsTheSave()
    {
        string data = Host.Start();
        Global g = Global.Singleton;
        Assert.True(g.isInited);
        Assert.NotNull(g.adManager);
        Assert.Equal(10, g.configManager.levelConfigs.Count);
        Assert.Equal(80, g.configManager.weaponConfigs.Count);
        Assert.True(PrefabPoolManager.Singleton.GetPoolByType(PREFAB_TYPE.FRUIT).Count > 0);
        Assert.Contains("tobig", PrefabPoolManager.Singleton.GetPoolByType(PREFAB_TYPE.EFFECT).Keys);
        Assert.Equal(1, Host.Save.GetWeaponEquiped());

        Host.Save.ChangeCoin(123);
        Host.Run("quit");
        // Restarting from the kept data shows the coin change was saved, not only held in memory.
        Host.Start(data);
        Assert.Equal(123, Host.Save.GetCoin());
        Assert.Contains("coin: 123", Host.Run("show"));
        // a later scene with its own ClientApp: the duplicate destroys itself and leaves the haptics on
        SceneManager.LoadScene("Game");
        Host.Run("wait 0.1");
        Assert.True(MMVibrationManager.iOSHapticsInitialized);
    }

    // Quitting unloads the scene: UIPanelSwitch.OnDisable turns four stored juices into 5 coins and saves.
    [Fact]
    public void QuitTurnsFourStoredJuicesIntoCoins()
    {
        string data = Host.Start();
        Host.Data.juices.AddRange(new[] { 1, 2, 3, 4 });
        Host.Run("quit");
        Host.Start(data);
        Assert.Equal((0, 5), (Host.Data.juices.Count, Host.Save.GetCoin()));
    }

    [Fact]
    public void SaveManagerChangesFireTheirEvents()
    {
        Host.Start();
        var heard = new List<string>();
        foreach (EVENT_TYPE e in new[] { EVENT_TYPE.OnCoinChanged, EVENT_TYPE.OnDiamondChanged, EVENT_TYPE.OnUnlockWeapon, EVENT_TYPE.OnChangeWeapon })
            EventManager.StartListening(e, p => heard.Add(e + " " + p));
        Host.Save.ChangeCoin(-20, "challenge_change_weapon");
        Host.Save.ChangeDiamond(5);
        Host.Save.SetWeaponUnlock(7);
        // The repeated unlock must fire no second OnUnlockWeapon and add no duplicate weapon, as
        // the checks on the " 7" events and on the weapon list require.
        Host.Save.SetWeaponUnlock(7);
        Host.Save.SetWeaponEquiped(7);
        Assert.Equal((-20, 5), (Host.Save.GetCoin(), Host.Save.GetDiamond()));
        Assert.Equal(new[] { "OnUnlockWeapon 7", "OnChangeWeapon 7" }, heard.Where(h => h.Contains(" 7")));
        Assert.Contains(heard, h => h.StartsWith("OnCoinChanged"));
        Assert.Contains(heard, h => h.StartsWith("OnDiamondChanged"));
        Assert.Equal(new[] { 1, 7 }, Host.Data.weapons);

        // the wallet counts to a change of thousands in about a second, after its second's pause
        Host.Save.ChangeCoin(3000);
        Host.Save.ChangeDiamond(1000);
        Host.Run("wait 2.2");
        string Wallet(string kind) => HostGame.FindPath("Canvas/BasePanel/Panel/GoldPanel/" + kind).GetComponent<UnityEngine.UI.InputField>().text;
        // -20 + 3000 gives 2980 coins and 5 + 1000 gives 1005 diamonds; the 2.2 seconds waited
        // cover the pause and the count.
        Assert.Equal(("2980", "1005"), (Wallet("Coin"), Wallet("Diamond")));
    }

    [Fact]
    public void SignInCountWrapsAfterTheSeventhDay()
    {
        Host.Start();
        var counts = new List<int>();
        for (int i = 0; i < 8; i++) { Host.Save.AddTotalSignin(); counts.Add(Host.Save.GetTotalSignin()); }
        // Seven sign-ins wrap to 0 and the eighth gives 1, so the count runs from 0 to 6.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 0, 1 }, counts);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(15)]
    [InlineData(40)]
    public void TenLevelsAreBuiltFromTheSavedLevelAndTheTailRepeatsEveryFour(int level)
    {
        string data = Host.Start();
        Host.Data.level.SetValue(level);
        // Saving weapon 999 lets the last assertion check that the restart falls back to weapon 1.
        Host.Data.weaponequiped.SetValue(999);
        Host.Run("quit");
        Host.Start(data);
        var levels = Global.Singleton.configManager.levelConfigs;
        Assert.Equal(Enumerable.Range(level, 10), levels.Keys.OrderBy(k => k));
        Assert.All(levels.Values, l => Assert.NotEmpty(l.pieces));
        // Each level id from max(level, 17) must match the id four later; level 1 checks none (17
        // + 4 is not below 11), level 15 checks 17 to 20, and level 40 checks 40 to 45.
        for (int id = System.Math.Max(level, 17); id + 4 < level + 10; id++)
            Assert.Equal((levels[id].bonus, levels[id].pieces.Count), (levels[id + 4].bonus, levels[id + 4].pieces.Count));
        // Only level 1 pins exact piece names and which of levels 2 and 3 is a bonus level.
        if (level == 1) Assert.Equal(new[] { "p_0_1_2", "p_4_6_7_9" }, levels[1].pieces);
        if (level == 1) Assert.True(levels[3].bonus && !levels[2].bonus);
        Assert.Equal(1, Host.Save.GetWeaponEquiped());
    }
}
