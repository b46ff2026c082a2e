using System;
using System.Collections.Generic;

using LitJson;

using UnityEngine;

/// <summary>
/// A config entry pairs a description with the value that the code reads through .value.
/// </summary>
[Serializable]
public class IntField
{
    public String desc;
    public int value;
}
/// <summary>
/// The value is a float despite the class name.
/// </summary>
[Serializable]
public class DoubleField
{
    public String desc;
    public float value;
}
[Serializable]
public class StringField
{
    public String desc;
    public string value;
}
/// <summary>
/// The *Json classes hold parallel arrays, where index i across all arrays forms one row. The
/// arrays must therefore have equal lengths. The matching config class holds one such row.
/// </summary>
[Serializable]
public class LevelJson
{
    public int[] id;
    public string[] pieces;
    public int[] levelend;
}
/// <summary>
/// juice, pieceindex, type and bonus have no column in LevelJson.
/// </summary>
public class LevelConfig
{
    public int id;
    public List<string> pieces;
    public int juice;
    public int pieceindex;
    public int type;
    public bool bonus;
}

/// <summary>
/// Stored form of PlayerData with the same field names. A field added to one class needs the same
/// name in the other. adweapons and achievements are strings here but dictionaries in PlayerData,
/// and several ints become FakeInt.
/// </summary>
[Serializable]
public class PlayerDataJson
{
    public int coin;
    public int diamond;
    public int level;
    public List<int> weapons;
    public int weaponequiped;
    public int highscore;
    public int mute;
    public int vibrate;
    public List<string> adweapons;
    public List<int> juices;
    public List<string> achievements;
    public List<int> achievement_finished;
    public int achievement_equiped;
    public int vip;
    public string last_signin_date;
    public int total_signin_count;
    public int isSignin;
    public int firstLottery;
    public List<int> newEquipWeapons;
    public List<int> newAchiments;
    public List<int> weaponLotteryCount;
    public string last_weaponLottery_date;
    public int firstGame;
    public int firstFourPickOne;
    public int firstTryWeapon;
    public int noAd;
    public int firstPlayGame;
    public int firstJuiceLottery;
    public int firstWeaponLottery;
    public string last_freeLottery_date;
    public int firstFail;
    public int firstOpenSignIn;
    public int firstOpenMainMenu;
    public int firstOpenGameScene;
    public int firstFlyKnife;
    public int firstKnifeMiss;
    public int firstOpenContinued;
    public int bonusPassed;
    public int freeWeaponLottery;
    public int finishFirstLevel;
    public int bank;
    public int bankBuyed;
    public int videoCoin;
    public int videoDiamond;
    public List<int> challenge_weapons;
    public int challenge_highscore;
    public int challenge_weapon_clear;
    public int lastplayday;
    public int playday;
    public List<int> packageOwned;
    public int rateus;
    public string playername;
    public int challenge_tutorial;
}

/// <summary>
/// Runtime player state built from PlayerDataJson.
/// </summary>
public class PlayerData
{
    public FakeInt coin;
    public FakeInt diamond;
    public FakeInt level;
    public List<int> weapons;
    public FakeInt weaponequiped;
    public FakeInt highscore;
    public int mute;
    public int vibrate;
    public Dictionary<int, int> adweapons;
    public List<int> juices;
    public Dictionary<int, int> achievements;
    public List<int> achievement_finished;
    public int achievement_equiped;
    public FakeInt vip;
    public string last_signin_date;
    public int total_signin_count;
    public FakeInt isSignin;
    public FakeInt firstLottery;
    public List<int> newEquipWeapons;
    public List<int> newAchiments;
    public List<int> weaponLotteryCount;
    public string last_weaponLottery_date;
    public FakeInt firstGame;
    public FakeInt firstFourPickOne;
    public FakeInt firstTryWeapon;
    public int noAd;
    public int firstPlayGame;
    public int firstJuiceLottery;
    public int firstWeaponLottery;
    public string last_freeLottery_date;
    public int firstFail;
    public int firstOpenSignIn;
    public int firstOpenMainMenu;
    public int firstOpenGameScene;
    public int firstFlyKnife;
    public int firstKnifeMiss;
    public int firstOpenContinued;
    public int bonusPassed;
    public int freeWeaponLottery;
    public int finishFirstLevel;
    public FakeInt bank;
    public FakeInt bankBuyed;
    public FakeInt videoCoin;
    public FakeInt videoDiamond;
    public List<FakeInt> challenge_weapons;
    public FakeInt challenge_highscore;
    public int challenge_weapon_clear;
    public int lastplayday;
    public int playday;
    public List<int> packageOwned;
    public int rateus;
    public string playername;
    public int challenge_tutorial;
}

