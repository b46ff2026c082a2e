/*
 * Makes a waiting knife bob: it rises 0.3 units above startPos in 0.4 s, falls back in 0.6 s and
 * then starts again, so the loop runs until knife.sequence is killed or the knife is inactive.
 */
using DG.Tweening;
using UnityEngine;

public class KnifeIdleAnimation
{
    public static void PlayIdleAnimation(Knife knife, float delay = 0f)
    {
        if (!knife.gameObject.activeSelf)
        {
            return;
        }
        WeaponConfig weaponConfig = TSingleton<Global>.Singleton.configManager.weaponConfigs[TSingleton<Global>.Singleton.saveManager.GetWeaponEquiped()];
        if (knife.idleAnimation)
        {
            PlayNormalAnimation(knife, delay);
        }
    }

    /// <summary>
    /// 上下浮动动画
    /// </summary>
    /// <param name="knife"></param>
    private static void PlayNormalAnimation(Knife knife, float delay = 0f)
    {
        knife.sequence = DOTween.Sequence();
        knife.sequence.Append(knife.transform.DOMoveY(knife.startPos.y + 0.3f, 0.4f).SetEase(Ease.OutSine));
        knife.sequence.Append(knife.transform.DOMoveY(knife.startPos.y, 0.6f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            PlayIdleAnimation(knife, 0f);
        }));
        // Only the first cycle waits, because the repeat call passes a delay of 0.
        knife.sequence.PrependInterval(delay);
    }
}
