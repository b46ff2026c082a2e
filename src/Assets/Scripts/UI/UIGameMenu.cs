/*
 * Runs the in-game HUD, which shows the score, a row of hearts and a pause dialog, and hands
 * control to other panels through UIPanelSwitch when game events arrive. OnEnable shows the shared
 * gold and level-setting objects, swaps the backgrounds, raises OnGameStart and subscribes six
 * EventManager handlers. OnDisable reverses each of these steps, so the two methods must stay
 * paired. Score and life events update the HUD in place, while failure, level finish and
 * bonus-level finish switch this panel out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using Spine.Unity;

public class UIGameMenu : MonoBehaviour
{

    /// <summary>
    /// Heart transforms are indexed by the remaining life count, and their grandparent is the
    /// container that holds the miss effect and gets hidden in bonus levels.
    /// </summary>
    public List<Transform> hearts;
    private Text scoreText;
    public Image pauseBG;
    public GameObject pauseWeaponTry;
    public Image puaseWeaponTryIcon;

    private GameObject goBackHintPanel;
    private GameObject goBackHintPanelContents;

    private void Awake()
    {
        scoreText = transform.Find("ScoreText").GetComponent<Text>();
        goBackHintPanel = transform.Find("GoBackHint").gameObject;
        goBackHintPanelContents = transform.Find("GoBackHint/BGImage").gameObject;
    }
    void OnDisable()
    {
        UIPanelSwitch.instan.levelSettingObj.SetActive(false);
        UIPanelSwitch.instan.goldObj.SetActive(false);
        UIPanelSwitch.instan.BackGround1.SetActive(false);
        UIPanelSwitch.instan.BackGround2.SetActive(true);
        goBackHintPanel.SetActive(false);
        EventManager.StopListening(EVENT_TYPE.OnGameFailed, SwitchDefeatedMenu);
        EventManager.StopListening(EVENT_TYPE.OnGameFinishLevel, SwitchSucceedMenu);
        EventManager.StopListening(EVENT_TYPE.OnLevelScoreChange, OnScoreTextChange);
        EventManager.StopListening(EVENT_TYPE.OnBonusLevelFinish, SwitchGoldPanel);
        EventManager.StopListening(EVENT_TYPE.OnGameLifeChange, OnGameLifeChange);
        EventManager.StopListening(EVENT_TYPE.OnGameLifeRecharge, OnGameLifeRecharge);
    }
    void Start()
    {

        

    }

    void OnEnable()
    {
        // The score is re-read on every enable because score events are not received while the
        // panel is disabled.
        scoreText.text = Global.Singleton.gameManager.GetScore().ToString();
        UIPanelSwitch.instan.goldObj.SetActive(true);
        UIPanelSwitch.instan.levelSettingObj.SetActive(true);
        EventManager.TriggerEvent(EVENT_TYPE.OnGameStart, null);
        EventManager.StartListening(EVENT_TYPE.OnGameFailed, SwitchDefeatedMenu);
        EventManager.StartListening(EVENT_TYPE.OnGameFinishLevel, SwitchSucceedMenu);
        EventManager.StartListening(EVENT_TYPE.OnLevelScoreChange, OnScoreTextChange);
        EventManager.StartListening(EVENT_TYPE.OnBonusLevelFinish, SwitchGoldPanel);
        EventManager.StartListening(EVENT_TYPE.OnGameLifeChange, OnGameLifeChange);
        EventManager.StartListening(EVENT_TYPE.OnGameLifeRecharge, OnGameLifeRecharge);

        UIPanelSwitch.instan.BackGround1.SetActive(true);
        UIPanelSwitch.instan.BackGround2.SetActive(false);

        // With more than one life, the heart row is hidden during a bonus level and shown
        // otherwise; with one life, its visibility is left unchanged.
        if (Global.Singleton.configManager.gameLife > 1)
            hearts[0].parent.parent.gameObject.SetActive(!Global.Singleton.gameManager.bonusLevel.IsBonus());
    }

    void SwitchGoldPanel(object parm)
    {
        // A bonus-level finish must carry the collected coin count; without it, a message is
        // logged and the panel stays open.
        if (parm == null)
        {
            Debug.Log("金币关卡收集金币数没传");

            return;
        }
        // The count is stored on UIPanelSwitch so that UIGoldAccountMenu can display and award it
        // when it opens.
        UIPanelSwitch.instan.coinCountGoldLevel = (int)parm;
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.GoldAccountMenuPanel, UIAnEnum.fade);
    }
    void OnScoreTextChange(object t)
    {
        scoreText.text = t.ToString();
    }
    void SwitchDefeatedMenu(object pram)
    {
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.ContinuedLifeMenuPanel, UIAnEnum.fade);
    }

    void SwitchSucceedMenu(object pram)
    {
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.SucceedMenuPanel, UIAnEnum.nll);
    }
    public void GoBackBtnEvent()
    {
        EventManager.TriggerEvent(EVENT_TYPE.OnGamePause, null);
        // The dialog starts 1300 units below through its anchored position, then its world Y is
        // tweened to 0 with an overshooting ease.
        goBackHintPanelContents.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -1300, 0);
        goBackHintPanelContents.transform.DOMoveY(0, 0.5f).SetEase(Ease.OutBack);
        goBackHintPanel.SetActive(true);
        CheckWeaponTry();
    }

    void CheckWeaponTry()
    {
        // The pause background is 450 high when the trial-weapon row is shown and 372 otherwise;
        // the row's icon is the equipped weapon's image with the _l suffix.
        pauseBG.rectTransform.sizeDelta = new Vector2(1080, UIPanelSwitch.instan.isTryOutWeapon ? 450 : 372);
        pauseWeaponTry.SetActive(UIPanelSwitch.instan.isTryOutWeapon);
        if (UIPanelSwitch.instan.isTryOutWeapon)
            puaseWeaponTryIcon.sprite = ResourceHelper.LoadSprite(Global.Singleton.configManager.weaponConfigs[Global.Singleton.saveManager.GetWeaponEquiped()].image + "_l");
    }
    //回到主菜单
    public void QuitBtnEvent()
    {
        // If a weapon trial is active, the flag is cleared and currentEquipWeapon is re-equipped
        // before the interstitial is shown.
        EventManager.TriggerEvent(EVENT_TYPE.OnGameQuit, null);
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.MainMenuPanel, UIAnEnum.nll);
        goBackHintPanel.SetActive(false);
        if (UIPanelSwitch.instan.isTryOutWeapon)
        {
            UIPanelSwitch.instan.isTryOutWeapon = false;
            Global.Singleton.saveManager.SetWeaponEquiped(UIPanelSwitch.instan.currentEquipWeapon);
        }

        Global.Singleton.adManager.ShowInterstitialAd("ins3");
    }
    public void ResumeBtnEvent()
    {
        EventManager.TriggerEvent(EVENT_TYPE.OnGameResume, null);
        goBackHintPanel.SetActive(false);

    }

    //生命值发生改变
    void OnGameLifeChange(object pram)
    {
        // The payload is the number of lives left and doubles as the index of the heart to remove,
        // so 2 lives left animates hearts[2].
        int left = (int)pram;

        GameObject effect = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("miss", PREFAB_TYPE.EFFECT);
        effect.transform.SetParent(hearts[0].parent.parent);
        effect.transform.localScale = new Vector3(100, 100, 100);
        effect.GetComponent<RectTransform>().localPosition = new Vector3(0, -82f, 0);

        // After 0.3 s, the pooled miss effect flies from below the container to that heart and
        // shrinks over 0.3 s, while its Spine animation plays once on track 0.
        effect.transform.DOMove(hearts[left].position, 0.3f).SetDelay(0.3f).SetEase(Ease.OutQuad);
        effect.transform.DOScale(0.2f, 0.3f).SetDelay(0.3f).SetEase(Ease.OutQuad);
        SkeletonAnimation skeletonAnimation = effect.GetComponent<SkeletonAnimation>();
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "animation", false);

        // At 0.5 s, the effect returns to the pool and the heart bursts to scale 3 while fading
        // out.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
            hearts[left].transform.DOScale(3f, .2f);
            hearts[left].GetComponent<Image>().DOFade(0, 0.2f);
        });


    }

    //心由爆炸补满的动画

    void OnGameLifeRecharge(object pram)
    {
        // Each heart is reset to scale zero and full alpha at once, then pops in with a 0.1 s
        // stagger, so with three hearts the last one finishes at 0.35 s.
        for (int i = 0; i < hearts.Count; i++)
        {
            hearts[i].localScale = Vector3.zero;
            hearts[i].GetComponent<Image>().DOFade(1, 0);
            hearts[i].DOScale(1, 0.15f).SetDelay(i * 0.1f).SetEase(Ease.OutBack);
        }
    }
}
