/*
 * Builds and runs the weapon catalogue screen. Instance is the setup step: it caches child UI
 * elements, registers the coin, diamond and unlock listeners, and fills content with paged panels,
 * one set per weapon type, 16 tiles per page, in the order of each type's catalogue entry. Each
 * tile is named by its weapon id, and clicks, equipping, the new-weapon flag and the ad-view
 * counter all use that name to find the weapon again. On enable the menu picks a starting page
 * through SwitchWeaponPanel, which writes the page into the shared UIWeaponScrollView and leaves
 * the scroll position for Update to apply. pichObj holds the currently selected tile.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;

public class UIWeaponMenu : MonoBehaviour, IPointerClickHandler
{
    public GameObject weaponImage;
    public Dictionary<int, GameObject> btnDic = new Dictionary<int, GameObject>();
    [HideInInspector]
    public GameObject pichObj;
    public Text viewText;
    public GameObject viewBtn;
    public Transform content;
    Text explainText;
    [HideInInspector]
    public UIWeaponScrollView sb;
    Image showWeaponImage;
    Transform explainImage;
    Text WeaponNameText;
    List<WeaponConfig> weaponInitial = new List<WeaponConfig>();
    bool isEnable;
    float scrollValue;
    readonly int rareCount = 1;
    readonly int legendCount = 1;
    GameObject freeImageObj;
    GameObject usuallyImageObj;
    int sameTypeCount = 0;
    public Text[] priceTexts;
    readonly int simpleCount = 0;

    /// <summary>
    /// Creates one catalogue page under content and names it Panel_&lt;page&gt;_&lt;type&gt;.
    /// ShowCurrentEquipInfo finds tiles again through this exact name pattern.
    /// </summary>
    GameObject InsPanelFunc(int type, int count)
    {
        GameObject panel = GameObject.Instantiate(ResourceHelper.LoadPrefab("Prefab/UI/", "Panel1"));
        panel.name = "Panel_" + count + "_" + type;        
        panel.transform.SetParent(content, false);
        return panel;
    }

    void InsWeaponFunc()
    {
        // lastType starts at -1, so the first weapon always counts as a new type and opens a
        // panel.
        int lastType = -1;
        int count = 1;
        GameObject panel = null;
        foreach (WeaponConfig wc in Global.Singleton.configManager.weaponConfigs.Values)
        {
            weaponInitial.Add(wc);
        }

        // Bubble sort by the catalogue order of each weapon's type. It swaps only when the order
        // is strictly greater, so weapons of equal order keep their enumeration order.
        // GetPageInType later indexes this same sorted list.
        for (int i = 0; i < weaponInitial.Count; i++)
        {
            for (int j = 0; j < weaponInitial.Count - 1 - i; j++)
            {
                if (Global.Singleton.configManager.weaponCatalogConfigs[weaponInitial[j].type].order > Global.Singleton.configManager.weaponCatalogConfigs[weaponInitial[j + 1].type].order)
                {
                    WeaponConfig temp = weaponInitial[j];
                    weaponInitial[j] = weaponInitial[j + 1];
                    weaponInitial[j + 1] = temp;
                }
            }
        }

        for (int i = 0; i < weaponInitial.Count; i++)
        {
            // sameTypeCount is reset to 0 on the tile that opens a page and is incremented before
            // the check, so each page holds 16 tiles. For example, the 17th weapon of a type
            // (index 16) reaches 16 and opens Panel_2_<type>.
            sameTypeCount++;
            int type = weaponInitial[i].type;
            // The type == lastType test makes a type change fall to the else branch, which
            // restarts at page 1 instead of adding a page to the previous type.
            if (sameTypeCount >= 16 && type == lastType)
            {
                sameTypeCount = 0;
                count++;
                panel = InsPanelFunc(type, count);                
            }
            else if (type != lastType)
            {
                sameTypeCount = 0;
                count = 1;
                panel = InsPanelFunc(type, count);
            }

            // Each tile is named by its weapon id. ClickWeapon, CloseNewImage and WeaponInfo parse
            // that name back with int.Parse.
            GameObject wo = GameObject.Instantiate(weaponImage);
            wo.transform.SetParent(panel.transform);
            wo.transform.localScale = new Vector3(1, 1, 1);
            Transform bg1 = wo.transform.Find("Bg1");
            Transform bg2 = wo.transform.Find("Bg2");
            Image bgIm = bg1.GetComponent<Image>();
            Image bg2Im = bg2.GetComponent<Image>();
            // Background sprites come from the type: WeaponBG<type> for Bg1, and the same name
            // plus "1" for Bg2.
            bgIm.sprite = ResourceHelper.LoadSprite(WeaponBg(type));
            bg2Im.sprite = ResourceHelper.LoadSprite(WeaponBg(type) + "1");
            Image wci = wo.transform.Find("WeaponImageC").GetComponent<Image>();
            wci.sprite = ResourceHelper.LoadSprite(weaponInitial[i].image + "_s");
            wo.name = weaponInitial[i].id.ToString();

            // Locked weapons show Bg2 and a black silhouette. ClickWeapon treats an active Bg2 as
            // locked and does not equip it. The NewImage badge is shown only on unlocked weapons.
            if (!Global.Singleton.saveManager.IsWeaponUnlocked(weaponInitial[i].id))
            {
                bg2.gameObject.SetActive(true);
                wci.color = Color.black;
            }
            else if (Global.Singleton.saveManager.IsNewWeapon(weaponInitial[i].id))
            {
                wo.transform.Find("NewImage").gameObject.SetActive(true);
            }

            // SkillImage marks weapons whose config has a non-zero skill, the same test WeaponInfo
            // uses to show the skill text.
            if (Global.Singleton.configManager.weaponConfigs[weaponInitial[i].id].skill != 0)
            {
                wo.transform.Find("SkillImage").gameObject.SetActive(true);
            }

            lastType = type;
        }
    }

    /// <summary>
    /// Update and LateUpdate read fields assigned here (sb, freeImageObj, usuallyImageObj,
    /// explainImage), so this must have run before they fire. The grid is built before
    /// content.GetChild(5) is read, so by then content must hold at least six panels.
    /// </summary>
    public void Instance()
    {   
        showWeaponImage = transform.Find("ShowWeaponBgImage").Find("ShowWeaponImage").GetComponent<Image>();

        explainText = transform.Find("ExplainText").GetComponent<Text>();
        explainImage = explainText.transform.GetChild(0);
        WeaponNameText = transform.Find("WeaponNameText").GetComponent<Text>();
        sb = transform.Find("WeaponScrollView").GetComponent<UIWeaponScrollView>();
        EventManager.StartListening(EVENT_TYPE.OnUnlockWeapon, UIPanelSwitch.instan.wbe.WeaponUnlock);

        InsWeaponFunc();

        CommonAnimations.UpAndDownAnimation(showWeaponImage.transform);

        EventManager.StartListening(EVENT_TYPE.OnCoinChanged, BtnPanelChanged);
        EventManager.StartListening(EVENT_TYPE.OnDiamondChanged, BtnPanelChanged);

        transform.Find("WeaponScrollView").gameObject.AddComponent<UIWeaponMenuItemAnimation>();
        // The free and the usual image both sit under the VIP diamond button of the third button
        // group. FreeLotteryUIShow switches between them every frame.
        freeImageObj = sb.BtnList[2].transform.Find("VIP").Find("DiamondBuyButton").Find("FreeBtnImage").gameObject;
        usuallyImageObj = sb.BtnList[2].transform.Find("VIP").Find("DiamondBuyButton").Find("UsuallyImage").gameObject;
        UIPanelSwitch.instan.sim.SingWeaponPanel = content.GetChild(5);

        WeaponPrice();
        CommonAnimations.BubbleAnimation(viewBtn.transform);
    }

    /// <summary>
    /// Writes catalogue prices into priceTexts in order: priceTexts[0] gets the price of catalogue
    /// key 1, priceTexts[1] gets key 2, and so on. Every key from 1 up to the array length must
    /// exist.
    /// </summary>
    void WeaponPrice()
    {
        for (int i = 0; i < priceTexts.Length; i++)
        {
            priceTexts[i].text = Global.Singleton.configManager.weaponCatalogConfigs[i + 1].price.ToString();
        }
    }

    /// <summary>
    /// Refreshes the buy hints for the first three catalogue tiers and also handles coin and
    /// diamond change events, whose argument it ignores. For each tier it checks the currency and
    /// whether that tier's panel still holds a locked weapon. If both hold, the buy button shows
    /// its DotImage and bubbles while the ad button's animation is cancelled; otherwise the ad
    /// button bubbles instead.
    /// </summary>
    public void BtnPanelChanged(object parm)
    {
        List<int> vipList = new List<int>();
        // Catalogue key 3 is paid in diamonds and maps to content child 2 and BtnList[2], updating
        // both its VIP and Ordinary variants. Keys 2 and 1 below use coins, follow the same
        // key-minus-one pairing and touch only the Ordinary variant.
        if (Global.Singleton.saveManager.GetDiamond() >= Global.Singleton.configManager.weaponCatalogConfigs[3].price && UIPanelSwitch.instan.wbe.HasLockedWeapon(content.GetChild(2), vipList))
        {           
            sb.BtnList[2].transform.Find("VIP").Find("DiamondBuyButton").Find("UsuallyImage").Find("DotImage").gameObject.SetActive(true);
            sb.BtnList[2].transform.Find("Ordinary").Find("DiamondBuyButton").Find("DotImage").gameObject.SetActive(true);
            CommonAnimations.BubbleAnimation(sb.BtnList[2].transform.Find("Ordinary").Find("DiamondBuyButton"));
            CommonAnimations.BubbleAnimation(sb.BtnList[2].transform.Find("VIP").Find("DiamondBuyButton"));
            CommonAnimations.CancelAnimation(sb.BtnList[2].transform.Find("Ordinary").Find("ADAwardButton"));
            CommonAnimations.CancelAnimation(sb.BtnList[2].transform.Find("VIP").Find("ADAwardButton"));
        }
        else
        {
            sb.BtnList[2].transform.Find("VIP").Find("DiamondBuyButton").Find("UsuallyImage").Find("DotImage").gameObject.SetActive(false);
            sb.BtnList[2].transform.Find("Ordinary").Find("DiamondBuyButton").Find("DotImage").gameObject.SetActive(false);
            CommonAnimations.CancelAnimation(sb.BtnList[2].transform.Find("Ordinary").Find("DiamondBuyButton"));
            CommonAnimations.CancelAnimation(sb.BtnList[2].transform.Find("VIP").Find("DiamondBuyButton"));
            CommonAnimations.BubbleAnimation(sb.BtnList[2].transform.Find("Ordinary").Find("ADAwardButton"));
            CommonAnimations.BubbleAnimation(sb.BtnList[2].transform.Find("VIP").Find("ADAwardButton"));
        }

        List<int> rareList = new List<int>();
        if (Global.Singleton.saveManager.GetCoin() >= Global.Singleton.configManager.weaponCatalogConfigs[2].price && UIPanelSwitch.instan.wbe.HasLockedWeapon(content.GetChild(1), rareList))
        {
            sb.BtnList[1].transform.Find("Ordinary").Find("GoldBuyButton").Find("DotImage").gameObject.SetActive(true);
            CommonAnimations.BubbleAnimation(sb.BtnList[1].transform.Find("Ordinary").Find("GoldBuyButton"));
            CommonAnimations.CancelAnimation(sb.BtnList[1].transform.Find("Ordinary").Find("ADAwardButton"));
            
        }
        else
        {
            sb.BtnList[1].transform.Find("Ordinary").Find("GoldBuyButton").Find("DotImage").gameObject.SetActive(false);
            CommonAnimations.CancelAnimation(sb.BtnList[1].transform.Find("Ordinary").Find("GoldBuyButton"));
            CommonAnimations.BubbleAnimation(sb.BtnList[1].transform.Find("Ordinary").Find("ADAwardButton"));
        }

        List<int> simpleList = new List<int>();
        if (Global.Singleton.saveManager.GetCoin() >= Global.Singleton.configManager.weaponCatalogConfigs[1].price && UIPanelSwitch.instan.wbe.HasLockedWeapon(content.GetChild(0), simpleList))
        {
            sb.BtnList[0].transform.Find("Ordinary").Find("GoldBuyButton").Find("DotImage").gameObject.SetActive(true);
            CommonAnimations.BubbleAnimation(sb.BtnList[0].transform.Find("Ordinary").Find("GoldBuyButton"));
            CommonAnimations.CancelAnimation(sb.BtnList[0].transform.Find("Ordinary").Find("ADAwardButton"));
        }
        else
        {
            sb.BtnList[0].transform.Find("Ordinary").Find("GoldBuyButton").Find("DotImage").gameObject.SetActive(false);
            CommonAnimations.CancelAnimation(sb.BtnList[0].transform.Find("Ordinary").Find("GoldBuyButton"));
            CommonAnimations.BubbleAnimation(sb.BtnList[0].transform.Find("Ordinary").Find("ADAwardButton"));
        }
    }

    /// <summary>
    /// scrollValue is applied here, on the next Update after SwitchWeaponPanel sets isEnable, and
    /// only once per switch.
    /// </summary>
    void Update()
    {
        if (isEnable)
        {
            sb.sb.value = scrollValue;
            isEnable = false;
        }

        // The free-lottery image shows only when a free lottery is available, the player is VIP
        // and wbe.isThirdlyClose is true; in every other case the usual image shows.
        if (UIPanelSwitch.instan.TI.isFreeLottery && UIPanelSwitch.instan.isVip)
        {
            FreeLotteryUIShow(UIPanelSwitch.instan.wbe.isThirdlyClose);
        }
        else
        {
            FreeLotteryUIShow(false);
        }
    }

    void FreeLotteryUIShow(bool freeLottery)
    {
        freeImageObj.SetActive(freeLottery);
        usuallyImageObj.SetActive(!freeLottery);
    }

    string WeaponBg(int type)
    {
        return "WeaponBG" + type;
    }

    Transform WeaponImagePanel(int type)
    {
        return content.Find("Panel" + type);
    }

    /// <summary>
    /// Routes clicks by the tag of the object under the pointer. Weapon tiles go to ClickWeapon.
    /// Package items, named "p" plus the package id by UIWeaponPackage, lose their first character
    /// and the rest is parsed as the id, so "p12" buys package 12. Objects with neither tag are
    /// ignored.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log(eventData.pointerEnter.name);
        if (eventData.pointerEnter.CompareTag("Weapon"))
        {
            GameObject pointerEnter = eventData.pointerEnter.gameObject;
            ClickWeapon(pointerEnter);
        }
        if (eventData.pointerEnter.CompareTag("Package"))
        {
            GameObject pointerEnter = eventData.pointerEnter.gameObject;
            Global.Singleton.iapManager.OnBuyPackage(int.Parse(pointerEnter.name.Remove(0, 1)));
        }
    }

    /// <summary>
    /// Moves the selection highlight (PichImage) from pichObj to the clicked tile. Leaving the old
    /// tile also clears its new-weapon badge and save flag. An unlocked tile (Bg2 inactive) is
    /// equipped at once. The info area is then refreshed for the clicked weapon, whether it is
    /// locked or not.
    /// </summary>
    public void ClickWeapon(GameObject pointerEnter)
    {
        if (pichObj != null)
        {
            pichObj.transform.Find("PichImage").gameObject.SetActive(false);
            CloseNewImage();
        }

        pointerEnter.transform.Find("PichImage").gameObject.SetActive(true);
        pichObj = pointerEnter;
        GameObject go = pointerEnter.transform.Find("NewImage").gameObject;
        
        if (!pointerEnter.transform.Find("Bg2").gameObject.activeSelf)
        {
            Global.Singleton.saveManager.SetWeaponEquiped(int.Parse(pointerEnter.name));
        }
        WeaponInfo(GetWC(int.Parse(pointerEnter.name)));

        Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
    }

    /// <summary>
    /// Leaving the menu also clears the new-weapon flag of the selected tile, so a viewed weapon
    /// stops counting as new even if no other tile was clicked.
    /// </summary>
    void OnDisable()
    {
        if(pichObj != null)
        {
            CloseNewImage();
        }
    }

    /// <summary>
    /// The equipped weapon is selected first. Then the first matching case picks the page: a free
    /// lottery after the first level opens page 1. Failing that, new weapons open the type with the
    /// most of them. Failing that, if some tier can be bought, it opens diamond tier 3 (or a free
    /// VIP lottery), else coin tier 2 if affordable, else tier 1. Failing all of these, it opens
    /// the equipped weapon's type.
    /// </summary>
    void OpenWeaponMenu()
    {
        ShowCurrentEquipInfo(GetWC(Global.Singleton.saveManager.GetWeaponEquiped()));

        BtnPanelChanged(null);
        if(Global.Singleton.saveManager.IsFreeWeaponLottery()&&Global.Singleton.saveManager.IsFinishFirstLevel())
        {
            SwitchWeaponPanel(1);
        }
        else if (Global.Singleton.saveManager.playerData.newEquipWeapons.Count != 0)
        {
            SwitchNewWeaponPanel();
        }
        else if (IsMeetLotteryConditions())
        {
            if (Global.Singleton.saveManager.GetDiamond() >= Global.Singleton.configManager.weaponCatalogConfigs[3].price || (UIPanelSwitch.instan.TI.isFreeLottery && UIPanelSwitch.instan.isVip))
            {
                SwitchWeaponPanel(Global.Singleton.configManager.weaponCatalogConfigs[3].order);
            }
            else if (Global.Singleton.saveManager.GetCoin() >= Global.Singleton.configManager.weaponCatalogConfigs[2].price)
            {
                SwitchWeaponPanel(Global.Singleton.configManager.weaponCatalogConfigs[2].order);
            }
            else
            {
                SwitchWeaponPanel(Global.Singleton.configManager.weaponCatalogConfigs[1].order);
            }
        }
        else
        {
            EquipWeaponShow(GetWC(Global.Singleton.saveManager.GetWeaponEquiped()));
        }
    }

    /// <summary>
    /// True when at least one tier is both affordable and still has a locked weapon in its panel.
    /// Tiers 1 and 2 are checked against coins; tier 3 against diamonds or a free VIP lottery. The
    /// tiers are matched to content children 0, 1 and 2 in creation order.
    /// </summary>
    public bool IsMeetLotteryConditions()
    {
        List<int> simpleList = new List<int>();
        List<int> rareList = new List<int>();
        List<int> vipList = new List<int>();
        return ((Global.Singleton.saveManager.GetCoin() >= Global.Singleton.configManager.weaponCatalogConfigs[1].price && UIPanelSwitch.instan.wbe.HasLockedWeapon(content.GetChild(0), simpleList)) ||
            (Global.Singleton.saveManager.GetCoin() >= Global.Singleton.configManager.weaponCatalogConfigs[2].price && UIPanelSwitch.instan.wbe.HasLockedWeapon(content.GetChild(1), rareList)) ||
           ((Global.Singleton.saveManager.GetDiamond() >= Global.Singleton.configManager.weaponCatalogConfigs[3].price || (UIPanelSwitch.instan.TI.isFreeLottery && UIPanelSwitch.instan.isVip)) && UIPanelSwitch.instan.wbe.HasLockedWeapon(content.GetChild(2), vipList)));
    }

    /// <summary>
    /// Needs pichObj to be non-null; both callers check this first.
    /// </summary>
    void CloseNewImage()
    {
        pichObj.transform.Find("NewImage").gameObject.SetActive(false);
        Global.Singleton.saveManager.RemoveNewWeapon(int.Parse(pichObj.name));
    }

    /// <summary>
    /// Clears all four DotImage hints before OpenWeaponMenu calls BtnPanelChanged to set them
    /// again, and refreshes the ad counters for the current page.
    /// </summary>
    void OnEnable()
    {
        sb.BtnList[2].transform.Find("VIP").Find("DiamondBuyButton").Find("UsuallyImage").Find("DotImage").gameObject.SetActive(false);
        sb.BtnList[2].transform.Find("Ordinary").Find("DiamondBuyButton").Find("DotImage").gameObject.SetActive(false);
        sb.BtnList[1].transform.Find("Ordinary").Find("GoldBuyButton").Find("DotImage").gameObject.SetActive(false);
        sb.BtnList[0].transform.Find("Ordinary").Find("GoldBuyButton").Find("DotImage").gameObject.SetActive(false);
        sb.RefreshVideoCount();
        OpenWeaponMenu();
    }

    void EquipWeaponShow(WeaponConfig wc)
    {       
        SwitchWeaponPanel(Global.Singleton.configManager.weaponCatalogConfigs[wc.type].order);
    }

    /// <summary>
    /// Returns the 1-based page of a weapon within its type, using the sorted list and the
    /// 16-per-page rule of InsWeaponFunc. For example, the 20th weapon of a type (index 19) gives
    /// 19 / 16 + 1 = 2. An id not found in the type gives FindIndex -1, which integer division
    /// turns into page 1.
    /// </summary>
    public int GetPageInType(int id, int type)
    {
        return weaponInitial.FindAll(w => w.type == type).FindIndex(w => w.id == id) / 16 + 1;
    }

    /// <summary>
    /// Shows the weapon's info and moves the highlight to its tile, found by the
    /// Panel_&lt;page&gt;_&lt;type&gt; name and then by the id name. Unlike ClickWeapon, it does
    /// not clear any new-weapon flag.
    /// </summary>
    void ShowCurrentEquipInfo(WeaponConfig wc)
    {
        WeaponInfo(wc);
        int num = GetPageInType(wc.id, wc.type);
        Transform weapon = content.Find("Panel_" + num + "_" + wc.type).Find(wc.id.ToString());

        if (pichObj != null)
        {
            pichObj.transform.Find("PichImage").gameObject.SetActive(false);
        }
        pichObj = weapon.gameObject;
        weapon.Find("PichImage").gameObject.SetActive(true);
    }

    /// <summary>
    /// Opens the page of the type with the most newly equipped weapons. weaponCount holds one
    /// [type, count] pair per type, from 1 to the largest catalogue key, indexed by type - 1, so
    /// every new weapon's type must lie in that range. After the ascending sort by count, the last
    /// pair has the highest count. For example, new weapons of types 2, 2 and 3 give counts 2 and
    /// 1, so type 2 wins. List.Sort is unstable, so equal counts have no defined winner.
    /// </summary>
    void SwitchNewWeaponPanel()
    {
        List<List<int>> weaponCount = new List<List<int>>();
        for (int i = 0; i < Enumerable.Max(Global.Singleton.configManager.weaponCatalogConfigs.Keys); i++)
        {
            weaponCount.Add(new List<int>());
            weaponCount[weaponCount.Count - 1].Add(i + 1);
            weaponCount[weaponCount.Count - 1].Add(0);
        }

        for (int i = 0; i < Global.Singleton.saveManager.playerData.newEquipWeapons.Count; i++)
        {
            
            int newId = Global.Singleton.saveManager.playerData.newEquipWeapons[i];
            int newType = Global.Singleton.configManager.weaponConfigs[newId].type;

            weaponCount[newType - 1][1]++;
            
        }        
        weaponCount.Sort((x, y) => x[1].CompareTo(y[1]));

        SwitchWeaponPanel(Global.Singleton.configManager.weaponCatalogConfigs[weaponCount[weaponCount.Count - 1][0]].order);
    }

    /// <summary>
    /// Takes a 1-based catalogue order and converts it to a 0-based page: order 3 gives page 2 and
    /// scroll value 2 * 0.2 = 0.4. The previously highlighted dot (whitedot0) is turned back to
    /// whitedot1 before the new one is highlighted. It then updates the title and sets isEnable so
    /// Update applies scrollValue.
    /// </summary>
    void SwitchWeaponPanel(int id)
    {
        id = id - 1;
        scrollValue = id * sb.dimensions;
        sb.page = id;
        sb.BtnList[id].SetActive(true);

        for (int i = 0; i < sb.images.Count; i++)
        {
            if (sb.images[i].GetComponent<Image>().sprite.name == "whitedot0")
            {
                sb.images[i].GetComponent<Image>().sprite = ResourceHelper.LoadSprite("whitedot1");
                break;
            }
        }
        sb.images[id].GetComponent<Image>().sprite = ResourceHelper.LoadSprite("whitedot0");
        sb.TypeNameCut();
        isEnable = true;
    }

    WeaponConfig GetWC(int id)
    {
        return Global.Singleton.configManager.weaponConfigs[id];
    }

    /// <summary>
    /// Places the explain icon at x = -(text width / 2) - 30, so a 200-wide text puts it at -130.
    /// </summary>
    void LateUpdate()
    {
        explainImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(explainText.transform.GetComponent<RectTransform>().rect.width / 2 * -1f - 30, 0);
    }

    /// <summary>
    /// Fills the large preview with the image name plus "_l". Unlocked: translated name, white
    /// tint, skill description only when skill is non-zero, and no view button. Locked: name
    /// cleared, black tint, no skill text, and only type 5 weapons show the view button with a
    /// views/required progress text.
    /// </summary>
    public void WeaponInfo(WeaponConfig wc)
    {
        showWeaponImage.sprite = ResourceHelper.LoadSprite(wc.image + "_l");
        if (Global.Singleton.saveManager.IsWeaponUnlocked(wc.id))
        {
            WeaponNameText.text = Global.Singleton.langManager.GetTranslation(wc.desc);
            showWeaponImage.color = Color.white;

            if (wc.skill != 0)
            {
                explainText.gameObject.SetActive(true);
                explainText.text = Global.Singleton.langManager.GetTranslation(Global.Singleton.configManager.skillConfigs[wc.skill].desc);
            }
            else
            {
                explainText.gameObject.SetActive(false);
            }

            viewBtn.SetActive(false);
        }
        else
        {
            if (wc.type == 5)
            {
                viewBtn.SetActive(true);
                // The view count is read for the selected tile pichObj, not for wc, so pichObj
                // must already be this weapon's tile.
                viewText.text = Global.Singleton.saveManager.GetAdWeaponViewCount(int.Parse(pichObj.name)) + "/" +
                    Global.Singleton.configManager.weaponConfigs[wc.id].adunlock;
            }
            else
            {
                viewBtn.SetActive(false);
            }
            explainText.gameObject.SetActive(false);
            WeaponNameText.text = string.Empty;
            showWeaponImage.color = Color.black;
        }
    }

}
