using System.Linq;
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
        Host.Start(data);
        Assert.Equal(123, Host.Save.GetCoin());
        Assert.Contains("coin: 123", Host.Run("show"));
    }
}
