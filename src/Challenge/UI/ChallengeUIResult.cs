/*
 * Shows the player's final challenge ranking and pays its prize. ShowResult fills name, team,
 * rank, weapons, score and prize from the player's place in the ranking list. Enabling the panel
 * shows the gold panel and pops in the children. Get credits coins or diamonds by rank, plays the
 * gold animation, hides the panel a second later, shows an interstitial and logs the rank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class ChallengeUIResult : ChallengeUIBase
{
	public Text team;
	public Text no;
	public Image noImg;
	public Text name;
	public Image[] weapons;
	public Text score;
	public Text prize;
	FakeInt index;
	public Sprite[] noSprites;
	public GameObject btnGet;
	public Image prizeIcon;
	public Sprite iconCoin;
	public Sprite iconDiamond;
	void Start ()
	{
		
	}

	public void ShowResult ()
	{
		name.text = Global.Singleton.saveManager.playerData.playername;
		team.text = "TEAM " +uiManager.toptenManager.toptenSave.json.group;
		// index is 0-based: the top three show medal sprites 0 to 2, and lower places show index +
		// 1, so index 5 reads 6.
		index = new FakeInt (uiManager.toptenManager.players.IndexOf (uiManager.toptenManager.me));
		prizeIcon.sprite=ChallengeConfig.GetPrizeType(index.GetValue())?iconDiamond:iconCoin;

		if (index.GetValue() < 3) {
			no.gameObject.SetActive (false);
			noImg.gameObject.SetActive (true);
			noImg.sprite = noSprites [index.GetValue()];
		} else {
			no.gameObject.SetActive (true);
			noImg.gameObject.SetActive (false);
			no.text = (index.GetValue () + 1).ToString ();
		} 

		for (int i = 0; i < 5; i++) {
			// The slot count follows the saved loadout, but the ids come from the ranking entry's
			// weapons. Each sprite is set to native size and then scaled to 0.28.
			if (i < Global.Singleton.saveManager.playerData.challenge_weapons.Count) {
				weapons [i].gameObject.SetActive (true);
				weapons [i].sprite = ResourceHelper.LoadSprite (Global.Singleton.configManager.weaponConfigs [uiManager.toptenManager.me.weapons [i]].image);
				weapons [i].SetNativeSize ();
				weapons [i].transform.localScale = new Vector3 (0.28f, 0.28f, 0.28f);
			} else {
				weapons [i].gameObject.SetActive (false);
			}
		}
		score.text = uiManager.toptenManager.me.score.GetString ();
		prize.text = ChallengeConfig.GetPrize (index.GetValue ()).ToString();
	}

	void OnEnable ()
	{
		uiManager.goldPanel.gameObject.SetActive (true);
		ShowAnimation ();
	}

	public void OnClickGet ()
	{
		int numberAdd = ChallengeConfig.GetPrize (index.GetValue ());
		if (ChallengeConfig.GetPrizeType (index.GetValue ())) {
			Global.Singleton.saveManager.ChangeDiamond (numberAdd);
			uiManager.goldPanel.DiamondProdution (numberAdd, prize.transform.position);
		} else {
			Global.Singleton.saveManager.ChangeCoin (numberAdd, "challenge_prize");
			uiManager.goldPanel.CoinProdution (numberAdd, prize.transform.position);
		}
		// Hiding the button keeps a second tap from paying again.
		btnGet.SetActive (false);
		DOVirtual.DelayedCall (1, () => {
			gameObject.SetActive (false);
		});
		Global.Singleton.adManager.ShowInterstitialAd ("ins9", true);
		Dictionary<string, object> data = new Dictionary<string, object> ();
		data.Add ("rank", index.GetValue () + 1);

		Global.Singleton.socialAndStats.OnCustomEvent ("Challenge_Rank", data);
	}

	void ShowAnimation ()
	{
		int i = 0;
		foreach (Transform child in transform) {
			if (child.name != "bg") {
				child.localScale = Vector3.zero;
				child.DOScale (1, 0.2f).SetEase (Ease.OutQuad).SetDelay (i++ * 0.1f);
			}
		}
	}
}
