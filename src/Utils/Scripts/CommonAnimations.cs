/*
 * Two panel entry animations run on each enable. The first fades in the refuse-life button's text
 * and keeps the button unclickable for 2 s. The second pops the score background and four buttons
 * in from zero scale, one after another.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIContinueGameAnimation : MonoBehaviour
{
    void OnEnable()
    {
        Transform refuseLifeButton = transform.Find("RefuseLifeButton");
        Text feedbackText = refuseLifeButton.Find("Text").GetComponent<Text>();
        Button btn_thanks = refuseLifeButton.GetComponent<Button>();
        btn_thanks.interactable = false;
        feedbackText.enabled = false;
        // A zero-length fade sets alpha to 0, so the 2 s fade that starts at 1.5 s runs from
        // transparent and ends at 3.5 s.
        feedbackText.DOFade(0f, 0f);
        feedbackText.enabled = true;
        feedbackText.DOFade(1, 2f).SetDelay(1.5f);

        // The third argument makes the delay ignore Time.timeScale, so the button becomes
        // clickable after 2 real seconds, while its text is still fading in.
        DOVirtual.DelayedCall(2f, () =>
        {
            btn_thanks.interactable = true;
        }, true);
    }
}

public class UIDefeatedAnimation : MonoBehaviour
{
    void OnEnable()
    {
        Transform scoreBG = transform.Find("ScoreBGImage");
        Transform btn_get_score = transform.Find("VideoAbveButton");
        Transform btn_tautology = transform.Find("TautologyButton");
        Transform btn_share = transform.Find("ShareButton");
        Transform headWear = transform.Find("WeaponMenuButton");
        Image btn_home_image = transform.Find("GoHomeButton").Find("Image").GetComponent<Image>();
        Text btn_home_desc = btn_home_image.transform.Find("Text").GetComponent<Text>();

        // All five start at zero. The 0.3 s pops start at 0.2, 0.3, 0.5, 0.6 and 0.7 s, so the
        // last one ends at 1.0 s.
        scoreBG.transform.localScale = Vector3.zero;
        btn_get_score.transform.localScale = Vector3.zero;
        btn_tautology.transform.localScale = Vector3.zero;
        btn_share.transform.localScale = Vector3.zero;
        headWear.transform.localScale = Vector3.zero;
        scoreBG.DOScale(1f, 0.3f).SetDelay(0.2f).SetEase(Ease.OutBack);
        btn_get_score.DOScale(1f, 0.3f).SetDelay(0.3f).SetEase(Ease.OutBack);
        btn_tautology.DOScale(1, 0.3f).SetDelay(0.5f).SetEase(Ease.OutBack);
        btn_share.DOScale(1f, 0.3f).SetDelay(0.6f).SetEase(Ease.OutBack);
        headWear.DOScale(1f, 0.3f).SetDelay(0.7f).SetEase(Ease.OutBack);
        CommonAnimations.BubbleAnimation(btn_get_score);
    }
}