[Serializable]
public class WeaponListJson
{
    public int[] id;
    public int[] type;
    public string[] image;
    public int[] skill;
    public int[] adunlock;
    public string[] desc;
    public int[] audio;
    public float[] score;
}
[Serializable]
public class WeaponCatalogJson
{
    public int[] id;
    public string[] type;
    public int[] price;
    public string[] desc;
    public int[] order;
}
public class WeaponConfig
{
    public int id;
    public int type;
    public int skill;
    public string image;
    public int adunlock;
    public string desc;
    public int audio;
    public float score;
}
public class WeaponCatalog
{
    public int id;
    public string type;
    public int price;
    public string desc;
    public int order;
}
public class TextureProsessItem
{
    public string name;
    public string texturePath;
    public string prefabPath;
}

/// <summary>
/// Single object rather than rows. ClientApp reads ab_hotfix.value together with the remote
/// abHotfix flag.
/// </summary>
[Serializable]
public class GameConfig
{
    public DoubleField knife_create_delay;
    public IntField boss_split_min;
    public IntField boss_split_max;
    public IntField vip_open;
    public IntField pigbank_default;
    public IntField ab_hotfix;
    public IntField video_coin;
}

[Serializable]
public class JuiceJson
{
    public int[] id;
    public string[] image;
    public int[] ingame;
}
/// <summary>
/// Entries with ingame == 1 have their sprite preloaded by ClientApp.FakeLoading.
/// </summary>
public class JuiceConfig
{
    public int id;
    public string image;
    public int ingame;
}

[Serializable]
public class SkillJson
{
    public int[] id;
    public int[] energy;
    public float[] param1;
    public string[] desc;
}

public class SkillConfig
{
    public int id;
    public int energy;
    public float param1;
    public string desc;
}

public class AudioConfigItem
{
    public int id;
    public string file;
    public float volume;
}
[Serializable]
public class AudioJson
{
    public int[] id;
    public string[] file;
    public float[] volume;
}

[Serializable]
public class FruitJson
{
    public int[] id;
    public string[] name;
    public int[] isboss;
    public string[] bosscreate;
    public string[] effect;
    public int[] preload;
    public int[] audio;
    public float[] scale;
    public string[] juice;
}
/// <summary>
/// isboss 0 gets a cut animation preloaded. preload is how many fruit instances to pool. juice
/// "null" means none. effect is spawned five times at startup.
/// </summary>
public class FruitConfig
{
    public int id;
    public string name;
    public int isboss;
    public string bosscreate;
    public string effect;
    public int preload;
    public int audio;
    public float scale;
    public string juice;
}

[Serializable]
public class AchievementJson
{
    public int[] id;
    public int[] type;
    public int[] fruit;
    public int[] target;
    public int[] diamond;
    public int[] displaygroup;
    public int[] equipgroup;
    public string[] name;
    public string[] frontcolor;
    public string[] desc;
}
/// <summary>
/// frontcolor is a string in AchievementJson but a Color here.
/// </summary>
public class AchievementConfig
{
    public int id;
    public int type;
    public int fruit;
    public int target;
    public int diamond;
    public int displaygroup;
    public int equipgroup;
    public string name;
    public Color frontcolor;
    public string desc;
}

public class LangItem
{
    public string key;
    public Dictionary<String, String> translations;
}

[Serializable]
public class SignJson
{
    public int[] date;
    public int[] type;
    public int[] quantity;
}

public class SignConfig
{
    public int date;
    public int type;
    public int quantity;
}

/// <summary>
/// Same columns as DailyLotteryJson, kept as a separate table.
/// </summary>
[Serializable]
public class JuiceLotteryJson
{
    public int[] id;
    public int[] type;
    public int[] quantity;
    public int[] four_weight;
    public int[] three_weight;
    public int[] troop;
}

public class JuiceLotteryConfig
{
    public int id;
    public int type;
    public int quantity;
    public int four_weight;
    public int three_weight;
    public int troop;
}

[Serializable]
public class DailyLotteryJson
{
    public int[] id;
    public int[] type;
    public int[] quantity;
    public int[] four_weight;
    public int[] three_weight;
    public int[] troop;
}

public class DailyLotteryConfig
{
    public int id;
    public int type;
    public int quantity;
    public int four_weight;
    public int three_weight;
    public int troop;
}

/// <summary>
/// Single object, not parallel arrays.
/// </summary>
[Serializable]
public class AdInterstitial
{
    public int loop;
    public int delay;
}

/// <summary>
/// list is one string per package here and a List&lt;int&gt; in WeaponPackage.
/// </summary>
[Serializable]
public class WeaponPackageJson
{
    public int[] id;
    public float[] price;
    public string[] list;
    public string[] bg;
}

public class WeaponPackage
{
    public int id;
    public float price;
    public List<int> list;
    public string bg;
}

[Serializable]
public class ChallengeListJson
{
    public int[] id;
    public int[] repeat;
    public string[] pieces;
}

[Serializable]
public class NameJson
{
    public string[] names;
}

/// <summary>
/// Single object, not parallel arrays.
/// </summary>
[Serializable]
public class ChallengeConfigJson
{
    public int scoreLimit;
    public int scoreUpdateMin;
    public int scoreUpdateMax;
}

[Serializable]
public class AdjustEventJson
{
    public int[] id;
    public string[] name;
    public string[] param;
}
