 /*
  * Turns game events into achievement progress stored in the saved achievements dictionary. The
  * constructor registers five event handlers. On a first run, when that dictionary is empty, it
  * also adds one zero entry per configured achievement and bumps every type-2 entry once. Each
  * handler calls Counting with a fixed starting id, and fruit cuts also bump the matching type-1
  * entry. Counting bumps that id and every following id whose config has the same type, reading
  * the config at index id-1 as the one for id.
  */
 using UnityEngine.Events;
using UnityEngine;

public class AchievementCollector
{
    /// <summary>
    /// Each field is the first id of a run of same-type achievements and must match the config
    /// order that Counting walks.
    /// </summary>
    private int startHitFiveId = 20;
    private int startHitFruitSumId = 42;
    private int startLevelClearId = 29;
    private int startJuiceCountId = 53;
    private int startWeaponCountId = 15;

    public AchievementCollector()
    {
        EventManager.StartListening(EVENT_TYPE.OnFruitCut, OnFruitCut);
        EventManager.StartListening(EVENT_TYPE.OnKnifeEnd, OnKnifeEnd);
        EventManager.StartListening(EVENT_TYPE.OnJuiceGet, OnJuiceGet);
        EventManager.StartListening(EVENT_TYPE.OnGameFinishLevel, OnGameFinishLevel);
        EventManager.StartListening(EVENT_TYPE.OnUnlockWeapon, OnWeaponCount);

        // Seeding runs only while the saved dictionary is empty, so configs added after the first
        // run never get entries here.
        if (TSingleton<Global>.Singleton.saveManager.playerData.achievements.Count == 0)
        {
            for (int i = 0; i < TSingleton<Global>.Singleton.configManager.achievementConfigs.Count; i++)
            {
                TSingleton<Global>.Singleton.saveManager.playerData.achievements.Add(TSingleton<Global>.Singleton.configManager.achievementConfigs[i].id, 0);
                if (TSingleton<Global>.Singleton.configManager.achievementConfigs[i].type == 2)
                {
                    TSingleton<Global>.Singleton.saveManager.AddAchievementCount(TSingleton<Global>.Singleton.configManager.achievementConfigs[i].id);
                }
            }
        }
	}

    public void OnWeaponCount(object pram)
    {
        Counting(startWeaponCountId);
    }

    /*
     * 割水果事件
     * 统计->各种水果的统计
     * 统计->割开的水果数量。
     *       起始ID是42
     */
    void OnFruitCut(object pram)
    {
        Fruit fruit = (Fruit)pram;
        int fruitId = (int)fruit.type;
        for (int i = 0; i < TSingleton<Global>.Singleton.configManager.achievementConfigs.Count; i++)
        {
            // The scan stops at the first config that is not type 1, so type-1 configs must lead
            // the list.
            if (TSingleton<Global>.Singleton.configManager.achievementConfigs[i].type != 1)
                break;
            if (fruitId == TSingleton<Global>.Singleton.configManager.achievementConfigs[i].fruit)
            {
                TSingleton<Global>.Singleton.saveManager.AddAchievementCount(TSingleton<Global>.Singleton.configManager.achievementConfigs[i].id);
                // Only the first config whose fruit matches is bumped.
                break;
            }
        }

        Counting(startHitFruitSumId);
    }

    /*
     * 一刀切
     * 统计->连击次数达到5的点击次数,不能断的。
     *       起始ID是20
     */
    void OnKnifeEnd(object pram)
    {
        Knife knife = (Knife)pram;
        int combo = knife.GetCombo();
        // Only strokes whose combo reaches five or more count; e.g. a combo of 4 adds nothing.
        if (combo >= 5)
        {
            Counting(startHitFiveId);
        }
    }

    /*
     * 榨出果汁
     * 统计->流出果汁的次数
     *       起始ID是53
     */
    void OnJuiceGet(object pram)
    {
        int juiceId = (int)pram;
        Counting(startJuiceCountId);
    }

    /*
     * 闯关
     * 统计->通过的关卡数
     *       起始ID是29
     */
    void OnGameFinishLevel(object pram)
    {
        Counting(startLevelClearId);
    }

    /**
    * 统计成就的方法，使用过了
    */
    void Counting(int id)
    {
        // Example: if ids 20 to 24 share a type and id 25 differs, Counting(20) bumps 20, 21, 22
        // and 23 through the first branch. At 24 the types differ, so it bumps 24 and stops.
        while (true)
        {
            // Ends the walk once id passes the number of saved entries.
            if (id > TSingleton<Global>.Singleton.saveManager.playerData.achievements.Count)
            {
                break;
            }

            //统计成就的部分，每次成就的类型跟他之前的成就类型相同就可以统计了
            if (id < TSingleton<Global>.Singleton.configManager.achievementConfigs.Count && TSingleton<Global>.Singleton.configManager.achievementConfigs[id - 1].type == TSingleton<Global>.Singleton.configManager.achievementConfigs[id].type)
            {
                TSingleton<Global>.Singleton.saveManager.AddAchievementCount(id);

                id++;
            }
            else
            {
                TSingleton<Global>.Singleton.saveManager.AddAchievementCount(id);
                break;
            }
        }   
    }
}
