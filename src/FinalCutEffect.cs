/*
 * Shows a floating praise sprite once the last fruit of a piece is cut, choosing one of three name
 * lists by the knife's combo. PreloadSprites spawns and despawns each listed sprite once so the
 * pool already holds them. ShowEffect pops the chosen sprite in, holds it, fades it out and
 * returns it to the pool.
 */
using UnityEngine;
using DG.Tweening;
using System;
public class FinalCutEffect
{
    #region img
    public static string[] img_final = new string[]
    {
        "fatalhit_green",
        "accurate_green",
        "wonderful_green",
    };

    public static string[] img_multi = new string[]
    {
        "welldone_yellow",
        "great_yellow",
        "goodjob_yellow",
        "cool_yellow",
        "amazing_yellow",
    };

    public static string[] img_all = new string[]
    {
        "awesome_blue",
        "great_blue",
        "fantastic_blue",
    };
    #endregion

    public static void PreloadSprites()
    {
        for(int i = 0; i < img_final.Length; i ++)
        {
            GameObject temp = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(img_final[i], PREFAB_TYPE.SPRITE, 1);
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(temp, PREFAB_TYPE.SPRITE);
        }

        for (int i = 0; i < img_multi.Length; i++)
        {
            GameObject temp = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(img_multi[i], PREFAB_TYPE.SPRITE, 1);
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(temp, PREFAB_TYPE.SPRITE);
        }

        for (int i = 0; i < img_all.Length; i++)
        {
            GameObject temp = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(img_all[i], PREFAB_TYPE.SPRITE, 1);
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(temp, PREFAB_TYPE.SPRITE);
        }
    }

    public static void ShowEffect(Knife knife,Transform other,Piece piece)
    {
        // Cuts that leave fruit on the piece show nothing.
        if (piece.GetFruitRemainCount() <= 0)
        {
            string img = img_final[UnityEngine.Random.Range(0, img_final.Length)];

            // With a piece of 5 fruits, a combo of 5 or more picks a blue name, 2 to 4 a yellow
            // one, and 1 keeps the green pick.
            if (knife.combo >= piece.GetFruitCount())
            {
                img = img_all[UnityEngine.Random.Range(0, img_all.Length)];
            }
            else if (knife.combo > 1)
            {
                img = img_multi[UnityEngine.Random.Range(0, img_multi.Length)];
            }

            GameObject cutEffectObj = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(img, PREFAB_TYPE.SPRITE, 1);
            cutEffectObj.transform.SetParent(other.parent.parent);
            // Starts at zero scale so the first step pops it in.
            cutEffectObj.transform.localScale = Vector3.zero;
            cutEffectObj.transform.position = other.position;

            SpriteRenderer sr = cutEffectObj.GetComponent<SpriteRenderer>();

            sr.sortingOrder = 10;

            // Instant alpha reset to 1, needed because a pooled sprite comes back at the alpha 0
            // that the previous fade left.
            DOTween.ToAlpha(delegate ()
            {
                return sr.color;
            }, delegate (Color x)
            {
                sr.color = x;
            }, 1f, 0);

            Sequence mySequence = DOTween.Sequence();

            // Timeline: grow to 2.5 in 0.15 s, settle to 1.5 in 0.2 s, hold 1 s, fade over 0.6 s,
            // then despawn, 1.95 s in all.
            mySequence.Append(cutEffectObj.transform.DOScale(2.5f, 0.15f));
            mySequence.Append(cutEffectObj.transform.DOScale(1.5f, 0.2f));
            mySequence.AppendInterval(1f);
            mySequence.Append(DOTween.ToAlpha(delegate ()
            {
                return sr.color;
            }, delegate (Color x)
            {
                sr.color = x;
            }, 0f, 0.6f));

            mySequence.AppendCallback(delegate ()
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(cutEffectObj, PREFAB_TYPE.SPRITE);
            });
        }
    }
}
