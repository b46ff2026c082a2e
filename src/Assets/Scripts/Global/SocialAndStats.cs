/*
 * Collects analytics lines. The constructor initialises AdjustTrackName once per process and
 * subscribes to eight events. Every public call and every heard event appends a line to records
 * and logs it. The first-time fields on playerData go from 0 to 1 once and are saved.
 * OnRecordStartTime counts distinct play days.
 */
using System.Collections.Generic;
using UnityEngine;

// 统计：每次调用记下来并打印一行（没有真正发送）
public class SocialAndStats
{
    public List<string> records = new List<string>();

    /// <summary>
    /// The flag is static, so only the first instance calls Init, but every instance adds its own
    /// listeners.
    /// </summary>
    private static bool adjustInited;

    public SocialAndStats()
    {
        if (!adjustInited)
        {
            adjustInited = true;
            AdjustTrackName.Init();
        }
        // 没有别的脚本监听的统计事件
        Listen(EVENT_TYPE.OnApplicationStart);
        Listen(EVENT_TYPE.OnStatsStartPiece);
        Listen(EVENT_TYPE.OnStatsFinishPiece);
        Listen(EVENT_TYPE.OnFirstLottery);
        Listen(EVENT_TYPE.OnFirstSignIn);
        Listen(EVENT_TYPE.OnFirstWeaponLottery);
        Listen(EVENT_TYPE.OnAchievementUse);
        Listen(EVENT_TYPE.OpenSignIn);
    }

    void Listen(EVENT_TYPE type)
    {
        EventManager.StartListening(type, (pram) =>
        {
            // The lambda captures type, and a non-null payload follows after a space, e.g.
            // "OnFirstSignIn 3". With a null payload the line is only the event name.
            Record(type.ToString() + (pram == null ? string.Empty : " " + pram));
            if (type == EVENT_TYPE.OpenSignIn)
            {
                SetFirst(ref Global.Singleton.saveManager.playerData.firstOpenSignIn);
            }
        });
    }

    void Record(string line)
    {
        records.Add(line);
        Debug.Log("[Stats] " + line);
    }

    // 首次标记只设一次
    void SetFirst(ref int flag)
    {
        if (flag == 0)
        {
            flag = 1;
            Global.Singleton.saveManager.SaveData();
        }
    }

    // 首次事件只在标记还是 0 时记一次
    void RecordFirst(string line, ref int flag)
    {
        if (flag == 0)
        {
            Record(line);
            SetFirst(ref flag);
        }
    }

    public void AdjustEvent(string eventName)
    {
        // The mapped track name is recorded, not eventName itself.
        Record("AdjustEvent " + AdjustTrackName.GetAdjustTrackName(eventName));
    }

    public void OnButtonClick(string buttonName)
    {
        Record("OnButtonClick " + buttonName);
    }

    public void OnCustomEvent(string eventName, Dictionary<string, object> param = null)
    {
        string line = "OnCustomEvent " + eventName;
        if (param != null)
        {
            foreach (var pair in param)
            {
                // Each pair is added as key=value in dictionary order, e.g. {"level": 3} gives
                // "OnCustomEvent win level=3".
                line += " " + pair.Key + "=" + pair.Value;
            }
        }
        Record(line);
    }

    public void OnEnterMainMenu()
    {
        // Unlike the OnFirst* methods, this records a line on every call; only the flag is set
        // once.
        Record("OnEnterMainMenu");
        SetFirst(ref Global.Singleton.saveManager.playerData.firstOpenMainMenu);
    }

    public void OnEnterGame()
    {
        Record("OnEnterGame");
        SetFirst(ref Global.Singleton.saveManager.playerData.firstOpenGameScene);
    }

    public void OnEnterContinuedScene()
    {
        Record("OnEnterContinuedScene");
        SetFirst(ref Global.Singleton.saveManager.playerData.firstOpenContinued);
    }

    public void OnFirstPlayGame()
    {
        RecordFirst("OnFirstPlayGame", ref Global.Singleton.saveManager.playerData.firstPlayGame);
    }

    public void OnFirstKnife()
    {
        RecordFirst("OnFirstKnife", ref Global.Singleton.saveManager.playerData.firstFlyKnife);
    }

    public void OnFirstKnifeMiss()
    {
        RecordFirst("OnFirstKnifeMiss", ref Global.Singleton.saveManager.playerData.firstKnifeMiss);
    }

    public void OnFirstDefeated()
    {
        RecordFirst("OnFirstDefeated", ref Global.Singleton.saveManager.playerData.firstFail);
    }

    // 记录游戏天数：新的一天 playday + 1
    public void OnRecordStartTime(bool flag)
    {
        Record("OnRecordStartTime " + flag);
        PlayerData data = Global.Singleton.saveManager.playerData;
        int today = Global.Singleton.GetTimeDay();
        // Calls on the same day leave playday unchanged; flag only goes into the logged line.
        if (data.lastplayday != today)
        {
            data.lastplayday = today;
            data.playday++;
            Global.Singleton.saveManager.SaveData();
        }
    }
}
