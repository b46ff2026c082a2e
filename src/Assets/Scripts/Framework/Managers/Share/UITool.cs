/*
 * Holds the panel names that UIPanelSwitch uses for transform Find calls and as keys in its
 * registry, so each value must match a panel GameObject's name exactly.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITool
{
    /// <summary>
    /// These are mutable statics, so reassigning one changes every later lookup that uses it.
    /// </summary>
    public static string MainMenuPanel = "MainMenuPanel";
    public static string WeaponBarMenuPanel = "WeaponBarMenuPanel";
    public static string AchimentMenuPanel = "AchimentMenuPanel";
    public static string LotteryMenuPanel = "LotteryMenuPanel";
    public static string ContinuedLifeMenuPanel = "ContinuedLifeMenuPanel";
    public static string DefeatedMenuPanel = "DefeatedMenuPanel";
    public static string SucceedMenuPanel = "SucceedMenuPanel";
    public static string GameMenuPanel = "GameMenuPanel";
    public static string SettingMenuPanel = "SettingMenuPanel";
    public static string JuiceLotteryMenuPanel = "JuiceLotteryMenuPanel";
    public static string VipMenuPanel = "VipMenuPanel";
    public static string SingInMenuPanel = "SingInMenuPanel";
    public static string UI_Animations = "UI_Animations";
    public static string NewAchimentShowPanel = "NewAchimentShowPanel";
    public static string TryWeaponMenuPanel = "TryWeaponMenuPanel";
    public static string DailyLotteryMenuPanel = "DailyLotteryMenuPanel";
    public static string GoldAccountMenuPanel = "GoldAccountMenuPanel";
}
