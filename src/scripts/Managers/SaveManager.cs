/*
 * Persists player progress as one JSON string under a single PlayerPrefs key. The constructor
 * reads that string, or builds new-player defaults when nothing is stored, and converts the plain
 * PlayerDataJson into PlayerData by reflection; SaveData converts it back and writes it. Nearly
 * every setter saves the whole record at once, and the coin, diamond, equip and unlock changes
 * then raise an EventManager event after writing. The date and sign-in values are stored as
 * strings in the formats given in their comments.
 */
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;

// 存档：PlayerData 以 PlayerDataJson 的形式存在 PlayerPrefs 里
public class SaveManager
{
    private const string SAVE_KEY = "playerdata";

    public PlayerData playerData;

    public SaveManager()
    {
        // A missing key and an empty stored value both give an empty string, and both lead to a
        // new player.
        string text = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
        // Nothing is written here, so a new player's record first reaches PlayerPrefs on the first
        // setter that saves.
        playerData = FromJson(string.IsNullOrEmpty(text) ? NewPlayer() : JsonMapper.ToObject<PlayerDataJson>(text));
    }

    // 新玩家：第1关，拥有并装备1号武器
    PlayerDataJson NewPlayer()
    {
        PlayerDataJson json = new PlayerDataJson();
        json.level = 1;
        json.weapons = new List<int> { 1 };
        json.weaponequiped = 1;
        json.vibrate = 1;
        json.playername = "Player";
        return json;
    }

    // 同名字段互相转换：FakeInt <-> int，Dictionary<int,int> <-> "key:value" 列表
    PlayerData FromJson(PlayerDataJson json)
    {
        PlayerData data = new PlayerData();
        foreach (FieldInfo field in typeof(PlayerData).GetFields())
        {
            object value = typeof(PlayerDataJson).GetField(field.Name).GetValue(json);
            if (field.FieldType == typeof(FakeInt))
            {
                value = new FakeInt((int)value);
            }
            else if (field.FieldType == typeof(List<FakeInt>))
            {
                value = (value == null ? new List<int>() : (List<int>)value).ConvertAll(v => new FakeInt(v));
            }
            else if (field.FieldType == typeof(Dictionary<int, int>))
            {
                Dictionary<int, int> dic = new Dictionary<int, int>();
                if (value != null)
                {
                    foreach (string item in (List<string>)value)
                    {
                        string[] pair = item.Split(':');
                        dic[int.Parse(pair[0])] = int.Parse(pair[1]);
                    }
                }
                value = dic;
            }
            else if (field.FieldType == typeof(List<int>) && value == null)
            {
                value = new List<int>();
            }
            field.SetValue(data, value);
        }
        return data;
    }

    /// <summary>
    /// Mirrors FromJson: FakeInt values are written as plain ints and a dictionary {2:4} becomes
    /// the list ["2:4"], so a save can be read back by FromJson.
    /// </summary>
    PlayerDataJson ToJson(PlayerData data)
    {
        PlayerDataJson json = new PlayerDataJson();
        foreach (FieldInfo field in typeof(PlayerData).GetFields())
        {
            object value = field.GetValue(data);
            if (field.FieldType == typeof(FakeInt))
            {
                value = ((FakeInt)value).GetValue();
            }
            else if (field.FieldType == typeof(List<FakeInt>))
            {
                value = ((List<FakeInt>)value).ConvertAll(v => v.GetValue());
            }
            else if (field.FieldType == typeof(Dictionary<int, int>))
            {
                List<string> list = new List<string>();
                foreach (var pair in (Dictionary<int, int>)value)
                {
                    list.Add(pair.Key + ":" + pair.Value);
                }
                value = list;
            }
            typeof(PlayerDataJson).GetField(field.Name).SetValue(json, value);
        }
        return json;
    }

    public void SaveData()
    {
        PlayerPrefs.SetString(SAVE_KEY, JsonMapper.ToJson(ToJson(playerData)));
        PlayerPrefs.Save();
    }

    public void ClearData()
    {
        PlayerPrefs.DeleteKey(SAVE_KEY);
        // The record is rebuilt from the new-player defaults and saved at once, so the key exists
        // again straight away.
        playerData = FromJson(NewPlayer());
        SaveData();
    }

    // 金币 钻石
    public int GetCoin()
    {
        return playerData.coin.GetValue();
    }

    /// <summary>
    /// Count may be negative to spend coins. The event carries the change, not the new total.
    /// </summary>
    public void ChangeCoin(int count, string reason = "unknown")
    {
        playerData.coin.Add(count);
        SaveData();
        EventManager.TriggerEvent(EVENT_TYPE.OnCoinChanged, count);
    }

    public int GetDiamond()
    {
        return playerData.diamond.GetValue();
    }

    public void ChangeDiamond(int count)
    {
        playerData.diamond.Add(count);
        SaveData();
        EventManager.TriggerEvent(EVENT_TYPE.OnDiamondChanged, count);
    }

    public int GetHighScore()
    {
        return playerData.highscore.GetValue();
    }

    // 武器
    public int GetWeaponEquiped()
    {
        return playerData.weaponequiped.GetValue();
    }

    public void SetWeaponEquiped(int id)
    {
        // Does not check that the weapon is unlocked; it saves and then notifies listeners.
        playerData.weaponequiped.SetValue(id);
        SaveData();
        EventManager.TriggerEvent(EVENT_TYPE.OnChangeWeapon, id);
    }

    public bool IsWeaponUnlocked(int id)
    {
        return playerData.weapons.Contains(id);
    }

