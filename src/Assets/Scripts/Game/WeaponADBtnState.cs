/*
 * Polls every frame and keeps a button's interactability and sprite in step with whether a
 * rewarded ad is loaded. Update only changes anything when the two disagree, so a sprite is loaded
 * only on a change. Start must run first, because it caches the Button and Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponADBtnState : MonoBehaviour {
    Button btn;
    Image ima;
	// Use this for initialization
	void Start () {
        btn = gameObject.GetComponent<Button>();
        ima = gameObject.GetComponent<Image>();
	}

    void Update()
    {
        if (TSingleton<Global>.Singleton.adManager.IsRewardedAdAvailable() == true && btn.interactable == false)
        {
            btn.interactable = true;
            ima.sprite = ResourceHelper.LoadSprite("btn_cyan");
        }
        else if (TSingleton<Global>.Singleton.adManager.IsRewardedAdAvailable() == false && btn.interactable == true)
        {
            gameObject.GetComponent<Button>().interactable = false;
            ima.sprite = ResourceHelper.LoadSprite("btn_gary");
        }
    }
}
