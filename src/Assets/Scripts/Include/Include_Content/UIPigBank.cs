/*
 * Runs a diamond piggy bank: the saved bank value grows during play, a purchase unlocks collecting
 * it, and collecting moves its whole value into diamonds. Event handlers added in OnEnable and
 * removed in OnDisable drive the in-game popups, the Get and Collect buttons, and the give-up
 * flow. Juice ids gathered during a run pile up in juices until the player gives up;
 * ShowDefeatPanel then animates them into a pig and clears the list. OnGameGiveUp stores
 * continuePanelName, which the later switch to the defeated menu needs to know which panel it is
 * leaving.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

public class UIPigBank : MonoBehaviour
{
    public Text bankText;
    public GameObject btnGet;
    public GameObject btnCollect;
    public GameObject btnMain;

    public GameObject mainPanel;
    /// <summary>
    /// Children that ShowMainPanel pops in one after another, in array order.
    /// </summary>
    public Transform[] mainPanelAnimations;
    public RectTransform tipInGame;

    public Text defeatBankText;
    public GameObject defeatPanel;
    public GameObject btnDefeatGet;
    public GameObject btnDefeatCollect;
    public GameObject plate;
    public GameObject more;
    public SkeletonAnimation pig;
    public SkeletonAnimation bigPig;
    public GameObject diamond;
    public Text tipText;
    public Text tipInGameText;

    /// <summary>
    /// Resting local position of the pig, captured in Init; JuiceAnimation moves and scales the
    /// pig, so each defeat run starts again from here.
    /// </summary>
    private Vector3 pigOriginPos;

    /// <summary>
    /// Name of the panel shown when the player gave up; every later PanelSwitch to the defeated
    /// menu leaves from it.
    /// </summary>
    private string continuePanelName;
    /// <summary>
    /// Set while the defeat animation flow is running, so that closing the main panel goes on to
    /// the defeated menu rather than just hiding.
    /// </summary>
    private bool isDefeat = false;
    /// <summary>
    /// Chooses Init or Shutdown in Awake and gates every event subscription except OnGameGiveUp.
    /// </summary>
    private bool enable = false;
    /// <summary>
    /// Juice ids from OnJuiceGet, used as indexes into configManager.juiceConfigs for the plate
    /// images.
    /// </summary>
    private List<int> juices = new List<int>();
    private List<GameObject> plates = new List<GameObject>();
    
    void Awake()
    {
        // Awake runs once per object, so the share button reparenting in Init happens only once
        // even though OnEnable may run many times.
        if (enable)
        {
            Init();
        }
        else
        {
            Shutdown();
        }
    }

    void OnEnable() {
        if (enable)
        {
            // OnClickGet turns the Get button off until a purchase result comes back; showing the
            // panel again gives it back.
            btnGet.GetComponent<Button>().interactable = true;
            EventManager.StartListening(EVENT_TYPE.OnGameStart, OnStartGame);
            EventManager.StartListening(EVENT_TYPE.OnExitToMenu, OnExitToMenu);
            EventManager.StartListening(EVENT_TYPE.OnMainMenuDisable, OnMainMenuDisable);
            EventManager.StartListening(EVENT_TYPE.Purchase_finish, OnPurchaseFinish);
            EventManager.StartListening(EVENT_TYPE.OnCreateLevelReward, OnCreateLevelReward);
            EventManager.StartListening(EVENT_TYPE.OnGameFinishLevel, HideInGameTip);
            EventManager.StartListening(EVENT_TYPE.OnGameFailed, HideInGameTip);
            EventManager.StartListening(EVENT_TYPE.OnJuiceGet, OnJuiceGet);
            EventManager.StartListening(EVENT_TYPE.OnShowHidePigBankMainBtn, OnShowHidePigBankMainBtn);
            EventManager.StartListening(EVENT_TYPE.OnPiggyBankTypeChange, OnPiggyBankTypeChange);
            EventManager.StartListening(EVENT_TYPE.Purchase_failed, OnPurchaseFail);
        }
        // Subscribed outside the enable check, so a give-up always passes through this component's
        // panel routing, even when the bank is off.
        EventManager.StartListening(EVENT_TYPE.OnGameGiveUp, OnGameGiveUp);
    }
    
    void OnDisable()
    {
        // The set of handlers removed here must match OnEnable, or handlers stay registered while
        // the object is disabled.
        if (enable)
        {
            EventManager.StopListening(EVENT_TYPE.OnGameStart, OnStartGame);
            EventManager.StopListening(EVENT_TYPE.OnExitToMenu, OnExitToMenu);
            EventManager.StopListening(EVENT_TYPE.OnMainMenuDisable, OnMainMenuDisable);
            EventManager.StopListening(EVENT_TYPE.Purchase_finish, OnPurchaseFinish);
            EventManager.StopListening(EVENT_TYPE.OnCreateLevelReward, OnCreateLevelReward);
            EventManager.StopListening(EVENT_TYPE.OnGameFinishLevel, HideInGameTip);
            EventManager.StopListening(EVENT_TYPE.OnGameFailed, HideInGameTip);
            EventManager.StopListening(EVENT_TYPE.OnJuiceGet, OnJuiceGet);
            EventManager.StopListening(EVENT_TYPE.OnShowHidePigBankMainBtn, OnShowHidePigBankMainBtn);
            EventManager.StopListening(EVENT_TYPE.OnPiggyBankTypeChange, OnPiggyBankTypeChange);
            EventManager.StopListening(EVENT_TYPE.Purchase_failed, OnPurchaseFail);
        }
        EventManager.StopListening(EVENT_TYPE.OnGameGiveUp, OnGameGiveUp);
    }

    private void Init() {
        // A bankBuyed of 0 marks a fresh save: the bank is seeded with the configured default and
        // bankBuyed becomes -1, so the seeding happens once and the Get button still shows.
        if (Global.Singleton.saveManager.playerData.bankBuyed.GetValue() == 0) {
            Global.Singleton.saveManager.playerData.bank.SetValue(Global.Singleton.configManager.gameConfig.pigbank_default.value);
            Global.Singleton.saveManager.playerData.bankBuyed.SetValue(-1);
            Global.Singleton.saveManager.SaveData();
        }

        // GameObject.Find returns null if this exact hierarchy path is absent, and the lines below
        // would then throw.
        GameObject shareButton = GameObject.Find("Canvas/BasePanel/Panel/DefeatedMenuPanel/ShareButton");

        // The grandparent of defeatBankText is moved under the share button and centered, and the
        // share button's own image and click are switched off, so the defeated menu shows the bank
        // in that spot.
        defeatBankText.transform.parent.parent.SetParent(shareButton.transform);
        defeatBankText.transform.parent.parent.gameObject.SetActive(true);
        defeatBankText.transform.parent.parent.localPosition = Vector3.zero;

        shareButton.GetComponent<Image>().enabled = false;
        shareButton.GetComponent<Button>().enabled = false;

        pigOriginPos = pig.transform.localPosition;

        RefreshBtns();
    }

    private void Shutdown()
    {
        btnMain.SetActive(false);
    }

    private void OnStartGame(object pram) {
        btnMain.SetActive(false);
        // With bankType 2 the coin and diamond counters are hidden by zero scale during play;
        // OnExitToMenu and HideInGameTip set them back to scale one.
        if (Global.Singleton.configManager.bankType == 2)
        {
            GameObject.Find("Canvas/BasePanel/Panel/GoldPanel/Coin").transform.localScale = Vector3.zero;
            GameObject.Find("Canvas/BasePanel/Panel/GoldPanel/Diamond").transform.localScale = Vector3.zero;
        }
    }

    private void OnExitToMenu(object pram) {
        if (Global.Singleton.configManager.bankType == 2) { 
            GameObject.Find("Canvas/BasePanel/Panel/GoldPanel/Coin").transform.localScale = Vector3.one;
            GameObject.Find("Canvas/BasePanel/Panel/GoldPanel/Diamond").transform.localScale = Vector3.one;
        }
    }

    private void OnMainMenuDisable(object pram) {
        btnMain.SetActive(false);
    }

    private void OnPurchaseFinish(object pram) {
        RefreshBtns();
    }

    /// <summary>
    /// Button rule used everywhere: bankBuyed equal to 1 shows the Collect buttons, any other value
    /// shows the Get buttons. It runs at Init and again after each finished purchase.
    /// </summary>
    private void RefreshBtns()
    {
        btnGet.SetActive(Global.Singleton.saveManager.playerData.bankBuyed.GetValue() != 1);
        btnCollect.SetActive(Global.Singleton.saveManager.playerData.bankBuyed.GetValue() == 1);

        btnDefeatGet.SetActive(Global.Singleton.saveManager.playerData.bankBuyed.GetValue() != 1);
        btnDefeatCollect.SetActive(Global.Singleton.saveManager.playerData.bankBuyed.GetValue() == 1);
    }

    private void OnCreateLevelReward(object pram)
    {
        // The payload must be a GameObject; only its position is used, as the place where the
        // reward popups appear.
        GameObject freesliceTemp = (GameObject)pram;
        if (Global.Singleton.configManager.bankType == 2)
        {
            // Pooled "+5" text and coin sprite start flat and pop up, drift up 2 units over 1.2s,
            // fade from 0.3 alpha to zero between 0.8s and 1.2s, and go back to the pool when the
            // fade ends.
            GameObject bank_score = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("score", PREFAB_TYPE.EFFECT);
            bank_score.transform.DOKill();
            bank_score.transform.SetParent(GameObject.Find("Canvas").transform);
            bank_score.transform.localScale = new Vector3(1, 0);
            bank_score.transform.position = freesliceTemp.transform.position;

            Text bank_text = bank_score.GetComponent<Text>();
            bank_text.text = "+5";

            GameObject bank_icon = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("coin", PREFAB_TYPE.SPRITE);
            bank_icon.transform.localScale = new Vector3(1, 0);
            bank_icon.transform.position = freesliceTemp.transform.position + new Vector3(-0.8f, 0.1f, 0);
            bank_icon.transform.DOMove(bank_score.transform.position + new Vector3(-0.8f, 2.1f), 1.2f);
            bank_icon.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);

            bank_text.DOFade(0.3f, 0);
            bank_score.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
            bank_score.transform.DOMove(bank_score.transform.position + new Vector3(0, 2), 1.2f);
            bank_text.DOFade(0, 0.4f).SetDelay(0.8f).OnComplete(() => {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(bank_score, PREFAB_TYPE.EFFECT);
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(bank_icon, PREFAB_TYPE.SPRITE);
            });

            tipInGameText.text = Global.Singleton.saveManager.playerData.bank.GetString();
            // Each reward in this mode adds a 2-diamond effect at the slice position.
            UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().DiamondProdution(2, freesliceTemp.transform.position);

            // Killing with complete first finishes any running slide, so the tip is back at its
            // rest position before pos is read and repeated rewards do not drift further down.
            tipInGame.DOKill(true);
            tipInGame.gameObject.SetActive(true);
            Vector3 pos = tipInGame.localPosition;
            // The tip slides down 234 units in 0.5s, waits, slides back from 1.2s on, then hides.
            tipInGame.DOLocalMove(pos + new Vector3(0, -234), 0.5f, true).SetEase(Ease.OutQuad);
            tipInGame.DOLocalMove(pos + new Vector3(0, 0), 0.5f, true).SetEase(Ease.OutQuad).SetDelay(1.2f).OnComplete(()=> {
                tipInGame.gameObject.SetActive(false);
            });
        }
        else
        {
            // Every other bankType gives a 5-coin effect instead.
            UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().CoinProdution(5, freesliceTemp.transform.position);
        }
    }

    /// <summary>
    /// Subscribed to both level finish and level failure: it hides the tip, refreshes the defeat
    /// bank text and restores the counters hidden in OnStartGame.
    /// </summary>
    private void HideInGameTip(object pram)
    {
        tipInGame.gameObject.SetActive(false);
        defeatBankText.text = Global.Singleton.saveManager.playerData.bank.GetString();
        if (Global.Singleton.configManager.bankType == 2)
        {
            GameObject.Find("Canvas/BasePanel/Panel/GoldPanel/Coin").transform.localScale = Vector3.one;
            GameObject.Find("Canvas/BasePanel/Panel/GoldPanel/Diamond").transform.localScale = Vector3.one;
        }
    }

    private void OnGameGiveUp(object pram) {
        continuePanelName = (string)pram;

        // A new achievement takes priority: the juices from this run are dropped and the
        // achievement panel opens instead of any bank animation.
        if (UIPanelSwitch.instan.amb.IsTheGameGetNewAchiment())
        {
            juices.Clear();
            UIPanelSwitch.instan.PanelSwitch(continuePanelName, UITool.NewAchimentShowPanel, UIAnEnum.fade);
            return;
        }
        
        // The juice animation plays only when the bank is on, at least one juice was collected and
        // bankType is 1; otherwise the defeated menu opens at once.
        if (enable && juices.Count > 0 && Global.Singleton.configManager.bankType == 1)
        {
            ShowDefeatPanel();
        }
        else {
            UIPanelSwitch.instan.PanelSwitch(continuePanelName, UITool.DefeatedMenuPanel, UIAnEnum.fade);
        }
    }

    private void OnJuiceGet(object pram) {
        // The payload must be a boxed int juice id; each juice adds 2 to the bank, and the value
        // is not saved here.
        juices.Add((int)pram);
        Global.Singleton.saveManager.playerData.bank.Add(2);
    }

    private void OnPiggyBankTypeChange(object pram) {
        if (Global.Singleton.configManager.bankType == 2) {
            // Height over width; for example 2340x1080 gives about 2.17, above the 16:9 ratio of
            // 1.78, so the tip is inset by 44 and resized to 210x234.
            float hwR = (float)Screen.height / (float)Screen.width;//屏幕比
            if (hwR > 1.7777778f)
            {
                tipInGame.offsetMin = new Vector2(tipInGame.offsetMin.x + 44, tipInGame.offsetMin.y + 44);
                tipInGame.sizeDelta = new Vector2(210, 234);
            }
        }
    }

    //点击碎片存钱罐按钮
    public void OnClickMainBtn(Transform btn)
    {
        // The panel content and its scale tweens are set up before the panel is shown; the
        // button's name goes into the analytics event.
        ShowMainPanel();
        mainPanel.SetActive(true);

        Global.Singleton.socialAndStats.OnCustomEvent("PiggyBank_" + btn.name);
        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
    }

    public void OnClickMainClose()
    {
        mainPanel.SetActive(false);

        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);

        // When the panel was reached through the defeat animation, closing it goes on to the
        // defeated menu and ends the defeat flow.
        if (isDefeat)
        {
            isDefeat = false;
            OnClickDefeatPanelClose();
        }
    }

    private void OnShowHidePigBankMainBtn(object pram)
    {
        bool show = (bool)pram;
    }

    //获取Payload 碎片存钱罐
    public void OnClickGet()
    {
        // Stops repeat taps while a purchase runs; Purchase_failed turns it back on, and
        // Purchase_finish calls RefreshBtns, which hides it once bankBuyed is 1.
        btnGet.GetComponent<Button>().interactable = false;
        Global.Singleton.iapManager.OnBuyPigBank();
        Global.Singleton.socialAndStats.OnButtonClick("PiggyBank_Buy");
        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
    }

    private void OnPurchaseFail(object pram)
    {
        btnGet.GetComponent<Button>().interactable = true;
    }

    //领取钻石
    public void OnClickCollect()
    {
        CollectBank();
        OnClickMainClose();
        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
    }

    //领取钻石
    private void CollectBank()
    {
        int getnum = 0;
        // The whole bank is moved at once: a bank of 37 adds 37 diamonds, sets the bank to 0 and
        // reports diamonds=37. A bank of zero or less changes nothing, but the event still goes
        // out with 0.
        if (Global.Singleton.saveManager.playerData.bank.GetValue() > 0)
        {
            getnum = Global.Singleton.saveManager.playerData.bank.GetValue();
            Global.Singleton.saveManager.playerData.bank.SetValue(0);
            Global.Singleton.saveManager.ChangeDiamond(getnum);
            UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().DiamondProdution(getnum, bankText.transform.position);

            defeatBankText.text = Global.Singleton.saveManager.playerData.bank.GetString();
        }

        Dictionary<string, object> parame = new Dictionary<string, object>();
        parame.Add("diamonds", getnum);
        Global.Singleton.socialAndStats.OnCustomEvent("PiggyBank_Get", parame);
    }

    private void ShowMainPanel()
    {
        // Same rule as RefreshBtns, for the main panel buttons only.
        btnGet.SetActive(Global.Singleton.saveManager.playerData.bankBuyed.GetValue() != 1);
        btnCollect.SetActive(Global.Singleton.saveManager.playerData.bankBuyed.GetValue() == 1);

        bankText.text = Global.Singleton.saveManager.playerData.bank.GetString();

        for (int i = 0; i < mainPanelAnimations.Length; i++)
        {
            mainPanelAnimations[i].localScale = Vector3.zero;
            // Staggered pop-in: with four entries they start at 0, 0.06, 0.12 and 0.18s.
            mainPanelAnimations[i].DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay(i * 0.06f);
        }
    }

    private void ShowDefeatPanel()
    {
        isDefeat = true;

        defeatPanel.SetActive(true);
        // The defeat buttons and the tip stay hidden until the pig animation ends, and
        // JuiceAnimation then pops them in.
        btnDefeatGet.transform.parent.gameObject.SetActive(false);

        pig.transform.localPosition = pigOriginPos;
        pig.state.ClearTracks();
        pig.state.SetAnimation(0, "animation_mini", true);

        tipText.transform.parent.gameObject.SetActive(false);
        tipText.text = Global.Singleton.saveManager.playerData.bank.GetString();

        // JuiceAnimation reads juices as it builds the plates, so the list must be cleared only
        // after it returns.
        JuiceAnimation();
        juices.Clear();
    }

    private void JuiceAnimation()
    {
        // maxAni caps at 9 for layout and timing, while at most 8 plates are made; with 12 juices,
        // 8 plates use the 9-slot layout and the more marker shows.
        int maxAni = Mathf.Min(9, juices.Count);
        for (int i = 0; i < Mathf.Min(8, maxAni); i++)
        {
            GameObject copy = Instantiate(plate);
            copy.SetActive(true);
            copy.transform.SetParent(plate.transform.parent);
            copy.transform.localScale = Vector3.zero;
            // A juice id with no entry in juiceConfigs makes this lookup fail.
            copy.transform.Find("juice").GetComponent<Image>().sprite = ResourceHelper.LoadSprite(Global.Singleton.configManager.juiceConfigs[juices[i]].image);
            RectTransform freesliceImg = copy.GetComponent<RectTransform>();
            freesliceImg.localPosition = GetJuicePosition(i, maxAni);
            plates.Add(copy);

            Vector3 midPoint = (copy.transform.localPosition + pig.transform.localPosition) / 2;
            // Curved path from the plate to the pig, bent through a midpoint moved sideways by a
            // random amount of up to 120 units.
            Vector3[] path = new Vector3[] { copy.transform.localPosition, midPoint + new Vector3(Random.Range(-120f, 120f), 0), pig.transform.localPosition };

            copy.transform.DOScale(1, 0.2f).SetDelay(i * 0.15f).SetEase(Ease.OutQuad);
            // Plates pop in 0.15s apart and leave one by one after every plate has appeared: with
            // maxAni 3, plate 0 leaves at 0.75s and plate 2 at 1.05s, reaching the pig by 1.45s.
            copy.transform.DOScale(0.3f, 0.4f).SetDelay(i * 0.15f + maxAni * 0.15f + 0.3f).SetEase(Ease.OutQuad);
            copy.transform.DOBlendableRotateBy(new Vector3(0, 0, 360), 0.4f, RotateMode.FastBeyond360).SetDelay(i * 0.1f + maxAni * 0.15f + 0.3f);
            copy.transform.DOLocalPath(path, 0.4f, PathType.CatmullRom).SetDelay(i * 0.15f + maxAni * 0.15f + 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                // Each plate that reaches the pig is destroyed and restarts the diamond burst.
                Destroy(copy);
                ShowDiamondEffect();
            });
        }

        more.SetActive(juices.Count > 8);
        pig.transform.localPosition = pigOriginPos;
        pig.transform.localScale = new Vector3(50, 50, 50);
        // The pig grows from scale 50 to 100 while moving onto bigPig, starting after
        // maxAni*0.3+1.0s (1.9s for three juices), once the plates have arrived.
        pig.transform.DOScale(100, 1.2f).SetDelay(maxAni * 0.3f + 1.0f).SetEase(Ease.OutQuad);
        pig.transform.DOMove(bigPig.transform.position, 1.2f).SetDelay(maxAni * 0.3f + 1.0f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            more.SetActive(false);
            defeatPanel.SetActive(false);
            // The defeat panel is swapped for the main bank panel with the big pig animation, and
            // the tip and each child of the defeat buttons' parent pop in 0.2s apart.
            mainPanel.SetActive(true);
            ShowMainPanel();
            pig.state.ClearTracks();
            pig.state.SetAnimation(0, "animation_big", true);

            tipText.transform.parent.localScale = new Vector3(0, 1);
            tipText.transform.parent.gameObject.SetActive(true);
            tipText.transform.parent.DOScale(1, 0.4f).SetEase(Ease.OutBack);

            btnDefeatGet.transform.parent.gameObject.SetActive(true);
            int index = 0;
            foreach (Transform temp in btnDefeatGet.transform.parent)
            {
                temp.localScale = Vector3.zero;
                temp.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay((index++) * 0.2f);
            }
        }); 
    }

    private void ShowDiamondEffect()
    {
        diamond.SetActive(true);
        // Kills the running tween so that rapid plate arrivals restart the burst from the pig
        // instead of stacking; each run rises one unit over 1.2s and then hides.
        diamond.transform.DOKill();
        diamond.transform.position = pig.transform.position + new Vector3(-0.4f, 1.5f);
        diamond.transform.DOMove(pig.transform.position + new Vector3(-0.4f, 2.5f), 1.2f).OnComplete(() =>
        {
            diamond.SetActive(false);
        });
    }

    public void OnClickDefeatCollect()
    {
        // Collects and then leaves to the defeated menu from the stored continuePanelName.
        CollectBank();
        OnClickDefeatPanelClose();
    }

    public void OnClickDefeatPanelClose()
    {
        defeatPanel.SetActive(false);
        UIPanelSwitch.instan.PanelSwitch(continuePanelName, UITool.DefeatedMenuPanel, UIAnEnum.fade);
    }

    private Vector2 GetJuicePosition(int index, int total)
    {
        // Lays plates out in rows of three, 260 units apart. For total 5, index 3 falls in the
        // last row of two, giving x = (0-0.5)*260 = -130, and index 4 gives 130.
        int indexx = index % 3;
        int indexy = index / 3;

        int totalIndexxy = (total - 1) / 3;

        bool last = indexy == totalIndexxy;
        // Rows that are not the last always count 3 and are centred at -260, 0 and 260; a last row
        // holding one plate sits at x 0.
        int lastRowTotal = last ? (total - 1) % 3 + 1 : 3;
        if (lastRowTotal == 1)
        {
            return new Vector2(0, GetJuicePositionY(indexy, totalIndexxy));
        }
        else if (lastRowTotal % 2 == 0)
        {
            return new Vector2((indexx - 0.5f) * 260, GetJuicePositionY(indexy, totalIndexxy));
        }
        else {
            return new Vector2((indexx - 1) * 260, GetJuicePositionY(indexy, totalIndexxy));
        }
    }

    private float GetJuicePositionY(int row, int rowCount)
    {
        // rowCount is the last row index: one row sits at 0, two rows at 168 and -168, three rows
        // (at most 9 plates) at 336, 0 and -336.
        if (rowCount == 0)
        {
            return 0;
        }
        else if (rowCount == 1)
        {
            return row == 0 ? 168 : -168;
        }
        else
        {
            return (1-row) * 336;
        }
    }

    void Update() {
        
    }
}
