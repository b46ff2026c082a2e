/*
 * Runs the challenge home panel, which shows up to five slots for the saved challenge loadout, the
 * high score, and a countdown to the next weekly deadline. After a defeat it swaps that countdown
 * for the last score. The loadout lives in playerData.challenge_weapons and is redrawn at random
 * from unlocked weapons when it is empty, when a finished run has set challenge_weapon_clear, or
 * when the player pays 20 coins. Start hands over to the weapon panel through the manager's fade
 * switch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeUIHome : ChallengeUIBase
{
	[HideInInspector]
	public List<Vector3> weaponPos = new List<Vector3> ();
	public List<Image> weaponImages;
	public List<Image> weaponSkillImages;
	public List<Image> weaponBgImages;
	public Text textHighScore;
	public Sprite weaponBgNormal;
	public Sprite weaponBgNull;
	public Text timer;
	public Text score;
	public Text BtnStartText;
	public Text team;
	public GameObject weaponPanel;

	void Awake ()
	{
		for (int i = 0; i < weaponImages.Count; i++) {
			weaponPos.Add (weaponImages [i].transform.position);
		}
	}

	void OnEnable ()
	{
		RefreshWeaponImages ();
		RefreshUI ();
	}

	public void ShowTimer ()
	{
		timer.transform.parent.gameObject.SetActive (true);
		score.transform.parent.gameObject.SetActive (false);
	}

	void RefreshUI ()
	{
		textHighScore.text = Global.Singleton.saveManager.playerData.challenge_highscore.GetString ();
	}

	public void OnClickBack ()
	{
		Global.Singleton.modeSwitch.ChangeMode (GAME_MODE.NORMAL);
		Global.Singleton.adManager.ShowInterstitialAd ("ins4", false);
	}

	public void OnClickStart ()
	{
		uiManager.PanelSwitch (gameObject, uiManager.uiWeapon.gameObject);
	}

	public void OnClickChangeWeapon ()
	{
		if (Global.Singleton.saveManager.GetCoin () >= 20) {
			GetNewWeapons ();
			RefreshWeaponImages ();
			Global.Singleton.saveManager.ChangeCoin (-20, "challenge_change_weapon");
			uiManager.uiWeapon.OnEnable ();
			Dictionary<string, object> data = new Dictionary<string, object> ();
			data.Add ("weapon_count", Global.Singleton.saveManager.playerData.challenge_weapons.Count);
			Global.Singleton.socialAndStats.OnCustomEvent ("Button_challenge_Refresh", data);

		}
	}

	public void CheckNeedCreateWeapons ()
	{
		// The clear flag is reset before redrawing so later visits keep the new set.
		if (Global.Singleton.saveManager.playerData.challenge_weapons.Count == 0 || Global.Singleton.saveManager.playerData.challenge_weapon_clear == 1) {
			Global.Singleton.saveManager.playerData.challenge_weapon_clear = 0;
			GetNewWeapons ();
			RefreshWeaponImages ();
			RefreshUI ();
		}
	}

	private void GetNewWeapons ()
	{
		List<int> weaponIDs = new List<int> ();
		foreach (var item in Global.Singleton.configManager.weaponConfigs) {
			if (Global.Singleton.saveManager.IsWeaponUnlocked (item.Key)) {
				weaponIDs.Add (item.Key);
			}
		}
		Global.Singleton.saveManager.playerData.challenge_weapons.Clear ();
		int count = Mathf.Min (5, weaponIDs.Count);
		for (int i = 0; i < count; i++) {
			int index = UnityEngine.Random.Range (0, weaponIDs.Count);
			Global.Singleton.saveManager.playerData.challenge_weapons.Add (new FakeInt(weaponIDs [index]));
			weaponIDs.RemoveAt (index);
		}
	}

	void SortWeapons ()
	{
		Global.Singleton.saveManager.playerData.challenge_weapons.Sort (delegate(FakeInt w1, FakeInt w2) {
			WeaponConfig wp1 = Global.Singleton.configManager.weaponConfigs [w1.GetValue ()];
			WeaponConfig wp2 = Global.Singleton.configManager.weaponConfigs [w2.GetValue ()];
			if (wp1.score > wp2.score) {
				return 1;
			} else if (wp1.score < wp2.score) {
				return -1;
			}
			return 0;
		});
	}

	private void RefreshWeaponImages ()
	{
		for (int i = 0; i < 5; i++) {
			if (i >= Global.Singleton.saveManager.playerData.challenge_weapons.Count) {
				weaponImages [i].gameObject.SetActive (false);
				weaponSkillImages [i].gameObject.SetActive (false);
				weaponBgImages [i].sprite = weaponBgNull;
			} else {
				weaponBgImages [i].sprite = weaponBgNormal;
				weaponImages [i].gameObject.SetActive (true);
				weaponImages [i].sprite = ResourceHelper.LoadSprite (Global.Singleton.configManager.weaponConfigs [Global.Singleton.saveManager.playerData.challenge_weapons [i].GetValue ()].image + "_s");
				weaponSkillImages [i].gameObject.SetActive (Global.Singleton.configManager.weaponConfigs [Global.Singleton.saveManager.playerData.challenge_weapons [i].GetValue ()].skill > 0);
			}
		}
	}

	public void OnClickGift ()
	{
		uiManager.uiPrize.gameObject.SetActive (true);
		Global.Singleton.socialAndStats.OnButtonClick ("challenge_Gift");
	}

	/// <summary>
	/// Called when a run ends: shows the score in place of the timer, then notifies the ranking and
	/// piece managers before logging the score.
	/// </summary>
	public void OnDefeat ()
	{
		timer.transform.parent.gameObject.SetActive (false);
		score.transform.parent.gameObject.SetActive (true);
		uiManager.toptenManager.OnDefeated ();
		Global.Singleton.gameManager.pieceManager.OnGameFinished ();
		Dictionary<string, object> data = new Dictionary<string, object> ();
		data.Add ("score", Global.Singleton.gameManager.GetScore ());
		Global.Singleton.socialAndStats.OnCustomEvent ("Challenge_Finish", data);
	}

	public void OnClickWepaon ()
	{
		weaponPanel.SetActive (true);
		Global.Singleton.socialAndStats.OnButtonClick ("challenge_Weapon");
	}

	void Update(){
		DateTime currDate = DateTime.Now;
		// DayOfWeek runs from Sunday 0 to Saturday 6. Sunday to Wednesday target the coming
		// Thursday at midnight, and Thursday to Saturday target the coming Sunday, always at least
		// a day ahead in local time. Tuesday 15:30 gives Thursday 00:00 with 32h30m left, since
		// TotalHours lets hours exceed 24.
		DateTime weekEndDate = currDate.Date.AddDays((((int)currDate.DayOfWeek)>3?7:4) - (int)currDate.DayOfWeek);
		if((weekEndDate - currDate).TotalSeconds > 0){
			var sec = (weekEndDate - currDate).Seconds;
			var hour = (int)(weekEndDate - currDate).TotalHours;
			var min = (weekEndDate - currDate).Minutes;
			// Under one hour the display switches to minutes and seconds.
			if(hour > 0){
				timer.text = hour.ToString()+"h"+min.ToString()+"m";
			}else{
				timer.text = min.ToString()+"m"+sec.ToString()+"s";
			}
		}else{
			timer.text = String.Empty;
		}
	}
}
