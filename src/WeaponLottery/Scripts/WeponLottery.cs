/*
 * Runs one reel of a three-reel weapon draw; the reel number comes from the last character of the
 * GameObject's name. Each physics step moves three stacked images down by moveY and recycles the
 * lowest one to the top with a random weapon sprite. This repeats until a reel-specific recycle
 * count lands the drawn weapon (UIPanelSwitch.instan.wbe.weaponId) in the middle. Only reel 3
 * eases moveY back down, and its stop starts the reveal chain EndTurnAni, PopupWeapon, WeaponAni,
 * BullyMachineEndAni. Equip and Close call EndPrepare, which hides the panel and so triggers
 * OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Spine.Unity;
using DG.Tweening;
using System;
using UnityEngine.SceneManagement;

public class WeponLottery : MonoBehaviour
{
    public AnimationCurve moveSpeedAC1;
    public AnimationCurve moveSpeedAC2;
    public AnimationCurve widthAC;
    public AnimationCurve lengthAC;
    /// <summary>
    /// These are the minimum recycles before a reel may stop: 25, 40 and 60 for reels 1, 2 and 3.
    /// The turns values are one less, so the drawn weapon's sprite goes onto the image recycled on
    /// turn 24, and the recycle on turn 25 moves it into the middle slot.
    /// </summary>
    private int numTurns1 = 25;
    private int numTurns2 = 40;
    private int numTurns3 = 60;
    private int turns1 = 24;
    private int turns2 = 39;
    private int turns3 = 59;
    /// <summary>
    /// This is the middle image's resting y; the other two rest 170 below and above it, at 14 and
    /// 354. An image whose y falls to -60 is recycled.
    /// </summary>
    private readonly float midPosition = 184f;
    private readonly float awardDistance = 170f;
    private readonly float maxTopPosition = -60f;
    private readonly float moveMaxSpeed = 60f;
    private readonly float moveTime = 0.5f;
    private float lightsFlashingTime = 0.15f;
    /// <summary>
    /// The distance each image moves per FixedUpdate, set only by tweens. At a 0.02 s step, 60
    /// means 3000 units per second.
    /// </summary>
    private float moveY;
    private int currentTurns = 0;
    // 当前转盘
    private int SVIndex;
    public List<RectTransform> images;
    /// <summary>
    /// isSpeedCut, isPlayed and isExe make the slow-down, the lock effect and the reveal each start
    /// at most once per spin; OnEnable resets all three.
    /// </summary>
    private bool isSpeedCut = true;
    private GameObject awardImage;
    private Vector3 awardImagePosition;
    private Transform turnPanel;
    private GameObject continueText;
    private bool isExe;
    public List<Image> indicatorLightArray;
    private GameObject effect;

    private Tweener thirdTweener;
    private GameObject weaponGetEffect;
    private GameObject lockAwardEffect;
    private GameObject getWeaponImage;
    private Text skillDes;
    private Text WeaponName;
    private Transform equipButton;
    private Transform goBackButton;
    private float currentTime;
    private int currentIndex;
    private bool isPlayed;
    public AnimationCurve turnAniCurve;
    private Tweener weaponAniTwe;

    void Awake()
    {
        // "ScrollView3" gives 3; a name that does not end in a digit makes int.Parse throw.
        SVIndex = int.Parse(transform.name.Substring(transform.name.Length - 1));

        awardImage = transform.parent.parent.Find("AwardImage").gameObject;
        turnPanel = transform.parent;
        awardImagePosition = awardImage.transform.position;
        continueText = transform.parent.Find("ContinueText").gameObject;
        currentIndex = SVIndex;
        // Every reel makes its own effect copies, but only reel 3 reaches the code that activates
        // weaponGetEffect and effect.
        weaponGetEffect = Instantiate(ResourceHelper.LoadEffectPrefab("wuqiget"));
        effect = Instantiate(ResourceHelper.LoadEffectPrefab("getcoinlight"));
        lockAwardEffect = Instantiate(transform.parent.Find("LockAwardEffect").gameObject);
        getWeaponImage = transform.parent.parent.Find("GetWeaponImage").gameObject;
        skillDes = getWeaponImage.transform.Find("ExplainText").GetComponent<Text>();
        WeaponName = getWeaponImage.transform.Find("NameText").GetComponent<Text>();
        equipButton = getWeaponImage.transform.Find("EquipButton");
        goBackButton = getWeaponImage.transform.Find("GoBackButton");
    }
    void SkillIconMove()
    {
        // Puts the icon at x = -(width / 2) - 30, so a text 400 wide puts it at -230.
        skillDes.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(skillDes.transform.GetComponent<RectTransform>().rect.width / 2 * -1f - 30f, 4.4f);
    }
    void ShowWeaponInfo()
    {
        WeaponConfig weaponConfig = TSingleton<Global>.Singleton.configManager.weaponConfigs[UIPanelSwitch.instan.wbe.weaponId];
        WeaponName.text = TSingleton<Global>.Singleton.langManager.GetTranslation(weaponConfig.desc);
        if (weaponConfig.skill != 0)
        {
            skillDes.gameObject.SetActive(true);
            skillDes.text = TSingleton<Global>.Singleton.langManager.GetTranslation(TSingleton<Global>.Singleton.configManager.skillConfigs[weaponConfig.skill].desc);
        }
        else
            skillDes.gameObject.SetActive(false);

    }
    /// <summary>
    /// Resets per-spin state, so each showing of the panel spins the reel from moveY 0 and zero
    /// turns.
    /// </summary>
    void OnEnable()
    {
        isPlayed = false;
        isSpeedCut = true;
        indicatorLightArray[int.Parse(transform.name.Substring(transform.name.Length - 1)) - 1].sprite = ResourceHelper.LoadSprite("choudao_light_" + currentIndex);
        lockAwardEffect.SetActive(false);
        currentTurns = 0;
        moveY = 0f;
        awardImage.SetActive(false);
        isExe = true;
        continueText.SetActive(false);
        awardImage.GetComponent<Image>().sprite = ResourceHelper.LoadSprite(TSingleton<Global>.Singleton.configManager.weaponConfigs[UIPanelSwitch.instan.wbe.weaponId].image + "_l");
        // 赋值
        for (int i = 0; i < images.Count; i++)
        {
            // Random.Range with ints excludes the upper bound, so the filler sprites come from
            // weapon configs 1 to 80.
            images[i].GetComponent<Image>().sprite = ResourceHelper.LoadSprite(TSingleton<Global>.Singleton.configManager.weaponConfigs[UnityEngine.Random.Range(1, 81)].image + "_s");
        }
        TurnAnima();
        // The saved firstWeaponLottery flag makes this event fire only on the first lottery ever.
        if (TSingleton<Global>.Singleton.saveManager.playerData.firstWeaponLottery == 0)
        {
            TSingleton<Global>.Singleton.saveManager.playerData.firstWeaponLottery = 1;
            EventManager.TriggerEvent(EVENT_TYPE.OnFirstWeaponLottery, null);
        }

        ShowWeaponInfo();
    }

    /// <summary>
    /// Also runs when EndPrepare hides the panel. If the save still reports the weapon locked, it
    /// is unlocked, added to the owned list, counted for achievements and saved.
    /// </summary>
    private void OnDisable()
    {
        thirdTweener.Kill(false);
        if (!TSingleton<Global>.Singleton.saveManager.IsWeaponUnlocked(UIPanelSwitch.instan.wbe.weaponId))
        {
            UIPanelSwitch.instan.wbe.WeaponUnlock(UIPanelSwitch.instan.wbe.weaponId);
            TSingleton<Global>.Singleton.saveManager.playerData.weapons.Add(UIPanelSwitch.instan.wbe.weaponId);
            TSingleton<Global>.Singleton.achievementCollector.OnWeaponCount(null);
            TSingleton<Global>.Singleton.saveManager.SaveData();
        }
    }

    // 解锁特效
    void PlayLockEffect()
    {
        // First sibling draws the effect behind the images. It sits on the middle image and plays
        // its Spine animation once from a cleared track.
        lockAwardEffect.transform.SetParent(transform);
        lockAwardEffect.transform.SetAsFirstSibling();
        lockAwardEffect.transform.localScale = Vector3.one;
        lockAwardEffect.transform.position = images[1].position;
        lockAwardEffect.SetActive(true);
        lockAwardEffect.GetComponent<SkeletonGraphic>().AnimationState.ClearTracks();
        lockAwardEffect.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false);
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CHOUJIANG_STOP, false);
    }


    private void EachTurn(int turns, int numTurns)
    {
        int index = 0;
        // 所有转盘的奖品
        if (images[1].anchoredPosition.y <= midPosition && currentTurns >= numTurns)
        {
            images[1].anchoredPosition = new Vector2(0f, midPosition);
            images[0].anchoredPosition = new Vector2(0f, midPosition - awardDistance);
            images[2].anchoredPosition = new Vector2(0f, midPosition + awardDistance);
            if (!isPlayed)
            {
                PlayLockEffect();
                isPlayed = true;
            }
            indicatorLightArray[int.Parse(transform.name.Substring(transform.name.Length - 1)) - 1].sprite = ResourceHelper.LoadSprite("choudao_light_4");
            images[1].GetComponent<Image>().sprite = ResourceHelper.LoadSprite(TSingleton<Global>.Singleton.configManager.weaponConfigs[UIPanelSwitch.instan.wbe.weaponId].image + "_s");

            // Only reel 3 starts the reveal, and isExe limits that to once.
            if (SVIndex == 3 && isExe)
            {
                EndTurnAni();
                TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CHOUJIANG_GAIN, false);
            }
            isExe = false;

        }
        else
        {
            // The timer uses fixedDeltaTime because this runs in FixedUpdate. At 0.02 s steps the
            // light advances every 8th step (0.16 s ≥ 0.15), cycling 1, 2, 3, 1.
            currentTime += Time.fixedDeltaTime;
            if (currentTime >= lightsFlashingTime)
            {
                currentIndex++;
                currentIndex = currentIndex == 4 ? 1 : currentIndex;
                currentTime = 0;
                indicatorLightArray[int.Parse(transform.name.Substring(transform.name.Length - 1)) - 1].sprite = ResourceHelper.LoadSprite("choudao_light_" + currentIndex);
            }
            // After a recycle, i-- re-runs slot 0 for the image that shifted into it. index caps
            // the loop at three moves per step, so the recycled image, now last, is not moved
            // again this step.
            for (int i = 0; i < images.Count; i++)
            {
                images[i].anchoredPosition -= new Vector2(0f, moveY);
                if (images[0].anchoredPosition.y <= maxTopPosition)
                {
                    currentTurns++;
                    if (currentTurns == turns)
                    {
                        images[0].GetComponent<Image>().sprite = ResourceHelper.LoadSprite(TSingleton<Global>.Singleton.configManager.weaponConfigs[UIPanelSwitch.instan.wbe.weaponId].image + "_s");
                    }
                    else
                        images[0].GetComponent<Image>().sprite = ResourceHelper.LoadSprite(TSingleton<Global>.Singleton.configManager.weaponConfigs[UnityEngine.Random.Range(1, 81)].image + "_s");
                    var tempImage = images[0];
                    images.Remove(images[0]);
                    images.Add(tempImage);
                    // After Remove/Add the recycled image is last, and it is placed 170 above the
                    // image now at index 1.
                    images[2].anchoredPosition = new Vector2(0f, (images[1].anchoredPosition.y + awardDistance));
                    i--;
                }
                index++;
                if (index >= images.Count)
                    break;
            }
        }


    }

    void FixedUpdate()
    {
        // Only reel 3 decelerates: on its 40th recycle moveY eases to 0 over 8 s along
        // moveSpeedAC2. Reels 1 and 2 keep full speed until they snap to a stop.
        if (SVIndex == 3)
        {
            EachTurn(turns3, numTurns3);
            if (currentTurns == numTurns2 && isSpeedCut == true)
            {
                isSpeedCut = false;
                thirdTweener = DOTween.To(() => moveY, x => moveY = x, 0, 8f).SetEase(moveSpeedAC2);
            }
        }
        else if (SVIndex == 2)
        {
            EachTurn(turns2, numTurns2);
        }
        else
        {
            EachTurn(turns1, numTurns1);
        }
    }

    // 开头动画
    private void TurnAnima()
    {
        // Spin-up takes moveY from 0 to 60 in 0.5 s along moveSpeedAC1.
        DOTween.To(() => moveY, x => moveY = x, moveMaxSpeed, moveTime).SetEase(moveSpeedAC1);
    }

    private void EndTurnAni()
    {
        // The panel squashes to (1.1, 0.9) over 0.8 s. PopupWeapon then stretches it, drops the
        // award image to y 450 with a bounce, and turns the get effect on 0.4 s later via Invoke.
        turnPanel.DOScale(new Vector3(1.1f, 0.9f), 0.8f).SetEase(widthAC).OnComplete(PopupWeapon);
    }

    private void PopupWeapon()
    {
        Invoke("PopupWeaponEffect", 0.4f);
        turnPanel.DOScale(new Vector3(0.6f, 1.4f), 0.4f).SetEase(turnAniCurve);
        awardImage.SetActive(true);
        awardImage.GetComponent<RectTransform>().DOAnchorPosY(450f, 1).SetDelay(0.15f).SetEase(Ease.OutBounce).OnComplete(WeaponAni);
    }

    private void PopupWeaponEffect()
    {
        weaponGetEffect.SetActive(true);
    }

    private void WeaponAni()
    {
        // This loop never ends on its own; it is kept in weaponAniTwe so EndPrepare can kill it.
        weaponAniTwe = awardImage.transform.GetComponent<RectTransform>().DOAnchorPosY(500f, 1.6f).SetEase(lengthAC).SetLoops(-1);
        BullyMachineEndAni();
        effect.SetActive(true);
        effect.transform.position = new Vector3(0, 4.5f);

    }

    private void BullyMachineEndAni()
    {
        // The unlock is saved here, before the player picks Equip or Close.
        TSingleton<Global>.Singleton.saveManager.SetWeaponUnlock(UIPanelSwitch.instan.wbe.weaponId);
        turnPanel.GetComponent<RectTransform>().DOAnchorPosY(-1500f, 0.5f).SetEase(Ease.InBack);
        getWeaponImage.SetActive(true);

        // The panel slides down to -1500 while the result items pop in at 0.5, 0.6, 0.7 and 0.8 s.
        skillDes.transform.localScale = Vector3.zero;
        WeaponName.transform.localScale = Vector3.zero;
        equipButton.localScale = Vector3.zero;
        goBackButton.localScale = Vector3.zero;

        skillDes.transform.DOScale(Vector3.one, 0.2f).SetDelay(0.5f);
        WeaponName.transform.DOScale(Vector3.one, 0.2f).SetDelay(0.6f);
        equipButton.DOScale(Vector3.one, 0.2f).SetDelay(0.7f);
        goBackButton.DOScale(Vector3.one, 0.2f).SetDelay(0.8f);

        Invoke("SkillIconMove", 0.1f);

    }

    private void EndPrepare()
    {
        // Undoes the reveal: panel position, looping tween, effects and award image position go
        // back to their start values for the next spin.
        turnPanel.localPosition = Vector3.zero;
        getWeaponImage.SetActive(false);
        List<int> listTemp = new List<int>();
        UIPanelSwitch.instan.wbe.CloseButton(UIPanelSwitch.instan.wbe.currentWeaponPanel, UIPanelSwitch.instan.wbe.HasLockedWeapon(UIPanelSwitch.instan.wbe.currentWeaponPanel, listTemp));
        weaponAniTwe.Kill(false);
        effect.SetActive(false);
        weaponGetEffect.SetActive(false);
        awardImage.transform.position = awardImagePosition;


        // Hiding the lottery panel disables this reel, so OnDisable runs before the calling button
        // handler continues.
        transform.parent.parent.gameObject.SetActive(false);


    }

    public void EquipBtnEvent()
    {
        EndPrepare();
        TSingleton<Global>.Singleton.saveManager.SetWeaponEquiped(UIPanelSwitch.instan.wbe.weaponId);
        // Equips the weapon, then simulates a click on the entry in the current weapon panel whose
        // name is the config's id.
        UIPanelSwitch.instan.wm.ClickWeapon(UIPanelSwitch.instan.wbe.currentWeaponPanel.Find(TSingleton<Global>.Singleton.configManager.weaponConfigs[UIPanelSwitch.instan.wbe.weaponId].id.ToString()).gameObject);
        TSingleton<Global>.Singleton.adManager.ShowInterstitialAd("ins5", true);

    }

    public void CloseBtnEvent()
    {
        EndPrepare();

        TSingleton<Global>.Singleton.adManager.ShowInterstitialAd("ins5", true);
    }
}
