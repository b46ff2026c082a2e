// The challenge mode's part of the scene: the mode switch, the challenge world object (inactive in normal mode), the
// challenge panels beside the menu panels (the manager and the home are the objects the switch turns on) and the
// main menu's challenge button.
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// Root of the challenge world; other parts of the scene can reach it through this field, and
    /// the mode switch turns it on.
    /// </summary>
    public static GameObject challenge;

    static partial void BuildChallenge()
    {
        // world: ChallengeGameManager + ChallengePieceManager, made inactive so their Awake waits for the switch
        challenge = Root("challenge");
        challenge.SetActive(false);
        var gm = challenge.AddComponent<ChallengeGameManager>();
        challenge.AddComponent<ChallengePieceManager>();
        // This runs after both managers are added, because BuildGame looks up its managers with
        // GetComponent on this same object.
        BuildGame(challenge);
        gm.canvas = canvas.GetComponent<Canvas>();
        // Shares the normal game's GameUI, so it takes whatever BuildMenus has set on the
        // GameManager by this point.
        gm.gameUI = game.GetComponent<GameManager>().gameUI;
        // Makes six children, start0 to start5, each inactive with a MeshRenderer and a
        // SkeletonAnimation, in index order.
        gm.startAnimation = Enumerable.Range(0, 6).Select(i =>
        {
            var anim = Child(challenge, "start" + i, typeof(MeshRenderer));
            anim.SetActive(false);
            return anim.AddComponent<SkeletonAnimation>();
        }).ToArray();

        // panels: the manager (with the top ten and its fade) and one object per panel, all off until the switch
        GameObject M(string name) { var go = Child(panel, name); go.SetActive(false); return go; }
        var managerObj = M("ChallengeMenuPanel");
        var ui = managerObj.AddComponent<ChallengeUIManager>();
        // The top-ten manager and the UI manager point at each other; the next line fetches the
        // component just added here.
        managerObj.AddComponent<ChallengeToptenManager>().uiManager = ui;
        ui.toptenManager = managerObj.GetComponent<ChallengeToptenManager>();
        ui.fadeImage = Child(managerObj, "FadeImage", typeof(Image)).GetComponent<Image>();
        // GameObject.Find sees only active objects, so an active EventSystem must already exist or
        // GetComponent is called on null.
        ui.eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
        // its own wallet: the main menu's goes off with the main menu
        ui.goldPanel = Child(managerObj, "GoldPanel").AddComponent<UIGoldPanel>();
        ui.goldPanel.coinInputField = Child(ui.goldPanel.gameObject, "Coin", typeof(InputField)).GetComponent<InputField>();
        ui.goldPanel.diamondInputField = Child(ui.goldPanel.gameObject, "Diamond", typeof(InputField)).GetComponent<InputField>();

        var homeObj = M("ChallengeHomePanel");
        var home = ui.uiHome = homeObj.AddComponent<ChallengeUIHome>();
        // Images builds five children per row, for example Team/Bg0 to Team/Bg4, each holding one
        // Image.
        home.weaponBgImages = Images(homeObj, "Team/Bg", 5).ToList();
        home.weaponImages = Images(homeObj, "Team/Weapon", 5).ToList();
        home.weaponSkillImages = Images(homeObj, "Team/Skill", 5).ToList();
        home.textHighScore = Text(homeObj, "HighScore");
        home.timer = Text(homeObj, "TimerBg/Timer");
        var scoreBg = Path(homeObj, "ScoreBg");
        home.score = Text(homeObj, "ScoreBg/Score");
        // The score display on ScoreBg and the home panel write to the same Score Text.
        scoreBg.AddComponent<ChallengeUIHomeScore>().scoreText = home.score;
        // The weapon bar panel is the normal mode's menu, reused here rather than built anew.
        home.weaponPanel = Menu("WeaponBarMenuPanel");
        Wire(homeObj, "BackButton", home.OnClickBack);
        Wire(homeObj, "StartButton", home.OnClickStart);
        Wire(homeObj, "ChangeButton", home.OnClickChangeWeapon);
        Wire(homeObj, "GiftButton", home.OnClickGift);
        Wire(homeObj, "WeaponButton", home.OnClickWepaon);

        var weaponObj = M("ChallengeWeaponPanel");
        ui.uiWeapon = weaponObj.AddComponent<ChallengeWeaponPrepare>();
        ui.uiWeapon.weaponImages = Images(weaponObj, "Weapon", 5).ToList();

        var gameObj = M("ChallengeGamePanel");
        var uiGame = ui.uiGame = gameObj.AddComponent<ChallengeUIGame>();
        // The Life object under Lifes, with its now and alive children, is laid out here for the
        // game panel to use.
        uiGame.objLife = Path(gameObj, "Lifes/Life");
        Path(uiGame.objLife, "now");
        Path(uiGame.objLife, "alive");
        uiGame.lifeBg = Path(gameObj, "Lifes").GetComponent<RectTransform>();
        uiGame.scoreText = Text(gameObj, "Score");
        uiGame.nextNo = Text(gameObj, "Next/No");
        uiGame.nextScore = Text(gameObj, "Next/Score");

        var continueObj = M("ChallengeContinuePanel");
        var cont = ui.uiContinue = continueObj.AddComponent<ChallengeUIContinue>();
        cont.weapon = Child(continueObj, "Weapon", typeof(Image)).GetComponent<Image>();
        Wire(continueObj, "ContinueButton", cont.OnClickContinue);
        // Wire returns the Button, which is kept so the panel can reach the cancel button later.
        cont.btnCancel = Wire(continueObj, "CancelButton", cont.OnClickCancel);
        cont.btnCancelText = Text(continueObj, "CancelButton/Text");

        var resultObj = M("ChallengeResultPanel");
        Path(resultObj, "bg");
        var result = ui.uiResult = resultObj.AddComponent<ChallengeUIResult>();
        result.weapons = Images(resultObj, "Weapons/Weapon", 5);
        result.prize = Text(resultObj, "Prize");
        // Loads challenge_no1 to challenge_no3, so index 0 holds challenge_no1.
        result.noSprites = Enumerable.Range(1, 3).Select(i => Resources.Load<Sprite>("Sprite/challenge_no" + i)).ToArray();
        result.btnGet = Wire(resultObj, "GetButton", result.OnClickGet).gameObject;

        var prizeObj = M("ChallengePrizePanel");
        var prize = ui.uiPrize = prizeObj.AddComponent<ChallengeUIPrize>();
        prize.icons = Images(prizeObj, "Row/Icon", 5);
        // The prize texts sit under Row0 to Row4, while the icons sit under Row/Icon0 to
        // Row/Icon4; both give five entries.
        prize.prizes = Enumerable.Range(0, 5).Select(i => Text(prizeObj, "Row" + i + "/Prize")).ToArray();
        Wire(prizeObj, "OKButton", prize.OnClickOK);

        // the switch between the modes
        var modeSwitch = Root("GameModeSwitch").AddComponent<GameModeSwitch>();
        // The switch holds the normal-mode objects in one list and the challenge objects in the
        // other; bonusLevel is found by name, so it must exist and be active now.
        modeSwitch.gameObjs = new[] { Scene.game, GameObject.Find("bonusLevel"), Menu("MainMenuPanel") };
        // Of the challenge panels, only the manager and home panels are in this list; the others
        // are not in it.
        modeSwitch.challengeObjs = new[] { challenge, managerObj, homeObj };
        modeSwitch.challengeUIManager = ui;
        modeSwitch.panelSwitch = basePanel.GetComponent<UIPanelSwitch>();

        // the main menu's challenge button
        var mainButton = Path(panel, "MainMenuPanel/ClickButtonPlane/ChallengeMainButton");
        mainButton.GetComponent<Image>();
        var main = mainButton.AddComponent<ChallengeMainButton>();
        // Wire is given the button's parent and its name, so its path lookup lands on the same
        // ChallengeMainButton object.
        Wire(mainButton.transform.parent.gameObject, "ChallengeMainButton", main.OnClickButton);
        main.NotSufficientFundsHintObj = Child(mainButton, "Hint").GetComponent<RectTransform>();
        // The not-enough-funds hint starts hidden.
        main.NotSufficientFundsHintObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only looks up a Text already on the object at path; if there is none, the result is null.
    /// </summary>
    static Text Text(GameObject parent, string path) => Path(parent, path).GetComponent<Text>();

    // count images at path0..path<count-1>
    static Image[] Images(GameObject parent, string path, int count) =>
        Enumerable.Range(0, count).Select(i => Path(parent, path + i).GetComponent<Image>()).ToArray();
}
