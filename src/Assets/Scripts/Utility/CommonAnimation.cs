/*
 * Three components replay DOTween entrance animations each time their object is enabled: a gold
 * reward panel, sign-in reward items and a paged weapon menu. Each one sets its targets to zero
 * scale and then tweens them to full size with OutBack easing and staggered delays. Children are
 * looked up by name, so the hierarchy must keep those names.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIGoldAccountsAnimation : MonoBehaviour
{
    private void OnEnable()
    {
        var titleText = transform.Find("TitleText");
        var trophyImage = transform.Find("TrophyImage");
        var gold = transform.Find("Gold");
        var tripleButton = transform.Find("TripleButton");
        var noThankButton = transform.Find("NoThankButton");
        var effectImage = transform.Find("EffectImage");
        var message = noThankButton.Find("Text").GetComponent<Text>();

        // The effect's Animator stays off until its scale-in ends at 0.6 seconds (a 0.3 delay plus
        // 0.3 of tweening).
        effectImage.GetComponent<Animator>().enabled = false;
        // A zero-duration fade hides the text at once, before the 1-second fade-in starts.
        message.DOFade(0f, 0f);
        // The button is re-enabled only when the text fade ends, at 2 seconds (a 1 second delay
        // plus 1 second of fading).
        noThankButton.GetComponent<Button>().interactable = false;
        effectImage.localScale = Vector3.zero;
        titleText.localScale = Vector3.zero;
        trophyImage.localScale = Vector3.zero;
        gold.localScale = Vector3.zero;
        tripleButton.localScale = Vector3.zero;

        effectImage.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.3f).OnComplete(() =>
        {
            effectImage.GetComponent<Animator>().enabled = true;
        });

        trophyImage.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);

        gold.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.3f);

        titleText.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.4f);

        tripleButton.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.6f);

        noThankButton.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.7f);
        message.DOFade(1f, 1f).SetDelay(1f).OnComplete(() =>
        {
            noThankButton.GetComponent<Button>().interactable = true;
        });

        // The bubble starts at 0.9 seconds, just as the triple button's scale-in (0.6 plus 0.3)
        // finishes.
        DOVirtual.DelayedCall(0.9f, () =>
        {
            CommonAnimations.BubbleAnimation(tripleButton);
        });

    }

}

public class UISignInItemAnimation : MonoBehaviour
{
    private void OnEnable()
    {
        var index = 0;
        foreach (Transform rewardItem in transform)
        {
            rewardItem.localScale = Vector3.zero;
            // Child n starts at 0.2 + n * 0.06 seconds; with five children the last starts at
            // 0.44.
            rewardItem.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f + index * 0.06f);

            index++;
        }

        if (transform.parent.Find("DoubleRewardButton"))
        {
            var tripleButton = transform.parent.Find("DoubleRewardButton");
            tripleButton.localScale = Vector3.zero;
            // After the loop, index equals the child count, so the button starts one step after
            // the last item: 0.5 seconds for five items.
            tripleButton.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f + index * 0.06f);
        }
        if (transform.parent.Find("OKButton"))
        {
            var text = transform.parent.Find("OKButton").Find("Text").GetComponent<Text>();

            // The text is hidden at once, then fades in over 2 seconds after a 1.5 second delay.
            text.enabled = false;
            text.DOFade(0f, 0f);
            text.enabled = true;
            text.DOFade(1f, 2f).SetDelay(1.5f);
        }
    }
}

public class UIWeaponMenuItemAnimation : MonoBehaviour
{
    public ScrollRect scrollRect;

    private void Awake()
    {
        // GetComponent overwrites any Inspector value, so the ScrollRect must sit on this same
        // object.
        scrollRect = GetComponent<ScrollRect>();
    }

    private void OnEnable()
    {
        foreach (Transform page in scrollRect.content)
        {
            var itemIndex = 0;
            foreach (Transform weaponItemButton in page)
            {
                // Items form four-column rows, and the delay grows with column plus row to give a
                // diagonal wave. Example: item 5 is at x=1, y=1 and starts at 0.3 seconds. The
                // index restarts on each page, so all pages animate together.
                var x = itemIndex % 4;
                var y = itemIndex / 4;
                weaponItemButton.localScale = Vector3.zero;
                weaponItemButton.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f + (x + y) * 0.05f);
                itemIndex++;
            }
        }
    }

}
