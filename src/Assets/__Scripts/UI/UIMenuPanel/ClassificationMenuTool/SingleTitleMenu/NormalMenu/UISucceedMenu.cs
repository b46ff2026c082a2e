/*
 * Drives the level-complete screen. On enable it slides in the score and achievement panels, fills
 * the juice slots from the juices saved in player data and animates the newest one. The next
 * button stays disabled until ShowJuice runs, and its look depends on whether four juices are
 * held. Pressing it waits in a coroutine for one EasyTween panel to finish closing, then either
 * clears the juices and opens the juice lottery or moves on to the achievement or game menu.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UISucceedMenu : MonoBehaviour
{
    
    /// <summary>
    /// In each slot, child 1 holds the juice image and child 0 is shown with it; the slot index
    /// matches the index into playerData.juices.
    /// </summary>
    public List<Transform> imageList = new List<Transform>();   //每局游戏获得的果汁列表

    /// <summary>
    /// Indexed like imageList; juiceEts[n] animates the juice in slot n.
    /// </summary>
    public EasyTween[] juiceEts;
    Text levelText;
    Text currentLevelText;  //当前进度值文本
    Tweener juiceImageTweener;  //当前获得果汁的缩放动画
    GameObject nextButton;     //下一个按钮
    /// <summary>
    /// Panel tweens used by index: 0 on enable, 2 on next, 3 awaited until open, 1 and 4 awaited
    /// until closed.
    /// </summary>
    public EasyTween[] ets;
    bool isJuiceCount;//判断是否集齐过一次4种果汁

    private void Awake()
    {
        nextButton = transform.Find("FruitJuiceButton").gameObject;
        levelText = transform.Find("ScoreImage").Find("PanelImage").Find("LevelText").GetComponent<Text>();
        PanelImage = transform.Find("ScoreImage").Find("PanelImage");
        AchimentImage = transform.Find("ScoreImage").Find("Achiment");
        currentLevelText = UIPanelSwitch.instan.levelSettingObj.transform.Find("LevelText").GetComponent<Text>();


        if (Global.Singleton.saveManager.playerData.juices.Count != 0)  //判断当前玩家高汁缓存卡大小
        {
            // Stops one short of the count because the newest juice is drawn and animated by
            // ShowJuice in OnEnable.
            for (int i = 0; i < Global.Singleton.saveManager.playerData.juices.Count - 1; i++)
            {
                imageList[i].GetChild(1).gameObject.SetActive(true);
                imageList[i].GetChild(1).localScale = Vector3.one;
                imageList[i].GetChild(1).GetComponent<Image>().sprite = ResourceHelper.LoadSprite(
                    Global.Singleton.configManager.juiceConfigs[Global.Singleton.saveManager.playerData.juices[i]].image);
                imageList[i].GetChild(1).GetComponent<Image>().SetNativeSize();
                imageList[i].GetChild(0).gameObject.SetActive(true);
            }
        }
        BgImageEffect = transform.Find("BGImageEffect");
    }

    #region 成功页面右边特效

    public AnimationCurve SucceedAC;
    Transform PanelImage;
    Transform AchimentImage;
    Transform BgImageEffect;
    /// <summary>
    /// Both panels start 1200 units off screen on opposite sides and slide to x 0 in 0.5 s after a
    /// 0.1 s delay. Only when the panel arrives does the background effect grow from scale 0 to 1
    /// in 0.4 s, and its Animator starts after that.
    /// </summary>
    void SucceedImageAni()
    {
        BgImageEffect.gameObject.SetActive(false);
        BgImageEffect.GetComponent<Animator>().enabled = false;
        AchimentImage.localPosition = new Vector2(-1200, -211);
        PanelImage.localPosition = new Vector2(1200, 0);
        AchimentImage.DOLocalMoveX(0, 0.5f).SetDelay(0.1f).SetEase(SucceedAC);
        PanelImage.DOLocalMoveX(0, 0.5f).SetDelay(0.1f).SetEase(SucceedAC).OnComplete(() => {
            BgImageEffect.gameObject.SetActive(true);
            BgImageEffect.transform.localScale = Vector3.zero;
            BgImageEffect.DOScale(Vector3.one, 0.4f).SetEase(SucceedAC).OnComplete(() => {
                BgImageEffect.GetComponent<Animator>().enabled = true;
            });
        });

    }
    #endregion
    private void OnEnable()
    {
        SucceedImageAni();
        // Counts successes for the IntervalNum check in SwitchTryWeaponMenu.
        currentNum++;
        isSwitchNewAchiMenu = UIPanelSwitch.instan.amb.IsTheGameGetNewAchiment();
        UIPanelSwitch.instan.isFreeContinue = true;
        ets[0].OpenCloseObjectAnimation();  //过渡动画关
        // A count of 1 starts a new set, e.g. after NextButtonEvent cleared four, so slots 1 and
        // up are hidden.
        if (Global.Singleton.saveManager.playerData.juices.Count == 1)    //如果只有一个将之后的隠藏 只显示当前的
        {
            for (int i = 1; i < imageList.Count; i++)
            {
                imageList[i].GetChild(0).gameObject.SetActive(false);
                imageList[i].GetChild(1).gameObject.SetActive(false);
            }
        }
        // Shows the saved level minus 1; e.g. a saved level of 5 displays 4.
        levelText.text = Global.Singleton.langManager.GetTranslation("complete_2") + " " + (Global.Singleton.saveManager.playerData.level.GetValue() - 1);
        // Disabled here and re-enabled by ShowJuice below, which needs at least one saved juice.
        nextButton.GetComponent<Button>().interactable = false;                                     //下一个按钮交互
        ShowJuice(Global.Singleton.saveManager.playerData.juices.Count - 1);                    //根据果汁数量去显示
        isJuiceCount = Global.Singleton.saveManager.playerData.juices.Count == 4;//判断是否集齐过一次4种果汁
        // Four juices switch the button to child 1 with sprite btnY; otherwise it shows child 0
        // with btnB.
        if (isJuiceCount)//按钮换成转盘
        {
            nextButton.transform.GetChild(0).gameObject.SetActive(false);
            nextButton.transform.GetChild(1).gameObject.SetActive(true);
            nextButton.GetComponent<Image>().sprite = ResourceHelper.LoadSprite("btnY");
        }
        else
        {
            nextButton.transform.GetChild(1).gameObject.SetActive(false);
            nextButton.transform.GetChild(0).gameObject.SetActive(true);
            nextButton.GetComponent<Image>().sprite = ResourceHelper.LoadSprite("btnB");
        }
        Global.Singleton.saveManager.SetFinishFirstLevel();
        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.WIN);
    }


    int currentNum;
    int IntervalNum = 2;
    bool isSwitchTryweaponMenu;
    public List<int> lockList = new List<int>();
    /// <summary>
    /// 切换试用武器界面
    /// </summary>
    private void SwitchTryWeaponMenu()
    {
        // Acts only from the IntervalNum-th success on and only while no weapon trial is active.
        // It collects locked weapons from every child of wm.content, then puts a random one's
        // large sprite (image plus "_l") on the try-weapon panel.
        if (currentNum >= IntervalNum)//隔IntervalNum局就进入
        {
            if (!UIPanelSwitch.instan.isTryOutWeapon)
            {
                for (int i = 0; i < UIPanelSwitch.instan.wm.content.childCount; i++)
                {
                    UIPanelSwitch.instan.wbe.GetLockList(UIPanelSwitch.instan.wm.content.GetChild(i), lockList);
                }
                if (lockList.Count > 0)//是否有未解锁的
                {
                    isSwitchTryweaponMenu = true;
                    // The int overload of Random.Range excludes the upper bound, so randomIndex is
                    // always a valid lockList index.
                    randomIndex = UnityEngine.Random.Range(0, lockList.Count);
                    transform.parent.Find(UITool.TryWeaponMenuPanel).Find("ShowWeaponImage").GetComponent<Image>().sprite =
                        ResourceHelper.LoadSprite(Global.Singleton.configManager.weaponConfigs[lockList[randomIndex]].image + "_l");
                }
            }
        }
    }
    public int randomIndex;//随机解锁的武器
   
    private void Update()
    {
        // Keeps the background effect on the score image every frame, including while the panels
        // slide in.
        BgImageEffect.position = transform.Find("ScoreImage").position;
    }
    public void ShowJuice(int num)
    {
        // num is the index of the newest juice; e.g. num 2 shows and recentres slots 0 and 1, then
        // animates slot 2.
        Transform juiceImage = imageList[num].GetChild(1);

        for (int i = 0; i < num; i++)
        {
            imageList[i].GetChild(1).gameObject.SetActive(true);
            imageList[i].GetChild(1).localPosition = Vector3.zero;
        }
        imageList[num].GetChild(0).gameObject.SetActive(true);
        juiceImage.gameObject.SetActive(true);
        juiceImage.GetComponent<Image>().sprite = ResourceHelper.LoadSprite(Global.Singleton.configManager.juiceConfigs[Global.Singleton.saveManager.playerData.juices[num]].image);
        juiceImage.GetComponent<Image>().SetNativeSize();
        juiceEts[num].OpenCloseObjectAnimation();           //果汁缩放动画
        nextButton.GetComponent<Button>().interactable = true;
        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.JUICES_IN_BOX);
    }

    void EndPlayAni()
    {
        StartCoroutine(WaitJuiceIn());
    }

    IEnumerator WaitJuiceIn()
    {
        // Polls once per frame until ets[3] reports open, then enables the next button.
        while (!ets[3].IsObjectOpened())//果汁进入
        {
            yield return null;
        }
        nextButton.GetComponent<Button>().interactable = true;
    }

    bool isSwitchNewAchiMenu;//是否切换到新成就
    public void NextButtonEvent()
    {
        // Reads the juice count before the Clear below, since clearing first would make this index
        // -1.
        juiceEts[Global.Singleton.saveManager.playerData.juices.Count - 1].animationParts.ObjectState = UITween.AnimationParts.State.CLOSE;
        nextButton.GetComponent<Button>().interactable = false;
        ets[2].OpenCloseObjectAnimation();
        if (isJuiceCount)//执行切换果汁转盘
        {
            Global.Singleton.saveManager.playerData.juices.Clear();
            StartCoroutine(SwitchLotteryPanel());
        }
        else//执行切换成功关卡菜单  
        {
            StartCoroutine(SwitchMainPanel());
            // The interstitial is only requested on the non-lottery path.
            Global.Singleton.adManager.ShowInterstitialAd("ins1", false);
        }
        UnityEngine.Resources.UnloadUnusedAssets();
    }
    IEnumerator SwitchMainPanel()
    {
        // Waits for ets[4] to finish closing; preSwitchMenuName records this panel before going to
        // the new achievement panel.
        while (ets[4].IsObjectOpened())
        {
            yield return null;
        }
        if (isSwitchNewAchiMenu)
        {
            UIPanelSwitch.instan.preSwitchMenuName = transform.name;
            UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.NewAchimentShowPanel);
        }
        else
        {
            UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.GameMenuPanel);
        }
    }

    IEnumerator SwitchLotteryPanel()
    {
        // Same wait on ets[1] before opening the juice lottery.
        while (ets[1].IsObjectOpened())
        {
            yield return null;
        }
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.JuiceLotteryMenuPanel);
    }
}
