/*
 * Shows a last-chance offer after a challenge run fails. On enable it picks a skill weapon the
 * player does not already carry and shows its sprite. It also keeps the cancel button disabled for
 * two seconds while its label fades in, starting at 1.5 s. Continue plays a rewarded ad when one
 * is available, and the OnRewardAdFinish listener, registered only while enabled, then raises
 * OnGameContinue with the picked weapon id.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChallengeUIContinue : MonoBehaviour
{
	public Button btnCancel;
	public Text btnCancelText;
	public Transform light;
	public Image weapon;
	FakeInt weaponID;

	void Start ()
	{
		CommonAnimations.UpAndDownAnimation (weapon.transform);
	}
		
	void Update ()
	{
		// Unity's integer Random.Range excludes its upper bound, so this always yields 1 and the
		// light turns one degree per frame.
		light.Rotate (new Vector3 (0, 0,UnityEngine.Random.Range (1, 2)));
	}

	/// <summary>
	/// Starts from the last carried weapon, which CheckWeapon always rejects. It then draws ids
	/// from 2 up to the largest config key inclusive until one is neither carried nor without a
	/// skill. It expects a non-empty weapon list.
	/// </summary>
	int GetUnusedSkillWeapon ()
	{
		int id = Global.Singleton.saveManager.playerData.challenge_weapons [Global.Singleton.saveManager.playerData.challenge_weapons.Count - 1].GetValue ();
		int max = Global.Singleton.configManager.weaponConfigs.Keys.Max();
		while (!CheckWeapon (id)) {
			id = UnityEngine.Random.Range (2, max + 1);
		}
		return id;
	}

	bool CheckWeapon (int id)
	{
		for (int i = 0; i < Global.Singleton.saveManager.playerData.challenge_weapons.Count; i++) {
			if (id == Global.Singleton.saveManager.playerData.challenge_weapons [i].GetValue ()) {
				return false;
			}
		}
		return Global.Singleton.configManager.weaponConfigs [id].skill > 0;
	}

	void OnEnable ()
	{
		weaponID = new FakeInt (GetUnusedSkillWeapon ());
		weapon.sprite = ResourceHelper.LoadSprite (Global.Singleton.configManager.weaponConfigs [weaponID.GetValue()].image);
		weapon.SetNativeSize();
		btnCancel.interactable = false;
		btnCancelText.DOFade (0, 0);
		btnCancelText.DOFade (1, 2).SetDelay(1.5f);
		DOVirtual.DelayedCall (2, () => {
			btnCancel.interactable = true;
		});
		EventManager.StartListening (EVENT_TYPE.OnRewardAdFinish, OnFinishAd);
	}

	void OnDisable ()
	{
		EventManager.StopListening (EVENT_TYPE.OnRewardAdFinish, OnFinishAd);
	}

	public void OnClickContinue ()
	{
		if (Global.Singleton.adManager.CheckAdAvailable ()) {
			Global.Singleton.adManager.ShowRewardedAd ("rev8");
			Global.Singleton.socialAndStats.OnButtonClick ("challenge_Lastchance");
		}
	}

	public void OnClickCancel ()
	{
		EventManager.TriggerEvent (EVENT_TYPE.OnGameGiveUp, null);
		Global.Singleton.adManager.ShowInterstitialAd ("ins8", false);
	}

	void OnFinishAd (object pram)
	{
		DOVirtual.DelayedCall (0.1f, () => {
			EventManager.TriggerEvent (EVENT_TYPE.OnGameContinue, weaponID.GetValue ());
		});
	}
		
}
