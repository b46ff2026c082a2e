/*
 * Runs the VIP panel. On enable it pops in the Adron element and staggers each benefit row, and it
 * runs the Get button's bubble animation only for players who are not VIP. Buying here sets isVip
 * on UIPanelSwitch, refreshes the VIP button, disables Get and hides the banner ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class UIVIPMenuButtonEvent : MonoBehaviour
{
    private Button BuyBtn;
    private Transform benefitTrs;
	
    void Awake()
    {
        BuyBtn = transform.Find("GetButton").GetComponent<Button>();
        benefitTrs = transform.Find("Benefit");
        CommonAnimations.BubbleAnimation(BuyBtn.transform);
    }

    // Use this for initialization
    void OnEnable()
    {
        transform.Find("Adron").localScale = Vector3.zero;
        transform.Find("Adron").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        if (UIPanelSwitch.instan.isVip)
        {
            CommonAnimations.CancelAnimation(BuyBtn.transform);
        }
        else
        {
            CommonAnimations.BubbleAnimation(BuyBtn.transform);
        }

        // Each child starts 0.05 s after the previous one, so the fourth child (i = 3) begins at
        // 0.15 s.
        for (int i = 0; i < benefitTrs.childCount; i++)
        {
            benefitTrs.GetChild(i).localScale = Vector3.zero;
            benefitTrs.GetChild(i).DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(i * 0.05f);
        }
    }

    public void CloseButtonEvent() {
        UIPanelSwitch.instan.OpenNextMenu(transform.name, UITool.MainMenuPanel);
    }

    public void BuyButtonEvent()
    {
        CommonAnimations.CancelAnimation(BuyBtn.transform);
        UIPanelSwitch.instan.isVip = true;
        UIPanelSwitch.instan.VipBtnSwitch();
        BuyBtn.interactable = false;
        TSingleton<Global>.Singleton.adManager.HideBanner();
    }
}
