/*
 * Rebuilds the challenge leaderboard on enable and after each run. Refresh loads the saved record
 * and regenerates the nine names and scores when it predates the current period. It then raises
 * the fake scores for each whole hour passed and saves. Finally it rebuilds players from the
 * record, adds me with the saved high score and weapons, and sorts. OnDefeated does the same
 * refresh before showing the result panel.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

// 挑战赛的每期前十名：9个假玩家加上自己。每期从周日/周四 0 点开始，
// 新的一期换组、重新生成假玩家；假玩家的分数每过一小时涨一点
public class ChallengeToptenManager : MonoBehaviour
{
    public ChallengeUIManager uiManager;
    public List<ChallengeToptenPlayer> players = new List<ChallengeToptenPlayer>();
    public ChallengeToptenPlayer me;
    public ChallengeToptenSave toptenSave;

    private ChallengeConfigJson config;
    private string[] names;

    void Awake()
    {
        config = JsonMapper.ToObject<ChallengeConfigJson>(ResourceHelper.LoadConfigString("challenge_config"));
        names = JsonMapper.ToObject<NameJson>(ResourceHelper.LoadConfigString("name_list")).names;
        if (uiManager == null)
        {
            uiManager = GetComponent<ChallengeUIManager>();
        }
    }

    // 每次进入挑战模式时检查是否到了新的一期
    void OnEnable()
    {
        Refresh();
    }

    // 本期开始的时间：周日 0 点（type 0）或周四 0 点（type 1）
    DateTime GetPeriodStart(out int type)
    {
        DateTime today = DateTime.Now.Date;
        int day = (int)today.DayOfWeek;
        // Tuesday (2) gives type 0 and goes back 2 days to Sunday. Friday (5) gives type 1 and
        // goes back 1 day to Thursday. Thursday itself goes back 0 days.
        type = day >= 4 ? 1 : 0;
        return today.AddDays(-(day >= 4 ? day - 4 : day));
    }

    void Refresh()
    {
        toptenSave = new ChallengeToptenSave(null);
        ChallengeToptenJson json = toptenSave.json;
        int type;
        long start = Global.Singleton.GetTimeStampOfDate(GetPeriodStart(out type));
        long now = Global.Singleton.GetTimeStampOfDate(DateTime.Now);
        // An empty name list also forces a new period, which covers having no save yet.
        if (json.lastupdate < start || json.names.Count == 0)
        {
            // Random.Range with ints excludes its max, so the group is 1..999 and the scores below
            // can reach scoreLimit.
            json.group = UnityEngine.Random.Range(1, 1000);
            json.type = type;
            json.lastupdate = now;
            json.names.Clear();
            json.scores.Clear();
            for (int i = 0; i < 9; i++)
            {
                json.names.Add(names[UnityEngine.Random.Range(0, names.Length)]);
                json.scores.Add(UnityEngine.Random.Range(0, config.scoreLimit + 1));
            }
        }
        // Timestamps are treated as seconds, and only whole hours count. For 150 minutes, 2 hours
        // are added and lastupdate moves 7200 s forward, so the remaining 30 minutes carry over.
        long hours = (now - json.lastupdate) / 3600;
        if (hours > 0)
        {
            for (int i = 0; i < json.scores.Count; i++)
            {
                // One random step per player is drawn and multiplied by the hours.
                json.scores[i] += (int)hours * UnityEngine.Random.Range(config.scoreUpdateMin, config.scoreUpdateMax + 1);
            }
            json.lastupdate += hours * 3600;
        }
        toptenSave.SaveData();

        players = new List<ChallengeToptenPlayer>();
        for (int i = 0; i < json.names.Count; i++)
        {
            ChallengeToptenPlayer player = new ChallengeToptenPlayer();
            player.name = json.names[i];
            player.score.SetValue(json.scores[i]);
            players.Add(player);
        }
        // me is a new object each refresh, and SortPlayers finds it by reference.
        me = new ChallengeToptenPlayer();
        me.name = Global.Singleton.saveManager.playerData.playername;
        UpdateMe();
        players.Add(me);
        SortPlayers();
    }

    void UpdateMe()
    {
        me.score.SetValue(Global.Singleton.saveManager.playerData.challenge_highscore.GetValue());
        me.weapons.Clear();
        foreach (FakeInt weapon in Global.Singleton.saveManager.playerData.challenge_weapons)
        {
            me.weapons.Add(weapon.GetValue());
        }
    }

    // 分数从高到低，同分时自己排在后面
    public void SortPlayers()
    {
        players.Sort((a, b) =>
        {
            int result = b.score.GetValue().CompareTo(a.score.GetValue());
            // The check compares references. A tie between two other players returns 0, and
            // List.Sort is not stable, so their order may change.
            if (result == 0 && a != b)
            {
                result = a == me ? 1 : (b == me ? -1 : 0);
            }
            return result;
        });
    }

    // 一局结束：更新排行并显示结果
    public void OnDefeated()
    {
        Refresh();
        uiManager.uiResult.gameObject.SetActive(true);
        uiManager.uiResult.ShowResult();
    }
}
