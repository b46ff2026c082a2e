/*
 * Plays the split of a cut fruit on a pooled object. Two halves spread to corner points, then fly
 * to a spot above the juicer while shrinking. After that the juicer gets the fruit type and the
 * object returns to the pool. Awake stores the halves' start positions, OnEnable restores them and
 * other per-use state on each reuse, and Play then starts the tweens.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class CutAnimation : MonoBehaviour
{
    public GameObject left;
    public GameObject right;

    public Spine.Unity.SkeletonAnimation left_animation;
    public Spine.Unity.SkeletonAnimation right_animation;

    private Vector3 endPos = new Vector3(-4.4f, -6.6f);

    private Vector3 leftPos;
    private Vector3 rightPos;

    private Vector3 leftCorner = new Vector3(-2.6f, -1.8f);
    private Vector3 rightCorner = new Vector3(1.8f, -1.8f);

    void Awake()
    {
        // Kept once so each reuse can put the halves back where the prefab had them.
        leftPos = left.transform.position;
        rightPos = right.transform.position;
    }

    void OnEnable()
    {
        if (TSingleton<Global>.Singleton.gameManager != null)
            endPos = TSingleton<Global>.Singleton.gameManager.juicer.transform.position + new Vector3(0, 1.4f);

        left.transform.position = leftPos;
        right.transform.position = rightPos;

        left.SetActive(true);
        right.SetActive(true);
        // Stops tweens still running from an earlier Play on this recycled object, so they cannot
        // overwrite the reset values.
        left.transform.DOKill();
        right.transform.DOKill();

        left.transform.localScale = Vector3.one;
        right.transform.localScale = Vector3.one;

        left.transform.DORotate(new Vector3(0, 0, 180), 0);
        right.transform.DORotate(new Vector3(180, 0, 0), 0);

        leftCorner = new Vector3(-3.2f, -1.8f);
        rightCorner = new Vector3(2.0f, -1.8f);
    }

    public void Play(FRUIT_TYPE type)
    {
        float left_time = 0.15f;
        float right_time = 0.30f;

        left_animation.GetComponent<MeshRenderer>().sortingOrder = 0;
        right_animation.GetComponent<MeshRenderer>().sortingOrder = 2;

        left_animation.timeScale = 2.0f;
        right_animation.timeScale = 2.0f;

        // Half the time the timings swap to 0.30 s left and 0.15 s right; either way the slower
        // half gets sorting order 2 and draws on top.
        if(UnityEngine.Random.Range(0,100) < 50)
        {
            left_time = 0.30f;
            right_time = 0.15f;

            leftCorner = new Vector3(-2f, -1.8f);
            rightCorner = new Vector3(3.2f, -1.8f);

            left_animation.GetComponent<MeshRenderer>().sortingOrder = 2;
            right_animation.GetComponent<MeshRenderer>().sortingOrder = 0;

        }


        left.transform.DOLocalMove(leftCorner, left_time).SetEase(Ease.OutCubic);
        right.transform.DOLocalMove(rightCorner, right_time).SetEase(Ease.OutCubic);

        float dis = (transform.position - endPos).magnitude;
        // Flight speed is 24 units per second, measured from this object rather than from each
        // half, so a distance of 12 gives 0.5 s.
        float time = dis / 24.0f;

        // The delay equals the half's spread time, so the half starts flying only after reaching
        // its corner.
        left.transform.DOMove(endPos, time).SetDelay(left_time).SetEase(Ease.InQuad).OnComplete(delegate ()
        {
            left.SetActive(false);
        });
        right.transform.DOMove(endPos, time).SetDelay(right_time).SetEase(Ease.InQuad).OnComplete(delegate ()
        {
            right.SetActive(false);
        });

        left.transform.DOScale(0.8f, time).SetDelay(left_time);
        right.transform.DOScale(0.8f, time).SetDelay(right_time);

        if (type != FRUIT_TYPE.NONE)
        {
            // Waits until the later half lands, e.g. 0.5 + 0.30 = 0.8 s; with NONE neither the
            // juicer call nor the despawn happens.
            DOVirtual.DelayedCall(time + Mathf.Max(left_time, right_time), delegate ()
            {
                TSingleton<Global>.Singleton.gameManager.juicer.OnFruitIn(type);
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(gameObject, PREFAB_TYPE.ANIMATION);

            });
        }

        left_animation.state.ClearTracks();
        right_animation.state.ClearTracks();
        left_animation.state.SetAnimation(0, "animation", false);
        right_animation.state.SetAnimation(0, "animation", false);
    }
}
