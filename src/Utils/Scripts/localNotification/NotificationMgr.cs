/*
 * A single instance, created on first use, passes a message, its due time and its badge number
 * from FlushPlanNotification on to flushPlanNotificationIos.
 */
using System;
using UnityEngine;
using Assets.SimpleAndroidNotifications;

public class NotificationMgr
{
    public const int NOTIF_MAX_DAY_NUM = 7;
    private static NotificationMgr instance = null;
    private NotificationMgr() { }
    /// <summary>
    /// The private constructor makes this the only way to get the instance, which is then reused.
    /// </summary>
    public static NotificationMgr GetInstance()
    {
        if (instance == null)
        {
            instance = new NotificationMgr();
        }

        return instance;
    }

    public void FlushPlanNotification(string mess, DateTime date, int badgeNum)
    {
        flushPlanNotificationIos(mess, date, badgeNum);
    }

    private void flushPlanNotificationIos(string mess, DateTime date, int badgeNum)
    {
    }
}
