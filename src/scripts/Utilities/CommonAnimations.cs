/*
 * Starts looping DOTween animations on UI transforms and keeps one sequence per transform in a
 * static dictionary. Each start cancels any earlier animation on the same transform, so
 * Dictionary.Add never meets a duplicate key.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class CommonAnimations
{

	private static Dictionary<Transform, Sequence> sequences = new Dictionary<Transform, Sequence>();


	public static void BubbleAnimation(Transform transform)
	{
		CancelAnimation(transform);
		Sequence bubbleSequence = DOTween.Sequence();
		bubbleSequence.Append(transform.DOScale(1.15f, .2f).SetEase(Ease.InQuad));
		bubbleSequence.Append(transform.DOScale(1.0f, .2f).SetEase(Ease.OutQuad));
		// -1 loops forever: scale up to 1.15 and back to 1 every 0.4 s.
		bubbleSequence.SetLoops(-1);
		sequences.Add(transform, bubbleSequence);
	}

	public static void UpAndDownAnimation(Transform transform)
	{
		CancelAnimation(transform);
		Vector3 position = transform.GetComponent<RectTransform>().anchoredPosition;
		Sequence udSequence = DOTween.Sequence();
		// Rises 50 units from the current anchored position and returns, 1.5 s each way; this
		// needs a RectTransform.
		udSequence.Append(transform.GetComponent<RectTransform>().DOAnchorPos(position+new Vector3(0,50),1.5f).SetEase(Ease.OutSine));
		udSequence.Append(transform.GetComponent<RectTransform>().DOAnchorPos(position,1.5f).SetEase(Ease.OutSine));
		udSequence.SetLoops(-1);
		sequences.Add(transform, udSequence);
	}

	public static void CancelAnimation(Transform transform)
	{
		transform.DOKill();
		if (sequences.ContainsKey(transform))
		{
			// Rewinding before Kill restores the starting values; scale is also forced back to 1.
			sequences[transform].Rewind();
			sequences[transform].Kill();
			sequences.Remove(transform);
		}
		transform.localScale = Vector3.one;
	}

}
