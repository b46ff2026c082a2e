/*
 * Runs the main menu panel. Awake caches child objects by hierarchy path and plays the intro
 * tweens. OnEnable and OnDisable toggle the shared gold, level and background objects held by
 * UIPanelSwitch.instan. Update counts the daily free-lottery cooldown down each frame and shows it
 * as hh:mm:ss. Button handlers hand navigation to UIPanelSwitch, play a click sound and report to
 * socialAndStats. The counter firstOpenGame is raised by CheckDots, which runs 0.1 s after each
 * enable, so on the first enable both the rate-us prompt and the weapon dot check are skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class UIMainMenuButtonEvent : MonoBehaviour, IPointerClickHandler
{
    public Text juiceTipNum;
    public UIRateUs rateUs;

    private GameObject WeaponDotObj;
    private GameObject AchiNewObj;
    private Text startText;
    private Tweener breating;
    public AnimationCurve breatingAc;
    private GameObject logoAnimation;
    private UISIngInMenu UISIM;
    private RectTransform vipHintObj;
    private Image vipHintImage;
    private Text vipHintText;
    /// <summary>
    /// Counts how many times CheckDots has run; zero means the first enable has not yet finished
    /// its delayed dot check.
    /// </summary>
    private int firstOpenGame;
    /// <summary>
    /// Start offset of the VIP hint, 150 units below its resting anchored position.
    /// </summary>
    private Vector2 vipHintOriginPos = new Vector3(0.0f, -150.0f);
    private Button freeLotteryButton;
    private Text freeLotteryCDText;
    private GameObject freeLotteryDotImage;
    private Transform gear;
    [HideInInspector]
    public int hour;
    [HideInInspector]
    public int minute;
    [HideInInspector]
    public int second;
    private float cdTimer;
    private float times = 20.0f;

    private void Awake() 
    {
        // Paths are relative to this panel, and Find returns null for a missing child, so renaming
        // any of these children makes Awake throw on the member access.
        WeaponDotObj = transform.Find("ClickButtonPlane/WeaponButton/DotImage").gameObject;
        AchiNewObj = transform.Find("AchievementButton/NewImage").gameObject;
        startText = transform.Find("Panel").Find("Text").GetComponent<Text>();
        freeLotteryButton = transform.Find("ClickButtonPlane").Find("DailyLottery").GetComponent<Button>();
        freeLotteryCDText = transform.Find("ClickButtonPlane").Find("DailyLottery").Find("Text").GetComponent<Text>();
        freeLotteryDotImage = transform.Find("ClickButtonPlane/DailyLottery/DotImage").gameObject;
        logoAnimation = transform.Find("Panel").Find("logo").gameObject;
        vipHintObj = transform.Find("Panel").Find("VIPHint").Find("Image") as RectTransform;
        vipHintImage = vipHintObj.GetComponent<Image>();
        vipHintText = vipHintImage.transform.Find("Text").GetComponent<Text>();

        // Fades the start text's alpha to zero over 1.8 s, shaped by breatingAc, and loops forever
        // with -1; with DOTween's default Restart loop each cycle snaps back to full alpha.
        startText.DOColor(new Color(startText.color.r, startText.color.g, startText.color.b, 0f), 1.8f).SetEase(breatingAc).SetLoops(-1);

        // The intro is staggered: the sound plays at 0.1 s, the logo appears at 0.2 s, and the
        // star and gear appear at 1.9 s with a short OutBack scale pop.
        DOVirtual.DelayedCall(0.2f, () => 
        {
            logoAnimation.SetActive(true);
        });

        DOVirtual.DelayedCall(0.1f, () =>
        {
            TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.LOGO);
        });

        gear = transform.Find("Panel").Find("gear");

        DOVirtual.DelayedCall(1.9f, () =>
        {
            transform.Find("Panel").Find("star").gameObject.SetActive(true);
            gear.gameObject.SetActive(true);
            gear.DOScale(1f, 0.15f).SetEase(Ease.OutBack);
        });

        // A vip_open value of 0 in the game config hides the VIP entry for the lifetime of this
        // panel.
        if (TSingleton<Global>.Singleton.configManager.gameConfig.vip_open.value == 0)
            transform.Find("ClickButtonPlane").Find("VIPButton").gameObject.SetActive(false);
    }

    private void OnApplicationFocus(bool focus)
    {
        // Reloads the lottery state when the app regains focus, since the countdown in Update only
        // moves by frame time.
        if (focus)
            UpdateDailyLottery();
    }

    private void Update() 
    {
        // A mouse press starts the game only when EventSystem reports no selected object. It then
        // resets the new-achievement tracking, switches to the game menu panel and records the
        // first play.
        if (Input.GetMouseButtonDown(0))
        {
            if(EventSystem.current.currentSelectedGameObject == null)
            {
                UIPanelSwitch.instan.amb.InitTheGameNewAchiment();
                UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.GameMenuPanel, UIAnEnum.nll);
                TSingleton<Global>.Singleton.socialAndStats.OnFirstPlayGame();
            }

        }
        // The gear turns 5 degrees clockwise per frame, so its speed depends on frame rate.
        if (gear.gameObject.activeSelf)
        {
            gear.Rotate(new Vector3(0f, 0f, -5f));
        }
        // The shared cooldown is in seconds and drops by frame time while this panel is active,
        // then is redrawn.
        UIPanelSwitch.instan.DailyFreeLotteryCD -= Time.deltaTime;
        ShowDailyTime(freeLotteryCDText, UIPanelSwitch.instan.DailyFreeLotteryCD);
        times += Time.deltaTime;
    }

    /// <summary>
    /// Refreshes hour, minute and second through TimeRemaining, then formats each as two digits.
    /// </summary>
    private void ShowDailyTime(Text text, float time)
    {
        TimeRemaining();
        text.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
    }

    private void TimeRemaining()
    {
        // While the free lottery is available the display reads 00:00:00.
        if (UIPanelSwitch.instan.TI.isDailyFreeLottery)
        {
            hour = 0;
            minute = 0;
            second = 0;
        }
        else
        {
            // While counting down, the dot is hidden and the timer text is shown.
            freeLotteryDotImage.SetActive(false);
            freeLotteryCDText.gameObject.SetActive(true);
            // The cast applies before the division. A cooldown of 3725.8 s gives 3725 / 3600 = 1
            // hour, then 3725.8 % 3600 = 125.8, truncated to 125, which is 2 minutes and 5
            // seconds, shown as 01:02:05.
            hour = (int)UIPanelSwitch.instan.DailyFreeLotteryCD / 3600;
            minute = ((int)(UIPanelSwitch.instan.DailyFreeLotteryCD % 3600)) / 60;
            second = ((int)(UIPanelSwitch.instan.DailyFreeLotteryCD % 3600)) % 60;
        }
    }

    /// <summary>
    /// Reloads lottery availability and cooldown through TI, then recomputes the displayed fields
    /// at once.
    /// </summary>
    public void UpdateDailyLottery()
    {
        times = 0.0f;
        UIPanelSwitch.instan.TI.GetFreeDailyLotteryTime();
        TimeRemaining();
    }

    public void FreeLotteryButtonEvent()
    {
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.DailyLotteryMenuPanel, UIAnEnum.nll);
        EventManager.TriggerEvent(EVENT_TYPE.OnShowHidePigBankMainBtn, false);
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
    }

    /// <summary>
    /// Shows the weapon dot when the player has newly obtained weapons or the weapon lottery
    /// conditions are met, and returns the same flag.
    /// </summary>
    private bool CheckWeaponDot()
    {
        if (TSingleton<Global>.Singleton.saveManager.playerData.newEquipWeapons.Count != 0)
        {
            WeaponDotObj.SetActive(true);
            return true;
        }
        else
        {
            if (UIPanelSwitch.instan.wm.IsMeetLotteryConditions())
            {
                WeaponDotObj.SetActive(true);
                return true;
            }
            else
            {
                WeaponDotObj.SetActive(false);
                return false;
            }
        }
    }

    private void OnEnable()
    {
        // Restores the shared header objects and backgrounds that OnDisable swaps, so entering and
        // leaving the main menu keep them in step.
        UIPanelSwitch.instan.VipBtnSwitch();
        UpdateDailyLottery();
        UIPanelSwitch.instan.goldObj.SetActive(true);
        UIPanelSwitch.instan.levelSettingObj.SetActive(true);
        UIPanelSwitch.instan.BackGround1.SetActive(true);
        UIPanelSwitch.instan.BackGround2.SetActive(false);
        // Shows the number of collected juices against a fixed total of 4.
        juiceTipNum.text = TSingleton<Global>.Singleton.saveManager.playerData.juices.Count + "/4";

        // The rate-us prompt opens only on later enables, after CheckDots has run once. It also
        // needs the player not to have rated yet, to be at level 4 or above and to have weapon 5
        // unlocked.
        if (firstOpenGame > 0)
        {
            if (TSingleton<Global>.Singleton.saveManager.playerData.rateus == 0)
            {
                if (TSingleton<Global>.Singleton.saveManager.playerData.level.GetValue() >= 4)
                {
                    if (TSingleton<Global>.Singleton.saveManager.IsWeaponUnlocked(5))
                    {
                        rateUs.gameObject.SetActive(true);
                    }
                }
            }
        }

        // Both calls are delayed by 0.1 s, so the OnExitToMenu broadcast and the dot refresh run
        // after this enable returns; CheckDots is what advances firstOpenGame.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            EventManager.TriggerEvent(EVENT_TYPE.OnExitToMenu, null);
        });
        DOVirtual.DelayedCall(0.1f, () =>
        {
            CheckDots();
        });
        
    }

    /// <summary>
    /// Undoes OnEnable's changes to the shared objects and tells listeners the main menu is gone.
    /// </summary>
    private void OnDisable()
    {
        UIPanelSwitch.instan.levelSettingObj.SetActive(false);
        UIPanelSwitch.instan.goldObj.SetActive(false);
        UIPanelSwitch.instan.BackGround1.SetActive(false);
        UIPanelSwitch.instan.BackGround2.SetActive(true);

        EventManager.TriggerEvent(EVENT_TYPE.OnMainMenuDisable, null);
    }

    /// <summary>
    /// Slides the VIP hint up from vipHintOriginPos while it fades in over 0.3 s. Because SetDelay
    /// counts from this call, the fade-out and slide back start 1.0 s in, 0.7 s after the fade-in
    /// ends, and finish at 1.2 s. The hint object stays active afterwards.
    /// </summary>
    public void OwnedVIPBtnEvent()
    {
        vipHintObj.gameObject.SetActive(true);
        vipHintObj.anchoredPosition = vipHintOriginPos;
        vipHintImage.color = new Color(vipHintImage.color.r, vipHintImage.color.g, vipHintImage.color.b, 0.0f);
        vipHintText.color = new Color(vipHintText.color.r, vipHintText.color.g, vipHintText.color.b, 0.0f);
        vipHintImage.DOFade(1f, 0.3f);
        vipHintText.DOFade(1f, 0.3f);
        vipHintObj.DOAnchorPos(Vector2.zero, 0.3f);
        vipHintImage.DOFade(0f, 0.2f).SetDelay(1.0f);
        vipHintText.DOFade(0f, 0.2f).SetDelay(1.0f);
        vipHintObj.DOAnchorPos(vipHintOriginPos, 0.2f).SetDelay(1.0f);
    }

    public void WeaponButtonClickEvent() 
    {
        UIPanelSwitch.instan.OpenNextMenu(transform.name, UITool.WeaponBarMenuPanel);
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
        TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("Main_Weapon");
    }

    public void PresentButtonClickEvent() 
    {
        UIPanelSwitch.instan.isFirstOpenSinginMenu = false;
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.SingInMenuPanel, UIAnEnum.flick);
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
        TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("Main_Gift");
    }

    public void AchievementButtonClickEvent() 
    {
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.AchimentMenuPanel, UIAnEnum.flick);
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
        TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("Main_Achievement");
    }

    public void SettingButtonClickEvent() 
    {
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.SettingMenuPanel, UIAnEnum.flick);
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
        Debug.Log("***SETTINGBUTTON***");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData != null && !eventData.pointerEnter.CompareTag("ButtonTag"))
        {
        }
        
    }

    public void VipButtonEvent()
    {
        UIPanelSwitch.instan.OpenNextMenu(transform.name, UITool.VipMenuPanel);
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
    }

    /// <summary>
    /// Recomputes the lottery and achievement dots from scratch on each enable. The weapon dot is
    /// left untouched on the first run, while firstOpenGame is still 0.
    /// </summary>
    private void CheckDots()
    {
        //今日福袋
        freeLotteryDotImage.SetActive(false);
        AchiNewObj.SetActive(false);
        if (UIPanelSwitch.instan.TI.isDailyFreeLottery)
        {
            freeLotteryDotImage.SetActive(true);
        }
        if (firstOpenGame != 0)
        {
            CheckWeaponDot();
        }
        ++firstOpenGame;
        // The achievement badge appears when amb reports new achievements.
        if(UIPanelSwitch.instan.amb.IsNewAllAchi())
        {
            AchiNewObj.SetActive(true);
        }
    }
}
