// The scene's daily part: the sign-in panel, the daily lottery wheel, the achievements panel and its after-game popup,
// the main menu's buttons into them, and the free-spin reminder.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    static partial void BuildDailyMenus()
    {
        GameObject main = Menu("MainMenuPanel");
        var mbe = main.GetComponent<UIMainMenuButtonEvent>();
        Wire(main, "ClickButtonPlane/Gift", mbe.PresentButtonClickEvent);
        Wire(main, "AchievementButton", mbe.AchievementButtonClickEvent);
        Path(main, "AchievementButton/NewImage").SetActive(false);
        Wire(main, "ClickButtonPlane/DailyLottery", mbe.FreeLotteryButtonEvent);
        Path(main, "ClickButtonPlane/DailyLottery/DotImage").SetActive(false);
        BuildSignIn();
        BuildDailyLottery();
        BuildAchievements();
        Root("LocalNotification").AddComponent<LocalNotification>();
    }

    // Sign-in: 7 day boxes, OK, the ad's triple button, the day-7 hint.
    static void BuildSignIn()
    {
        GameObject sign = Menu("SingInMenuPanel");
        var sim = sign.GetComponent<UISIngInMenu>();
        GameObject days = Child(sign, "DailyReward");
        for (int d = 1; d <= 7; d++)
        {
            GameObject day = Child(days, "Day" + d, typeof(Image));
            Child(day, "AwardKindImage", typeof(Image));
            Child(day, "AwardValueText", typeof(Text));
            Child(day, "DayText", typeof(Text));
            Child(day, "TodayText", typeof(Text)).SetActive(false);
            Child(day, "isGetImage", typeof(Image)).SetActive(false);
        }
        Button twice = Wire(sign, "DoubleRewardButton", sim.DoubleAwardButtonEvent);
        Child(twice.gameObject, "Image", typeof(Image));
        Child(twice.gameObject, "Text", typeof(Text));
        Wire(sign, "OKButton", sim.GetButtonEvent);
        Path(sign, "OKButton/Text").AddComponent<Text>();
        Path(sign, "Day7Hint/Image").AddComponent<Image>();
        Path(sign, "Day7Hint/Image/Text").AddComponent<Text>();
        Path(sign, "Day7Hint/Image").SetActive(false);
        // Its Awake reads the sign-in weapon page before UIWeaponMenu.Instance sets it.
        sim.SingWeaponPanel = Child(placeholders, "SingWeaponPanel").transform;
    }

    // Daily lottery: the dial's sectors #1..#4 = troops 1..4 (Blue, OrangeR, Pink = the weapon, OrangeL), each with its
    // prize Image/Text (#0) and its mask (#1, named by its index in maskImage, turned by DailyTurn); Dial2 is the template.
    static void BuildDailyLottery()
    {
        GameObject panel = Menu("DailyLotteryMenuPanel");
        var dl = panel.GetComponent<DailyLottery>();
        Button spin = Wire(panel, "SpinButton", dl.SpinButtonEvent);
        dl.btnSpinTextNormal = Child(spin.gameObject, "TextNormal", typeof(Text));
        dl.btnSpinText = Path(spin.gameObject, "CountDown/Text").AddComponent<Text>();
        dl.btnVideoSpin = Wire(panel, "VideoSpinButton", dl.OnClickVideoSpinNow).gameObject;
        Wire(panel, "SpinButtonThree", dl.ThreeSpinButtonEvent).gameObject.SetActive(false);
        Wire(panel, "CloseButton", dl.ColseButtonEvent).gameObject.SetActive(false);
        dl.btnBack = Wire(panel, "BackButton", dl.ColseButtonEvent);
        string[] sectors = { "BlueImage", "OrangeRImage", "PinkImage", "OrangeLImage" };
        foreach (string dialPath in new[] { "Dial/DialImage1", "Dial2/DialImage2" })
        {
            GameObject dial = Path(panel, dialPath);
            dial.AddComponent<Image>();
            Child(dial, "Frame", typeof(Image));
            for (int i = 0; i < 4; i++)
            {
                GameObject sector = Child(dial, sectors[i], typeof(Image));
                sector.GetComponent<Image>().fillAmount = 0.25f;
                sector.transform.localRotation = Quaternion.Euler(0, 0, -90 * i);
                Child(Child(sector, "Image", typeof(Image)), "Text", typeof(Text));
                GameObject mask = Child(sector, i.ToString(), typeof(Image));
                if (dialPath.StartsWith("Dial/"))
                {
                    mask.AddComponent<DailyTurn>();
                    dl.maskImage.Add(mask);
                }
            }
        }
        WonWeapon(panel, dl.EquipWeapon, dl.GoBackLottery);
    }

    // Achievements: All/Mine tabs (clicks on AllImage/MineImage and on a Mine row, tag "Achiment", reach the panel's
    // OnPointerClick), the row templates, and the after-game popup's rows and claim button.
    static void BuildAchievements()
    {
        GameObject panel = Menu("AchimentMenuPanel");
        var amb = panel.GetComponent<UIAchimentMenuButtonEvent>();
        foreach (string view in new[] { "AllAchimentScroll View", "MineAchimentScroll View" })
            Path(panel, view).AddComponent<ScrollRect>().content = Path(panel, view + "/Viewport/Content").transform as RectTransform;
        Path(panel, "MineAchimentScroll View/Scrollbar Vertical").AddComponent<Scrollbar>();
        Path(panel, "MineAchimentScroll View").SetActive(false);
        foreach (string tab in new[] { "All", "Mine" })
        {
            Path(panel, "BackgroundImage/" + tab + "Image").AddComponent<Image>();
            Path(panel, "BackgroundImage/" + tab + "Image/" + tab + "True").SetActive(tab == "All");
            Path(panel, "BackgroundImage/" + tab + "Image/" + tab + "False").SetActive(tab != "All");
            Path(panel, "BackgroundImage/" + tab + "Image/NewImage").SetActive(false);
        }
        Wire(panel, "GoBackButton", amb.GobackButtonEvent);

        GameObject row = Child(placeholders, "achimentRowObj");
        Child(Path(row, "GetImage"), "BonusText", typeof(Text));
        Wire(row, "GetImage/AwardButton", amb.GetButtonEvent);
        Path(row, "GetImage/AwardButton/Text").AddComponent<Text>();
        Title(row);
        Progress(row);
        amb.achimentRowObj = row;

        GameObject mine = Child(placeholders, "achimentRowMineObj", typeof(Image));
        mine.tag = "Achiment";
        Title(mine);
        Child(mine, "Icon", typeof(Image)).SetActive(false);
        Child(mine, "SwitchableImage", typeof(Image)).SetActive(false);
        amb.achimentRowMineObj = mine;

        GameObject popup = Menu("NewAchimentShowPanel");
        amb.newAchimentMenuContent = Path(popup, "Content").transform;
        Wire(popup, "GetButton", amb.GetTheGameNewAchimet);
        GameObject item = Child(placeholders, "newAchimentObj");
        Child(item, "BonusText", typeof(Text));
        Title(item);
        Progress(item);
        amb.newAchimentObj = item;
    }

    // A stage's progress: Image with CompletedSlider, ScheduleText (current/sum) and ExplainText.
    static void Progress(GameObject parent)
    {
        Child(Path(parent, "Image"), "CompletedSlider", typeof(Slider));
        Child(Path(parent, "Image/ScheduleText"), "CurrentScheduleText", typeof(Text));
        Child(Path(parent, "Image/ScheduleText"), "SumScheduleText", typeof(Text));
        Child(Path(parent, "Image"), "ExplainText", typeof(Text));
    }

    // A title: IconImage (the cj_<id> sprite) with its name Text as #0, NameText and NewImage.
    static void Title(GameObject parent)
    {
        GameObject icon = Child(parent, "IconImage", typeof(Image));
        Child(icon, "Text", typeof(Text));
        Child(icon, "NameText", typeof(Text));
        Child(icon, "NewImage", typeof(Image)).SetActive(false);
    }
}
