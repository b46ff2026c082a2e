/*
 * Rating popup: the stars pop in, the thanks text fades in, and its button unlocks after 3s.
 * Tapping a star lights stars up to it and shows the rate button. Rating or thanking saves the
 * rateus flag and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIRateUs : MonoBehaviour
{
    public Transform[] stars;
    public GameObject[] animations;
    public Button btnThanks;
    public Text textThanks;
    public Transform btnTate;

    private int rate = 0;

    void OnEnable()
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(false);
            stars[i].parent.localScale = Vector3.zero;
            stars[i].parent.DOScale(1, 0.2f).SetEase(Ease.OutBack).SetDelay(i * 0.1f);
        }

        btnThanks.interactable = false;
        textThanks.DOFade(0, 0);
        textThanks.DOFade(1, 1).SetDelay(2);
        DOVirtual.DelayedCall(3,()=> {
            btnThanks.interactable = true;
        });
        btnTate.gameObject.SetActive(false);
    }

    public void OnClickRate()
    {
        // rate is the zero-based star id, so only the fourth star or higher opens the store page;
        // the event reports rate+1 as the star count.
        if (rate>2)
        {
            Application.OpenURL("market://details?id=com.zalletor.JuicySlice");
        }
        SaveAndClose();
        Global.Singleton.socialAndStats.OnCustomEvent("Rate_Star" + (rate + 1));
    }

    public void OnClickThanks() {
        SaveAndClose();
        Global.Singleton.socialAndStats.OnCustomEvent("Rate_Thanks");
    }

    private void SaveAndClose() {
        Global.Singleton.saveManager.playerData.rateus = 1;
        Global.Singleton.saveManager.SaveData();
        gameObject.SetActive(false);
    }

    public void OnClickStar(int id) {
        rate = id;
        for (int i = 0; i < stars.Length; i++)
        {
            // Lights every star up to and including id; for example, id 2 lights the first three.
            stars[i].gameObject.SetActive(i<=id);
        }
        for (int i = 0; i < animations.Length; i++)
        {
            animations[i].gameObject.SetActive(false);
        }
        btnTate.gameObject.SetActive(true);
    }
}
