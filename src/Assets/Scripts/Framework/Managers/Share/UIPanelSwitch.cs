/*
 * Keeps a registry of the menu panels under this object's third child and switches them on and off
 * by name, either at once or behind a full-screen fade. Awake caches panel components and sets VIP
 * button visibility. Start adapts the layout to the screen's aspect ratio, fills the name-to-panel
 * registry and builds the reusable fade tween, so the switching methods depend on Start having
 * run. OpenMenu and OpenNextMenu record which panel opened which, so that a later call with a null
 * target returns to that panel. Each frame, Update enlarges the tagged button under the pointer,
 * and OnDisable settles some player data and saves it.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
 
 

public class UIPanelSwitch : MonoBehaviour
{
    public Action StartFlick;

    public Action EndFlick;

    public float switchTime = 0.3f;

    [HideInInspector]
    public bool isFirstOpenSinginMenu = true;

    private bool isSwitchPanel = true;

    [HideInInspector]
    public UISucceedMenu usm;

    [HideInInspector]
    public Image fadeImage;

    /// <summary>
    /// Filled in Start from the children of the third child, keyed by GameObject name; two children
    /// with the same name make Add throw, and looking up a name that is not present throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<string, GameObject> menuPanel = new Dictionary<string, GameObject>();

    /// <summary>
    /// Set in Awake to the most recently awakened instance, as a static handle for other code.
    /// </summary>
    public static UIPanelSwitch instan;
    public GameObject levelSettingObj;
    public GameObject goldObj;

    public GameObject BackGround1;

    public GameObject BackGround2;

    [HideInInspector]
    public UIWeaponMenuButtonEvent wbe;

    [HideInInspector]
    public UIWeaponMenu wm;

    //当前装备的武器
    [HideInInspector]
    public int currentEquipWeapon;

    //是否是试穿武器
    [HideInInspector]
    public bool isTryOutWeapon;

    [HideInInspector]
    //试穿的武器
    public int TryOutWeapon;

    [HideInInspector]
    public bool isVip;

    // 免费续命一次
    [HideInInspector]
    public bool isFreeContinue = true;

    [HideInInspector]
    public UIAchimentMenuButtonEvent amb;

    [HideInInspector]
    public TimeIntercept TI;

    /// <summary>
    /// Found by name in Start; PanelSwitch turns it off during a fade to block input, and Update
    /// skips button animation while it is inactive.
    /// </summary>
    private GameObject eventSystem;

    [HideInInspector]
    public Tween fadeTw;

    public Transform btntran;

    [HideInInspector]
    public string preSwitchMenuName;

    private RectTransform panelRoot;

    /// <summary>
    /// Reused by TransformPointEnt on every frame, so a raycast does not allocate a new list.
    /// </summary>
    private List<RaycastResult> raycastResults = new List<RaycastResult>();

    /// <summary>
    /// OpenMenuClosePre hides every object in this list and then empties it.
    /// </summary>
    private List<GameObject> openObjs = new List<GameObject>();

    //记录一个按键 key是打开的菜单 value 是关闭的菜单
    private Dictionary<string, string> nextMenuDic = new Dictionary<string, string>();

    [HideInInspector]
    public UIMainMenuButtonEvent Mbe;

    [HideInInspector]
    public UISIngInMenu sim;

    [HideInInspector]
    public float DailyFreeLotteryCD;

    [HideInInspector]
    public int coinCountGoldLevel;

    public GameObject[] vipBefore;

    public GameObject[] vipLater;

    private void Awake()
    {
        instan = this;

        // GetChild(2) is taken to be the panel container, so the order of this object's children
        // matters.
        wm = transform.GetChild(2).Find(UITool.WeaponBarMenuPanel).GetComponent<UIWeaponMenu>();
        wbe = transform.GetChild(2).Find(UITool.WeaponBarMenuPanel).GetComponent<UIWeaponMenuButtonEvent>();

        amb = transform.GetChild(2).Find(UITool.AchimentMenuPanel).GetComponent<UIAchimentMenuButtonEvent>();

        Mbe = transform.GetChild(2).Find(UITool.MainMenuPanel).GetComponent<UIMainMenuButtonEvent>();

        panelRoot = transform.Find("Panel").GetComponent<RectTransform>();
        sim= transform.GetChild(2).Find(UITool.SingInMenuPanel).GetComponent<UISIngInMenu>();

        amb.Init();

        VipBtnSwitch();

        TI = GetComponent<TimeIntercept>();
    }

    private void Start()
    {
        // Height over width, e.g. 1920x1080 gives 1.777…, and 2340x1080 gives about 2.17, which is
        // taller than 16:9 and takes the first branch.
        float WHrate = Screen.height / (float)Screen.width;
        if (WHrate > 1.7777778f)
        {
            panelRoot.offsetMin = new Vector2(panelRoot.offsetMin.x, panelRoot.offsetMin.y);
            // Lowers the panel root's top edge by 44 units on screens taller than 16:9.
            panelRoot.offsetMax = new Vector2(panelRoot.offsetMax.x, panelRoot.offsetMax.y - 44);
        }

        //4:3
        if (Mathf.Abs(WHrate - 1.33333337f) < 0.1f)
        {
            // Ratios within 0.1 of 4:3 take this branch, e.g. 2048x1536 gives 1.333; matching
            // height keeps the 1920-unit-tall layout fitted to the screen height.
            transform.parent.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            // The width becomes 1080 * WHrate, i.e. 1440 at 4:3, and the height is kept.
            transform.Find("Panel").Find("WeaponBarMenuPanel").Find("WeaponScrollView").GetComponent<RectTransform>().sizeDelta = new Vector2(1080 * WHrate, transform.Find("Panel").Find("WeaponBarMenuPanel").Find("WeaponScrollView").GetComponent<RectTransform>().sizeDelta.y);
            transform.Find("Panel").Find("WeaponBarMenuPanel").Find("WeaponScrollView").Find("Viewport").GetComponent<RectTransform>().sizeDelta = new Vector2(1080 * WHrate, transform.Find("Panel").Find("WeaponBarMenuPanel").Find("WeaponScrollView").Find("Viewport").GetComponent<RectTransform>().sizeDelta.y);
            //设置布局左右间距
            transform.Find("Panel").Find("WeaponBarMenuPanel").Find("WeaponScrollView").Find("Viewport").Find("Content").GetComponent<GridLayoutGroup>().padding.left = 360;
            transform.Find("Panel").Find("WeaponBarMenuPanel").Find("WeaponScrollView").Find("Viewport").Find("Content").GetComponent<GridLayoutGroup>().padding.right = 360;
            //单位间距
            transform.Find("Panel").Find("WeaponBarMenuPanel").Find("WeaponScrollView").Find("Viewport").Find("Content").GetComponent<GridLayoutGroup>().spacing = new Vector2(270, 20);

            transform.Find("BackGround1").GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            transform.Find("BackGround1").GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            // Centred and scaled to 1440 by 2560 at 4:3, so the backgrounds cover the wider
            // screen.
            transform.Find("BackGround1").GetComponent<RectTransform>().sizeDelta = new Vector2(1080 * WHrate, 1920 * WHrate);


            transform.Find("BackGround2").GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            transform.Find("BackGround2").GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            transform.Find("BackGround2").GetComponent<RectTransform>().sizeDelta = new Vector2(1080 * WHrate, 1920 * WHrate);
            GameObject.Find("game").transform.Find("bottom").GetComponent<SpriteRenderer>().sprite = ResourceHelper.LoadSprite("pic_game_bottom_ipad");
            transform.Find("Panel").transform.Find(UITool.DefeatedMenuPanel).Find("ScoreBGImage").GetComponent<Image>().sprite = ResourceHelper.LoadSprite("bg_over_ipad");
            transform.Find("Panel").transform.Find(UITool.DefeatedMenuPanel).Find("ScoreBGImage").GetComponent<Image>().SetNativeSize();
            Camera.main.orthographicSize = 9.6f;
        }
        // Registers every panel by name; all later lookups in OpenMenu, OpenNextMenu and
        // PanelSwitch go through this dictionary.
        for (int i = 0; i < transform.GetChild(2).childCount; i++)
        {
            menuPanel.Add(transform.GetChild(2).GetChild(i).name, transform.GetChild(2).GetChild(i).gameObject);
        }

        // Called only after the registry is filled.
        wm.Instance();

        usm = transform.GetChild(2).Find(UITool.SucceedMenuPanel).GetComponent<UISucceedMenu>();

        fadeImage = transform.Find("FadeImage").GetComponent<Image>();

        eventSystem = GameObject.Find("EventSystem");

        // Fades fadeImage to full opacity over switchTime; it is paused and kept alive so
        // PanelSwitch can play it forward and backward many times.
        fadeTw = fadeImage.DOFade(1, switchTime).SetEase(Ease.OutCirc);
        fadeTw.Pause();
        fadeTw.SetAutoKill(false);
    }

    public void VipBtnSwitch()
    {
        // When vip_open is 0 the VIP objects are left as they are.
        if (TSingleton<Global>.Singleton.configManager.gameConfig.vip_open.value == 0)
        {
            return;
        }
        // vipBefore objects are shown to non-VIP players and vipLater objects to VIP players.
        bool isActive = isVip;
        for (int i = 0; i < vipBefore.Length; i++)
        {
            vipBefore[i].SetActive(!isActive);
        }
        for (int i = 0; i < vipLater.Length; i++)
        {
            vipLater[i].SetActive(isActive);
        }
    }

    /// <summary>
    /// Shows the target without hiding the current panel and records current as the target's return
    /// panel; with a null target, the panel recorded for current is opened, which throws if none
    /// was recorded.
    /// </summary>
    public void OpenMenu(string currentPanelName, string targetPanelName)
    {
        if (targetPanelName == null)
        {
            targetPanelName = nextMenuDic[currentPanelName];
        }

        menuPanel[targetPanelName].SetActive(true);
        // Overwrites any earlier entry, so the most recent opener becomes the return panel.
        if (!nextMenuDic.ContainsKey(targetPanelName))
            nextMenuDic.Add(targetPanelName, currentPanelName);
        else
            nextMenuDic[targetPanelName] = currentPanelName;
    }

    public void OpenMenuClosePre(string targetPanel)
    {
        for (int i = 0; i < openObjs.Count; i++)
        {
            openObjs[i].SetActive(false);
        }
        openObjs.Clear();

        menuPanel[targetPanel].SetActive(true);
    }

    /// <summary>
    /// Works like OpenMenu, but also hides the current panel; a target that is already active is
    /// not reactivated.
    /// </summary>
    public void OpenNextMenu(string currentPanelName, string targetPanelName = null)
    {

        if (targetPanelName == null)
        {
            targetPanelName = nextMenuDic[currentPanelName];
        }

        menuPanel[currentPanelName].SetActive(false);

        if (!menuPanel[targetPanelName].activeSelf)
        {
            menuPanel[targetPanelName].SetActive(true);
        }

        if (!nextMenuDic.ContainsKey(targetPanelName))
            nextMenuDic.Add(targetPanelName, currentPanelName);
        else
            nextMenuDic[targetPanelName] = currentPanelName;
    }

    /// <summary>
    /// Does not update nextMenuDic. With FadeIn, input is blocked, the screen fades to opaque, the
    /// panels are swapped while hidden and the fade plays back; any other value swaps the panels at
    /// once.
    /// </summary>
    public void PanelSwitch(string currentPanelName, string targetPanelName, UIAnEnum UIAn = UIAnEnum.nll)
    {
        if (UIAn == UIAnEnum.FadeIn)
        {
            eventSystem.SetActive(false);
            fadeTw.PlayForward();
            // The callback is set on the shared tween on every call, replacing the one from the
            // previous switch.
            fadeTw.OnComplete(() =>
            {
                eventSystem.SetActive(true);
                menuPanel[currentPanelName].SetActive(false);
                menuPanel[targetPanelName].SetActive(true);
                fadeTw.PlayBackwards();
            });
        }
        else
        {
            menuPanel[currentPanelName].SetActive(false);
            menuPanel[targetPanelName].SetActive(true);
        }
    }

    /// <summary>
    /// Restores the real equipped weapon if a trial weapon was in use, turns four or more juices
    /// into 5 coins by clearing the list, and then saves.
    /// </summary>
    private void OnDisable()
    {
        if (isTryOutWeapon)
        {
            TSingleton<Global>.Singleton.saveManager.playerData.weaponequiped.SetValue(currentEquipWeapon);
        }

        if (TSingleton<Global>.Singleton.saveManager.playerData.juices.Count >= 4)
        {
            TSingleton<Global>.Singleton.saveManager.playerData.juices.Clear();
            TSingleton<Global>.Singleton.saveManager.playerData.coin.Add(5);
        }

        TSingleton<Global>.Singleton.saveManager.SaveData();
    }

    private Transform item;

    private bool isBackPlay;

    private void Update()
    {
        if (!eventSystem.activeSelf)
            return;

        Transform temp = TransformPointEnt();

        // When the pointer moves straight from one button to another, the old button shrinks and
        // the new one grows.
        if (temp != null && temp != this.item)
        {
            if (this.item != null)
            {
                BtnAnimBack(this.item);
            }
            this.item = temp;
            BtnAnim(this.item);
            isBackPlay = true;
        }
        else if (temp == null && isBackPlay)
        {
            BtnAnimBack(this.item);
            isBackPlay = false;
            this.item = null;
        }

        // Once no finger is down, the highlighted button is released.
        if (Input.touchCount <= 0 && this.item != null)
        {
            BtnAnimBack(this.item);
            isBackPlay = false;
            this.item = null;
        }
    }

    /// <summary>
    /// The parameter order is reversed: actionA runs for VIP players and actionB for everyone else.
    /// </summary>
    public void VipBtn(Action actionB, Action actionA)
    {
        if (isVip)
        {
            actionA();
        }
        else
        {
            actionB();
        }
    }

    public void BtnAnim(Transform btn)
    {
        // The two-argument Vector3 sets z to 0, so only x and y reach 1.2, over 0.1 seconds.
        btn.DOScale(new Vector3(1.2f, 1.2f), 0.1f).SetEase(Ease.Linear);
    }

    public void BtnAnimBack(Transform btn)
    {
        btn.DOScale(Vector3.one, 0.1f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Raycasts the UI at the pointer position and returns the first hit tagged ButtonTag;
    /// EventSystem sorts the hits front to back, or null is returned if none match.
    /// </summary>
    private Transform TransformPointEnt()
    {
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = Input.mousePosition;

        raycastResults.Clear();

        EventSystem.current.RaycastAll(data, raycastResults);
        
        for (int i = 0; i < raycastResults.Count; i++)
        {
            if (raycastResults[i].gameObject.CompareTag("ButtonTag"))
            {
                return raycastResults[i].gameObject.transform;
            }
        }

        return null;
    }
}
