/*
 * Loads every JSON config table through ResourceHelper and LitJson when constructed, turning
 * column-style arrays into per-id config objects. Most tables hold parallel arrays read by a
 * shared index, so each array must be at least as long as the id array, and Dictionary.Add throws
 * on a repeated id. The level table is handled differently: GetLastLevelPiece finds the repeating
 * tail of the table, and PreloadLevel fills a rolling cache of at most about ten LevelConfig
 * entries starting at the player's saved level. Construction reads Global's saveManager, so that
 * must exist first.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ConfigManager
{

    public GameConfig gameConfig;
    public Dictionary<int, LevelConfig> levelConfigs = new Dictionary<int, LevelConfig>();
    public Dictionary<int, WeaponConfig> weaponConfigs = new Dictionary<int, WeaponConfig>();
    public Dictionary<int, WeaponCatalog> weaponCatalogConfigs = new Dictionary<int, WeaponCatalog>();
    public Dictionary<int, JuiceConfig> juiceConfigs = new Dictionary<int, JuiceConfig>();
    public Dictionary<int, SkillConfig> skillConfigs = new Dictionary<int, SkillConfig>();
    public Dictionary<int, FruitConfig> fruitConfigs = new Dictionary<int, FruitConfig>();
    public Dictionary<int, SignConfig> signConfigs = new Dictionary<int, SignConfig>();
    public Dictionary<int, JuiceLotteryConfig> juiceLotteryConfigs = new Dictionary<int, JuiceLotteryConfig>();
    public Dictionary<int, DailyLotteryConfig> dailyLotteryConfigs = new Dictionary<int, DailyLotteryConfig>();
    public List<AchievementConfig> achievementConfigs = new List<AchievementConfig>();
    public Dictionary<int, WeaponPackage> weaponPackages = new Dictionary<int, WeaponPackage>();
    public AudioJson audioConfig;
    public int gameLife = 1;
    public int bankType = 2;
    public int abHotfix = 1;
    /// <summary>
    /// Raw level table kept so PreloadLevel can be called again later to extend the cache.
    /// </summary>
    private LevelJson levelJson;
    /// <summary>
    /// Index of the first row of the repeating tail; rows before it hold the fixed levels.
    /// </summary>
    private int lastLevelIndex = 0;
    public int interstitialCount = 3;
    public int interstitialDelay = 30;
    public int interstitialType = 1;
    public ChallengeListJson challengeJson;
    /// <summary>
    /// Row indices where each run of code-0 rows in the tail begins; PreloadLevel cycles through
    /// them modulo 4.
    /// </summary>
    private List<int> lastLevels = new List<int>();

    public ConfigManager()
    {
        // Registers the importers first so every later ToObject call can use them.
        InitLitJson();
        LoadLevelList();
        LoadWeaponCatalog();
        LoadWeaponList();
        LoadGameConfig();
        LoadJuiceList();
        LoadSkillList();
        LoadAudioConfig();
        LoadFruitConfig();
        LoadAchievements();
        LoadSignConfig();
        LoadJuiceLotteryConfig();
        LoadDailyLotteryConfig();
        LoadWeaponPackage();
        LoadChallengeJson();
    }

    private void InitLitJson()
    {
        // Lets JSON numbers that LitJson reads as double fill float fields.
        JsonMapper.RegisterImporter<double, float>(
            value => (float)value
        );
        JsonMapper.RegisterImporter<float, int>(
            value => (int)value
        );
    }

    void LoadLevelList()
    {
        var levelJsonStr = ResourceHelper.LoadConfigString("level_list");

        levelJson = JsonMapper.ToObject<LevelJson>(levelJsonStr);

        GetLastLevelPiece();

        // Loads the first ten levels at or after the saved level.
        PreloadLevel(10);

    }


    /// <summary>
    /// Scans from the second-to-last row backwards for the last row whose levelend is below 10; the
    /// tail starts just after it. Example: levelend [1,0,1,10,11,20,10,12] gives lastLevelIndex 3;
    /// the second loop then records 3 and 5, because only there is a code-0 row preceded by a row
    /// with a nonzero code, giving lastLevels [3,5].
    /// </summary>
    void GetLastLevelPiece()
    {
        for (int i = levelJson.id.Length - 2; i >= 0; i--)
        {
            if (levelJson.levelend[i] < 10)
            {
                lastLevelIndex = i + 1;
                break;
            }
        }
        for (int i = lastLevelIndex; i < levelJson.id.Length; i++)
        {
            // The levelend value modulo 10 is the row code; a run is recorded only where a code-0
            // row follows a row with a nonzero code.
            if ((levelJson.levelend[i - 1] % 10 != 0) && (levelJson.levelend[i] % 10 == 0))
            {
                lastLevels.Add(i);
            }
        }
    }

    /// <summary>
    /// Two phases. First it walks the fixed rows, building one level per row with code 1 and
    /// caching those at or above the saved level that are not yet cached, until limit levels are
    /// stored. It then generates the rest from the tail runs, where level n uses
    /// lastLevels[(n-1)%4]. Example: the saved level is 5 and no fixed level qualifies, so
    /// startIndex is (5-1)%4 = 0, and levels 5,6,7,… use runs 0,1,2,3,0,… The run list is expected
    /// to hold at least four entries.
    /// </summary>
    public void PreloadLevel(int limit)
    {
        int levelCount = 1;
        int loadCount = 0;
        int nextLevelIndex = 0;
        int startIndex = -1;
        // Ids are assigned when a level is opened: levelCount has already advanced when a code-1
        // row closes a level, so the next level gets the new count.
        LevelConfig newLevelConfig = new LevelConfig();
        newLevelConfig.id = levelCount;
        newLevelConfig.pieces = new List<string>();
        newLevelConfig.type = 1;
        for (int i = 0; i < lastLevelIndex; i++)
        {
            if ((levelJson.levelend[i] % 10) == 1)
            {
                levelCount++;

            }
            // A code-2 row adds no piece and marks the level being built as a bonus level.
            if ((levelJson.levelend[i] % 10) == 2)
            {
                //混入bonusPiece
                newLevelConfig.bonus = true;
            }
            else
            {
                // Each row lists comma-separated piece options, and one is chosen at random, so
                // the same level can differ between loads.
                var piece = levelJson.pieces[i].Split(new char[] { ',' });
                int randomIndex = UnityEngine.Random.Range(0, piece.Length);
                newLevelConfig.pieces.Add(piece[randomIndex]);
            }
            // A code-1 row contributes its piece and then closes the level.
            if ((levelJson.levelend[i] % 10) == 1)
            {
                newLevelConfig.pieceindex = i;
                newLevelConfig.type = (levelJson.levelend[i] % 10);
                // Levels below the saved level, or already cached from an earlier call, are built
                // but dropped.
                if (newLevelConfig.id >= TSingleton<Global>.Singleton.saveManager.playerData.level.GetValue() && !levelConfigs.ContainsKey(newLevelConfig.id))
                {
                    // The id modulo 4 of the last stored level is the run index for the next
                    // level, consistent with the (n-1)%4 rule.
                    startIndex = newLevelConfig.id % 4;
                    levelConfigs.Add(newLevelConfig.id, newLevelConfig);
                    loadCount++;
                    nextLevelIndex = levelCount;
                }
                newLevelConfig = new LevelConfig();
                newLevelConfig.id = levelCount;
                newLevelConfig.pieces = new List<string>();
                newLevelConfig.type = 1;
            }
            if (loadCount == limit)
            {
                break;
            }
        }
        // No fixed level was stored in this call, so generation continues after the highest cached
        // id, or at the saved level when the cache is empty.
        if (nextLevelIndex == 0)
        {
            //预读的全是存档关卡，预读的关卡起始从最大关卡开始
            if (levelConfigs.Count > 0)
            {
                nextLevelIndex = levelConfigs.Keys.Max()+1;
            }
            else
            {
                nextLevelIndex = TSingleton<Global>.Singleton.saveManager.playerData.level.GetValue();
            }
        }

        if (startIndex == -1)
        {
            startIndex = (TSingleton<Global>.Singleton.saveManager.playerData.level.GetValue() -1)% 4;
        }
        // Generates as many levels as are still needed to reach limit.
        for (int i = 0; i < limit - loadCount; i++)
        {
            LevelConfig lvl = new LevelConfig();
            lvl.id = nextLevelIndex + i;
            lvl.pieces = new List<string>();
             var spawnerIndex = lastLevels[startIndex];
            // The row before a run decides the bonus flag, matching code 2 in the first phase.
            if(levelJson.levelend[spawnerIndex-1] % 10 == 2)
            {
                lvl.bonus = true;
            }
            // Collects one random option from each consecutive code-0 row; type takes the code of
            // the row that ends the run, when that row exists.
            while (levelJson.levelend[spawnerIndex] % 10 == 0)
            {
                var piece = levelJson.pieces[spawnerIndex].Split(new char[] { ',' });
                int randomIndex = UnityEngine.Random.Range(0, piece.Length);
                lvl.pieces.Add(piece[randomIndex]);
                spawnerIndex++;
                if(spawnerIndex < levelJson.levelend.Length)
                {
                    lvl.type = (levelJson.levelend[spawnerIndex] %10);
                }
            }
            levelConfigs.Add(lvl.id, lvl);
            startIndex++;
            // Wraps around the four tail runs.
            startIndex = startIndex % 4;
        }
        // Removes only one entry, the lowest id, per call, so the cache shrinks toward ten over
        // repeated calls.
        if (levelConfigs.Count > 10)
        {
            levelConfigs.Remove(levelConfigs.Keys.Min());
        }
    }


    void LoadWeaponCatalog()
    {
        var weaponCatalogStr = ResourceHelper.LoadConfigString("weapon_catalog");

        var weaponCatalog = JsonMapper.ToObject<WeaponCatalogJson>(weaponCatalogStr);

        for (int i = 0; i < weaponCatalog.id.Length; i++)
        {
            WeaponCatalog config = new WeaponCatalog();
            config.id = weaponCatalog.id[i];
            config.price = weaponCatalog.price[i];
            config.type = weaponCatalog.type[i];
            config.desc = weaponCatalog.desc[i];
            config.order = weaponCatalog.order[i];
            // Dictionary.Add throws if the catalog repeats an id.
            weaponCatalogConfigs.Add(config.id, config);
        }
    }

    void LoadWeaponList()
    {

        var weaponListStr = ResourceHelper.LoadConfigString("weapon_list");

        var weaponList = JsonMapper.ToObject<WeaponListJson>(weaponListStr);

        for (int i = 0; i < weaponList.id.Length; i++)
        {
            WeaponConfig config = new WeaponConfig();
            config.id = weaponList.id[i];
            config.type = weaponList.type[i];
            config.skill = weaponList.skill[i];
            config.image = weaponList.image[i];
            config.desc = weaponList.desc[i];
            config.adunlock = weaponList.adunlock[i];
            config.audio = weaponList.audio[i];
            config.score = weaponList.score[i];
            weaponConfigs.Add(config.id, config);
        }
        // A saved weapon id that is missing from the table is reset to weapon 1.
        if (!weaponConfigs.ContainsKey(TSingleton<Global>.Singleton.saveManager.GetWeaponEquiped()))
        {
            TSingleton<Global>.Singleton.saveManager.SetWeaponEquiped(1);
        }
    }

    void LoadGameConfig()
    {
        var gameConfigStr = ResourceHelper.LoadConfigString("game_config");

        gameConfig = JsonMapper.ToObject<GameConfig>(gameConfigStr);
    }

    void LoadJuiceList()
    {
        var juiceListStr = ResourceHelper.LoadConfigString("juice_list");

        var juiceList = JsonMapper.ToObject<JuiceJson>(juiceListStr);

        for(int i = 0; i < juiceList.id.Length; i++)
        {
            JuiceConfig config = new JuiceConfig();
            config.id = juiceList.id[i];
            config.image = juiceList.image[i];
            config.ingame = juiceList.ingame[i];
            juiceConfigs.Add(config.id, config);
        }
    }

    void LoadSkillList()
    {
        var skillListStr = ResourceHelper.LoadConfigString("skill_list");

        var skillList = JsonMapper.ToObject<SkillJson>(skillListStr);

        for (int i = 0; i < skillList.id.Length; i++)
        {
            SkillConfig config = new SkillConfig();
            config.id = skillList.id[i];
            config.energy = skillList.energy[i];
            config.param1 = skillList.param1[i];
            config.desc = skillList.desc[i];
            skillConfigs.Add(config.id, config);
        }
    }

    void LoadAudioConfig()
    {
        var audioStr = ResourceHelper.LoadConfigString("audio_list");

        audioConfig = JsonMapper.ToObject<AudioJson>(audioStr);
    }

    void LoadFruitConfig()
    {
        var fruitListStr = ResourceHelper.LoadConfigString("fruit_list");
        var fruitList = JsonMapper.ToObject<FruitJson>(fruitListStr);

        for (int i = 0; i < fruitList.id.Length; i++)
        {
            FruitConfig config = new FruitConfig();
            config.id = fruitList.id[i];
            config.name = fruitList.name[i];
            config.isboss = fruitList.isboss[i];
            config.bosscreate = fruitList.bosscreate[i];
            config.effect = fruitList.effect[i];
            config.preload = fruitList.preload[i];
            config.audio = fruitList.audio[i];
            config.scale = fruitList.scale[i];
            config.juice = fruitList.juice[i];
            fruitConfigs.Add(config.id, config);
        }

    }

    void LoadAchievements()
    {
        var achievementJsonStr = ResourceHelper.LoadConfigString("achievement_list");

        var achievementJson = JsonMapper.ToObject<AchievementJson>(achievementJsonStr);

        // Achievements go into a list in file order rather than into a dictionary keyed by id.
        for(int i = 0; i< achievementJson.id.Length;i++)
        {
            AchievementConfig config = new AchievementConfig();
            config.id = achievementJson.id[i];
            config.type = achievementJson.type[i];
            config.fruit = achievementJson.fruit[i];
            config.target = achievementJson.target[i];
            config.diamond = achievementJson.diamond[i];
            config.displaygroup = achievementJson.displaygroup[i];
            config.equipgroup = achievementJson.equipgroup[i];
            config.name = achievementJson.name[i];
            var color = achievementJson.frontcolor[i].Split(new char[] { ','});
            // The front colour is stored as "r,g,b" in 0–255; for example "255,128,0" becomes (1,
            // ~0.502, 0).
            config.frontcolor = new Color(float.Parse(color[0]) / 255, float.Parse(color[1]) / 255, float.Parse(color[2]) / 255);
            config.desc = achievementJson.desc[i];
            achievementConfigs.Add(config);
        }
    }

    void LoadSignConfig()
    {
        var signJsonStr = ResourceHelper.LoadConfigString("sign_config");

        var signJson = JsonMapper.ToObject<SignJson>(signJsonStr);

        for (int i = 0; i < signJson.date.Length; i++)
        {
            SignConfig config = new SignConfig();
            config.date = signJson.date[i];
            config.type = signJson.type[i];
            config.quantity = signJson.quantity[i];
            // Sign-in rewards are keyed by their date value rather than by an id.
            signConfigs.Add(config.date, config);
        }
    }

    void LoadJuiceLotteryConfig()
    {
        var juiceLotteryStr = ResourceHelper.LoadConfigString("juiceLottery_config");

        var juiceLottery = JsonMapper.ToObject<JuiceLotteryJson>(juiceLotteryStr);

        for (int i = 0; i < juiceLottery.id.Length; i++)
        {
            JuiceLotteryConfig config = new JuiceLotteryConfig();
            config.id = juiceLottery.id[i];
            config.type = juiceLottery.type[i];
            config.quantity = juiceLottery.quantity[i];
            config.four_weight = juiceLottery.four_weight[i];
            config.three_weight = juiceLottery.three_weight[i];
            config.troop = juiceLottery.troop[i];
            juiceLotteryConfigs.Add(config.id, config);
        }

    }

    void LoadDailyLotteryConfig()
    {
        var dailyLotteryStr = ResourceHelper.LoadConfigString("dailyLottery_config");

        var dailyLottery = JsonMapper.ToObject<DailyLotteryJson>(dailyLotteryStr);

        for (int i = 0; i < dailyLottery.id.Length; i++)
        {
            DailyLotteryConfig config = new DailyLotteryConfig();
            config.id = dailyLottery.id[i];
            config.type = dailyLottery.type[i];
            config.quantity = dailyLottery.quantity[i];
            config.four_weight = dailyLottery.four_weight[i];
            config.three_weight = dailyLottery.three_weight[i];
            config.troop = dailyLottery.troop[i];
            dailyLotteryConfigs.Add(config.id, config);
        }
    }

    /// <summary>
    /// Swaps in the alternate level table and rebuilds the cache from it.
    /// </summary>
    public void LoadLevelConfigB()
    {
        var levelJsonStr = ResourceHelper.LoadConfigString("level_list_b");

        levelJson = JsonMapper.ToObject<LevelJson>(levelJsonStr);

        // Both are cleared first, because GetLastLevelPiece appends to lastLevels and PreloadLevel
        // skips ids that are already cached.
        levelConfigs.Clear();
        lastLevels.Clear();

        GetLastLevelPiece();

        PreloadLevel(10);
    }

    void LoadWeaponPackage()
    {
        var packageStr = ResourceHelper.LoadConfigString("weapon_package");

        var packageList = JsonMapper.ToObject<WeaponPackageJson>(packageStr);

        for (int i = 0; i < packageList.id.Length; i++)
        {
            var package = new WeaponPackage();
            package.id = packageList.id[i];
            package.price = packageList.price[i];
            package.bg = packageList.bg[i];
            // The package contents are comma-separated weapon ids; for example "3,7,12" becomes
            // [3,7,12]. int.Parse throws on any non-numeric entry.
            var weapons = packageList.list[i].Split(new char[] {','});
            package.list = new List<int>();
            for (int j = 0; j < weapons.Length; j++)
            {
                package.list.Add(int.Parse(weapons[j]));
            }
            weaponPackages.Add(package.id,package);
        }
    }

    private void LoadChallengeJson()
    {
        var challengeStr = ResourceHelper.LoadConfigString("challenge_list");

        // Kept as the parsed object, without conversion into per-id configs.
        challengeJson = JsonMapper.ToObject<ChallengeListJson>(challengeStr);
    }
}
