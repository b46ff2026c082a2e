/*
 * Runs a prize wheel with two spins. On enable it groups the lottery config into troops and flies
 * four juice icons onto the wheel with staggered tweens. It then offers one free weighted spin.
 * The first spin (currentCount 0) draws from fourWeightSum, removes the won sector and spreads the
 * remaining sectors into thirds. A second spin, started through a rewarded ad, draws from
 * threeWeightSum, which the first spin builds. EndSpin pays coins or diamonds, or opens the weapon
 * panel, and SwitchMenu then leaves the wheel; OnDisable resets the shared state for the next
 * opening.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIJuiceLotteryMenu : MonoBehaviour
{
    public AnimationCurve awardMoveAC;                              //获得的道具的动画曲线
    private Transform dial1;                                        //动态的转盘（三抽一中使用）
    private GameObject fourSpinButton;                              //四抽一的按钮
    private GameObject threeSpinButton;                             //三抽一的按钮
    private GameObject closeButtonObj;                              //关闭按键

    public UnityEngine.UI.Text diamondText;                         //钻石数量
    /// <summary>
    /// 0 means the free four-sector spin is still pending; EndSpin raises it after the first spin,
    /// so SpinDial sends later spins to ThreePickOne, and OnDisable sets it back to 0.
    /// </summary>
    private int currentCount = 0;                                   //玩家抽一的次数记录
    private float currentDialAngle = 0;                             //三抽一前的转盘角度
    private float currentAngleTurn = 0;                             //当此选择的转度数
    /// <summary>
    /// Invoked with no null check at the end of EndFourPickOne, so a handler must be attached by
    /// then or the call throws NullReferenceException.
    /// </summary>
    public static Action Turns;
    /// <summary>
    /// Assigned by FourPickOne or ThreePickOne; callers attach EndSpin to it only after SpinDial
    /// has run, because the previous tween would otherwise receive the callback.
    /// </summary>
    private Tweener Tweener;                                        //转动的动画
    private int diamondNum = 0;                                     //四抽一中抽到的砖石数
    private int awardNum = 0;                                       //四抽一中抽到的金币数
    private bool isCoin = false;                                    //四抽一中抽到的道具是否为金币
    private Tweener juiceUpTweener;                                 //果汁向上移动的动画
    private bool isAwardWeapon = false;                             //是否抽到武器
    /// <summary>
    /// Counts the juice icons that have finished flying onto the wheel, 0 to 3; it picks which
    /// wheel sector to reveal and which frame gets its icon back.
    /// </summary>
    private int juiceIndex = 0;                                     //四抽一中分派对应的装饰奖品图
    private List<Transform> exceptWeaponList1 = new List<Transform>();    //未解锁且今日不可被选择的武器列表
    private readonly int weaponW1;                                  //四抽一中出现武器的权重
    private readonly float jucieUpTime = 1.2f;                      //果汁向上移动的时间
    private readonly int coin20W = 20;
    private readonly int coin5W = 40;
    private readonly int weaponW2 = 6;
    private readonly int diamond5W = 10;
    private readonly int diamond10W1 = 5;
    private readonly int diamond10W2 = 6;
    private GameObject dialBgImage;                                 //转盘
    private Transform dial2;                                        //静态转盘

    public AnimationCurve juiceUPAniCurve;                      //果汁向上移动的动画曲线
    public Transform emptyObj;                                  //承载果汁的空物体
    public AnimationCurve chassisAniCurve;                      //底盘消失的动画曲线

    private GameObject showWeaponImage;                         //展示的武器窗口和奖励窗口
    private Image weaponImage;                                  //展示的武器图片
    private Text WeaponName;                                    //展示的武器名称
    private Text skillDes;                                      //武器技能描述
    private Transform videoWeaponPanel;                         //广告武器摆放的面板
    private Transform dial;                                     //三个一抽展示的转盘

    private GameObject getCoinEffect;                           //四抽一获得金币或钻石时出现的光
    private GameObject getWeaponBGEffect;                       //三抽一中获得武器时武器后的光


    // Use this for initialization
    void Awake()
    {
        // Every lookup here is by child name; a missing child makes the following .gameObject or
        // GetComponent call throw.
        fourSpinButton = transform.Find("SpinButton").gameObject;
        threeSpinButton = transform.Find("SpinButtonThree").gameObject;
        closeButtonObj = transform.Find("CloseButton").gameObject;

        dial = transform.Find("Dial");
        //四抽于三抽中的转盘
        dial1 = dial.Find("DialImage1");
        award1Image = dial1.Find("BlueImage").Find("Image").GetComponent<Image>();
        award2Image = dial1.Find("OrangeRImage").Find("Image").GetComponent<Image>();
        award3Image = dial1.Find("OrangeLImage").Find("Image").GetComponent<Image>();
        award1Text = award1Image.transform.Find("Text").GetComponent<Text>();
        award2Text = award2Image.transform.Find("Text").GetComponent<Text>();
        award3Text = award3Image.transform.Find("Text").GetComponent<Text>();
        // The order of these three slots is the order in which AwardDataINI hands out non-weapon
        // troops, so slot j shows the j-th non-weapon troop.
        awardImageList.Add(award1Image);
        awardImageList.Add(award2Image);
        awardImageList.Add(award3Image);
        awardTextList.Add(award1Text);
        awardTextList.Add(award2Text);
        awardTextList.Add(award3Text);
        dialBgImage = dial1.Find("DialBGImage").gameObject;

        dial2 = transform.Find("Dial2").Find("DialImage2");
        showWeaponImage = transform.Find("GetWeaponImage").gameObject;
        skillDes = showWeaponImage.transform.Find("ExplainText").GetComponent<Text>();
        WeaponName = showWeaponImage.transform.Find("NameText").GetComponent<Text>();
        weaponImage = showWeaponImage.transform.Find("WeaponImage").GetComponent<Image>();

        // Both effects are created once and then moved and toggled on each spin rather than
        // re-instantiated.
        getCoinEffect = Instantiate(ResourceHelper.LoadEffectPrefab("getcoinlight_1s"));
        getWeaponBGEffect = Instantiate(ResourceHelper.LoadEffectPrefab("getcoinlight"));
        // The catalog page chosen here is passed to every locked-weapon query (HasLockedWeapon,
        // GetLockList), so it decides whether a weapon prize can appear at all.
        videoWeaponPanel = UIPanelSwitch.instan.wm.content.GetChild(Global.Singleton.configManager.weaponCatalogConfigs[4].order - 1);
        //将武器部分的子集移出List
        for (int i = 2; i < showWeaponImage.transform.childCount; i++)
        {
            // Children 0 and 1 are skipped; only children from index 2 on get the staggered pop-in
            // in ShowNewWeaponMenu.
            weaponImageChild.Add(showWeaponImage.transform.GetChild(i));
        }
        //将动态转盘上的子集转入List
        for (int i = 1; i < 5; i++)
        {
            // Wheel children 1 to 4 hold the flight targets, so dial1Child[i] is where
            // imageList[i]'s juice icon lands.
            dial1Child.Add(dial1.transform.GetChild(i).GetChild(0));
        }
        //将果汁摆放图中的子集转入List
        for (int i = 0; i < transform.Find("FruitFramePanel").childCount; i++)
        {
            imageList.Add(transform.Find("FruitFramePanel").GetChild(i));
        }
    }

    #region 转盘抽奖部分

    private Dictionary<int, string> WeightDir = new Dictionary<int, string>();       //表内权重累加            key奖品编号

    private List<int> fourWeightSum = new List<int>(); //拥有对应图片的列表     每有一个权重就对应加一个其对应值
    /// <summary>
    /// Rebuilds troopDic and awardObjDic on every enable, assigns each troop a wheel object, fills
    /// the three prize slots, and appends the four-spin weight list (cleared in OnDisable).
    /// </summary>
    private void AwardDataINI()
    {
        awardObjDic = new Dictionary<int, GameObject>();
        troopDic = new Dictionary<int, List<JuiceLotteryConfig>>();

        //遍历config表中的数据 troopDic用于保存相应的troop奖品信息
        foreach (var juiceId in Global.Singleton.configManager.juiceLotteryConfigs.Keys)
        {
            // Configs sharing a troop number go into one list, so a troop can hold several
            // alternative prizes.
            if (troopDic.ContainsKey(Global.Singleton.configManager.juiceLotteryConfigs[juiceId].troop))
            {
                troopDic[Global.Singleton.configManager.juiceLotteryConfigs[juiceId].troop].Add(Global.Singleton.configManager.juiceLotteryConfigs[juiceId]);
            }
            else
            {
                troopDic.Add(Global.Singleton.configManager.juiceLotteryConfigs[juiceId].troop, new List<JuiceLotteryConfig> { Global.Singleton.configManager.juiceLotteryConfigs[juiceId] });
            }           
        }
        //非武器的troop号
        List<int> idsNoWeapon = new List<int>();
        foreach (var troop in troopDic.Keys)
        {
            // A troop's kind is judged only by its first entry: type 3 is the weapon prize, and
            // any other type goes to a coin/diamond slot.
            if (troopDic[troop][0].type != 3)
            {
                idsNoWeapon.Add(troop);
            }
            else
            {
                // Every weapon troop maps to the same PinkImage sector.
                awardObjDic.Add(troop, dial1.Find("PinkImage").gameObject);
            }
        }

        int j = 0;
        for (int i = 0; i < idsNoWeapon.Count; i++)
        {
            //若troop所带有的奖品不止一种 则随机保留其中一种
            if (troopDic[idsNoWeapon[i]].Count != 1)
            {
                // A multi-prize troop is cut down to one random entry, so troopDic[x][0] is the
                // single prize for the rest of the session.
                troopDic[idsNoWeapon[i]] = new List<JuiceLotteryConfig> { troopDic[idsNoWeapon[i]][UnityEngine.Random.Range(0, troopDic[idsNoWeapon[i]].Count)] };
            }
            //并将奖品目录中对应的奖品放入相应的物体中
            awardObjDic.Add(idsNoWeapon[i], awardImageList[j].transform.parent.gameObject);
            awardTextList[j].text = troopDic[idsNoWeapon[i]][0].quantity.ToString();
            // Type 1 shows the coin sprite; every other non-weapon type shows the diamond sprite.
            awardImageList[j].sprite = (troopDic[idsNoWeapon[i]][0].type == 1) ? ResourceHelper.LoadSprite("coin") : ResourceHelper.LoadSprite("diamond");
            j++;
        }
        //四抽中Image表现的数目按照权重分布
        bool hasLockedWeapon = UIPanelSwitch.instan.wbe.HasLockedWeapon(videoWeaponPanel, new List<int>());
        // The loop reads troopDic[i] for i = 1..Count, so troop keys must be exactly 1 to N. Each
        // troop is added four_weight times; with weights 20, 40, 6, 10 the list holds 76 entries
        // and troop 2 is drawn 40/76 of the time. The weapon troop is left out entirely when no
        // locked weapon remains.
        for (int i = 1; i <= troopDic.Count; i++)
        {
            for (int j1 = 0; (hasLockedWeapon || troopDic[i][0].type != 3) && j1 < troopDic[i][0].four_weight; j1++)   // no weapon left to win: the weapon troop is left out
            {
                fourWeightSum.Add(i);
            }
        }
    }
    #endregion

    /// <summary>
    /// AwardDataINI must run before ShowWeaponAward and the wheel reset, because awardObjDic and
    /// the slot contents are rebuilt there.
    /// </summary>
    private void OnEnable()
    {
        AwardDataINI();
        ShowWeaponAward();
        dialBgImage.SetActive(true);
        dial1.localScale = dial2.localScale;
        UIPanelSwitch.instan.preSwitchMenuName = gameObject.name;
        exceptWeaponList1.Add(dial1.GetChild(1));
        exceptWeaponList1.Add(dial1.GetChild(4));
        exceptWeaponList1.Add(dial1.GetChild(2));
        // Copies the static wheel's fill, icon position, visibility and transform onto the
        // animated wheel, undoing the regrouping that EndFourPickOne did in an earlier session.
        for (int i = 1; i < dial2.childCount; i++)
        {
            //果汁轮盘的外框留底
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
        juiceIndex = 0;
        for (int i = 0; i < imageList.Count; i++)
        {
            imageList[i].localScale = Vector3.one;
            // The frames start where the matching images of the usm menu are, so the juices appear
            // to carry over from that screen.
            imageList[i].position = UIPanelSwitch.instan.usm.imageList[i].position;

            Transform child = imageList[i].GetChild(0);
            child.localPosition = UIPanelSwitch.instan.usm.imageList[i].GetChild(0).localPosition;
            child.localRotation = UIPanelSwitch.instan.usm.imageList[i].GetChild(0).localRotation;
            child.gameObject.SetActive(true);
            // The sprite is reloaded by the name of the usm image's child 1 sprite, so that name
            // must exist as a loadable resource.
            child.GetComponent<Image>().sprite = ResourceHelper.LoadSprite(UIPanelSwitch.instan.usm.imageList[i].GetChild(1).GetComponent<Image>().sprite.name);
            child.GetComponent<Image>().SetNativeSize();
        }

        JuiceImageAni();

        // Paired with StopListening in OnDisable, so ad rewards only trigger a spin while this
        // menu is open.
        EventManager.StartListening(EVENT_TYPE.OnRewardAdFinish, OnFinishAd);

        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.JUICES_DIAL);
        Global.Singleton.socialAndStats.OnCustomEvent("RequestReward", null);
    }

    /// <summary>
    /// Timeline from zero: frames rise to Y 1600 at 0.1 s intervals, icons hop up 80 at 0.8 + 0.1i
    /// and drop back at 1.05 + 0.1i, each icon flies to its sector at 1.5 + 0.3i, and frames shrink
    /// away at 2.0 + 0.3i.
    /// </summary>
    private void JuiceImageAni()
    {
        //0~3分别表示向右旋转图标的编号
        Sequence mySequence = DOTween.Sequence();
        Sequence mySequence1 = DOTween.Sequence();
        mySequence.AppendInterval(jucieUpTime);
        for (int i = 0; i < imageList.Count; i++)
        {
            Transform child = imageList[i].GetChild(0);
            //0.1s间隔向上移动果汁图的动画
            mySequence1.Insert(0.1f * i, imageList[i].GetComponent<RectTransform>().DOAnchorPosY(1600, jucieUpTime).SetEase(juiceUPAniCurve));

            //果汁图向上跳起
            mySequence.Insert(0.8f + 0.1f * i, child.DOLocalMoveY(80, 0.2f));
            //果汁图落回原位
            if (i == 3)
            {
                mySequence.Insert(1.05f + 0.1f * i, child.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutCubic));
                // The fourth icon's drop ends the sequence at about 1.65 s (1.05 + 0.3 + 0.3), so
                // juiceAniEnd fires before the first flight finishes at 2.1 s.
                mySequence.OnComplete(juiceAniEnd);
            }
            else
            {
                mySequence.Insert(1.05f + 0.1f * i, child.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutCubic));
            }
          
            //右侧果汁
            child.DOMove(dial1Child[i].position, 0.6f).SetEase(Ease.InCubic).SetDelay(1.5f + 0.3f * i).OnComplete(EndJuiceMoveCallBack);
            child.DORotate(new Vector3(0, 0, 160), 0.5f, RotateMode.FastBeyond360).SetDelay(1.6f + 0.3f * i).SetEase(Ease.InCubic);
            //底盘逐一消失周期动画
            imageList[i].DOScale(Vector3.zero, 0.3f).SetEase(chassisAniCurve).SetDelay(2.0f + 0.3f * i);

        }

    }
    //所有果汁摆放动画结束
    private void juiceAniEnd()
    {
        //将四个果汁图标移入空物体
        for (int i = 0; i < 4; i++)
        {
            // The icons are moved under emptyObj in index order; DOMove tweens world position, so
            // the flights keep going after the parent changes.
            imageList[i].GetChild(0).SetParent(emptyObj);
        }
        dial.gameObject.SetActive(true);
        dial.localScale = Vector3.zero;
        //实际上的转盘缩放完成
        dial.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }
    /// <summary>
    /// 三抽一中OnEnable中调用的动态显示转盘的动画的结束回调
    /// 设置相应的武器组图标为激活状态
    /// </summary>
    private void EndJuiceMoveCallBack()
    {
        // Each arrival reveals the sector under the icon that just landed, so sectors appear one
        // by one.
        dial1Child[juiceIndex].parent.gameObject.SetActive(true);

        //将空物体中的图标放入摆放位置
        emptyObj.GetChild(0).gameObject.SetActive(false);
        // Icons leave emptyObj from the front in the same order they arrive, so GetChild(0) is
        // always the icon belonging to imageList[juiceIndex].
        emptyObj.GetChild(0).SetParent(imageList[juiceIndex]);

        //item为3表示所有的奖品都摆放完毕
        if (juiceIndex == 3)
        {
            dialBgImage.SetActive(false);
            fourSpinButton.SetActive(true);
            UIPanelSwitch.instan.goldObj.SetActive(true);
        }
        juiceIndex++;

        DialZoom();
    }
    /// <summary>
    /// 转动前的瞬间转盘放大
    /// </summary>
    private void DialZoom()
    {
        // The two tweens run back to back, 0.1 s each: a shrink to 0.9 and then a return to full
        // size, giving one pulse per landed icon.
        dial.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.1f).SetEase(Ease.Linear);
        dial.DOScale(Vector3.one, 0.1f).SetDelay(0.1f).SetEase(Ease.Linear);
    }
    private List<UnityEngine.Transform> imageList = new List<UnityEngine.Transform>();       //放置实际world空间的物体 用来做动画
    /// <summary>
    /// 四抽一和三抽一中转盘的转动
    /// </summary>
    public void SpinButtonEvent()
    {
        // SpinDial assigns Tweener, so the OnComplete below attaches to the spin that just
        // started.
        SpinDial();
        fourSpinButton.SetActive(false);
        Tweener.OnComplete(EndSpin);

        //首次抽奖事件的触发
        if (Global.Singleton.saveManager.playerData.firstJuiceLottery == 0)
        {
            Global.Singleton.saveManager.playerData.firstJuiceLottery = 1;
            EventManager.TriggerEvent(EVENT_TYPE.OnFirstLottery);
        }
    }

    #region 抽奖按键及页面切换事件

    public void ThreeSpinButtonEvent()
    {
        // Nothing spins here; the spin starts in OnFinishAd when the ad manager raises
        // OnRewardAdFinish.
        if (Global.Singleton.adManager.CheckAdAvailable())
        {
            Global.Singleton.adManager.ShowRewardedAd("rev5");
            Global.Singleton.socialAndStats.OnButtonClick("JuiceLottery_Again");
        }

    }

    private void OnFinishAd(object param)
    {
        Debug.Log("执行了么 关闭三抽一按钮");
        // The spin starts 0.1 s after the reward event, and the close button is hidden so the menu
        // cannot be left mid-spin.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            SpinDial();
            threeSpinButton.SetActive(false);
            closeButtonObj.SetActive(false);
            Tweener.OnComplete(EndSpin);
        });
    }

    public void ColseButtonEvent()
    {
        // Leaves the menu without the second spin and then requests an interstitial ad.
        SwitchMenu();

        Global.Singleton.socialAndStats.OnButtonClick("JuiceLottery_Back");

        Global.Singleton.adManager.ShowInterstitialAd("ins6", true);
    }

    #endregion

    #region 抽奖事件的具体实现
    /// <summary>
    /// 两种抽奖的区分
    /// 在抽奖次数上只能有三抽一和四抽一两种
    /// </summary>
    private void SpinDial()
    {
        // Only two spin kinds exist: the first spin of a session is four-sector, and every later
        // one uses the three-sector logic.
        if (currentCount == 0) FourPickOne();
        else ThreePickOne();

        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.DIAL_TURN);
    }
    /// <summary>
    /// Extra full turns added before the target angle; 10 turns means 3600 degrees on top of it.
    /// </summary>
    private int turnNum = 10;                   //每次抽奖中转的圈数
    private float turnTime = 4;                 //每次抽奖中转的时间
    private void FourPickOne()
    {
        // Uniform index into the weight list gives a weighted troop choice; the list must be
        // non-empty or indexing fails.
        int sum = fourWeightSum.Count;
        int i = UnityEngine.Random.Range(0, sum);
        number = fourWeightSum[i];
        // Type 1 is coins, type 2 is diamonds, and anything else is the weapon.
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
        //根据获得的编号判断需要旋转到度
        int map = troopDic[number][0].troop - 1;
        // Each troop owns a 90-degree sector centred on (troop-1)*90, and the random 4 to 86 keeps
        // the stop point off the edges. For troop 3: 2*90 - 45 = 135, so the wheel stops between
        // 139 and 221 degrees.
        currentAngleTurn = map * 90 - 45 + UnityEngine.Random.Range(4f, 86f);
        // The rotation is absolute, so the final angle is 3600 + currentAngleTurn wherever the
        // wheel started.
        Tweener = dial1.DORotate(new Vector3(0, 0, 360 * turnNum + currentAngleTurn), turnTime, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad);
        //三抽中Image表现的数目按照权重分布
        bool hasLockedWeapon = UIPanelSwitch.instan.wbe.HasLockedWeapon(videoWeaponPanel, new List<int>());
        // Builds the second-spin weight list now, leaving out the troop just won (its object is
        // removed from awardObjDic in EndSpin) and the weapon troop when nothing is locked. With
        // weights 20, 40, 6 and troop 1 won, 46 entries remain.
        for (int k = 1; k <= troopDic.Count; k++)
        {
            for (int l = 0; k != number && (hasLockedWeapon || troopDic[k][0].type != 3) && l < troopDic[k][0].three_weight; l++)   // the troop just won is left out, and the weapon troop with no weapon left
            {
                threeWeightSum.Add(k);
            }
        }
    }

    /// <summary>
    /// 三抽一的转盘随机逻辑
    /// </summary>
    private void ThreePickOne()
    {
        int sum = threeWeightSum.Count;
        int i = UnityEngine.Random.Range(0, sum);
        number = threeWeightSum[i];
        Dictionary<GameObject, float> awardEulerZ = new Dictionary<GameObject, float>();
        //获取当前转盘上各个物体的角度以及其次布尔值
        foreach (int troop in awardObjDic.Keys)
        {
            // World Z angles are recorded before the spin; after EndFourPickOne the wheel sits at
            // 0, so these equal each sector's own rotation.
            awardEulerZ.Add(awardObjDic[troop], awardObjDic[troop].transform.eulerAngles.z);
        }
        //物体的rotation值是由欧拉角转换而成并归一化后的表达 默认物体的z轴偏转角度介于±360之间表示
        //所以--》欧拉角=转下来的角度 +  物体的欧拉角
        //因此有转下来的角度=欧拉角-物体的欧拉角
        if (troopDic[number][0].type == 3)
        {
            isAwardWeapon = true;
        }
        List<int> list = new List<int>();
        // Re-checked at spin time: a weapon pick with no locked weapon left is paid out as a
        // currency prize instead.
        if (!UIPanelSwitch.instan.wbe.HasLockedWeapon(videoWeaponPanel, list))
        {
            isAwardWeapon = false;
        }
        if (isAwardWeapon)
        {
            float weaponEulerZ = 0;
            // Finds the weapon troop's sector angle; with several weapon troops the last one
            // enumerated wins, and all of them share PinkImage.
            foreach (int troop in troopDic.Keys)
            {
                if (troopDic[troop][0].type == 3)
                {
                    weaponEulerZ = awardObjDic[troop].transform.eulerAngles.z;
                }
            }
            // Rotating the wheel to -objectZ + r puts the sector's world angle at r, between 3 and
            // 117, a window just inside one 120-degree third. A sector at 240 gives 120 + r, so
            // 123 to 237 degrees.
            currentAngleTurn = 360 - weaponEulerZ + UnityEngine.Random.Range(3f, 117f);
            Tweener = dial1.DORotate(new Vector3(0, 0, 360 * turnNum + currentAngleTurn), turnTime, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad);
        }
        else
        {
            // Coin slots use the sprite named "coin" and diamond slots "diamond", so a "c" in the
            // name marks coins.
            if (awardObjDic[number].transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite.name.Contains("c"))
            {
                isCoin = true;
            }
            else
            {
                isCoin = false;
            }
            currentAngleTurn = 360 - awardEulerZ[awardObjDic[number]] + UnityEngine.Random.Range(3f, 117f);
            Tweener = dial1.DORotate(new Vector3(0, 0, 360 * turnNum + currentAngleTurn), turnTime, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad);
        }
    }
    private void ShowWeaponAward()
    {
        // Picks a random locked weapon from the catalog page and shows its "_l" image in the
        // weapon sector.
        List<int> weaponNoHaveList = new List<int>();
        UIPanelSwitch.instan.wbe.GetLockList(videoWeaponPanel, weaponNoHaveList);
        // With nothing locked, weaponConfig keeps whatever it held before.
        if (weaponNoHaveList.Count <= 0) return;
        int num = UnityEngine.Random.Range(0, weaponNoHaveList.Count);
        weaponConfig = Global.Singleton.configManager.weaponConfigs[weaponNoHaveList[num]];
        dial1.Find("PinkImage").GetChild(0).GetComponent<Image>().sprite = ResourceHelper.LoadSprite(weaponConfig.image + "_l");
    }
    /// <summary>
    /// 获取的武器附带信息修改
    /// </summary>
    private void UnlockWeapon()
    {
        if (weaponConfig == null) return;
        weaponImage.sprite = ResourceHelper.LoadSprite(weaponConfig.image + "_l");
        WeaponName.text = Global.Singleton.langManager.GetTranslation(weaponConfig.desc);
        // EquipWeapon reads this id later to equip the weapon shown.
        WeaponId = weaponConfig.id;
        if (weaponConfig.skill == 0)
        {
            skillDes.gameObject.SetActive(false);
        }
        else
        {
            skillDes.gameObject.SetActive(true);
            skillDes.text = Global.Singleton.langManager.GetTranslation(Global.Singleton.configManager.skillConfigs[weaponConfig.skill].desc);
        }
        Global.Singleton.saveManager.SetWeaponUnlock(weaponConfig.id);
    }
    private void SkillIconMove()
    {
        // Puts the skill icon 30 units left of the text's left edge; a text 200 wide gives x =
        // -100 - 30 = -130. The width is read when this runs, 0.1 s after the description is set.
        skillDes.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(skillDes.transform.GetComponent<RectTransform>().rect.width / 2 * (-1) - 30, 4.4f);
    }
    /// <summary>
    /// 点击获得的武器之后返回抽奖界面的逻辑处理
    /// </summary>
    public void GoBackLottery()
    {
        // Resetting OverAniDelay to 0 makes the dial shrink at once and the menu switch after 0.5
        // s.
        getWeaponBGEffect.SetActive(false);
        OverAniDelay = 0;
        showWeaponImage.SetActive(false);
        EndThreePickOneAni(OverAniDelay);
    }
    IEnumerator CloseCoinEffect()
    {
        yield return new WaitForSeconds(1.0f);
        getCoinEffect.SetActive(false);
    }
    /// <summary>
    /// 转动结束
    /// </summary>
    void EndSpin()
    {
        //三抽一-->武器解锁
        if (!isAwardWeapon)
        {
            // The payout is read back from the slot's label, the quantity written in AwardDataINI,
            // so that text must parse as an integer.
            awardNum = int.Parse(awardObjDic[number].transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
            getCoinEffect.transform.position = awardObjDic[number].transform.GetChild(0).position;
            getCoinEffect.SetActive(true);
            StartCoroutine(CloseCoinEffect());
            //四抽一和三抽一中抽到代币的处理
            if (isCoin)
            {
                Global.Singleton.saveManager.ChangeCoin(awardNum, "unknown");
                UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().CoinProdution(awardNum, awardObjDic[number].transform.GetChild(0).position);
            }
            else
            {
                Global.Singleton.saveManager.ChangeDiamond(awardNum);
                UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().DiamondProdution(awardNum, awardObjDic[number].transform.GetChild(0).position);
            }
        }
        else
        {
            ShowNewWeaponMenu();
        }
        // The first spin removes the won sector from awardObjDic and keeps it in removeObj for
        // EndFourPickOne to animate out.
        if (currentCount <= 0)
        {
            currentCount++;
            removeObj = awardObjDic[number];
            awardObjDic.Remove(number);
            EndFourPickOne();
        }
        else
        {
            // A three-spin weapon win stays on the weapon panel; the menu only changes once
            // GoBackLottery or EquipWeapon runs.
            if (!isAwardWeapon)
            {
                OverAniDelay = 1.0f;
                EndThreePickOneAni(OverAniDelay);
                StartCoroutine(SwitchMenuCoroutine());
            }
        }
    }
    /// <summary>
    /// 展示获得的武器菜单界面
    /// </summary>
    private void ShowNewWeaponMenu()
    {
        UnlockWeapon();
        // The panel background starts fully transparent and fades to 0.95 alpha over 0.4 s.
        showWeaponImage.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        getWeaponBGEffect.SetActive(true);
        getWeaponBGEffect.transform.position = weaponImage.transform.position;
        UIPanelSwitch.instan.goldObj.SetActive(false);
        showWeaponImage.SetActive(true);
        weaponImage.transform.localScale = Vector3.zero;
        weaponImage.transform.DOScale(Vector3.one, 0.3f).SetEase(weaponImageAniCurve);
        // Delayed by 0.1 s so the icon is placed against the skill text's rect after the
        // description has been set.
        Invoke("SkillIconMove", 0.1f);
        for (int i = 0; i < weaponImageChild.Count; i++)
        {
            weaponImageChild[i].localScale = Vector3.zero;
            // Panel children pop in one after another, the first at 0.7 s and each next 0.1 s
            // later.
            weaponImageChild[i].DOScale(Vector3.one, 0.2f).SetDelay(0.7f + i * 0.1f).SetEase(Ease.OutBack);
        }
        showWeaponImage.GetComponent<Image>().DOFade(0.95f, 0.4f).SetEase(Ease.Linear);
    }

    public AnimationCurve dialAniCurve;
    /// <summary>
    /// The troop number drawn by the latest spin; EndSpin and ThreePickOne use it as a key into
    /// troopDic and awardObjDic.
    /// </summary>
    private int number;         //四抽一时获得的rnust表的数值
    private int WeaponId;       //四抽一中出现武器随机到的序号
    private WeaponConfig weaponConfig;  //随机得到的武器序号

    private void EndThreePickOneAni(float delay)
    {
        // The dial scale follows dialAniCurve from 1 to 0 over 1 s after the given delay.
        dial.DOScale(Vector3.zero, 1.0f).SetEase(dialAniCurve).SetDelay(delay);
        StartCoroutine(SwitchMenuCoroutine());
    }
    //武器图标的相关处理
    public void EquipWeapon()
    {
        getWeaponBGEffect.SetActive(false);
        // Saves the equip and then runs the same return path as closing the weapon panel.
        Global.Singleton.saveManager.SetWeaponEquiped(WeaponId);
        GoBackLottery();
    }

    IEnumerator SwitchMenuCoroutine()
    {
        // OverAniDelay is read when the coroutine starts, so the menu switches 0.5 s after the
        // dial animation's delay (1.5 s when it is 1.0).
        yield return new WaitForSeconds(OverAniDelay + 0.5f);
        SwitchMenu();
    }
    bool isSwitchNewAchimentMenu = false;
    private void SwitchMenu()
    {
        // An unseen new achievement sends the player to its panel; otherwise the menu goes back to
        // the game menu.
        isSwitchNewAchimentMenu = UIPanelSwitch.instan.amb.IsTheGameGetNewAchiment();
        if (isSwitchNewAchimentMenu)
        {
            UIPanelSwitch.instan.PanelSwitch(this.gameObject.name, UITool.NewAchimentShowPanel, UIAnEnum.fade);
        }
        else
        {
            UIPanelSwitch.instan.PanelSwitch(this.gameObject.name, UITool.GameMenuPanel, UIAnEnum.fade);
        }
    }

    #endregion

    #region 转盘抽到奖品后的操作

    private void EndFourPickOne()
    {
        // At 0.9 s the won sector shrinks and the wheel eases back to 0; at 1.1 s the remaining
        // sectors rotate, refill and move their icons over 0.3 s.
        removeObj.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.Linear).SetDelay(delay1);
        // The won sector's child 1 must be named with an integer, which picks the side mask to
        // hide.
        maskImage[int.Parse(removeObj.transform.GetChild(1).gameObject.name)].SetActive(false);
        // A fill of 0.33 is about a third of the circle, so the three remaining sectors each cover
        // about 120 degrees.
        float tempFillAmount = 0.33f;
        {
            // EndFPOAnima runs when the wheel is back at 0, which is when ThreePickOne's recorded
            // angles are taken later.
            dial1.DORotate(Vector3.zero, 0.5f, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(EndFPOAnima).SetDelay(delay1);

            
            dial1.GetChild(3).transform.DORotate(new Vector3(0, 0, 240), tweenTime2, RotateMode.Fast).SetEase(Ease.Linear).SetDelay(delay2);
            int j = 2;
            // When OrangeLImage is removed, the non-pink sectors get 0, 120, 240... in enumeration
            // order and the pink sector is not rotated by this loop.
            if (removeObj.name.Equals("OrangeLImage"))
            {
                j = 0;
                foreach (var item in awardObjDic.Values)
                {
                    if (item.name != "PinkImage")
                    {
                        item.transform.DORotate(new Vector3(0, 0, j * 120), tweenTime2, RotateMode.Fast).SetEase(Ease.Linear).SetDelay(delay2);

                        j++;
                    }
                    //将砖石 金币 武器的充填量与旋转同步
                    DOTween.To(() => item.GetComponent<Image>().fillAmount, x => item.GetComponent<Image>().fillAmount = x, tempFillAmount, tweenTime2).SetEase(Ease.Linear).SetDelay(delay2);
                    item.transform.GetChild(0).GetComponent<RectTransform>().DOAnchorPos(new Vector2(-185, -105), tweenTime2).SetEase(Ease.Linear).SetDelay(delay2);
                }
            }
            else//转盘上出现大于两种图标分散开后同样的旋转操
            {
                foreach (var item in awardObjDic.Values)
                {
                    // Otherwise every remaining sector, in enumeration order, gets 240, 120, 0 as
                    // j counts down from 2.
                    item.transform.DORotate(new Vector3(0, 0, j * 120), tweenTime2, RotateMode.Fast).SetEase(Ease.Linear).SetDelay(delay2);
                    //将砖石 金币 武器的充填量与旋转同步
                    DOTween.To(() => item.GetComponent<Image>().fillAmount, x => item.GetComponent<Image>().fillAmount = x, tempFillAmount, tweenTime2).SetEase(Ease.Linear).SetDelay(delay2);
                    item.transform.GetChild(0).GetComponent<RectTransform>().DOAnchorPos(new Vector2(-185, -105), tweenTime2).SetEase(Ease.Linear).SetDelay(delay2);
                    j--;
                }
            }
        }
        // Raised as soon as the regroup tweens are queued, before they finish.
        Turns();
    }

    private void EndFPOAnima()
    {
        // After a weapon win the weapon panel leads out of the menu, so the second-spin buttons
        // stay hidden.
        if (isAwardWeapon) return;
        closeButtonObj.SetActive(true);
        threeSpinButton.SetActive(true);
        currentDialAngle = dial1.eulerAngles.z;
    }

    #endregion

    #region 武器信息展示的初始化处理

    private Image award1Image;
    private Image award2Image;
    private Image award3Image;
    private Text award1Text;
    private Text award2Text;
    private Text award3Text;
    private List<Image> awardImageList = new List<Image>();
    private List<Text> awardTextList = new List<Text>();
    private Dictionary<int, List<JuiceLotteryConfig>> troopDic = new Dictionary<int, List<JuiceLotteryConfig>>();                //按照troop保存Lottery.config表数据
    private Dictionary<int, GameObject> awardObjDic = new Dictionary<int, GameObject>();        //保存按照troop排序的砖石 金币 武器的情况
    List<Transform> weaponImageChild = new List<Transform>();                                   //保存#GetWeaponImage的子物体
    List<Transform> dial1Child = new List<Transform>();                                         //保存动态转盘的子物体
    /// <summary>
    /// Indexed by the integer name of a sector's child 1 in EndFourPickOne.
    /// </summary>
    public List<GameObject> maskImage = new List<GameObject>();                                 //遮罩两侧的图案
    private Vector3 coinTargetPos = new Vector3(-34, 262, 0);
    private Vector3 diamondTargetPos = new Vector3(-22, 200, 0);
    /// <summary>
    /// Delay before the dial shrinks at the end of a three spin; GoBackLottery sets it to 0 and
    /// EndSpin to 1.0.
    /// </summary>
    private float OverAniDelay = 1.0f;  //转盘消失的campaign曲线执行一半的时间
    public AnimationCurve weaponImageAniCurve;
    /// <summary>
    /// delay1 times the won sector's exit and the wheel's return to 0; delay2 (0.2 s later) starts
    /// the regroup of the others.
    /// </summary>
    private float delay1 = 0.9f;
    private float delay2 = 1.1f;
    private float tweenTime1 = 0.2f;
    private float tweenTime2 = 0.3f;
    private GameObject removeObj;
    private Tweener coinMoveTwn;
    #endregion

    private void OnDisable()
    {
        showWeaponImage.SetActive(false);
        // Resets the wheel so the next OnEnable begins with an unrotated dial and a pending free
        // spin.
        dial1.eulerAngles = Vector3.zero;
        fourWeightKind.Clear();
        threeWeightKind.Clear();
        // The weight lists are only ever appended to, so clearing them here keeps the next
        // session's counts from doubling.
        fourWeightSum.Clear();
        threeWeightSum.Clear();
        isAwardWeapon = false;
        dial.gameObject.SetActive(false);
        threeSpinButton.SetActive(false);
        closeButtonObj.SetActive(false);
        currentCount = 0;
        exceptWeaponList1.Clear();

        EventManager.StopListening(EVENT_TYPE.OnRewardAdFinish, OnFinishAd);
    }

    /// <summary>
    /// 四抽一中的Image种类
    /// </summary>
    private List<int> fourWeightKind = new List<int>();

    /// <summary>
    /// 三抽一中的Image种类
    /// </summary>
    private List<int> threeWeightKind = new List<int>();

    /// <summary>
    /// Filled by FourPickOne for the upcoming second spin and read by ThreePickOne; it excludes the
    /// troop already won.
    /// </summary>
    private List<int> threeWeightSum = new List<int>();
}
