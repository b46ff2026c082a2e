// The weapon menu (WeaponBarMenuPanel) and the box draw (WeaponLotteryPanel): tile pages, box buttons, ad buttons, packages, reels.
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// Builds the weapon menu first and the lottery panel second. The dot loop must fill sv.BtnList
    /// before the box loop, because the box loop takes box N's panel from BtnList[N-1] and later
    /// steps use BtnList[2] for the VIP layouts.
    /// </summary>
    static partial void BuildWeaponMenus()
    {
        GameObject menu = Menu("WeaponBarMenuPanel");
        UIWeaponMenu wm = menu.GetComponent<UIWeaponMenu>();
        UIWeaponMenuButtonEvent wbe = menu.GetComponent<UIWeaponMenuButtonEvent>();

        Path(menu, "ShowWeaponBgImage/ShowWeaponImage").AddComponent<Image>();
        Child(Child(menu, "ExplainText", typeof(Text)), "Icon", typeof(Image));
        Child(menu, "WeaponNameText", typeof(Text));
        Path(menu, "NotSufficientFundsHint/Image").SetActive(false);

        // pages: a scroll view whose content gets one page per catalog type; 7 dots, a button panel per page
        GameObject scroll = Child(menu, "WeaponScrollView", typeof(ScrollRect));
        GameObject content = Path(scroll, "Viewport/Content");
        content.AddComponent<GridLayoutGroup>();
        ScrollRect scrollRect = scroll.GetComponent<ScrollRect>();
        // The ScrollRect is pointed at the same Content object that gets the grid layout and,
        // later, UIWeaponPackage.
        scrollRect.content = (RectTransform)content.transform;
        UIWeaponScrollView sv = scroll.AddComponent<UIWeaponScrollView>();
        // One Scrollbar object is stored in sv.sb and also set as the ScrollRect's horizontal
        // scrollbar.
        sv.sb = Child(scroll, "Scrollbar Horizontal", typeof(Scrollbar)).GetComponent<Scrollbar>();
        scrollRect.horizontalScrollbar = sv.sb;
        // a page is the screen's width: the view shows one, the content holds the seven
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(Screen.width, 800);
        ((RectTransform)content.transform).sizeDelta = new Vector2(7 * Screen.width, 800);
        sv.typeNameText = Child(menu, "TypeNameText", typeof(Text)).GetComponent<Text>();
        GameObject dots = Child(menu, "Dots");
        // Index i pairs Dot(i+1) with BtnPanel(i+1). Every panel starts hidden, and the rest of
        // the build reaches a page's buttons through these indexes.
        for (int i = 0; i < 7; i++)
        {
            Image dot = Child(dots, "Dot" + (i + 1), typeof(Image)).GetComponent<Image>();
            dot.sprite = ResourceHelper.LoadSprite("whitedot1");
            sv.images.Add(dot);
            sv.BtnList.Add(Child(menu, "BtnPanel" + (i + 1)));
            sv.BtnList[i].SetActive(false);
        }
        wm.content = content.transform;

        // boxes 1, 2 (coins) and 3 (diamonds; its VIP layout has the weekly free draw)
        wm.priceTexts = new Text[3];
        UIPanelSwitch ps = basePanel.GetComponent<UIPanelSwitch>();
        for (int box = 1; box <= 3; box++)
        {
            GameObject btnPanel = sv.BtnList[box - 1];
            string buy = box < 3 ? "GoldBuyButton" : "DiamondBuyButton";
            // Box 3 alone gets both layouts, so the inner body runs 1 + 1 + 2 = 4 times.
            var layouts = box < 3 ? new[] { "Ordinary" } : new[] { "Ordinary", "VIP" };
            foreach (string layout in layouts)
            {
                // Box 1 is wired to GetWeapon250, box 2 to GetWeapon500 and box 3 to GetWeapon100.
                // The cast gives the nested conditional one delegate type.
                GameObject buyButton = Wire(btnPanel, layout + "/" + buy,
                    box == 1 ? wbe.GetWeapon250 : box == 2 ? wbe.GetWeapon500 : (UnityEngine.Events.UnityAction)wbe.GetWeapon100).gameObject;
                // In the VIP layout the dot sits one level deeper, under UsuallyImage.
                GameObject dot = Path(buyButton, layout == "VIP" ? "UsuallyImage/DotImage" : "DotImage");
                dot.SetActive(false);
                if (layout == "VIP") Child(buyButton, "FreeBtnImage").SetActive(false);
                else wm.priceTexts[box - 1] = Child(buyButton, "Price", typeof(Text)).GetComponent<Text>();
                // Boxes 1 and 2 reward coins for an ad and box 3 rewards diamonds.
                GameObject ad = Wire(btnPanel, layout + "/ADAwardButton", box < 3 ? wbe.GainCoin : wbe.GainDiamond).gameObject;
                Child(ad, "Text", typeof(Text));
                // Each ad button has count1..count3, and each of those has an "active" child that
                // starts switched off.
                for (int i = 1; i <= 3; i++) Path(ad, "count" + i + "/active").SetActive(false);
                Child(ad, "tripple").SetActive(false);
            }
        }
        Wire(sv.BtnList[2], "Ordinary/VIPButton", wbe.VIPBtn);
        // Both arrays are appended to rather than replaced, so entries already there are kept; a
        // null array is treated as empty.
        ps.vipBefore = (ps.vipBefore ?? new GameObject[0]).Append(Path(sv.BtnList[2], "Ordinary")).ToArray();
        ps.vipLater = (ps.vipLater ?? new GameObject[0]).Append(Path(sv.BtnList[2], "VIP")).ToArray();
        // Only the Ordinary layout of the diamond box is visible at first.
        Path(sv.BtnList[2], "VIP").SetActive(false);

        // box 1's free-draw hint and tutorial hand
        GameObject free = Path(sv.BtnList[0], "Ordinary/GoldBuyButton");
        Child(free, "FreeGetWeaponHint").SetActive(false);
        Child(free, "FreeGetWeaponImage").SetActive(false);
        FreeGetWeaponEvent freeEvent = free.AddComponent<FreeGetWeaponEvent>();
        freeEvent.tutorial = Child(menu, "Tutorial", typeof(Image));
        freeEvent.tutorial.SetActive(false);

        // the ad weapon button (type 5): greyed while no ad is loaded, its text is the view counter
        GameObject view = Child(menu, "ViewButton", typeof(Image));
        Wire(menu, "ViewButton", wbe.ViedButtonEvent);
        // wbe.text and wm.viewText below refer to the same Text object, reached as its GameObject
        // and its component.
        view.AddComponent<WeaponADBtnState>();
        view.SetActive(false);
        wm.viewBtn = view;
        wm.viewText = Child(view, "Text", typeof(Text)).GetComponent<Text>();
        wbe.text = wm.viewText.gameObject;

        Wire(menu, "GoBackButton", wbe.GobackButtonEvent);
        // Menu("MainMenuPanel") is called twice here, once for the wiring target and once for its
        // button event component.
        Wire(Menu("MainMenuPanel"), "ClickButtonPlane/WeaponButton", Menu("MainMenuPanel").GetComponent<UIMainMenuButtonEvent>().WeaponButtonClickEvent);

        // the package items on the packs page
        UIWeaponPackage package = content.AddComponent<UIWeaponPackage>();
        package.content = content.transform;
        package.itemPrefab = Resources.Load<GameObject>("Prefab/UI/packageItem");
        wm.weaponImage = Resources.Load<GameObject>("Prefab/UI/weaponImage");

        // the draw: three reels under the turn panel, the prize card with Equip / Close
        GameObject lottery = Menu("WeaponLotteryPanel");
        GameObject turn = Child(lottery, "TurnPanel");
        Child(turn, "ContinueText", typeof(Text));
        Child(turn, "LockAwardEffect").AddComponent<SkeletonGraphic>();
        Child(lottery, "AwardImage", typeof(Image));
        GameObject card = Child(lottery, "GetWeaponImage");
        Child(Child(card, "ExplainText", typeof(Text)), "Icon", typeof(Image));
        Child(card, "NameText", typeof(Text));
        card.SetActive(false);
        var lights = new List<Image>();
        // All three reels get this same List instance, not copies.
        for (int i = 1; i <= 3; i++) lights.Add(Child(turn, "Light" + i, typeof(Image)).GetComponent<Image>());
        WeponLottery first = null;
        for (int i = 1; i <= 3; i++)
        {
            GameObject reel = Child(turn, "Reel" + i);
            WeponLottery wl = reel.AddComponent<WeponLottery>();
            wl.indicatorLightArray = lights;
            wl.images = new List<RectTransform>();
            for (int j = 0; j < 3; j++)
            {
                var image = (RectTransform)Child(reel, "Image" + j, typeof(Image)).transform;
                // Rows sit 170 apart around y 184: j=0 gives 14, j=1 gives 184, j=2 gives 354.
                image.anchoredPosition = new Vector2(0, 184f + (j - 1) * 170f);
                wl.images.Add(image);
            }
            // Only the first reel is kept, so the card's Equip and Close buttons call Reel1's
            // handlers.
            first ??= wl;
        }
        Wire(card, "EquipButton", first.EquipBtnEvent);
        Wire(card, "GoBackButton", first.CloseBtnEvent);
    }
}
