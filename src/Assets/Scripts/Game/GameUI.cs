/*
 * Flashes miss feedback: the dead image shows at full alpha and fades over 0.5 s after 0.25 s; the
 * miss image pops in only when configured lives are 1 or fewer.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameUI : MonoBehaviour {
    public Image imageDead, imageMiss;

    void Start () {
		
	}

    public void ShowDead() {
        if ((imageDead == null) || (imageMiss == null))
            return;

        imageDead.gameObject.SetActive(true);
        imageDead.DOFade(1f, 0f);
        imageDead.DOFade(0f, 0.5f).SetDelay(0.25f).OnComplete(() => { imageDead.gameObject.SetActive(false); });

        if (Global.Singleton.configManager.gameLife > 1)
            return;
        imageMiss.transform.localScale = Vector3.zero;
        imageMiss.DOFade(1f, 0f);
        imageMiss.gameObject.SetActive(true);
        Sequence seq = DOTween.Sequence();
        seq.Append(imageMiss.transform.DOScale(1f, 0.15f).SetEase(Ease.OutBack));
        seq.AppendInterval(0.5f);
        // The miss image is hidden once faded, about 0.95 s after it starts popping in.
        seq.Append(imageMiss.DOFade(0f, 0.3f).OnComplete(() => { imageMiss.gameObject.SetActive(false); }));
    }


}
