/*
 * Runs the settings panel: toggles mute and vibration through the audio manager and keeps the two
 * icons in step, and starts the remove-ads and restore purchases. Awake syncs the icons, hides the
 * purchase buttons if no-ads is already owned, and listens for purchase results so the panel
 * updates without being reopened.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class UISettingMenuButtonEvent : MonoBehaviour
{
    public GameObject soundImage;
    public GameObject vibrationImage;

    private void Awake()
    {
        SoundBtn();
        VibrationBtn();

        RefreshIAPButtons();
        EventManager.StartListening(EVENT_TYPE.Purchase_finish, OnPurchaseFinish);
        // A failed purchase re-enables the remove-ads button that OnClickRemoveAd disabled while
        // the purchase runs.
        EventManager.StartListening(EVENT_TYPE.Purchase_failed, (pram) =>
        {
            transform.Find("RemoveADSButton").GetComponent<Button>().interactable = true;
        });
    }


    private void RefreshIAPButtons()
    {
        // With no-ads owned, both purchase buttons are hidden and the sound and vibration buttons
        // move 2.8 world units down, once for each call.
        if(TSingleton<Global>.Singleton.saveManager.playerData.noAd == 1)
        {
            transform.Find("RestoreButton").gameObject.SetActive(false);
            transform.Find("RemoveADSButton").gameObject.SetActive(false);
            transform.Find("SoundButton").position += new Vector3(0f, -2.8f);
            transform.Find("VibrationButton").position += new Vector3(0f, -2.8f);
        }
    }

    private void OnPurchaseFinish(object pram)
    {
        RefreshIAPButtons();
    }

    public void CloseButtonEvent()
    {
        UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.MainMenuPanel, UIAnEnum.flick);
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
    }

    public void SoundButtonEvent()
    {
        TSingleton<Global>.Singleton.audioManager.ToggleMute();
        SoundBtn();
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
    }

    private void SoundBtn()
    {
        // The icon shows while audio is muted; vibrationImage below works the other way round and
        // shows while vibration is off.
        soundImage.SetActive(TSingleton<Global>.Singleton.audioManager.IsMute());
    }

    public void VibrationButtonEvent()
    {
        TSingleton<Global>.Singleton.audioManager.ToggleVibrate();
        VibrationBtn();
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
    }

    private void VibrationBtn()
    {
        vibrationImage.SetActive(!TSingleton<Global>.Singleton.audioManager.IsVibrate());
    }

    public void OnClickRemoveAd()
    {
        transform.Find("RemoveADSButton").GetComponent<Button>().interactable = false;
        TSingleton<Global>.Singleton.iapManager.OnBuyNoAdd();
        Debug.Log("***OnClickRemoveAd***");
    }

    public void OnClickRestorePurchase()
    {
        TSingleton<Global>.Singleton.iapManager.OnRestore();
    }
}
