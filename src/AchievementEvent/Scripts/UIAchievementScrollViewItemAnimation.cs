/*
 * On enable, each child of the ScrollRect's content pops from zero to full scale, starting 0.2 s
 * in and 0.06 s apart (third child: 0.32 s).
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIAchievementScrollViewItemAnimation : MonoBehaviour
{
    public ScrollRect scrollRect;
    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();

    }

    void OnEnable()
    {
        int count = 0;
        foreach (Transform item in scrollRect.content)
        {
            item.localScale = Vector3.zero;
            item.DOScale(1f, 0.3f).SetDelay(0.2f + count * 0.06f).SetEase(Ease.OutBack);
            count++;
        }
    }
}
