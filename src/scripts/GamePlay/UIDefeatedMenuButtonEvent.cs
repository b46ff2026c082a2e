/*
 * Runs the defeat panel. On each enable it shows the current and best score, animates a new-best
 * badge, and randomly shows either the video button or the weapon menu button. It also restores
 * the player's own weapon if a trial weapon was equipped and sets the weapon button's dot hint.
 * The video button shows a rewarded ad, and PlayFinishViewAd acts on the finish event only when
 * this panel asked for it. In weapon-trial mode it saves the current weapon, equips a trial one
 * and returns to the game panel; otherwise it grants video_coin coins. Other buttons replay, go to
 * the main menu, open the weapon bar menu, or share a screenshot.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIDefeatedMenuButtonEvent : MonoBehaviour
{
    private Text currentScore;
    private Text bestScore;

    private GameObject defaultAward;
    private GameObject weaponTryOut;
    private float tryProbability;
    private int randomIndex;


    private Button videoBtn;

    /// <summary>
    /// Candidate weapon ids for the trial; randomIndex chosen in TryWeapon is reused in
    /// PlayFinishViewAd, so the reward equips the same weapon whose image was shown.
    /// </summary>
    private List<int> lockList=new List<int>();

    private GameObject newBestImage;

    private bool isTryWeapon;

    //本页面的视频按钮请求了视频
    private bool isVideoAsked;

    private float IntervalNum=3.5f;

    //按下了重玩按钮
    public void ReplaysButtonEvent()
    {
        // The interstitial is shown only when the configured interstitialType is 2.
        if(TSingleton<Global>.Singleton.configManager.interstitialType==2)
        {
            TSingleton<Global>.Singleton.adManager.ShowInterstitialAd("ins2");
        }
        GoBackGameMenu();
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
        TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("Defeat_Retry");
    }
    //返回主菜单
    private void GoBackMainMenu()
    {
        if(TSingleton<Global>.Singleton.configManager.interstitialType==2)
        {
            TSingleton<Global>.Singleton.adManager.ShowInterstitialAd("ins2");
        }
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.MainMenuPanel);
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);

        TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("Defeat_Main");
    }
    //返回游戏菜单
    private void GoBackGameMenu()
    {
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.GameMenuPanel);
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
        
    }
    //返回主菜单按钮
    public void GoBackBtnEvent()
    {
        GoBackMainMenu();
    }


    private void Awake()
    {
        #region 游戏分数相关
        Transform ScoreBGImage = transform.Find("ScoreBGImage");
        currentScore = ScoreBGImage.Find("CurrentScoreText").GetComponent<Text>();
        bestScore = ScoreBGImage.Find("BestScoreText").GetComponent<Text>();
        newBestImage = ScoreBGImage.Find("NewBestImage").gameObject;
        #endregion

        #region 视频按钮相关
        defaultAward = transform.Find("VideoAbveButton").Find("DefaultAward").gameObject;
        weaponTryOut = transform.Find("VideoAbveButton").Find("WeaponTryOut").gameObject;
        videoBtn = transform.Find("VideoAbveButton").GetComponent<Button>();
        #endregion

        //添加动画
        gameObject.AddComponent<UIDefeatedAnimation>();

        weaponMenuButtonDot = transform.Find("WeaponMenuButton").Find("DotImage").gameObject;
        weaponMenuNewImage = transform.Find("WeaponMenuButton").Find("NewImage").gameObject;
        btnVideoCountText=transform.Find("VideoAbveButton/DefaultAward/Text").GetComponent<Text>();
        // Set once in Awake, so the label shows the configured reward from load time.
        btnVideoCountText.text="+"+TSingleton<Global>.Singleton.configManager.gameConfig.video_coin.value;
        btnWeapon=transform.Find("WeaponMenuButton").gameObject;
    }

    private void OnEnable()
    {
        // Both flags are reset per showing so a previous trial or pending ad does not carry over.
        isTryWeapon = false;
        isVideoAsked = false;

        #region 游戏分数相关
        currentScore.text = TSingleton<Global>.Singleton.gameManager.GetScore().ToString();
        bestScore.text = TSingleton<Global>.Singleton.langManager.GetTranslation("fail_1") + " " + TSingleton<Global>.Singleton.saveManager.GetHighScore().ToString();
        #endregion

        #region 视频奖励相关
        tryProbability = Random.Range(0f, 10f);
        #endregion

        // Uses >=, so matching the high score also shows the badge.
        if (TSingleton<Global>.Singleton.gameManager.GetScore() >= TSingleton<Global>.Singleton.saveManager.GetHighScore())
        {
            newBestImage.SetActive(true);
            newBestImage.transform.localScale=Vector3.zero;
            // The badge grows from zero to full size over 1s after a 0.5s delay, shaped by qx.
            newBestImage.transform.DOScale(Vector3.one,1f).SetDelay(0.5f).SetEase(qx);
        }
        else
        {
            newBestImage.SetActive(false);
        }

        // Each showing starts the video button in coin-reward mode.
        transform.Find("VideoAbveButton").Find("WeaponTryOut").gameObject.SetActive(false);
        transform.Find("VideoAbveButton").Find("DefaultAward").gameObject.SetActive(true);
        //依概率随机显示看视频按钮或武器按钮
        if (Random.Range(0, 100) < 50)
        {
            videoBtn.gameObject.SetActive(true);
            btnWeapon.SetActive(false);
        }
        else
        {
            videoBtn.gameObject.SetActive(false);
            btnWeapon.SetActive(true);
        }


        //判断否有武器可以去装备
        UIPanelSwitch.instan.goldObj.SetActive(true);

        // Runs on every showing so a weapon borrowed for a trial is swapped back before the hint
        // is worked out.
        SwitchOwnWeapon();
        //将出现了武器图标提示放到启动游戏之后，发现新武器才出现提示
        if (TSingleton<Global>.Singleton.saveManager.playerData.newEquipWeapons .Count!= 0)
        {
            //点击界面激活
            weaponMenuButtonDot.SetActive(true);
        }
        //已经满足了抽卡条件
        else if (UIPanelSwitch.instan.wm.IsMeetLotteryConditions())
        {
            //升级界面变为激活状态
            weaponMenuButtonDot.SetActive(true);
        }
        else
        {
            weaponMenuButtonDot.SetActive(false);
        }

        TSingleton<Global>.Singleton.socialAndStats.OnFirstDefeated();

        EventManager.StartListening(EVENT_TYPE.OnRewardAdFinish, PlayFinishViewAd);
        TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("RequestReward", null);
    }


    /// <summary>
    /// Switches the video button to trial mode and picks the weapon image. Weapon 65 is offered
    /// while the first-trial flag holds and it is still locked; otherwise a random lockList entry
    /// is used.
    /// </summary>
    private void TryWeapon()
    {
        isTryWeapon = true;
        transform.Find("VideoAbveButton").Find("WeaponTryOut").gameObject.SetActive(true);
        transform.Find("VideoAbveButton").Find("DefaultAward").gameObject.SetActive(false);

        //首次进入武器试用页面，默认提供制冷武器
        if (TSingleton<Global>.Singleton.saveManager.IsFirstTryWeapon()&&!TSingleton<Global>.Singleton.saveManager.IsWeaponUnlocked(65))
        {
            
            transform.Find("VideoAbveButton").Find("WeaponTryOut").Find("Image").GetComponent<Image>().sprite = ResourceHelper.LoadSprite(TSingleton<Global>.Singleton.configManager.weaponConfigs[65].image + "_s");
            TSingleton<Global>.Singleton.saveManager.SetFirstTryWeapon();
        }
        else
        {
            TSingleton<Global>.Singleton.saveManager.NoFirstTryWeapon();
            
            //防止出现未解锁的武器可以直接进行试用的情况，每种武器的试用比例根据具体情况调整
            randomIndex = Random.Range(0, lockList.Count);
            transform.Find("VideoAbveButton").Find("WeaponTryOut").Find("Image").GetComponent<Image>().sprite = ResourceHelper.LoadSprite(TSingleton<Global>.Singleton.configManager.weaponConfigs[lockList[randomIndex]].image + "_s");
           
        }

    }

    //切换此次击败页面的武器至当前用户装备武器 用于防止装备武器之后，此次击败页面武器还为之前武器
    private void SwitchOwnWeapon()
    {
        if (UIPanelSwitch.instan.isTryOutWeapon == true)
        {
            // Puts back the weapon stored in currentEquipWeapon before the trial equip, then
            // clears the trial flag so this runs once.
            TSingleton<Global>.Singleton.saveManager.SetWeaponEquiped(UIPanelSwitch.instan.currentEquipWeapon);
            UIPanelSwitch.instan.isTryOutWeapon = false;
        }
    }


    private void OnDisable()
    {   
        // Unsubscribing stops a hidden panel from granting rewards.
        EventManager.StopListening(EVENT_TYPE.OnRewardAdFinish, PlayFinishViewAd);
    }

    //视频按钮事件
    public void VideoButtonEvent()
    {
        if(TSingleton<Global>.Singleton.adManager.CheckAdAvailable())
        {
            isVideoAsked = true;
            TSingleton<Global>.Singleton.adManager.ShowRewardedAd("rev4");

            if(isTryWeapon)
            {
                TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("Try_Defeat_Weapom");
            }
            else
            {
                TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("Defeat_Ad_Coin");
            }
            
        }
    }

    //试玩视频结束时触发的方法
    private void PlayFinishViewAd(object pram)
    {
        if (!isVideoAsked)
        {
            return;
        }
        // Cleared before the delayed call so a repeated finish event does not reward twice.
        isVideoAsked = false;
        DOVirtual.DelayedCall(0.1f, () =>
        {
            if (isTryWeapon)
            {
                //将当前所娴熟武器信息在此保存一份
                UIPanelSwitch.instan.currentEquipWeapon = TSingleton<Global>.Singleton.saveManager.GetWeaponEquiped();
                //用于存储是否试玩武器及用于退出游戏页面时判断是否重置为当前用户拥有的武器
                UIPanelSwitch.instan.isTryOutWeapon = true;

            
                // Weapon 65 is equipped while firstTryWeapon is at most 2 and it is still locked;
                // otherwise the weapon picked in TryWeapon is used.
                if (TSingleton<Global>.Singleton.saveManager.playerData.firstTryWeapon.GetValue() <= 2 && !TSingleton<Global>.Singleton.saveManager.IsWeaponUnlocked(65))
                {
                    //同第一次进入页面默认提供制冷武器
                    TSingleton<Global>.Singleton.saveManager.SetWeaponEquiped(65);
                    TSingleton<Global>.Singleton.saveManager.NoFirstTryWeapon();

                }
                else
                {
                    TSingleton<Global>.Singleton.saveManager.SetWeaponEquiped(lockList[randomIndex]);
                }


                GoBackGameMenu();
            }
            else
            {
                TSingleton<Global>.Singleton.saveManager.ChangeCoin(TSingleton<Global>.Singleton.configManager.gameConfig.video_coin.value, "unknown");
                // Spawns the coin effect from the video button's position.
                UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().CoinProdution(100, weaponTryOut.transform.position);
                TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.COIN);

               // Hiding the video button stops a second coin claim during the same showing.
               transform.Find("VideoAbveButton").gameObject.SetActive(false);
               btnWeapon.SetActive(true);
            }
        });
    }




    //根据升级状态判断是否用户是否满足了升级条件
    private void ShowLotteryHint()
    {
        //用户继续游戏后获取装备武器

        if (TSingleton<Global>.Singleton.saveManager.playerData.newEquipWeapons.Count != 0)
        {
            //新武器图标变为激活状态
            weaponMenuNewImage.SetActive(true);
            //升级界面变为关闭状态
            weaponMenuButtonDot.SetActive(false);
        }
        //已经满足了抽卡条件
        else if (UIPanelSwitch.instan.wm.IsMeetLotteryConditions())
        {
            //新武器图标变为关闭状态
            weaponMenuNewImage.SetActive(false);
            //升级界面变为激活状态
            weaponMenuButtonDot.SetActive(true);
        }
        else
        {
            weaponMenuNewImage.SetActive(false);
            weaponMenuButtonDot.SetActive(false);
        }
    }

    //打开武器栏菜单
    public void WeaponMenuSwitch()
    {
        UIPanelSwitch.instan.OpenMenu(transform.name, UITool.WeaponBarMenuPanel);
        // Cleared so an ad that finishes after leaving for the weapon menu is not credited here.
        isVideoAsked = false;

        //Button_Defeat按钮点击事件
        TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("Defeat_Weapon");
    }

    

    public GameObject btnWeapon;
    //分享的按钮点击事件
    public void ShareBtnEvent()
    {
        StartCoroutine(TakeSSAndShare());
    }

    IEnumerator TakeSSAndShare()
    {
        // Waiting for the end of the frame lets ReadPixels capture the fully rendered screen.
        yield return new WaitForEndOfFrame();

        Texture2D ss = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        ss.Apply();

        // The same file name is used each time, so every share overwrites the previous capture.
        string filePath = Path.Combine(Application.persistentDataPath, "shared_img.png");

        File.WriteAllBytes(filePath, ss.EncodeToPNG());
        // The texture is destroyed once its PNG bytes are written, since only the file is shared.
        Object.Destroy(ss);

        new NativeShare().AddFile(filePath, null).SetSubject("Fruit Frenzy").SetText("Come to play Fruit Frenzy!").Share();
    }
    private GameObject weaponMenuButtonDot;
    private GameObject weaponMenuNewImage;

    [SerializeField]
    Text btnVideoCountText;

    /// <summary>
    /// Ease curve for the new-best badge's grow tween in OnEnable.
    /// </summary>
    public AnimationCurve qx;
}
