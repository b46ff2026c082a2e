// The scene's settings, VIP and rate-us parts: the settings panel's buttons, the VIP panel and the buttons that open it,
// the objects VipBtnSwitch swaps, and the rate panel on the main menu.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scene
{
    static partial void BuildSettingMenus()
    {
        GameObject setting = Menu("SettingMenuPanel");
        var settingEvent = setting.GetComponent<UISettingMenuButtonEvent>();
        Wire(setting, "SoundButton", settingEvent.SoundButtonEvent);
        Wire(setting, "VibrationButton", settingEvent.VibrationButtonEvent);
        Wire(setting, "RemoveADSButton", settingEvent.OnClickRemoveAd);
        Wire(setting, "RestoreButton", settingEvent.OnClickRestorePurchase);
        Wire(setting, "CloseButton", settingEvent.CloseButtonEvent);
        settingEvent.soundImage = Child(Path(setting, "SoundButton"), "OffImage", typeof(Image));
        settingEvent.vibrationImage = Child(Path(setting, "VibrationButton"), "OffImage", typeof(Image));

        // VIP panel: buy button, the benefits it scales in one by one, the frame
        GameObject vip = Menu("VipMenuPanel");
        var vipEvent = vip.GetComponent<UIVIPMenuButtonEvent>();
        Wire(vip, "GetButton", vipEvent.BuyButtonEvent);
        Wire(vip, "CloseButton", vipEvent.CloseButtonEvent);
        foreach (string benefit in new[] { "NoAds", "SignIn", "DiamondBox", "Continue" })
            Path(vip, "Benefit/" + benefit);
        Path(vip, "Adron");

        // the main menu's buttons that open it (VIP before buying, the "you are VIP" hint after; the weapon menu's is in its
        // diamond box), and the settings button; VipBtnSwitch swaps the before/after objects
        GameObject main = Menu("MainMenuPanel");
        var mainEvent = main.GetComponent<UIMainMenuButtonEvent>();
        WireOnce(main, "ClickButtonPlane/SettingButton", mainEvent.SettingButtonClickEvent);
        WireOnce(main, "ClickButtonPlane/VIPButton", mainEvent.VipButtonEvent);
        WireOnce(main, "ClickButtonPlane/OwnedVIPButton", mainEvent.OwnedVIPBtnEvent).gameObject.SetActive(false);
        var panelSwitch = basePanel.GetComponent<UIPanelSwitch>();
        panelSwitch.vipBefore = (panelSwitch.vipBefore ?? new GameObject[0]).Append(Path(main, "ClickButtonPlane/VIPButton")).ToArray();
        panelSwitch.vipLater = (panelSwitch.vipLater ?? new GameObject[0]).Append(Path(main, "ClickButtonPlane/OwnedVIPButton")).ToArray();

        // rate panel on the main menu: five star slots (each with its lit star), a pointing hand, thanks and rate buttons
        GameObject rate = Path(main, "RateUs");
        rate.SetActive(false);
        var rateUs = rate.AddComponent<UIRateUs>();
        mainEvent.rateUs = rateUs;
        rateUs.stars = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            int id = i;
            Wire(rate, "Star" + (i + 1), () => rateUs.OnClickStar(id));
            rateUs.stars[i] = Child(Path(rate, "Star" + (i + 1)), "Full", typeof(Image)).transform;
        }
        rateUs.animations = new[] { Child(rate, "Hand", typeof(Image)) };
        rateUs.btnThanks = Wire(rate, "ThanksButton", rateUs.OnClickThanks);
        rateUs.textThanks = Child(rateUs.btnThanks.gameObject, "Text", typeof(Text)).GetComponent<Text>();
        rateUs.btnTate = Wire(rate, "RateButton", rateUs.OnClickRate).transform;
    }

    // Wires a main-menu button unless the main menu's own part wired it already.
    static Button WireOnce(GameObject parent, string path, UnityAction handler)
    {
        Button button = Path(parent, path).GetComponent<Button>();
        return button.onClick.GetPersistentEventCount() > 0 ? button : Wire(parent, path, handler);
    }
}
