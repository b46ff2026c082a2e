/*
 * Shows the reward screen after a bonus level, with the coins collected (read from
 * UIPanelSwitch.coinCountGoldLevel) and the bonus juice image. The player either watches a
 * rewarded ad, whose OnRewardAdFinish event grants triple coins, or declines and gets the plain
 * amount. Both paths play the coin fly effect and return to the game menu after 1.8 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIGoldAccountMenu : MonoBehaviour
{
    public Image juiceImage;
    public GameObject btnVideo;
    public GameObject btnThanks;
    private Text coinText;

    private bool needScale = false;

    private void Awake()
    {
        coinText = transform.Find("Gold").Find("Text").GetComponent<Text>();
    }
    void OnEnable()
    {
        btnThanks.SetActive(true);
        UIPanelSwitch.instan.goldObj.SetActive(true);

        // If the shared Coin icon is scaled below 1, both it and Diamond are forced to full size,
        // and needScale makes OnDisable shrink them back to zero.
        if (GameObject.Find("Canvas/BasePanel/Panel/GoldPanel/Coin").transform.localScale.x < 1)
        {
            needScale = true;
            GameObject.Find("Canvas/BasePanel/Panel/GoldPanel/Coin").transform.localScale = Vector3.one;
            GameObject.Find("Canvas/BasePanel/Panel/GoldPanel/Diamond").transform.localScale = Vector3.one;
        }

        coinText.text = "+ " + UIPanelSwitch.instan.coinCountGoldLevel.ToString();

        // The juice shown is the bonus_list entry for the current bonus level, which in turn
        // indexes juiceConfigs.
        juiceImage.sprite = ResourceHelper.LoadSprite
            (Global.Singleton.configManager.juiceConfigs[Global.Singleton.gameManager.juicer.bonus_list[Global.Singleton.gameManager.bonusLevel.GetBonusLevel()]].image);
        EventManager.StartListening(EVENT_TYPE.OnRewardAdFinish, PlayFinishViewAd);

        Global.Singleton.socialAndStats.OnCustomEvent("RequestReward");
    }
    void OnDisable()
    {
        if (needScale)
        {
            needScale = false;
            GameObject.Find("Canvas/BasePanel/Panel/GoldPanel/Coin").transform.localScale = Vector3.zero;
            GameObject.Find("Canvas/BasePanel/Panel/GoldPanel/Diamond").transform.localScale = Vector3.zero;
        }
        EventManager.StopListening(EVENT_TYPE.OnRewardAdFinish, PlayFinishViewAd);
    }

    void PlayFinishViewAd(object pram)
    {
        // For the triple reward, 40 collected coins add 120 and fly out from the coin text, and
        // the panel switches at 1.8 s.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            btnThanks.SetActive(false);
            Global.Singleton.saveManager.ChangeCoin(UIPanelSwitch.instan.coinCountGoldLevel * 3,"unknown");
            UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().CoinProdution(UIPanelSwitch.instan.coinCountGoldLevel * 3, coinText.transform.position);

        });
        DOVirtual.DelayedCall(1.8f, () =>
        {
            UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.GameMenuPanel, UIAnEnum.nll);
        });

    }

    public void TripleBtnEvent()
    {
        // When no ad is available, the tap does nothing and the panel stays open.
        if (Global.Singleton.adManager.CheckAdAvailable())
        {
            Global.Singleton.adManager.ShowRewardedAd("rev6");
            Global.Singleton.socialAndStats.OnButtonClick("Crazy_Double");
        }
    }

    public void NoThankBtnEvent()
    {
        btnThanks.SetActive(false);

        Global.Singleton.saveManager.ChangeCoin(UIPanelSwitch.instan.coinCountGoldLevel,"unknown");
        UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().CoinProdution(UIPanelSwitch.instan.coinCountGoldLevel, coinText.transform.position);
        DOVirtual.DelayedCall(1.8f, () =>
        {
            UIPanelSwitch.instan.PanelSwitch(transform.name, UITool.GameMenuPanel, UIAnEnum.nll);
        });
    }
}
