// The screens that follow a level: success, juice lottery, continue by ad, defeat (with the piggy bank that routes the
// give-up to it) and the gold-level settlement, laid out as their scripts look them up.
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    static partial void BuildLevelMenus()
    {
        BuildSucceed();
        BuildJuiceLottery();
        BuildContinue();
        BuildDefeated();
        BuildGoldAccount();
        // the piggy bank is switched off in code, but its OnGameGiveUp opens the defeat screen: it must be there and active
        Child(canvas, "PigBank").AddComponent<UIPigBank>();
    }

    // SucceedMenuPanel: level text, four juice slots (#0 frame, #1 juice), the next button (#0 "next", #1 "to the lottery").
    static void BuildSucceed()
    {
        GameObject menu = Menu("SucceedMenuPanel");
        var succeed = menu.GetComponent<UISucceedMenu>();
        GameObject next = Path(menu, "FruitJuiceButton");
        next.AddComponent<Image>();
        Child(next, "NextText");
        Child(next, "LotteryImage").SetActive(false);
        Wire(menu, "FruitJuiceButton", succeed.NextButtonEvent);
        Path(menu, "ScoreImage/PanelImage/LevelText").AddComponent<Text>();
        Path(menu, "ScoreImage/Achiment");
        Child(menu, "BGImageEffect", typeof(Animator));
        // the score board opens with the panel and closes on "next"; the switch waits for it to be closed
        EasyTween board = Path(menu, "ScoreImage").AddComponent<EasyTween>();
        succeed.ets = new[] { board, board, board, board, board };
        succeed.juiceEts = new EasyTween[4];
        GameObject frame = Path(menu, "FruitFrame");
        for (int i = 0; i < 4; i++)
        {
            GameObject slot = Child(frame, "Slot" + i);
            Child(slot, "Frame", typeof(Image)).SetActive(false);
            GameObject juice = Child(slot, "Juice", typeof(Image));
            juice.SetActive(false);
            succeed.juiceEts[i] = juice.AddComponent<EasyTween>();
            succeed.imageList.Add(slot.transform);
        }
    }

    // JuiceLotteryMenuPanel: the dial (#0 background, #1..#4 Blue, OrangeR, Pink, OrangeL; each sector #0 prize image with
    // its Text, #1 the turning divider named by its mask index), the hidden template dial, the juice frames, the weapon window.
    static void BuildJuiceLottery()
    {
        GameObject menu = Menu("JuiceLotteryMenuPanel");
        var lottery = menu.GetComponent<UIJuiceLotteryMenu>();
        Wire(menu, "SpinButton", lottery.SpinButtonEvent).gameObject.SetActive(false);
        Wire(menu, "SpinButtonThree", lottery.ThreeSpinButtonEvent).gameObject.SetActive(false);
        Wire(menu, "CloseButton", lottery.ColseButtonEvent).gameObject.SetActive(false);
        GameObject dial = Path(menu, "Dial");
        BuildDial(Child(dial, "DialImage1"), true);
        for (int i = 0; i < 4; i++) lottery.maskImage.Add(Child(dial, "Mask" + i, typeof(Image)));
        dial.SetActive(false);
        GameObject template = Path(menu, "Dial2");
        BuildDial(Child(template, "DialImage2"), false);
        template.SetActive(false);
        GameObject frames = Path(menu, "FruitFramePanel");
        for (int i = 0; i < 4; i++) Child(Child(frames, "Frame" + i), "Juice", typeof(Image));
        lottery.emptyObj = Child(menu, "EmptyObj").transform;
        WonWeapon(menu, lottery.EquipWeapon, lottery.GoBackLottery);
    }

    static void BuildDial(GameObject dial, bool turning)
    {
        Child(dial, "DialBGImage", typeof(Image));
        string[] sectors = { "BlueImage", "OrangeRImage", "PinkImage", "OrangeLImage" };
        for (int i = 0; i < 4; i++)
        {
            GameObject sector = Child(dial, sectors[i], typeof(Image));
            sector.GetComponent<Image>().fillAmount = 0.25f;
            sector.transform.localEulerAngles = new Vector3(0, 0, -90 * i);
            Child(Child(sector, "Image", typeof(Image)), "Text", typeof(Text));
            GameObject divider = Child(sector, i.ToString());
            if (turning) divider.AddComponent<JuiceTurn>();
            else sector.SetActive(false);   // the template's sectors show one by one as the juices reach them
        }
    }

    // ContinuedLifeMenuPanel: five countdown digits, continue (ordinary by ad, VIP free), the Spine juice, refuse.
    static void BuildContinue()
    {
        GameObject menu = Menu("ContinuedLifeMenuPanel");
        var cont = menu.GetComponent<UIContinuedLifeMenuButtonEvent>();
        GameObject digits = Path(menu, "CDImage");
        for (int i = 5; i >= 1; i--) Child(digits, i.ToString(), typeof(Image));
        Wire(menu, "ContinueButton/Ordinary", cont.ReceiveLifeButtonEvent);
        Wire(menu, "ContinueButton/VIP", cont.VipReceiveLiftBtnEvent).gameObject.SetActive(false);
        Child(menu, "animation", typeof(SkeletonGraphic));
        Wire(menu, "RefuseLifeButton", cont.RefuseLifeButtonEvent);
        Path(menu, "RefuseLifeButton/Text").AddComponent<Text>();
    }

    // DefeatedMenuPanel: score board, coins-by-video or weapon-menu button, retry, share, home.
    static void BuildDefeated()
    {
        GameObject menu = Menu("DefeatedMenuPanel");
        var defeat = menu.GetComponent<UIDefeatedMenuButtonEvent>();
        GameObject board = Path(menu, "ScoreBGImage");
        board.AddComponent<Image>();
        Child(board, "CurrentScoreText", typeof(Text));
        Child(board, "BestScoreText", typeof(Text));
        Child(board, "NewBestImage", typeof(Image));
        Wire(menu, "VideoAbveButton", defeat.VideoButtonEvent);
        Path(menu, "VideoAbveButton/DefaultAward/Text").AddComponent<Text>();
        Path(menu, "VideoAbveButton/WeaponTryOut/Image").AddComponent<Image>();
        defeat.btnWeapon = Wire(menu, "WeaponMenuButton", defeat.WeaponMenuSwitch).gameObject;
        Child(defeat.btnWeapon, "DotImage", typeof(Image));
        Child(defeat.btnWeapon, "NewImage", typeof(Image));
        Wire(menu, "TautologyButton", defeat.ReplaysButtonEvent);
        Wire(menu, "ShareButton", defeat.ShareBtnEvent).gameObject.AddComponent<Image>();
        Wire(menu, "GoHomeButton", defeat.GoBackBtnEvent);
        Path(menu, "GoHomeButton/Image/Text").AddComponent<Text>();
    }

    // GoldAccountMenuPanel: "+N" coins, the bonus juice, triple by ad, no thanks.
    static void BuildGoldAccount()
    {
        GameObject menu = Menu("GoldAccountMenuPanel");
        var gold = menu.GetComponent<UIGoldAccountMenu>();
        Path(menu, "Gold/Text").AddComponent<Text>();
        Child(menu, "TitleText", typeof(Text));
        Child(menu, "TrophyImage", typeof(Image));
        gold.juiceImage = Child(menu, "JuiceImage", typeof(Image)).GetComponent<Image>();
        gold.btnVideo = Wire(menu, "TripleButton", gold.TripleBtnEvent).gameObject;
        gold.btnThanks = Wire(menu, "NoThankButton", gold.NoThankBtnEvent).gameObject;
        Path(menu, "NoThankButton/Text").AddComponent<Text>();
        Child(menu, "EffectImage", typeof(Animator));
    }
}
