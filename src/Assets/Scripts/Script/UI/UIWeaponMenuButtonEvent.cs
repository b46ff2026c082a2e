/*
 * Handles the weapon box menu. Three boxes, each tied by index to a child of the weapon menu's
 * content, are paid in coins (first two) or diamonds (third), with prices from
 * weaponCatalogConfigs entries 1 to 3. Each purchase draws a random still-locked weapon from that
 * box, applies the price and opens the lottery result panel; a failed payment plays a sliding,
 * fading hint instead. Rewarded ads start here too. ad_type records which button asked for the ad,
 * and OnFinishAd, registered while the object is enabled, pays out weapon-unlock progress, coins
 * or diamonds.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIWeaponMenuButtonEvent : MonoBehaviour
{
    public GameObject text;
    [HideInInspector]
    public int weaponId;
    UIWeaponMenu wm;
    GameObject FreeLotteryButton;       //免费抽奖按钮(不一定用的到)
    GameObject weaponLotteryObj;        //武器抽奖物体(第三个背包会用的到)
    int lotteryCount;                   //第几次抽到号码
    readonly int firstLotteryId = 5;    //第一次抽奖的武器id(第三个背包会用的到)
    Vector2 NotSufficientFundsHintOriginPos = new Vector3(0, -150);     //出现资金不足提示飘出动画的初始位置
    RectTransform NotSufficientFundsHintObj;       //金钱不足提示
    Image NotSufficientFundsHintImage;             //金钱不足提示背景图片
    Text NotSufficientFundsHintText;            //金钱不足提示文字
    /// <summary>
    /// Set just before an ad is shown; OnFinishAd branches on it to choose the reward.
    /// </summary>
    WEAPON_AD_TYPE ad_type;
    public Transform currentWeaponPanel;     //当前开箱的背包

    public bool isThirdlyClose = true; //第三个背包关闭开箱（）

    private void Awake()
    {
        
        wm = transform.GetComponent<UIWeaponMenu>();   //获得武器菜单脚本
        // The result panel is a sibling under the same parent, not a child of this menu.
        weaponLotteryObj = transform.parent.Find("WeaponLotteryPanel").gameObject;   //获得武器抽中之后的面板
        NotSufficientFundsHintObj = transform.Find("NotSufficientFundsHint").Find("Image") as RectTransform; //资金不足提示图片
        NotSufficientFundsHintImage = NotSufficientFundsHintObj.GetComponent<Image>();
        NotSufficientFundsHintText = NotSufficientFundsHintImage.transform.Find("Text").GetComponent<Text>();
        isThirdlyClose = true;

        // The ad award label on the first two box panels shows the per-ad coin amount from the
        // game config.
        wm.sb.BtnList[0].transform.Find("Ordinary/ADAwardButton/Text").GetComponent<Text>().text = "+" + Global.Singleton.configManager.gameConfig.video_coin.value;
        wm.sb.BtnList[1].transform.Find("Ordinary/ADAwardButton/Text").GetComponent<Text>().text = "+" + Global.Singleton.configManager.gameConfig.video_coin.value;

    }

    private void OnEnable()
    {
        UIPanelSwitch.instan.goldObj.SetActive(true);
        // Disables the buttons of each box whose weapons are all unlocked, so those boxes cannot
        // start a draw.
        for (int i = 0;i<UIPanelSwitch.instan.wm.content.childCount;i++)
        {
            List<int> lockedIndex = new List<int>();
            if (HasLockedWeapon(UIPanelSwitch.instan.wm.content.GetChild(i), lockedIndex) == false)
            {
                // Only the final character of the panel name is parsed, so names must end in a
                // single digit; for example, a name ending in 2 maps to BtnPanel2.
                if (int.Parse(UIPanelSwitch.instan.wm.content.GetChild(i).name.Substring(UIPanelSwitch.instan.wm.content.GetChild(i).name.Length - 1)) <= 3)
                {
                    CloseButton(UIPanelSwitch.instan.wm.content.GetChild(i), false);
                }
            }
        }

        // Paired with StopListening in OnDisable, so reward callbacks arrive only while the menu
        // is shown.
        EventManager.StartListening(EVENT_TYPE.OnRewardAdFinish, OnFinishAd);
        Global.Singleton.socialAndStats.OnCustomEvent("RequestReward");
    }

    private void OnDisable()
    {
        UIPanelSwitch.instan.goldObj.SetActive(false);
        EventManager.StopListening(EVENT_TYPE.OnRewardAdFinish, OnFinishAd);
    }

    public void GobackButtonEvent()
    {
        // In challenge mode the menu just hides itself instead of routing back through
        // UIPanelSwitch.
        if (Global.Singleton.modeSwitch.GetNowMode == GAME_MODE.CHALLENGE) {
            this.gameObject.SetActive(false);
        }
        else {
            UIPanelSwitch.instan.OpenNextMenu(transform.name);
            Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
        }

        
    }

    /// <summary>
    /// Each child name must parse as an integer weapon id. Locked ids are appended without clearing
    /// the list, so callers pass a fresh list.
    /// </summary>
    public void GetLockList(Transform panel,List<int>lockList)
    {

        for (int i = 0; i < panel.childCount; i++)
        {
            int id = int.Parse(panel.GetChild(i).name);
            if (Global.Singleton.saveManager.IsWeaponUnlocked(id) == false)
            {
                lockList.Add(id);
            }
        }
    }

    public bool HasLockedWeapon(Transform panel, List<int> lockList)
    {
        GetLockList(panel, lockList);
        return lockList.Count > 0;
    }

    /// <summary>
    /// Toggles the first button under Ordinary in the matching BtnPanel. When that panel also has a
    /// VIP child, its first button follows and isThirdlyClose records the state. The menu then
    /// refreshes its button panels.
    /// </summary>
    public void CloseButton(Transform panel, bool interactable)
    {
        transform.Find("BtnPanel" + int.Parse(panel.name.Substring(panel.name.Length - 1))).Find("Ordinary").GetChild(0).GetComponent<Button>().interactable = interactable;
        if (transform.Find("BtnPanel" + int.Parse(panel.name.Substring(panel.name.Length - 1))).Find("VIP"))
        {
            isThirdlyClose = interactable;
            transform.Find("BtnPanel" + int.Parse(panel.name.Substring(panel.name.Length - 1))).Find("VIP").GetChild(0).GetComponent<Button>().interactable = interactable;
            transform.Find("BtnPanel" + int.Parse(panel.name.Substring(panel.name.Length - 1))).Find("Ordinary").GetChild(0).GetComponent<Button>().interactable = interactable;
        }
        
        UIPanelSwitch.instan.wm.BtnPanelChanged(null);
    }

    void TurnAward(Transform trs, int price, bool isCoin)
    {

        List<int> lockList = new List<int>();
        GetLockList(trs, lockList);
        int Id = int.Parse(trs.name.Substring(trs.name.Length - 1));
        // The count is incremented before it is read, so the first draw from a box reads 1; the
        // slot index is zero-based, so box 1 uses slot 0.
        Global.Singleton.saveManager.AddWeaponLotteryCount(Id - 1);
        lotteryCount = Global.Singleton.saveManager.GetWeaponLotteryCount(Id - 1);
        if (Id == 1)
        {


            // The first draw from box 1 or 2 is limited to locked weapons without a skill. Later
            // draws, and draws from other boxes, choose uniformly among all locked weapons.
            if (lotteryCount == 1)
            {
                RandomBySkill(lockList, false, price, isCoin);
            }
            else
            {
                // Random.Range with int bounds excludes the upper bound, so every index can be
                // picked; the list must be non-empty.
                SetActiveLotteryObj(lockList[Random.Range(0, lockList.Count)], price, isCoin);
            }
        }
        else if (Id == 2)
        {
            if (lotteryCount == 1)
            {
                RandomBySkill(lockList, false, price, isCoin);
            }
            else
            {
                SetActiveLotteryObj(lockList[Random.Range(0, lockList.Count)], price, isCoin);
            }
        }
        else
        {
            SetActiveLotteryObj(lockList[Random.Range(0, lockList.Count)], price, isCoin);
        }
    }

    void RandomBySkill(List<int> list, bool isHaveSkill, int price, bool isCoin)
    {
        List<int> iList = new List<int>();
        for (int j = 0; j < list.Count; j++)
        {
            // Keeps weapons whose has-a-skill state equals isHaveSkill; with false, that means a
            // skill value of 0.
            if ((Global.Singleton.configManager.weaponConfigs[list[j]].skill != 0) == isHaveSkill)
            {
                iList.Add(list[j]);
            }
        }
        // Requires at least one weapon to pass the filter.
        SetActiveLotteryObj(iList[Random.Range(0, iList.Count)], price, isCoin);
    }

    void SetActiveLotteryObj(int id, int price, bool isCoin)
    {
        // Stored in the public weaponId so the chosen id can be read once the result panel opens.
        weaponId = id;
        weaponLotteryObj.SetActive(true);
        // price is a signed change: purchases pass the negated cost and free draws pass 0, and
        // isCoin picks the currency.
        if (isCoin == true)
        {
            Global.Singleton.saveManager.ChangeCoin(price);
        }
        else
        {
            Global.Singleton.saveManager.ChangeDiamond(price);
        }
    }

    public void FreeLottery()
    {
        // Draws from box index 2 at no cost; the false flag sends the zero change to diamonds.
        Lottery(2, 0, false);
    }

    private void Lottery(int PanelId, int price, bool isCoin)
    {
        currentWeaponPanel = UIPanelSwitch.instan.wm.content.GetChild(PanelId);
        TurnAward(currentWeaponPanel, price, isCoin);
        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.CHOUJIANG_TURN_LOOP);
    }

    void NotSufficientFundsHintEvent()
    {
        NotSufficientFundsHintObj.gameObject.SetActive(true);
        // Resets position and alpha first, so a repeated click restarts the animation from the
        // same state.
        NotSufficientFundsHintObj.anchoredPosition = NotSufficientFundsHintOriginPos;
        NotSufficientFundsHintImage.color = new Color(NotSufficientFundsHintImage.color.r, NotSufficientFundsHintImage.color.g, NotSufficientFundsHintImage.color.b, 0);
        NotSufficientFundsHintText.color = new Color(NotSufficientFundsHintText.color.r, NotSufficientFundsHintText.color.g, NotSufficientFundsHintText.color.b, 0);
        // Fades in and slides up to the anchor over 0.3 s; after a 1 s delay it fades out and
        // slides back over 0.2 s.
        NotSufficientFundsHintImage.DOFade(1, 0.3f);
        NotSufficientFundsHintText.DOFade(1, 0.3f);
        NotSufficientFundsHintObj.DOAnchorPos(Vector2.zero, 0.3f);
        NotSufficientFundsHintImage.DOFade(0, 0.2f).SetDelay(1);
        NotSufficientFundsHintText.DOFade(0, 0.2f).SetDelay(1);
        NotSufficientFundsHintObj.DOAnchorPos(NotSufficientFundsHintOriginPos, 0.2f).SetDelay(1);
    }


    #region BtnEvent
    public void GetWeapon250()
    {
        Debug.Log(Global.Singleton.configManager.weaponCatalogConfigs[1].price);
        // A free draw needs both the free-draw flag and a finished first level;
        // SetFreeWeaponLottery then uses up the free draw.
        if (Global.Singleton.saveManager.IsFreeWeaponLottery() && Global.Singleton.saveManager.IsFinishFirstLevel())
        {
            Lottery(0, 0, false);
            Global.Singleton.saveManager.SetFreeWeaponLottery();
        }
        else if (Global.Singleton.saveManager.GetCoin() >= Global.Singleton.configManager.weaponCatalogConfigs[1].price)
        {
            // Passes the negated catalog price so SetActiveLotteryObj deducts it from coins.
            Lottery(0, -Global.Singleton.configManager.weaponCatalogConfigs[1].price, true);
        }
        else
        {
            NotSufficientFundsHintEvent();
        }
        // The click sound and button analytics run on every path, including insufficient funds.
        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
        Global.Singleton.socialAndStats.OnButtonClick("Weapon_250");
    }

    public void GetWeapon500()
    {
        if (Global.Singleton.saveManager.GetCoin() >= Global.Singleton.configManager.weaponCatalogConfigs[2].price)
        {
            Lottery(1, -Global.Singleton.configManager.weaponCatalogConfigs[2].price, true);
        }
        else
        {
            NotSufficientFundsHintEvent();
        }
        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
        Global.Singleton.socialAndStats.OnButtonClick("Weapon_500");
    }



    public void GetWeapon100()
    {
        // The weekly free draw from TimeIntercept also requires VIP; SaveTimeFunc then records the
        // draw date.
        if (UIPanelSwitch.instan.TI.isFreeLottery && UIPanelSwitch.instan.isVip)
        {
            Lottery(2, 0, false);
            UIPanelSwitch.instan.TI.SaveTimeFunc();
        }
        else if (Global.Singleton.saveManager.GetDiamond() >= Global.Singleton.configManager.weaponCatalogConfigs[3].price)
        {
            // The third box is paid in diamonds at the catalog entry 3 price.
            Lottery(2, -Global.Singleton.configManager.weaponCatalogConfigs[3].price, false);
        }
        else
        {
            NotSufficientFundsHintEvent();
        }
        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
        Global.Singleton.socialAndStats.OnButtonClick("Weapon_100");
    }

    public void VIPBtn()
    {
        UIPanelSwitch.instan.OpenNextMenu(transform.name, UITool.VipMenuPanel);
        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
    }
    #endregion

    #region AD
    public void ViedButtonEvent()
    {
        // The ad is requested only when one is available, but the analytics event below is sent
        // either way; pichObj's name must parse as a weapon id.
        if (Global.Singleton.adManager.CheckAdAvailable())
        {
            ad_type = WEAPON_AD_TYPE.KNIFE;
            Global.Singleton.adManager.ShowRewardedAd("rev9");
        }
        int id = int.Parse(wm.pichObj.name);
        Dictionary<string, object> wid = new Dictionary<string, object>();
        wid.Add("id", id.ToString());
        Global.Singleton.socialAndStats.OnCustomEvent("Button_Weapon_Ad_Weapon", wid);
    }

    public void IsVied(bool inter, string btnName)
    {
        // Acts on the parent of text, which must carry both a Button and an Image; the sprite is
        // loaded by name.
        text.transform.parent.GetComponent<Button>().interactable = inter;
        text.transform.parent.GetComponent<Image>().sprite = ResourceHelper.LoadSprite(btnName);
    }

    public void GainCoin()
    {
        if (Global.Singleton.adManager.CheckAdAvailable())
        {
            ad_type = WEAPON_AD_TYPE.COIN;
            Global.Singleton.adManager.ShowRewardedAd("rev11");
            Global.Singleton.socialAndStats.OnButtonClick("Weapon_Ad_Coin");
        }
    }

    public void GainDiamond()
    {
        if (Global.Singleton.adManager.CheckAdAvailable())
        {
            ad_type = WEAPON_AD_TYPE.DIAMOND;
            Global.Singleton.adManager.ShowRewardedAd("rev10");
            Global.Singleton.socialAndStats.OnButtonClick("Weapon_Ad_Diamond");
        }
    }
    #endregion

    public void WeaponUnlock(object id)
    {
        // id arrives boxed and must hold an int for the casts; the tile is found under the content
        // child named Panel_page_type, then by the id's text.
        Global.Singleton.saveManager.AddNewWeapon((int)id);
        int weaponType = Global.Singleton.configManager.weaponConfigs[(int)id].type;
        int page = UIPanelSwitch.instan.wm.GetPageInType((int)id, Global.Singleton.configManager.weaponConfigs[(int)id].type);
        Transform obj = UIPanelSwitch.instan.wm.content.Find("Panel_" + page + "_" +
            weaponType).Find(id.ToString());
        // Marks the tile as unlocked: hides Bg2, shows NewImage, shows SkillImage only for weapons
        // with a skill, and restores full color.
        obj.Find("Bg2").gameObject.SetActive(false);
        obj.Find("NewImage").gameObject.SetActive(true);
        obj.Find("SkillImage").gameObject.SetActive(Global.Singleton.configManager.weaponConfigs[(int)id].skill != 0);
        obj.Find("WeaponImageC").GetComponent<Image>().color = Color.white;
    }

    void OnFinishAd(object pram)
    {
        // The payout runs 0.1 s later; the final true makes the delay ignore Time.timeScale.
        DOVirtual.DelayedCall(0.1f,()=>{
        if (ad_type == WEAPON_AD_TYPE.KNIFE){
        int id = int.Parse(wm.pichObj.name);
        Global.Singleton.saveManager.AddAdWeaponViewCount(id);
        // Unlocks once the view count reaches adunlock; for example, with adunlock 3 the third
        // view unlocks and the label reads 3/3.
        if (Global.Singleton.configManager.weaponConfigs[id].adunlock <= Global.Singleton.saveManager.GetAdWeaponViewCount(id))
        {
            Global.Singleton.saveManager.SetWeaponUnlock(id);
            UIPanelSwitch.instan.wm.WeaponInfo(Global.Singleton.configManager.weaponConfigs[id]);
        }

        text.GetComponent<Text>().text = Global.Singleton.saveManager.GetAdWeaponViewCount(id).ToString()
                + "/" + Global.Singleton.configManager.weaponConfigs[id].adunlock.ToString();
        }
        else if (ad_type == WEAPON_AD_TYPE.COIN){
        // The counter cycles: the first three ads each pay one video_coin amount and raise the
        // counter, and the fourth, seeing 3, pays triple and resets it to 0.
        if (Global.Singleton.saveManager.playerData.videoCoin.GetValue() >= 3)
        {
            Global.Singleton.saveManager.playerData.videoCoin.SetValue(0);
            Global.Singleton.saveManager.ChangeCoin(Global.Singleton.configManager.gameConfig.video_coin.value * 3);
            // 100 and 300 set the size of the coin animation, spawned at the first box's ad award
            // button.
            UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().CoinProdution(300,
                wm.sb.BtnList[0].transform.Find("Ordinary/ADAwardButton").position);
        }
        else
        {
            Global.Singleton.saveManager.playerData.videoCoin.Add(1);
            Global.Singleton.saveManager.ChangeCoin(Global.Singleton.configManager.gameConfig.video_coin.value);
            UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().CoinProdution(100,
                wm.sb.BtnList[0].transform.Find("Ordinary/ADAwardButton").position);
        }
        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.COIN);
    }
    else if (ad_type == WEAPON_AD_TYPE.DIAMOND){
        // Same four-ad cycle for diamonds: 5 for each of the first three, 15 on the fourth.
        if (Global.Singleton.saveManager.playerData.videoDiamond.GetValue() >= 3)
        {
            Global.Singleton.saveManager.playerData.videoDiamond.SetValue(0);
            Global.Singleton.saveManager.ChangeDiamond(15);
            UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().DiamondProdution(15,
                wm.sb.BtnList[0].transform.Find("Ordinary/ADAwardButton").position);
        }
        else
        {
            Global.Singleton.saveManager.playerData.videoDiamond.Add(1);
            Global.Singleton.saveManager.ChangeDiamond(5);
            UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().DiamondProdution(5,
                wm.sb.BtnList[0].transform.Find("Ordinary/ADAwardButton").position);
        }
        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.DIAMOND);
    }
    // Runs after every ad type, so the box panels show the updated video counters.
    wm.sb.RefreshVideoCount();
    },true);
    }
}
