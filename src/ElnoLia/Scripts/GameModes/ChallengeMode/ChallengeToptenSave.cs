/*
 * Holds the leaderboard data. ChallengeToptenPlayer is one row in memory, and ChallengeToptenJson
 * is the record LitJson writes to PlayerPrefs. ChallengeToptenSave loads that record when given
 * null, fills in missing lists and writes it back with SaveData.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

// 排行榜里的一个玩家
public class ChallengeToptenPlayer
{
    public string name;
    public FakeInt score = new FakeInt();
    public List<int> weapons = new List<int>();
}

// 存档格式：本期的组号、期数类型、上次更新时间，其他9个玩家的名字和分数
public class ChallengeToptenJson
{
    public int group;
    public int type;
    public long lastupdate;
    public List<string> names = new List<string>();
    public List<int> scores = new List<int>();
}

// 排行榜存档，存在 PlayerPrefs "topten"
public class ChallengeToptenSave
{
    private const string SAVE_KEY = "topten";

    public ChallengeToptenJson json;

    // json 为 null 时读存档
    public ChallengeToptenSave(ChallengeToptenJson json)
    {
        if (json == null)
        {
            string text = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
            json = string.IsNullOrEmpty(text) ? new ChallengeToptenJson() : JsonMapper.ToObject<ChallengeToptenJson>(text);
        }
        // A stored record with null lists is given empty ones, so callers can Clear, Add and Count
        // without checks.
        if (json.names == null)
        {
            json.names = new List<string>();
        }
        if (json.scores == null)
        {
            json.scores = new List<int>();
        }
        this.json = json;
    }

    public void SaveData()
    {
        PlayerPrefs.SetString(SAVE_KEY, JsonMapper.ToJson(json));
        // PlayerPrefs.Save writes the change to storage at once instead of waiting for application
        // exit.
        PlayerPrefs.Save();
    }
}
