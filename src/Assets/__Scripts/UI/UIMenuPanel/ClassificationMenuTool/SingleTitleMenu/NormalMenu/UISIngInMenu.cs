/*
 * Runs the seven-day sign-in panel. At wake it fills the seven reward slots from the sign-in
 * config. While enabled it re-checks the saved sign-in state every frame to decide which slot is
 * today, whether the claim and double buttons work, and whether a broken streak resets the count.
 * A claim goes either through GetButtonEvent for the normal reward, or through the rewarded ad
 * (DoubleAwardButtonEvent, then OnAdFinish when the ad event fires) for triple. Both routes pay
 * days 1-6 from the slot's own text and day 7 as a weapon unlock or the diamond hint, then
 * increment the saved total, store today's date and set the signed flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UI = UnityEngine.UI;

public class UISIngInMenu : MonoBehaviour
{
    
    int awardIndex;     //签到第几天
    string currentDate;
    Transform dailyReward;
    GameObject doubleAward;
    UI.Button OKButton;
    /// <summary>
    /// Locked weapon ids, refilled by CanUnlockWeapon; the first entry is the day-7 weapon that is
    /// shown and unlocked.
    /// </summary>
    List<int> islockList = new List<int>();
    [HideInInspector]
    public Transform SingWeaponPanel;

    RectTransform DayHintObj;
    Image Day7HintImage;
    Text Day7HintText;
    /// <summary>
    /// Start and end position of the day-7 hint slide; the Vector3 literal is converted to a
    /// Vector2, which drops z.
    /// </summary>
    Vector2 Day7HintOriginPos = new Vector3(0, -150);
    /// <summary>
    /// Lets the first-open auto close be scheduled only once, since CheckSignIn runs every frame.
    /// </summary>
    bool autoClose = true;

    private void Awake()
    {
        dailyReward = transform.Find("DailyReward");
        doubleAward = transform.Find("DoubleRewardButton").gameObject;
        OKButton = transform.Find("OKButton").GetComponent<Button>();
        dailyReward.gameObject.AddComponent<UISignInItemAnimation>();
        DayHintObj = transform.Find("Day7Hint").Find("Image") as RectTransform;
        Day7HintImage = DayHintObj.GetComponent<Image>();
        Day7HintText = Day7HintImage.transform.Find("Text").GetComponent<Text>();
        AwardINI();
    }

    /// <summary>
    /// 7日签到奖励
    /// </summary>
    private void AwardINI()
    {
        // Must run first so islockList is current before the weapon slot is drawn.
        CanUnlockWeapon();  //获取7日签到的回复武器列表
        foreach (int item in Global.Singleton.configManager.signConfigs.Keys)
        {
            // Config keys are used as 1-based day numbers, so day 1 maps to child 0 of
            // DailyReward.
            Transform dayItem = dailyReward.GetChild(item - 1);
            if (Global.Singleton.configManager.signConfigs[item].type == 1)     //金币奖励
            {
                dayItem.Find("AwardKindImage").GetComponent<Image>().sprite = ResourceHelper.LoadSprite("coin");
                dayItem.Find("AwardValueText").GetComponent<Text>().text = Global.Singleton.configManager.signConfigs[item].quantity.ToString();
            }
            else if (Global.Singleton.configManager.signConfigs[item].type == 2)
            {
                dayItem.Find("AwardKindImage").GetComponent<Image>().sprite = ResourceHelper.LoadSprite("diamond");
                dayItem.Find("AwardValueText").GetComponent<Text>().text = Global.Singleton.configManager.signConfigs[item].quantity.ToString();
            }
            else                                                                        //武器奖励
            {//若没有可解锁的返给他他钻石
                // Weapon days show the first locked weapon's small sprite (image name plus "_s"),
                // or a fixed sprite when none is locked; no value text is set for them.
                dayItem.Find("AwardKindImage").GetComponent<Image>().sprite = islockList.Count > 0 ? ResourceHelper.LoadSprite(Global.Singleton.configManager.weaponConfigs[islockList[0]].image + "_s") :
                ResourceHelper.LoadSprite("dao_62_s");
            }
        }

    }





    private void OnEnable()
    {
        // Hiding OK for VIP only lasts while unsigned, because CheckSignIn re-shows the button
        // once today is signed.
        if (UIPanelSwitch.instan.isVip)
        {
            OKButton.gameObject.SetActive(false);
        }
        UIPanelSwitch.instan.goldObj.SetActive(true);
        CheckSignIn();
        // Marks each slot already claimed in the current streak; e.g. a total of 3 marks slots 0,
        // 1 and 2. CheckSignIn above may first reset the total to 0.
        for (int i = 0; i < Global.Singleton.saveManager.GetTotalSignin(); i++)
        {
            ShowPreAward(i);
        }
        // Subscribed only while enabled, so the reward is paid only while the panel is open;
        // OnDisable removes it.
        EventManager.StartListening(EVENT_TYPE.OnRewardAdFinish, OnAdFinish);
        // Cancel first so each enable restarts the bubble animation cleanly on both children.
        CommonAnimations.CancelAnimation(doubleAward.transform.GetChild(0));
        CommonAnimations.BubbleAnimation(doubleAward.transform.GetChild(0));
        CommonAnimations.CancelAnimation(doubleAward.transform.GetChild(1));
        CommonAnimations.BubbleAnimation(doubleAward.transform.GetChild(1));
        EventManager.TriggerEvent(EVENT_TYPE.OpenSignIn);
        Global.Singleton.socialAndStats.OnCustomEvent("RequestReward");
    }

    private void OnDisable()
    {
        EventManager.StopListening(EVENT_TYPE.OnRewardAdFinish, OnAdFinish);    //视频签到
        UIPanelSwitch.instan.goldObj.SetActive(false);
    }

    /// <summary>
    /// Runs every frame, so a day change while the panel is open clears the signed flag and reopens
    /// the claim.
    /// </summary>
    private void Update()
    {
        // After the first automatic opening, any click closes the panel.
        if (!UIPanelSwitch.instan.isFirstOpenSinginMenu && Input.GetMouseButtonDown(0))
        {
            CloseMenu();
        }
        //计算属性是否正确
        CheckSignIn();
    }

    //是否能连续签到，自动天数断了重新开始签到
    void CheckSignIn()
    {
        // A signed flag left from an earlier day is cleared, so a new calendar day allows a new
        // claim.
        if (Global.Singleton.saveManager.IsSignin())
        {
            if (Global.Singleton.saveManager.GetLastSinginDate() != System.DateTime.Now.ToShortDateString())
            {
                Global.Singleton.saveManager.SetIsSigin(0);
            }
        }

        // The streak resets only when today is unsigned and the last sign-in was not yesterday.
        if (!IsContinuous() && !Global.Singleton.saveManager.IsSignin())
        {
            Global.Singleton.saveManager.SetTotalSignin(0);
        }

        if (Global.Singleton.saveManager.IsSignin())//领取之后
        {
            OKButton.gameObject.SetActive(true);
            OKButton.interactable = false;
            doubleAward.SetActive(false);
            // A signed total of 0 puts the marker on the seventh slot (index 6); otherwise it sits
            // on the slot just claimed, total minus 1.
            if (Global.Singleton.saveManager.GetTotalSignin() == 0)
            {
                ShowTodayIdentification(6);
            }
            else
            {
                ShowTodayIdentification(Global.Singleton.saveManager.GetTotalSignin() - 1);
            }
            // On the automatic first opening the panel closes itself 1.65 s after the claim.
            if (UIPanelSwitch.instan.isFirstOpenSinginMenu && autoClose)
            {
                autoClose = false;
                Invoke("CloseMenu", 1.65f);
            }

        }
        else//领取之前
        {
            ShowTodayIdentification(Global.Singleton.saveManager.GetTotalSignin());
            OKButton.interactable = true;
            // The double button only appears while a rewarded ad can be shown.
            doubleAward.SetActive(Global.Singleton.adManager.IsRewardedAdAvailable());

        }
    }

    void CloseMenu()
    {
        // Clearing this flag also turns on the click-to-close in Update.
        UIPanelSwitch.instan.isFirstOpenSinginMenu = false;
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.MainMenuPanel, UIAnEnum.nll);
    }


    /// <summary>
    /// Returns true only when the saved last sign-in date equals yesterday's short date string,
    /// compared part by part after splitting on '/'. A missing date is first set to yesterday, so a
    /// first-ever claim counts as continuous.
    /// </summary>
    bool IsContinuous()
    {
        //为了判断连续领取天数中断
        if (Global.Singleton.saveManager.GetLastSinginDate() == null)
        {
            Global.Singleton.saveManager.SetLastSinginDate(System.DateTime.Now.AddDays(-1).ToShortDateString());
        }

        string[] currentTime = System.DateTime.Now.AddDays(-1).ToShortDateString().Split('/');//获取当前时间
        string[] lastTime = Global.Singleton.saveManager.GetLastSinginDate().Split('/');//获取上次时间

        return currentTime.SequenceEqual(lastTime);
    }

    /// <summary>
    /// Normal claim from the OK button: days 1-6 pay the slot value once, or three times for VIP,
    /// and day 7 gives the weapon or the diamond hint.
    /// </summary>
    public void GetButtonEvent()
    {
        if (!IsContinuous())
        {
            Global.Singleton.saveManager.SetTotalSignin(0);
        }
        if (Global.Singleton.saveManager.GetTotalSignin() < 6)//前六天
        {
            if (UIPanelSwitch.instan.isVip)
            {
                GetDayAward(3, Global.Singleton.saveManager.GetTotalSignin());
            }
            else
            {
                GetDayAward(1, Global.Singleton.saveManager.GetTotalSignin());
            }
        }
        else//第7天
        {
            Day7Award();
            ShowPreAward(Global.Singleton.saveManager.GetTotalSignin());
        }


        // Uses the total before the increment below, so the slot just claimed becomes today's
        // marker.
        ShowTodayIdentification(Global.Singleton.saveManager.GetTotalSignin());
        Global.Singleton.saveManager.SetIsSigin(1);
        Global.Singleton.saveManager.AddTotalSignin();
        Global.Singleton.saveManager.SetLastSinginDate(DateTime.Now.ToShortDateString());
        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
        // Fires the first sign-in event only when this was day one and the coin balance is exactly
        // 200.
        if (Global.Singleton.saveManager.GetTotalSignin() == 1 && Global.Singleton.saveManager.playerData.coin.GetValue() == 200)
        {
            EventManager.TriggerEvent(EVENT_TYPE.OnFirstSignIn);
        }
    }

    /// <summary>
    /// 7日签到获得奖励
    /// </summary>
    private void Day7Award()
    {

        // Refreshed because weapons may have been unlocked since AwardINI ran; with nothing left
        // to unlock, the hint pays diamonds instead.
        CanUnlockWeapon();
        if (islockList.Count != 0)
        {
            Global.Singleton.saveManager.SetWeaponUnlock(islockList[0]);
        }
        else
        {
            Day7Hint();
        }
    }
    /// <summary>
    /// Pays 20 diamonds and plays the hint. Image and text snap to (0, -150) with zero alpha, then
    /// fade in and slide to (0, 0) over 0.3 s. After a 1 s delay they fade out and slide back over
    /// 0.2 s.
    /// </summary>
    public void Day7Hint()
    {
        DayHintObj.gameObject.SetActive(true);
        DayHintObj.anchoredPosition = Day7HintOriginPos;
        Day7HintImage.color = new Color(Day7HintImage.color.r, Day7HintImage.color.g, Day7HintImage.color.b, 0);
        Day7HintText.color = new Color(Day7HintText.color.r, Day7HintText.color.g, Day7HintText.color.b, 0);
        Day7HintImage.DOFade(1, 0.3f);
        Day7HintText.DOFade(1, 0.3f);
        DayHintObj.DOAnchorPos(Vector2.zero, 0.3f);
        Day7HintImage.DOFade(0, 0.2f).SetDelay(1);
        Day7HintText.DOFade(0, 0.2f).SetDelay(1);
        DayHintObj.DOAnchorPos(Day7HintOriginPos, 0.2f).SetDelay(1);
        Global.Singleton.saveManager.ChangeDiamond(20);
    }

    private void CanUnlockWeapon()
    {
        // A new list on each call, so entries never pile up across calls.
        islockList = new List<int>();
        UIPanelSwitch.instan.wbe.GetLockList(SingWeaponPanel, islockList);
    }


    /// <summary>
    /// 没有解锁按钮领取奖励，或者解锁了视频的领取奖励
    /// </summary>
    /// <param name="multiple"></param>
    /// <param name="index"></param>
    void GetDayAward(int multiple, int index)
    {
        // Pays slot index from its displayed value times multiple; e.g. text 50 with multiple 3
        // adds 150 and plays 15 fly-in effects from the icon, since 150 / 10 is integer division.
        Transform text = dailyReward.GetChild(index).Find("AwardValueText");
        Transform awardKind = dailyReward.GetChild(index).Find("AwardKindImage");
        // A sprite name containing "c" counts as coin and anything else as diamond, which
        // separates the "coin" and "diamond" sprites set in AwardINI.
        if (dailyReward.GetChild(index).Find("AwardKindImage").GetComponent<Image>().sprite.name.Contains("c"))    //看是金币还是钻石
        {
            Global.Singleton.saveManager.ChangeCoin(int.Parse(text.GetComponent<Text>().text) * multiple);
            UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().CoinProdution1(int.Parse(text.GetComponent<Text>().text) * multiple / 10, awardKind.position);
        }
        else
        {
            UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().DiamondProdution1(int.Parse(text.GetComponent<Text>().text) * multiple / 10, awardKind.position);
            Global.Singleton.saveManager.ChangeDiamond(int.Parse(text.GetComponent<Text>().text) * multiple);
        }
        text.gameObject.SetActive(false);
        ShowPreAward(index);
    }
    /// <summary>
    /// 显示今天和夏季TEXT移动
    /// </summary>
    /// <param name="index"></param>
    void ShowTodayIdentification(int index)
    {
        // Only the given slot and the slots before it change; later slots keep their current
        // sprite.
        dailyReward.GetChild(index).Find("DayText").gameObject.SetActive(false);
        dailyReward.GetChild(index).Find("TodayText").gameObject.SetActive(true);
        dailyReward.GetChild(index).GetComponent<Image>().sprite = ResourceHelper.LoadSprite("giftblock_1");
        for (int i = 0; i < index; i++)
        {
            dailyReward.GetChild(i).GetComponent<Image>().sprite = ResourceHelper.LoadSprite("giftblock_0");
        }
    }
    /// <summary>
    /// 显示利用你过的
    /// </summary>
    /// <param name="index"></param>
    void ShowPreAward(int index)
    {
        // Claimed look: check image on, value text off.
        dailyReward.GetChild(index).Find("isGetImage").gameObject.SetActive(true);
        dailyReward.GetChild(index).Find("AwardValueText").gameObject.SetActive(false);
    }

    /// <summary>
    /// 双倍领取按钮
    /// </summary>
    public void DoubleAwardButtonEvent()
    {
        // The reward itself is paid by OnAdFinish when the OnRewardAdFinish event arrives.
        Global.Singleton.adManager.ShowRewardedAd("rev2");
        Global.Singleton.socialAndStats.OnButtonClick("Sign_Double");

    }

    //看完视频之后获得看双倍广告之后的自动领取奖励
    public void TripleVIPAward()
    {
        // Same triple payout as OnAdFinish but without its sound or first sign-in check; the today
        // marker is left to CheckSignIn on the next Update.
        if (!IsContinuous())
        {
            Global.Singleton.saveManager.SetTotalSignin(0);
        }
        if (Global.Singleton.saveManager.GetTotalSignin() < 6)
        {
            GetDayAward(3, Global.Singleton.saveManager.GetTotalSignin());
        }
        else
        {
            Day7Award();
            ShowPreAward(Global.Singleton.saveManager.GetTotalSignin());
            // Day 7 adds a flat 100 coins on top of the weapon or hint.
            Global.Singleton.saveManager.ChangeCoin(100);
        }

        Global.Singleton.saveManager.AddTotalSignin();
        Global.Singleton.saveManager.SetLastSinginDate(System.DateTime.Now.ToShortDateString());//记录最后领取的时间
        Global.Singleton.saveManager.SetIsSigin(1);
    }

    private void OnAdFinish(object pram)
    {
        // Ad reward path: triple payout for days 1-6, and for day 7 the Day7Award result plus 100
        // coins, followed by the same save updates as a normal claim.
        if (!IsContinuous())
        {
            Global.Singleton.saveManager.SetTotalSignin(0);
        }
        if (Global.Singleton.saveManager.GetTotalSignin() < 6)
        {
            GetDayAward(3, Global.Singleton.saveManager.GetTotalSignin());
        }
        else
        {
            Day7Award();
            ShowPreAward(Global.Singleton.saveManager.GetTotalSignin());
            Global.Singleton.saveManager.ChangeCoin(100);
            Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.COIN);
        }

        Global.Singleton.saveManager.AddTotalSignin();
        Global.Singleton.saveManager.SetLastSinginDate(System.DateTime.Now.ToShortDateString());//记录最后领取的时间
        Global.Singleton.saveManager.SetIsSigin(1);
        // Here the first sign-in check expects exactly 350 coins rather than the 200 checked in
        // GetButtonEvent.
        if (Global.Singleton.saveManager.GetTotalSignin() == 1 && Global.Singleton.saveManager.playerData.coin.GetValue() == 350)
        {
            EventManager.TriggerEvent(EVENT_TYPE.OnFirstSignIn);
        }
    }
}
