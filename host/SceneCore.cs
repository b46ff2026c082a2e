// The scene's core part: the game world (GameManager's knives, pieces, juicer, skill bar, tutorial) and the menus that
// the boot and a level go through, with the least the other panels' Awake/Start/OnEnable need to run cleanly.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    // The world under "game": pieces turn round pieceRoot, knives fly up x=0 through it, halves fly to the juicer.
    static partial void BuildGame(GameObject game)
    {
        var gm = game.GetComponent<GameManager>();
        gm.knifeRoot = Child(game, "knives").transform;
        gm.bottom = Child(game, "bottom", typeof(SpriteRenderer));
        gm.bottom.transform.position = new Vector3(0, -8.5f);
        gm.tutorial = Child(game, "tutorial");
        gm.tutorial.transform.position = new Vector3(0, -3f);
        gm.tutorial.SetActive(false);
        game.GetComponent<PieceManager>().pieceRoot = Child(game, "pieces").transform;
        game.GetComponent<PieceManager>().pieceRoot.position = new Vector3(0, 2.5f);

        GameObject juicerObj = Child(game, "juicer", typeof(SpriteRenderer));
        juicerObj.transform.position = new Vector3(-3.5f, -5.5f);
        gm.juicer = juicerObj.AddComponent<Juicer>();
        gm.juicer.juice_root = Child(juicerObj, "juice").transform;   // its parent.parent (game) holds the juice effects
        int fruitTypes = System.Enum.GetValues(typeof(FRUIT_TYPE)).Cast<int>().Max() + 1;
        gm.juicer.juiceColors = Enumerable.Range(0, fruitTypes).Select(i => new Color(1f, i / (float)fruitTypes, 0.2f)).ToArray();
        gm.juicer.bonusColors = new[] { Color.yellow, new Color(1f, 0.6f, 0f), Color.red };

        GameObject skillObj = Child(game, "skill");
        skillObj.transform.position = new Vector3(0, -7.5f);
        gm.skillUI = skillObj.AddComponent<SkillUI>();
        gm.skillUI.bg = skillObj.AddComponent<SpriteRenderer>();
        gm.skillUI.skillEffect = Child(skillObj, "skillEffect");
        gm.skillUI.skillEffect.SetActive(false);
    }

    static partial void BuildMenus()
    {
        // The world's canvas parts.
        var gm = game.GetComponent<GameManager>();
        gm.canvas = canvas.GetComponent<Canvas>();
        GameObject gameUI = Child(canvas, "GameUI");
        gm.gameUI = gameUI.AddComponent<GameUI>();
        gm.gameUI.imageDead = Child(gameUI, "ImageDead", typeof(Image)).GetComponent<Image>();
        gm.gameUI.imageMiss = Child(gameUI, "ImageMiss", typeof(Image)).GetComponent<Image>();
        gm.gameUI.imageDead.gameObject.SetActive(false);
        gm.gameUI.imageMiss.gameObject.SetActive(false);

        // BasePanel: the level bar, the wallet and the backgrounds it switches.
        var ps = basePanel.GetComponent<UIPanelSwitch>();
        ps.levelSettingObj = Child(basePanel, "LevelSetting");
        Child(ps.levelSettingObj, "LevelText", typeof(Text));
        Child(ps.levelSettingObj, "LevelProgressSlider", typeof(Slider));
        ps.levelSettingObj.AddComponent<UILevel>();
        ps.levelSettingObj.SetActive(false);
        ps.goldObj = Menu("GoldPanel");
        var gold = ps.goldObj.GetComponent<UIGoldPanel>();
        gold.coinInputField = Child(ps.goldObj, "Coin", typeof(InputField)).GetComponent<InputField>();   // #0: where coins fly
        gold.diamondInputField = Child(ps.goldObj, "Diamond", typeof(InputField)).GetComponent<InputField>();
        ps.goldObj.SetActive(false);
        ps.BackGround1 = Path(basePanel, "BackGround1");
        ps.BackGround2 = Path(basePanel, "BackGround2");

        // Main menu: a tap where no UI is starts a level (UIMainMenuButtonEvent.Update).
        Menu("MainMenuPanel").GetComponent<UIMainMenuButtonEvent>().juiceTipNum = Path(Menu("MainMenuPanel"), "JuiceTip/Text").GetComponent<Text>();

        // The level's panel: score, lives, pause (GoBackButton) with its hint's resume and quit.
        GameObject gameMenu = Menu("GameMenuPanel");
        var ui = gameMenu.GetComponent<UIGameMenu>();
        Child(gameMenu, "ScoreText", typeof(Text));
        GameObject hearts = Path(gameMenu, "LifeBar/Hearts");
        ui.hearts = Enumerable.Range(0, 3).Select(i => Child(hearts, "Heart" + i, typeof(Image)).transform).ToList();
        ui.pauseBG = Path(gameMenu, "GoBackHint/BGImage").AddComponent<Image>();
        ui.pauseWeaponTry = Path(gameMenu, "GoBackHint/BGImage/WeaponTry");
        Path(gameMenu, "GoBackHint").SetActive(false);
        Wire(gameMenu, "GoBackButton", ui.GoBackBtnEvent);
        Wire(gameMenu, "GoBackHint/BGImage/ResumeButton", ui.ResumeBtnEvent);
        Wire(gameMenu, "GoBackHint/BGImage/QuitButton", ui.QuitBtnEvent);
    }
}
