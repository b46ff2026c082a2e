/*
 * Runs the try-weapon offer, where the player watches a rewarded ad to play with a locked weapon
 * chosen through the succeed menu. The no-thanks button scales in and becomes clickable only after
 * 1.5 s. The ad-finish listener is registered only while the panel is enabled.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class UITryWeaponMenuButtonEvent : MonoBehaviour
{
    UISucceedMenu UISM;
    Transform noThankBut;
    // Use this for initialization
    private void Awake()
    {
        // Sibling panel whose lockList and randomIndex select the trial weapon.
        UISM = transform.parent.Find(UITool.SucceedMenuPanel).GetComponent<UISucceedMenu>();
        CommonAnimations.UpAndDownAnimation(transform.Find("ShowWeaponImage"));
        noThankBut = transform.Find("NoThankButton");

    }
    private void OnEnable()
    {
        noThankBut.localScale = Vector3.zero;
        noThankBut.DOScale(Vector3.one, 0.3f).SetDelay(1.5f);
        noThankBut.GetComponent<Button>().interactable = false;
        DOVirtual.DelayedCall(1.5f, () => 
        {
            noThankBut.GetComponent<Button>().interactable = true;
        });

        EventManager.StartListening(EVENT_TYPE.OnRewardAdFinish, OnFinishAd);
        TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("RequestReward", null);
    }

    private void OnDisable()
    {
        EventManager.StopListening(EVENT_TYPE.OnRewardAdFinish, OnFinishAd);
    }

    private void OnFinishAd(object pram)
    {

        DOVirtual.DelayedCall(0.1f, () => 
        {
            // The current weapon is stored in UIPanelSwitch and isTryOutWeapon is set before the
            // swap. The lockList index is read before Clear empties the list.
            UIPanelSwitch.instan.currentEquipWeapon = TSingleton<Global>.Singleton.saveManager.GetWeaponEquiped();
            UIPanelSwitch.instan.isTryOutWeapon = true;
            TSingleton<Global>.Singleton.saveManager.SetWeaponEquiped(UISM.lockList[UISM.randomIndex]);
            UISM.lockList.Clear();
            GoBackGameMenu();
        });
    }

    public void TryWeaponEvent() 
    {
        TSingleton<Global>.Singleton.adManager.ShowRewardedAd("rev7");
        TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("Try_Ad");
    }

    public void GoBackGameMenu() 
    {
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.GameMenuPanel, UIAnEnum.nll);
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
        TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("Try_Game");
    }
}
