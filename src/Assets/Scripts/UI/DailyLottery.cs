/*
 * Runs a daily prize wheel in two rounds: a first spin over four sectors, then an optional ad-paid
 * second spin over the three sectors left. On each enable the wheel is rebuilt from a template
 * dial. Config rows grouped by troop fill the coin and diamond sectors, and a random still-locked
 * weapon is shown on the weapon sector. Each spin draws a troop from a list where each troop id is
 * repeated by its weight, then tweens the dial ten turns plus an angle inside that troop's sector;
 * EndSpin pays the prize when the tween completes. currentCount tells SpinDial which round it is,
 * and spinNow tells OnFinishAd whether an ad reward paid for a first or a second spin.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DailyLottery : MonoBehaviour
{
    Transform dial1;
    private List<Transform> exceptWeaponList1 = new List<Transform>();
    private GameObject fourSpinButton;

    private GameObject threeSpinButton;
    private GameObject closeButtonObj;
    public Text btnSpinText;
    public GameObject btnVideoSpin;
    public Button btnBack;
    public GameObject btnSpinTextNormal;
    public AnimationCurve awardMoveAC;
    /// <summary>
    /// Full turns added before the landing angle, so every spin rotates at least 3600 degrees over
    /// turnTime seconds.
    /// </summary>
    readonly int turnNum = 10;
    readonly float turnTime = 4f;
    readonly float jucieUpTime = 1.2f;
    readonly int coin20W = 20;
    readonly int coin5W = 40;
    readonly int weaponW2 = 6;
    readonly int diamond5W = 10;
    readonly int diamond10W1 = 5;
    readonly int diamond10W2 = 6;

    /// <summary>
    /// Spins taken since enable: 0 routes SpinDial to the four-sector draw, 1 to the three-sector
    /// draw; reset in OnDisable.
    /// </summary>
    int currentCount;

    float currentDialAngle;
    float currentAngleTurn;

    /// <summary>
    /// The running spin tween; callers attach EndSpin to it right after SpinDial creates it.
    /// </summary>
    DG.Tweening.Tweener Tweener;
    private List<int> fourWeightKind = new List<int>();
    private List<int> threeWeightKind = new List<int>();
    private Dictionary<int, string> WeightDir = new Dictionary<int, string>();
    /// <summary>
    /// Troop ids repeated by four_weight; a uniform index into it picks troop i with chance
    /// four_weight(i) divided by the list length. E.g. weights 40, 20, 10, 6 give 76 entries, and
    /// troop 1 wins 40 times out of 76.
    /// </summary>
    private List<int> fourWeightSum = new List<int>();
    /// <summary>
    /// Same scheme using three_weight for the second round, built by FourPickOne without the first
    /// winner.
    /// </summary>
    private List<int> threeWeightSum = new List<int>();
    int diamondNum;
    int awardNum;
    /// <summary>
    /// True for a type 1 (coin) prize, false for type 2 (diamond); EndSpin reads it only when
    /// isAwardWeapon is false.
    /// </summary>
    bool isCoin;
    Vector3 coinTargetPos = new Vector3(-34f, 262f);
    Vector3 diamondTargetPos = new Vector3(-22f, 200f);
    DG.Tweening.Tweener juiceUpTweener;
    /// <summary>
    /// Cleared in OnDisable, and in ThreePickOne when no locked weapon remains.
    /// </summary>
    private bool isAwardWeapon;
    readonly int weaponW1;
    /// <summary>
    /// Masks indexed by the integer name of each sector's second child; EndFourPickOne hides the
    /// mask of the removed sector.
    /// </summary>
    [Space(10)]
    public List<GameObject> maskImage = new List<GameObject>();
    private List<Transform> dial1Child = new List<Transform>();
    private List<Transform> weaponImageChild = new List<Transform>();
    private GameObject dialBgImage;
    /// <summary>
    /// Troop id to its config rows; after AwardDataINI every non-weapon troop keeps exactly one
    /// row, while the weapon troop keeps all of its rows.
    /// </summary>
    private Dictionary<int, List<DailyLotteryConfig>> troopDic = new Dictionary<int, List<DailyLotteryConfig>>();
    private Transform dial2;
    private GameObject showWeaponImage;
    private Image weaponImage;
    private Text WeaponName;
    private Text skillDes;
    private Transform videoWeaponPanel;
    private Transform dial;
    private GameObject getCoinEffect;
    private GameObject getWeaponBGEffect;

    private List<Image> awardImageList = new List<Image>();
    private List<Text> awardTextList = new List<Text>();
    /// <summary>
    /// Troop id to the sector object showing it; the first winner is removed so the second round
    /// can only land on the others.
    /// </summary>
    private Dictionary<int, GameObject> awardObjDic = new Dictionary<int, GameObject>();
    private Image award1Image;
    private Image award2Image;
    private Image award3Image;
    private Text award1Text;
    private Text award2Text;
    private Text award3Text;

    private int hour;
    private int minute;
    private int second;
    /// <summary>
    /// Seconds since Update last called RefreshSpinButton.
    /// </summary>
    float timer;
    /// <summary>
    /// Set when the ad was requested from the video spin button, so OnFinishAd runs a first spin
    /// instead of the second.
    /// </summary>
    bool spinNow;
    /// <summary>
    /// True once an ad paid for the first spin; ColseButtonEvent then skips the interstitial.
    /// </summary>
    bool skipAd;

    /// <summary>
    /// Looks up its parts by child name and index; a missing name makes Find return null and the
    /// chained call throw. videoWeaponPanel is the catalog content child at order minus one, e.g.
    /// order 5 gives child 4.
    /// </summary>
    private void Awake()
    {
        fourSpinButton = transform.Find("SpinButton").gameObject;

        threeSpinButton = transform.Find("SpinButtonThree").gameObject;
        closeButtonObj = transform.Find("CloseButton").gameObject;
        dial = transform.Find("Dial");
        dial1 = dial.Find("DialImage1");

        award1Image = dial1.Find("BlueImage").Find("Image").GetComponent<Image>();
        award2Image = dial1.Find("OrangeRImage").Find("Image").GetComponent<Image>();
        award3Image = dial1.Find("OrangeLImage").Find("Image").GetComponent<Image>();

        award1Text = award1Image.transform.Find("Text").GetComponent<Text>();
        award2Text = award2Image.transform.Find("Text").GetComponent<Text>();
        award3Text = award3Image.transform.Find("Text").GetComponent<Text>();

        awardImageList.Add(award1Image);
        awardImageList.Add(award2Image);
        awardImageList.Add(award3Image);
        awardTextList.Add(award1Text);
        awardTextList.Add(award2Text);
        awardTextList.Add(award3Text);

        dial2 = transform.Find("Dial2").Find("DialImage2");
        showWeaponImage = transform.Find("GetWeaponImage").gameObject;
        skillDes = showWeaponImage.transform.Find("ExplainText").GetComponent<Text>();
        WeaponName = showWeaponImage.transform.Find("NameText").GetComponent<Text>();
        weaponImage = showWeaponImage.transform.Find("WeaponImage").GetComponent<Image>();

        // Both effects are instantiated once per component and only toggled on and off afterwards.
        getCoinEffect = Instantiate(ResourceHelper.LoadEffectPrefab("getcoinlight_1s"));
        getWeaponBGEffect = Instantiate(ResourceHelper.LoadEffectPrefab("getcoinlight"));

        videoWeaponPanel = UIPanelSwitch.instan.wm.content.GetChild(TSingleton<Global>.Singleton.configManager.weaponCatalogConfigs[4].order - 1);

        // The first two children of the reveal panel are left out, so only the rest pop in one
        // after another in ShowNewWeaponMenu.
        for (int i = 2; i < showWeaponImage.transform.childCount; i++)
        {
            weaponImageChild.Add(showWeaponImage.transform.GetChild(i));
        }
        for (int i = 1; i < 5; i++)
        {
            dial1Child.Add(dial1.transform.GetChild(i).GetChild(0));
        }
    }

    /// <summary>
    /// Starts every opening from a reset state: flags are cleared, one random locked weapon is
    /// shown, the dial is copied from the template and the prizes are drawn anew.
    /// GetFreeDailyLotteryTime runs before RefreshSpinButton and the video-button check, which both
    /// read isDailyFreeLottery.
    /// </summary>
    private void OnEnable()
    {
        skipAd = false;
        spinNow = false;
        timer = 0;
        ShowWeaponAward();
        fourSpinButton.SetActive(true);
        exceptWeaponList1.Add(dial1.GetChild(1));
        exceptWeaponList1.Add(dial1.GetChild(4));
        exceptWeaponList1.Add(dial1.GetChild(2));
        DialINI();
        AwardDataINI();

        // Listening starts here and stops in OnDisable, so ad results only reach an open panel.
        EventManager.StartListening(EVENT_TYPE.OnRewardAdFinish, OnFinishAd);

        UIPanelSwitch.instan.TI.GetFreeDailyLotteryTime();
        RefreshSpinButton();
        btnBack.interactable = true;

        btnVideoSpin.SetActive(!UIPanelSwitch.instan.TI.isDailyFreeLottery);
        TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("RequestReward", null);
    }

    /// <summary>
    /// Restores DialImage1 from the layout of DialImage2, undoing the reshaping EndFourPickOne
    /// applied to the last session's wheel. Children 1 to 4 also get their fill amount and icon
    /// position; child 0 is not copied.
    /// </summary>
    private void DialINI()
    {
        UIPanelSwitch.instan.goldObj.SetActive(true);
        dial.localScale = Vector3.one;
        dial1.localScale = dial2.localScale;
        for (int i = 1; i < dial2.childCount; i++)
        {
            if (i < 5)
            {
                dial1.GetChild(i).GetComponent<Image>().fillAmount = dial2.GetChild(i).GetComponent<Image>().fillAmount;
                dial1.GetChild(i).GetChild(0).localPosition = dial2.GetChild(i).GetChild(0).localPosition;
            }
            dial1.GetChild(i).gameObject.SetActive(dial2.GetChild(i).gameObject.activeSelf);
            dial1.GetChild(i).localPosition = dial2.GetChild(i).localPosition;
            dial1.GetChild(i).rotation = dial2.GetChild(i).rotation;
            dial1.GetChild(i).localScale = dial2.GetChild(i).localScale;
        }
    }

    /// <summary>
    /// Groups config rows by troop and fills the coin and diamond sectors in the order Blue,
    /// OrangeR, OrangeL. It then maps the weapon troop to PinkImage and builds the first-round
    /// weight list.
    /// </summary>
    private void AwardDataINI()
    {
        awardObjDic = new Dictionary<int, GameObject>();
        //索引顺序代表兵种，关卡表枚举值为类型，兵种表内包含了所有对应类型等可能转到的项，一定随机一个到现有概率分布图表中
        troopDic = new Dictionary<int, List<DailyLotteryConfig>>();
        foreach (var item in TSingleton<Global>.Singleton.configManager.dailyLotteryConfigs.Keys)
        {
            if (troopDic.ContainsKey(TSingleton<Global>.Singleton.configManager.dailyLotteryConfigs[item].troop))
            {
                troopDic[TSingleton<Global>.Singleton.configManager.dailyLotteryConfigs[item].troop].Add(TSingleton<Global>.Singleton.configManager.dailyLotteryConfigs[item]);
            }
            else
            {
                troopDic.Add(TSingleton<Global>.Singleton.configManager.dailyLotteryConfigs[item].troop, new List<DailyLotteryConfig>()
            { TSingleton<Global>.Singleton.configManager.dailyLotteryConfigs[item] });
            }
        }

        // Type is read from a troop's first row, so all rows of one troop are treated as that
        // type.
        List<int> tempKeys = new List<int>();
        foreach (var item in troopDic.Keys)
        {
            if (troopDic[item][0].type != 3)
            {
                tempKeys.Add(item);
            }
            else
            {
                awardObjDic.Add(item, dial1.Find("PinkImage").gameObject);
            }
        }

        int imageIndex = 0;
        // Non-weapon troops take the image slots in dictionary order; at most three fit, one per
        // slot.
        for (int i = 0; i < tempKeys.Count; i++)
        {
            if (troopDic[tempKeys[i]].Count != 1)
            {
                // A troop with several rows keeps one picked at random, so quantities can differ
                // from one opening to the next.
                troopDic[tempKeys[i]] = new List<DailyLotteryConfig>
                {
                    troopDic[tempKeys[i]][Random.Range(0,troopDic[tempKeys[i]].Count)]
                };
            }

            awardObjDic.Add(tempKeys[i], awardImageList[imageIndex].transform.parent.gameObject);

            // EndSpin parses this text back as the amount to pay.
            awardTextList[imageIndex].text = troopDic[tempKeys[i]][0].quantity.ToString();
            // Type 1 shows the coin sprite; any other type shows the diamond sprite.
            awardImageList[imageIndex].sprite = troopDic[tempKeys[i]][0].type == 1 ? ResourceHelper.LoadSprite("coin") : ResourceHelper.LoadSprite("diamond");

            imageIndex++;
        }

        bool hasLockedWeapon = UIPanelSwitch.instan.wbe.HasLockedWeapon(videoWeaponPanel, new List<int>());
        // Troop ids are assumed to run from 1 to troopDic.Count with no gaps, since troopDic[i] is
        // indexed directly.
        for (int i = 1; i <= troopDic.Count; i++)
        {
            for (int j = 0; (hasLockedWeapon || troopDic[i][0].type != 3) && j < troopDic[i][0].four_weight; j++)   // no weapon left to win: the weapon troop is left out
            {
                fourWeightSum.Add(i);
            }
        }
    }

    /// <summary>
    /// Pulses the dial to 90% and back over 0.2 seconds; the second tween is delayed by the length
    /// of the first.
    /// </summary>
    private void DialZoom()
    {
        dial.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.1f).SetEase(Ease.Linear);
        dial.DOScale(Vector3.one, 0.1f).SetEase(Ease.Linear).SetDelay(0.1f);
    }

    /// <summary>
    /// Starts the first spin. EndSpin is attached after SpinDial so a tween exists to hook. The
    /// first lottery ever played is recorded, and OnFirstLottery is raised only that once.
    /// </summary>
    public void SpinButtonEvent()
    {
        SpinDial();
        btnVideoSpin.SetActive(false);
        fourSpinButton.SetActive(false);
        Tweener.OnComplete(EndSpin);
        if (TSingleton<Global>.Singleton.saveManager.playerData.firstJuiceLottery==0)
        {
            TSingleton<Global>.Singleton.saveManager.playerData.firstJuiceLottery = 1;
            EventManager.TriggerEvent(EVENT_TYPE.OnFirstLottery, null);
        }
    }

    /// <summary>
    /// Only requests the ad; the second spin starts in OnFinishAd when the reward arrives. With no
    /// ad available the click does nothing.
    /// </summary>
    public void ThreeSpinButtonEvent()
    {
        if (TSingleton<Global>.Singleton.adManager.CheckAdAvailable())
        {
            TSingleton<Global>.Singleton.adManager.ShowRewardedAd("rev1");
            TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("JuiceLottery_Again");
        }

    }

    /// <summary>
    /// Runs 0.1 s after an ad reward. With spinNow set, the ad paid for the first spin and the
    /// normal first-spin path runs. Otherwise it is the second spin, and the three-spin and close
    /// buttons are hidden while it runs.
    /// </summary>
    void OnFinishAd(object pram)
    {
        DOVirtual.DelayedCall(0.1f, () =>
        {
            if (spinNow)
            {
                spinNow = false;
                skipAd = true;
                SpinButtonEvent();
            }
            else
            {
                    SpinDial();
                    threeSpinButton.SetActive(false);
                    closeButtonObj.SetActive(false);
                    Tweener.OnComplete(EndSpin);
            }
        });
    }

    /// <summary>
    /// Leaves to the main menu. An interstitial follows only after exactly one spin, and only when
    /// that spin was not paid by an ad.
    /// </summary>
    public void ColseButtonEvent()
    {
        SwitchMenu();
        TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("JuiceLottery_Back");
        if (currentCount==1 && !skipAd)
        {
            TSingleton<Global>.Singleton.adManager.ShowInterstitialAd("ins7",true);

        }
    }

    /// <summary>
    /// Round 0 uses up the free daily spin when one is available and draws from four sectors; a
    /// video-paid first spin leaves the free spin untouched. Any later call draws from the
    /// remaining three. The back button stays disabled until EndFPOAnima re-enables it.
    /// </summary>
    private void SpinDial()
    {
        if (currentCount == 0)
        {
            if (UIPanelSwitch.instan.TI.isDailyFreeLottery)
            {
                UIPanelSwitch.instan.TI.SaveFreeTimeFunc();
                UIPanelSwitch.instan.Mbe.UpdateDailyLottery();
            }
            FourPickOne();
        }
        else
        {
            ThreePickOne();
        }
        btnBack.interactable = false;

        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.DIAL_TURN, false);
    }

    /// <summary>
    /// Draws the winning troop, aims the dial at its 90 degree sector and prepares the second-round
    /// list.
    /// </summary>
    private void FourPickOne()
    {
        int WeightSumIndex = Random.Range(0, fourWeightSum.Count);
        number = fourWeightSum[WeightSumIndex];

        //找到这个分区idx所指的奖励类型以及其他类型
        int index = number;
        if (troopDic[number][0].type == 1)
        {
            isCoin = true;
        }
        else if (troopDic[number][0].type == 2)
        {
            isCoin = false;
        }
        else
        {
            isAwardWeapon = true;
        }

        index = troopDic[number][0].troop - 1;

        // Sector k (troop k+1) spans k*90-45 to k*90+45, and the 4 to 86 offset keeps a 4 degree
        // margin from both edges. E.g. troop 2 lands between 49 and 131.
        currentAngleTurn = index * 90 - 45 + UnityEngine.Random.Range(4f, 86f);

        // FastBeyond360 makes the tween travel the full 360*turnNum instead of the shortest path;
        // InOutQuad eases the start and the stop.
        Tweener = dial1.DORotate(new Vector3(0, 0, 360 * turnNum + currentAngleTurn), turnTime, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad);

        bool hasLockedWeapon = UIPanelSwitch.instan.wbe.HasLockedWeapon(videoWeaponPanel, new List<int>());
        for (int i = 1; i <= troopDic.Count; i++)
        {
            // The first winner gets no entries, so the second round cannot repeat it.
            for (int j = 0; i != number && (hasLockedWeapon || troopDic[i][0].type != 3) && j < troopDic[i][0].three_weight; j++)   // the weapon troop is left out with no weapon left
            {
                threeWeightSum.Add(i);
            }
        }
    }

    /// <summary>
    /// 进入激励广告逻辑
    /// </summary>
    private void ThreePickOne()
    {
        // The angles read below are taken while dial1 sits back at zero after EndFourPickOne, so
        // each sector's world z is its offset on the wheel.
        int WeightSumIndex = Random.Range(0, threeWeightSum.Count);
        number = threeWeightSum[WeightSumIndex];

        Dictionary<GameObject, float> tempDic = new Dictionary<GameObject, float>();
        foreach (var item in awardObjDic.Keys)
        {
            tempDic.Add(awardObjDic[item], awardObjDic[item].transform.eulerAngles.z);
        }
        Debug.Log(tempDic.Count);

        if (troopDic[number][0].type == 3)
        {
            isAwardWeapon = true;
        }

        List<int> weaponIdList = new List<int>();

        // With no locked weapon left, the weapon prize is dropped and the landing follows
        // awardObjDic[number] instead.
        if (!UIPanelSwitch.instan.wbe.HasLockedWeapon(videoWeaponPanel,weaponIdList))
        {
            isAwardWeapon = false;
        }

        if (isAwardWeapon)
        {
            //转到固定奖池
            float tempAngle = 0f;
            // If several troops have type 3, the last one found sets the angle.
            foreach (var item in troopDic.Keys)
            {
                if (troopDic[item][0].type == 3)
                {
                    tempAngle = awardObjDic[item].transform.eulerAngles.z;
                }
            }
            int positionOrNegative = Random.Range(0, 2) == 1 ? 1 : -1;
            // 360 minus the sector angle turns the sector's start to zero, and 3 to 117 lands
            // inside its 120 degree third with a 3 degree margin. E.g. a sector at 240 gives 123
            // to 237.
            currentAngleTurn = (360f - tempAngle) + Random.Range(3f, 117f);
            Tweener = dial1.DORotate(new Vector3(0, 0, 360 * turnNum + currentAngleTurn), turnTime, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad);
        }
        else
        {
            // Coin or diamond is read back from the sector sprite name: coin contains a c, diamond
            // does not.
            if (awardObjDic[number].transform.GetChild(0).GetComponent<Image>().sprite.name.Contains("c"))
            {
                isCoin = true;
            }
            else
            {
                isCoin = false;
            }
            //普通奖池
            int positionOrNegative = Random.Range(0, 2) == 1 ? 1 : -1;
            currentAngleTurn = (360f - tempDic[awardObjDic[number]]) + Random.Range(3f, 117f);
            Tweener = dial1.DORotate(new Vector3(0, 0, 360 * turnNum + currentAngleTurn), turnTime, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad);
        }
    }

    /// <summary>
    /// 供于随机武器键随机选择开放武器
    /// </summary>
    private void ShowWeaponAward()
    {
        // When no weapon is locked, weaponConfig is left unchanged, so UnlockWeapon uses whatever
        // it held before, or returns early if it is null.
        List<int> weaponIdList = new List<int>();
        UIPanelSwitch.instan.wbe.GetLockList(videoWeaponPanel,weaponIdList);
        if (weaponIdList.Count <= 0)
        {
            return;
        }
        // Every locked weapon is equally likely.
        int target = Random.Range(0, weaponIdList.Count);
        weaponConfig = TSingleton<Global>.Singleton.configManager.weaponConfigs[weaponIdList[target]];
        dial1.Find("PinkImage").GetChild(0).GetComponent<Image>().sprite = ResourceHelper.LoadSprite(weaponConfig.image + "_l");
    }

    /// <summary>
    /// Fills the reveal panel from weaponConfig, keeps its id for EquipWeapon and saves the unlock.
    /// Weapons with skill 0 hide the skill text.
    /// </summary>
    private void UnlockWeapon()
    {
        if (weaponConfig == null)
        {
            return;
        }

        weaponImage.sprite = ResourceHelper.LoadSprite(weaponConfig.image + "_l");
        WeaponName.text = TSingleton<Global>.Singleton.langManager.GetTranslation(weaponConfig.desc);
        WeaponId = weaponConfig.id;
        if (weaponConfig.skill == 0)
        {
            skillDes.gameObject.SetActive(false);
        }
        else
        {
            skillDes.gameObject.SetActive(true);
            skillDes.text = TSingleton<Global>.Singleton.langManager.GetTranslation(TSingleton<Global>.Singleton.configManager.skillConfigs[weaponConfig.skill].desc);
        }

        TSingleton<Global>.Singleton.saveManager.SetWeaponUnlock(weaponConfig.id);
    }

    /// <summary>
    /// UI适配大小后重置位置
    /// </summary>
    private void SkillIconMove()
    {
        // Puts the skill icon 30 units left of the text's left edge; e.g. a text 200 wide gives x
        // = -130.
        skillDes.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(skillDes.transform.GetComponent<RectTransform>().rect.width / 2 * (-1) - 30, 4.4f);
    }

    /// <summary>
    /// Closes the reveal and leaves at once: with OverAniDelay 0 the dial shrinks immediately, and
    /// the panel switch follows 0.5 s later.
    /// </summary>
    public void GoBackLottery()
    {
        getWeaponBGEffect.SetActive(false);
        OverAniDelay = 0f;
        showWeaponImage.SetActive(false);
        EndThreePickOneAni(OverAniDelay);
    }

    /// <summary>
    /// Hides the coin burst one second after EndSpin shows it.
    /// </summary>
    IEnumerator CloseCoinEffect()
    {
        yield return new WaitForSeconds(1);
        getCoinEffect.SetActive(false);
    }

    /// <summary>
    /// Runs when a spin tween completes. Coin and diamond prizes are paid from the amount text on
    /// the won sector and flown to the gold panel; a weapon prize opens the reveal panel instead.
    /// </summary>
    private void EndSpin()
    {
        if (!isAwardWeapon)
        {
            awardNum = int.Parse(awardObjDic[number].transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
            getCoinEffect.transform.position = awardObjDic[number].transform.GetChild(0).position;
            getCoinEffect.SetActive(true);
            StartCoroutine(CloseCoinEffect());
            if (isCoin)
            {
                TSingleton<Global>.Singleton.saveManager.ChangeCoin(awardNum, "unknown");

                UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().CoinProdution(awardNum, awardObjDic[number].transform.GetChild(0).position);
            }
            else
            {
                TSingleton<Global>.Singleton.saveManager.ChangeDiamond(awardNum);

                UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().DiamondProdution(awardNum, awardObjDic[number].transform.GetChild(0).position);
            }
        }
        else
        {
            ShowNewWeaponMenu();
        }

        // After the first spin the won sector leaves awardObjDic before EndFourPickOne reshapes
        // the others, which keeps it out of the second round.
        if (currentCount == 0)
        {
            currentCount++;
            removeObj = awardObjDic[number];
            awardObjDic.Remove(number);
            EndFourPickOne();
        }
        else if (!isAwardWeapon)
        { 
            // After a second-round coin or diamond, the dial shrinks after 1 s and the menu
            // switches 1.5 s later. A second-round weapon waits for GoBackLottery or EquipWeapon
            // instead.
            OverAniDelay = 1f;
            EndThreePickOneAni(OverAniDelay);
            StartCoroutine(SwitchMenuCoroutine());
        }
    }
    /// <summary>
    /// 显示领取到的武器界面与动画
    /// </summary>
    private void ShowNewWeaponMenu()
    {
        // Unlocks first so the texts and WeaponId are set before the panel shows. The backdrop
        // starts fully transparent and fades to 0.95 alpha. The weapon grows from zero along
        // weaponImageAniCurve, and the remaining children pop in 0.1 s apart from 0.7 s.
        UnlockWeapon();
        showWeaponImage.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        getWeaponBGEffect.SetActive(true);
        getWeaponBGEffect.transform.position = weaponImage.transform.position;
        UIPanelSwitch.instan.goldObj.SetActive(false);
        showWeaponImage.SetActive(true);
        weaponImage.transform.localScale = Vector3.zero;
        weaponImage.transform.DOScale(Vector3.one, 0.3f).SetEase(weaponImageAniCurve);
        // SkillIconMove reads the text's width, so it runs 0.1 s after the text is set.
        Invoke("SkillIconMove", 0.1f);
        for (int i = 0; i < weaponImageChild.Count; i++)
        {
            weaponImageChild[i].localScale = Vector3.zero;
            weaponImageChild[i].DOScale(Vector3.one, 0.2f).SetDelay(0.7f + i * 0.1f).SetEase(Ease.OutBack);
        }
        showWeaponImage.GetComponent<Image>().DOFade(0.95f, 0.4f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Seconds before the dial shrinks; SwitchMenuCoroutine also reads it and switches panels 0.5 s
    /// after this value.
    /// </summary>
    float OverAniDelay = 1f;

    /// <summary>
    /// The argument drives only the shrink; the switch timing comes from the field, so callers set
    /// OverAniDelay first.
    /// </summary>
    private void EndThreePickOneAni(float delay)
    {
        dial.DOScale(Vector3.zero, 1f).SetEase(dialAniCurve).SetDelay(delay);
        StartCoroutine(SwitchMenuCoroutine());
    }

    /// <summary>
    /// Saves the equipped weapon by WeaponId, set in UnlockWeapon, then leaves the same way as
    /// GoBackLottery.
    /// </summary>
    public void EquipWeapon()
    {
        getWeaponBGEffect.SetActive(false);
        TSingleton<Global>.Singleton.saveManager.SetWeaponEquiped(WeaponId);
        GoBackLottery();
    }

    IEnumerator SwitchMenuCoroutine()
    {
        yield return new WaitForSeconds(OverAniDelay + 0.5f);
        SwitchMenu();
    }

    private void SwitchMenu()
    {
        // Hands off to UIPanelSwitch, fading this panel out to the main menu.
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.MainMenuPanel, UIAnEnum.fade);
    }

    /// <summary>
    /// Reshapes the wheel from four quarters into three thirds. The won sector shrinks away after
    /// delay1, and the dial turns back to zero and calls EndFPOAnima. From delay2 the remaining
    /// sectors rotate to multiples of 120 degrees and fill to 0.33.
    /// </summary>
    private void EndFourPickOne()
    {
        removeObj.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.Linear).SetDelay(delay1);
        // The removed sector's second child is named by its mask index, e.g. a child named 2 hides
        // maskImage[2].
        maskImage[int.Parse(removeObj.transform.GetChild(1).gameObject.name)].SetActive(false);

        float tempFillAmount = 0.33f;
        dial1.DORotate(Vector3.zero, 0.5f, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(EndFPOAnima).SetDelay(delay1);
        //转动转盘框
        dial1.GetChild(3).transform.DORotate(new Vector3(0, 0, 360 - 120), tweenTime2, RotateMode.Fast).SetEase(Ease.Linear).SetDelay(delay2);
        //转蓝色、橙色L
        int tempIndex = 2;
        // When OrangeLImage was won, the non-pink sectors take 0 and 120 degrees in dictionary
        // order and PinkImage keeps its angle. Otherwise the remaining sectors take 240, 120 and 0
        // in that order. In both cases every remaining sector gets the fill and icon-position
        // tweens.
        if (removeObj.name.Equals("OrangeLImage"))
        {
            tempIndex = 0;
            foreach (var item in awardObjDic.Values)
            {
                if (item.name != "PinkImage")
                {
                    item.transform.DORotate(new Vector3(0, 0, 120 * tempIndex), tweenTime2, RotateMode.Fast).SetEase(Ease.Linear).SetDelay(delay2);
                    tempIndex++;
                }
                DOTween.To(() =>
                {
                    return item.GetComponent<Image>().fillAmount;
                }, x =>
                {
                    item.GetComponent<Image>().fillAmount = x;
                }, tempFillAmount, tweenTime2).SetEase(Ease.Linear).SetDelay(delay2);
                item.transform.GetChild(0).GetComponent<RectTransform>().DOAnchorPos(new Vector2(-185f, -105f), tweenTime2).SetEase(Ease.Linear).SetDelay(delay2);
            }
        }
        else
        {
            foreach (var item in awardObjDic.Values)
            {
                item.transform.DORotate(new Vector3(0, 0, 120 * tempIndex), tweenTime2, RotateMode.Fast).SetEase(Ease.Linear).SetDelay(delay2);
                DOTween.To(() =>
                {
                    return item.GetComponent<Image>().fillAmount;
                }, x =>
                {
                    item.GetComponent<Image>().fillAmount = x;
                }, tempFillAmount, tweenTime2).SetEase(Ease.Linear).SetDelay(delay2);
                item.transform.GetChild(0).GetComponent<RectTransform>().DOAnchorPos(new Vector2(-185f, -105f), tweenTime2).SetEase(Ease.Linear).SetDelay(delay2);
                tempIndex--;
            }
        }
        // Turns is invoked without a null check, so a handler must be assigned before a first spin
        // ends.
        Turns();
    }

    /// <summary>
    /// Runs when the dial is back at zero. After a weapon win the buttons stay hidden, leaving only
    /// the reveal panel's actions; otherwise the second-spin and close buttons return.
    /// </summary>
    private void EndFPOAnima()
    {
        if (isAwardWeapon)
        {
            return;
        }

        closeButtonObj.SetActive(true);
        threeSpinButton.SetActive(true);
        btnBack.interactable = true;
        currentDialAngle = dial1.eulerAngles.z;
    }

    /// <summary>
    /// Delay before the won sector shrinks and the dial turns back.
    /// </summary>
    float delay1 = 0.9f;
    float tweenTime1 = 0.2f;
    /// <summary>
    /// Delay before the remaining sectors start turning into thirds; tweenTime2 is that motion's
    /// length.
    /// </summary>
    float delay2 = 1.1f;
    float tweenTime2 = 0.3f;
    /// <summary>
    /// Static hook called at the end of EndFourPickOne.
    /// </summary>
    public static System.Action Turns;
    /// <summary>
    /// The locked weapon shown on the weapon sector this session, set by ShowWeaponAward.
    /// </summary>
    WeaponConfig weaponConfig;
    /// <summary>
    /// The sector won by the first spin, kept for EndFourPickOne after it leaves awardObjDic.
    /// </summary>
    GameObject removeObj;

    public AnimationCurve chassisAniCurve;
    /// <summary>
    /// Troop id of the current spin's winner; EndSpin uses it to find the sector.
    /// </summary>
    [HideInInspector]
    private int number;
    private DG.Tweening.Tweener coinMoveTwn;
    private int WeaponId;
    public AnimationCurve weaponImageAniCurve;
    public AnimationCurve dialAniCurve;

    public Transform emptyObj;

    /// <summary>
    /// Clears what a session built up, since OnEnable appends to the weight lists and
    /// exceptWeaponList1 without clearing them. Also raises OnShowHidePigBankMainBtn with true.
    /// </summary>
    private void OnDisable()
    {
        showWeaponImage.SetActive(false);


        // The dial's rotation is reset here, and DialINI restores the sector layout on the next
        // enable.
        dial1.eulerAngles = Vector3.zero;

        fourWeightKind.Clear();
        threeWeightKind.Clear();
        fourWeightSum.Clear();
        threeWeightSum.Clear();

        isAwardWeapon = false;
        threeSpinButton.SetActive(false);
        closeButtonObj.SetActive(false);

        currentCount = 0;

        exceptWeaponList1.Clear();
        EventManager.StopListening(EVENT_TYPE.OnRewardAdFinish, OnFinishAd);
        EventManager.TriggerEvent(EVENT_TYPE.OnShowHidePigBankMainBtn, true);
    }

    /// <summary>
    /// Counts the shared free-spin cooldown down every frame while the panel is active. While no
    /// free spin is available, the countdown text updates every frame and the buttons refresh once
    /// per second.
    /// </summary>
    void Update()
    {
        
        UIPanelSwitch.instan.DailyFreeLotteryCD = UIPanelSwitch.instan.DailyFreeLotteryCD - Time.deltaTime;
        if (!UIPanelSwitch.instan.TI.isDailyFreeLottery)
        {
            ShowDailyTime(btnSpinText, UIPanelSwitch.instan.DailyFreeLotteryCD);
            timer += Time.deltaTime;
            if (timer >= 1)
            {
                timer = 0;
                RefreshSpinButton();
            }
        }

    }

    /// <summary>
    /// Formats the values TimeRemaining computes from DailyFreeLotteryCD as HH:MM:SS.
    /// </summary>
    void ShowDailyTime(Text text, float time)
    {
        TimeRemaining();
        text.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);

    }

    /// <summary>
    /// E.g. a cooldown of 3725.6 s gives 3725 / 3600 = 1 hour, 125 / 60 = 2 minutes and 125 % 60 =
    /// 5 seconds, shown as 01:02:05. Once a free spin is available it shows zeros and refreshes the
    /// buttons.
    /// </summary>
    void TimeRemaining()//将剩余时间转换为时分秒
    {
        if (UIPanelSwitch.instan.TI.isDailyFreeLottery)
        {
            hour = 0;
            minute = 0;
            second = 0;
            RefreshSpinButton();
        }
        else
        {
            hour = (int)(UIPanelSwitch.instan.DailyFreeLotteryCD) / 3600;
            minute = (int)(UIPanelSwitch.instan.DailyFreeLotteryCD % 3600) / 60;
            second = (int)(UIPanelSwitch.instan.DailyFreeLotteryCD % 3600) % 60;
        }

    }

    /// <summary>
    /// With a free spin available, the normal label shows and the spin button is enabled. Otherwise
    /// the countdown label's parent shows and the button is disabled.
    /// </summary>
    void RefreshSpinButton()
    {
        btnSpinText.transform.parent.gameObject.SetActive(!UIPanelSwitch.instan.TI.isDailyFreeLottery);
        btnSpinTextNormal.SetActive(UIPanelSwitch.instan.TI.isDailyFreeLottery);

        fourSpinButton.GetComponent<Button>().interactable = UIPanelSwitch.instan.TI.isDailyFreeLottery;
    }

    /// <summary>
    /// spinNow is set before the ad so OnFinishAd treats the reward as paying for the first spin;
    /// nothing happens when no ad is available.
    /// </summary>
    public void OnClickVideoSpinNow()
    {
        if (TSingleton<Global>.Singleton.adManager.CheckAdAvailable())
        {
            spinNow = true;
            TSingleton<Global>.Singleton.adManager.ShowRewardedAd(string.Empty);
            TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("DailyLottery_Video");
        }
    }
}
