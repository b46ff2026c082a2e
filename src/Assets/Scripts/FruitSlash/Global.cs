/*
 * Holds the game's shared service objects and a few helpers on one singleton. Init, called by
 * ClientApp, creates the managers and sets isInited, and other code then reaches them through
 * Global.Singleton. The time helpers count from the Unix epoch, and GetUtcTime fetches network
 * time into utcTime, falling back to the device clock. ShowNotice animates one reusable on-screen
 * notice.
 */
using System;
using System.Collections;
using System.Globalization;

using DG.Tweening;

using LitJson;

using UnityEngine;
using UnityEngine.UI;

public class Global : TSingleton<Global>
{
    public int version = 5;
    public ConfigManager configManager;
    public GameManager gameManager;
    public SaveManager saveManager;
    public AudioManager audioManager;
    public AchievementCollector achievementCollector;
    public LangManager langManager;
    public SocialAndStats socialAndStats;
    public AnotherAdManager adManager;
    public IAPManager iapManager;
    public AssetBundle assetBundle;
    public GameModeSwitch modeSwitch;
    /// <summary>
    /// Milliseconds since the Unix epoch, written by GetUtcTime before it calls its callback.
    /// </summary>
    public long utcTime;

    public bool isInited;

    Global()
    {
    }

    public void Init(ClientApp clientApp)
    {
        // Set first, because ClientApp checks it to destroy later copies of itself.
        isInited = true;
        socialAndStats = new SocialAndStats();
        saveManager = new SaveManager();
        configManager = new ConfigManager();
        audioManager = new AudioManager();
        achievementCollector = new AchievementCollector();
        langManager = new LangManager();
        adManager = new AnotherAdManager(clientApp);
    }

    public int GetTimeDay()
    {
        // Local date packed into an eight-digit yyyyMMdd integer, so later days compare greater.
        string timeDay = DateTime.Now.ToString("yyyyMMdd");
        return Int32.Parse(timeDay);
    }

    public int GetTimeMinute()
    {
        DateTime currentTime = DateTime.UtcNow;
        DateTime times = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        TimeSpan span = currentTime - times;
        // Convert.ToInt32 rounds rather than truncates, ties to even: 150 seconds is 2.5 minutes
        // and gives 2, while 170 seconds gives 3.
        int timeMinute = System.Convert.ToInt32(span.TotalSeconds / 60);
        return timeMinute;
    }

    public long GetTimeStamp(bool inSeconds)
    {
        DateTime currentTime = DateTime.UtcNow;
        TimeSpan span = currentTime - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long timeStamp = 0;
        if (inSeconds)
            timeStamp = System.Convert.ToInt64(span.TotalSeconds);
        else
            timeStamp = System.Convert.ToInt64(span.TotalMilliseconds);

        return timeStamp;
    }

    public long GetTimeStampOfDate(DateTime date)
    {
        // The date is subtracted as it is, without ToUniversalTime, so its clock value is treated
        // as UTC whatever its Kind.
        TimeSpan span = date - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long timeStamp = System.Convert.ToInt64(span.TotalSeconds);
        return timeStamp;
    }

    public IEnumerator GetUtcTime(Action callback)
    {
        string url = "http://worldclockapi.com/api/json/utc/now";
        using (WWW www = new WWW(url))
        {
            yield return www;
            // On a request error the device clock is used, and the callback runs one frame later.
            if (www.error != null)
            {
                utcTime = GetTimestamp(DateTime.Now);
                yield return null;
                callback();
            }
            else
            {
                //{"$id":"1","currentDateTime":"2017-09-04T06:46Z","utcOffset":"00:00:00","isDayLightSavingsTime":false,"dayOfTheWeek":"Monday","timeZoneName":"UTC","currentFileTime":131483887706500808,"ordinalDate":"2017-247","serviceResponse":null}
                JsonData json = JsonMapper.ToObject(www.text);
                if (json["currentDateTime"] != null)
                {
                    string currentDateTime = json["currentDateTime"].ToString();
                    // Turns text shaped like yyyy-MM-ddTHH:mmZ into yyyy-MM-dd-HH:mm, which the
                    // "d" format then reads through the custom ShortDatePattern as UTC.
                    currentDateTime = currentDateTime.Replace("T", "-");
                    currentDateTime = currentDateTime.Replace("Z", string.Empty);
                    DateTimeFormatInfo myDTFI = new DateTimeFormatInfo();
                    myDTFI.ShortDatePattern = "yyyy-MM-dd-HH:mm";
                    DateTime dateTime = DateTime.ParseExact(currentDateTime, "d", myDTFI, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                    utcTime = GetTimestamp(dateTime);
                    callback();
                }
                else
                {
                    utcTime = GetTimestamp(DateTime.Now);
                    callback();
                }
            }
        }
    }

    public long GetTimestamp(DateTime d)
    {
        // Converts to UTC first, so local and UTC DateTimes for the same instant give the same
        // milliseconds-since-epoch value.
        return (long)(d.ToUniversalTime() - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
    }

    public bool IsDeviceIPhoneX()
    {
        // Compares the raw device model identifier against exactly two values.
        return SystemInfo.deviceModel == "iPhone10,3" || SystemInfo.deviceModel == "iPhone10,6";
    }

    GameObject noticeObj;
    public void ShowNotice(string text)
    {
        // Only the first call spawns the notice and parents it under the object named Canvas;
        // later calls reuse it. Unity's null check respawns it if it was destroyed.
        if (noticeObj == null)
        {
            noticeObj = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("notice", PREFAB_TYPE.EFFECT, 1);
            noticeObj.transform.SetParent(GameObject.Find("Canvas").transform);
            noticeObj.transform.localScale = Vector3.one;
        }
        RectTransform rect = noticeObj.GetComponent<RectTransform>();
        Image image = noticeObj.transform.Find("Image").GetComponent<Image>();
        Text textComponent = noticeObj.transform.Find("Image/Text").GetComponent<Text>();
        textComponent.text = text;
        // the previous notice's tweens (its delayed fade-out too) would hide this one early
        rect.DOKill();
        image.DOKill();
        textComponent.DOKill();

        // Each notice starts 150 units lower and transparent, then rises and fades in over 0.3 s.
        // After 1.5 s it fades out and slides back down over 0.2 s.
        rect.anchoredPosition = new Vector3(0, -150);
        image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        textComponent.color = new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, 0);
        image.DOFade(1f, 0.3f);
        textComponent.DOFade(1f, 0.3f);
        rect.DOAnchorPos(Vector2.zero, 0.3f);
        image.DOFade(0f, 0.2f).SetDelay(1.5f);
        textComponent.DOFade(0f, 0.2f).SetDelay(1.5f);
        rect.DOAnchorPos(new Vector3(0, -150), 0.2f).SetDelay(1.5f);
    }
}