    /// <summary>
    /// Unlocking a weapon already owned returns without saving and without raising the event.
    /// </summary>
    public void SetWeaponUnlock(int id)
    {
        if (playerData.weapons.Contains(id))
        {
            return;
        }
        playerData.weapons.Add(id);
        SaveData();
        EventManager.TriggerEvent(EVENT_TYPE.OnUnlockWeapon, id);
    }

    public bool IsNewWeapon(int id)
    {
        return playerData.newEquipWeapons.Contains(id);
    }

    public void AddNewWeapon(int id)
    {
        if (!playerData.newEquipWeapons.Contains(id))
        {
            playerData.newEquipWeapons.Add(id);
            SaveData();
        }
    }

    public void RemoveNewWeapon(int id)
    {
        // Removing an id that is not in the list still saves.
        playerData.newEquipWeapons.Remove(id);
        SaveData();
    }

    public int GetAdWeaponViewCount(int id)
    {
        int count;
        // An id that is not stored leaves count at 0, so a weapon never watched reads as zero
        // views.
        playerData.adweapons.TryGetValue(id, out count);
        return count;
    }

    public void AddAdWeaponViewCount(int id)
    {
        playerData.adweapons[id] = GetAdWeaponViewCount(id) + 1;
        SaveData();
    }

    public int GetWeaponLotteryCount(int index)
    {
        // An index past the end reads as 0 without growing the list.
        return index < playerData.weaponLotteryCount.Count ? playerData.weaponLotteryCount[index] : 0;
    }

    public void AddWeaponLotteryCount(int index)
    {
        // Pads the list with zeros up to the index: index 2 on an empty list gives [0,0,0], and
        // then [0,0,1].
        while (playerData.weaponLotteryCount.Count <= index)
        {
            playerData.weaponLotteryCount.Add(0);
        }
        playerData.weaponLotteryCount[index]++;
        SaveData();
    }

    // 第一次开箱免费
    public bool IsFreeWeaponLottery()
    {
        // Stays true until SetFreeWeaponLottery stores 1.
        return playerData.freeWeaponLottery == 0;
    }

    public void SetFreeWeaponLottery()
    {
        playerData.freeWeaponLottery = 1;
        SaveData();
    }

    public bool IsFinishFirstLevel()
    {
        return playerData.finishFirstLevel == 1;
    }

    public void SetFinishFirstLevel()
    {
        playerData.finishFirstLevel = 1;
        SaveData();
    }

    // firstTryWeapon 是试用页出现的次数
    public bool IsFirstTryWeapon()
    {
        // True only while the counter is 0. SetFirstTryWeapon sets it to 1 and NoFirstTryWeapon
        // adds 1, so after either call this returns false.
        return playerData.firstTryWeapon.GetValue() == 0;
    }

    public void SetFirstTryWeapon()
    {
        playerData.firstTryWeapon.SetValue(1);
        SaveData();
    }

    public void NoFirstTryWeapon()
    {
        playerData.firstTryWeapon.Add(1);
        SaveData();
    }

    // 日期
    // "d/M/yyyy"
    public string GetLastWeaponLotteryDate()
    {
        return playerData.last_weaponLottery_date;
    }

    public void SetLastWeaponLotteryDate(string date)
    {
        playerData.last_weaponLottery_date = date;
        SaveData();
    }

    // "d/M/yyyy/H/m/s"
    public string GetLastFreeLotteryDate()
    {
        return playerData.last_freeLottery_date;
    }

    public void SetLastFreeLotteryDate(string date)
    {
        playerData.last_freeLottery_date = date;
        SaveData();
    }

    // 签到
    public bool IsSignin()
    {
        return playerData.isSignin.GetValue() == 1;
    }

    public void SetIsSigin(int value)
    {
        playerData.isSignin.SetValue(value);
        SaveData();
    }

    public int GetTotalSignin()
    {
        return playerData.total_signin_count;
    }

    public void SetTotalSignin(int count)
    {
        playerData.total_signin_count = count;
        SaveData();
    }

    // 7天一轮
    public void AddTotalSignin()
    {
        // The count wraps within one week: 5 becomes 6, and 6 becomes 0.
        playerData.total_signin_count = (playerData.total_signin_count + 1) % 7;
        SaveData();
    }

    // DateTime.ToShortDateString()，没签过是 null
    public string GetLastSinginDate()
    {
        return playerData.last_signin_date;
    }

    public void SetLastSinginDate(string date)
    {
        playerData.last_signin_date = date;
        SaveData();
    }

    // 成就
    public int GetAchievementCount(int id)
    {
        int count;
        playerData.achievements.TryGetValue(id, out count);
        return count;
    }

    public void AddAchievementCount(int id)
    {
        // A missing id counts from 0, so the first call stores 1.
        playerData.achievements[id] = GetAchievementCount(id) + 1;
        SaveData();
    }

    // 成就奖励已领取
    public bool IsAchievementLocked(int id)
    {
        // True means the id is in achievement_finished, which SetAchievementLock fills and which
        // does not repeat an id.
        return playerData.achievement_finished.Contains(id);
    }

    public void SetAchievementLock(int id)
    {
        if (!playerData.achievement_finished.Contains(id))
        {
            playerData.achievement_finished.Add(id);
            SaveData();
        }
    }

    public int CountAchievementLock()
    {
        return playerData.achievement_finished.Count;
    }

    public bool IsNewAchiment(int id)
    {
        return playerData.newAchiments.Contains(id);
    }

    public void AddNewAchiment(int id)
    {
        if (!playerData.newAchiments.Contains(id))
        {
            playerData.newAchiments.Add(id);
            SaveData();
        }
    }

    public void RemoveNewAchiment(int id)
    {
        playerData.newAchiments.Remove(id);
        SaveData();
    }
}
