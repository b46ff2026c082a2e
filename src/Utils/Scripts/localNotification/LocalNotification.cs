/*
 * Schedules reminder notifications on start, on quit and when the app goes to the background, and
 * cancels every pending one when focus returns. SendNotifications gives each of the two types a
 * due time. It sorts dateList by those times so the earlier type gets badge 1, then sends both
 * messages to NotificationMgr. Only the free-spin message also goes to the Android
 * NotificationManager. That delay comes from UIPanelSwitch.instan.Mbe's hour, minute and second,
 * with 24 hours used when all three are zero.
 */
using UnityEngine;
using System;
using Assets.SimpleAndroidNotifications;
using System.Collections.Generic;

public class LocalNotification : MonoBehaviour
{
    private bool isPass = true;
    private bool isFocus = true;
    /// <summary>
    /// Due time per type. It is written through the indexer, so repeated sends overwrite entries
    /// instead of throwing.
    /// </summary>
    private Dictionary<Notification_Type, System.DateTime> badgeNumDic = new Dictionary<Notification_Type, DateTime>();
    private List<Notification_Type> dateList = new List<Notification_Type>();
    private bool isPause = true;
    private static DateTime juiceHintDate;
    void Awake()
    {
        AddList(dateList, Notification_Type.DailyLottery, Notification_Type.levelHint);
    }

    void Start()
    {
        SendNotifications();
    }

    private void AddDic(Dictionary<Notification_Type, System.DateTime> dic, params Notification_Type[] notification_type)
    {
        for (int i = 0; i < notification_type.Length; i++)
        {
            dic.Add(notification_type[i], DateTime.Now);
        }
    }

    private void AddList(List<Notification_Type> list, params Notification_Type[] notification_type)
    {
        for (int i = 0; i < notification_type.Length; i++)
        {
            list.Add(notification_type[i]);
        }
    }

    /// <summary>
    /// Gives the 1-based position of notiType, or 0 if it is absent. For example, levelHint due in
    /// 3 h and DailyLottery in 12 h sort to [levelHint, DailyLottery], so DailyLottery gets 2.
    /// </summary>
    private int BadgeNum(List<Notification_Type> list, Notification_Type notiType)
    {
        return list.FindIndex(0, x => x == notiType) + 1;
    }

    /// <summary>
    /// Pending notifications are cancelled first, so the fresh schedule replaces them.
    /// </summary>
    void OnApplicationQuit()
    {
        ClearAll();
        SendNotifications();
    }

    /// <summary>
    /// isPause lets only the first pause after focus returns send notifications. OnApplicationFocus
    /// re-arms it.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause && isPause)
        {
            SendNotifications();
            isPause = false;
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            isPause = true;
            ClearAll();
        }
    }
    //清除所有消息
    void ClearAll()
    {
        NotificationManager.CancelAll();
    }
    //发送消息
    void SendNotifications()
    {
        badgeNumDic[Notification_Type.DailyLottery] = System.DateTime.Now.AddHours(12f);
        // A countdown of 2:30:00 puts levelHint 2.5 h out, ahead of DailyLottery at 12 h. A zero
        // countdown puts it at 24 h, behind DailyLottery.
        if (UIPanelSwitch.instan.Mbe.hour != 0 || UIPanelSwitch.instan.Mbe.minute != 0 || UIPanelSwitch.instan.Mbe.second != 0)
        {
            badgeNumDic[Notification_Type.levelHint] = System.DateTime.Now.Add(new System.TimeSpan(UIPanelSwitch.instan.Mbe.hour, UIPanelSwitch.instan.Mbe.minute, UIPanelSwitch.instan.Mbe.second));
            Debug.Log("我" + UIPanelSwitch.instan.Mbe.hour + "小时" + UIPanelSwitch.instan.Mbe.minute + "分钟"
                + UIPanelSwitch.instan.Mbe.second + "秒后开始推送,你抽奖了");
        }
        else
        {
            badgeNumDic[Notification_Type.levelHint] = System.DateTime.Now.AddHours(24f);
            Debug.Log("我24小时后开始推送,你没有抽奖");
        }
        // The comparator reads badgeNumDic, so both keys must be assigned above before sorting.
        dateList.Sort((x, y) => badgeNumDic[x].CompareTo(badgeNumDic[y]));
        var noti = NotificationMgr.GetInstance();
        // The message counts 4 minus the saved juice count; with 1 juice it reads "Pass 3 more".
        noti.FlushPlanNotification("Pass " + (4 - TSingleton<Global>.Singleton.saveManager.playerData.juices.Count) + " more leveles to spin Knife!", System.DateTime.Now.AddHours(12f), BadgeNum(dateList, Notification_Type.DailyLottery));
        if (UIPanelSwitch.instan.Mbe.hour != 0 || UIPanelSwitch.instan.Mbe.minute != 0 || UIPanelSwitch.instan.Mbe.second != 0)
        {
            var ts = new TimeSpan(UIPanelSwitch.instan.Mbe.hour, UIPanelSwitch.instan.Mbe.minute, UIPanelSwitch.instan.Mbe.second);
            noti.FlushPlanNotification("Today's free Spin is here!", System.DateTime.Now.Add(ts), BadgeNum(dateList, Notification_Type.levelHint));
            NotificationManager.Send(ts, "Crazy Juicer", "Today's free Spin is here!", new Color(1, 0.3f, 0.15f), NotificationIcon.Bell);
        }
        else
        {
            noti.FlushPlanNotification("Today's free Spin is here!", System.DateTime.Now.AddHours(24f), BadgeNum(dateList, Notification_Type.levelHint));
            NotificationManager.Send(TimeSpan.FromHours(24f), "Crazy Juicer", "Today's free Spin is here!", new Color(1, 0.3f, 0.15f), NotificationIcon.Bell);
        }
    }
}
