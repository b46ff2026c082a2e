/*
 * Drives the in-game challenge HUD, which shows one life icon per carried weapon, the live score,
 * and the rank and score of the next player to beat. Life and score updates arrive through events
 * subscribed only while enabled. The next-rank target is recomputed from the saved high score on
 * each enable, and InitLife builds the icons that life events then toggle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeUIGame : ChallengeUIBase
{
	[HideInInspector]
	public List<GameObject> objLifes = new List<GameObject> ();
	public GameObject objLife;
	public Text scoreText;
	public RectTransform lifeBg;
	public GameObject scoreObj;
	public Text nextNo;
	public Text nextScore;
	private bool nextCheckLock = false;

	void OnEnable ()
	{
		EventManager.StartListening (EVENT_TYPE.OnGameLifeChange, OnGameLifeChange);
		EventManager.StartListening (EVENT_TYPE.OnLevelScoreChange, OnLevelScoreChange);
		RefreshNext (Global.Singleton.saveManager.playerData.challenge_highscore.GetValue ());
	}

	void OnDisable ()
	{
		EventManager.StopListening (EVENT_TYPE.OnGameLifeChange, OnGameLifeChange);
		EventManager.StopListening (EVENT_TYPE.OnLevelScoreChange, OnLevelScoreChange);
	}

	void OnGameLifeChange (object pram)
	{
		// The payload becomes an icon index by being subtracted from the weapon count: with 5
		// weapons and 3 passed, icon 2 is marked now and icons 2 to 4 alive.
		int value = (int)pram;
		value = Global.Singleton.saveManager.playerData.challenge_weapons.Count - value;
		for (int i = 0; i < objLifes.Count; i++) {
			objLifes [i].transform.Find ("now").gameObject.SetActive (i == value);
			objLifes [i].transform.Find ("alive").gameObject.SetActive (i >= value);
		}
	}

	void OnLevelScoreChange (object pram)
	{
		int value = (int)pram;
		scoreText.text = value.ToString ();
	}

	/// <summary>
	/// Keeps the template icon at index 0, destroys earlier clones, then clones until there is one
	/// icon per weapon, spaced 70 units around the centre. For example, 4 icons sit at -105, -35,
	/// 35 and 105, and 3 sit at -70, 0 and 70. The background widens by 64 per weapon.
	/// </summary>
	public void InitLife ()
	{
		if (objLifes.Count == 0) {
			objLifes.Add (objLife);
		}
		for (int i = objLifes.Count - 1; i > 0; i--) {
			Destroy (objLifes [i]);
			objLifes.RemoveAt (i);
		}
		for (int i = 0; i < Global.Singleton.saveManager.playerData.challenge_weapons.Count - 1; i++) {
			GameObject obj = Instantiate (objLife);
			obj.transform.SetParent (objLife.transform.parent);
			obj.transform.localScale = Vector3.one;
			objLifes.Add (obj);
		}
		for (int i = 0; i < objLifes.Count; i++) {
			if (objLifes.Count % 2 == 0) {
				objLifes [i].transform.localPosition = new Vector3 ((i - objLifes.Count / 2 + 0.5f) * 70, 0);
			} else {
				objLifes [i].transform.localPosition = new Vector3 ((i - objLifes.Count / 2) * 70, 0);
			}
		}
		lifeBg.sizeDelta = new Vector2 (100 + Global.Singleton.saveManager.playerData.challenge_weapons.Count*64, 87);
	}

	void RefreshNext (int score)
	{
		uiManager.toptenManager.me.score.SetValue (score);
		uiManager.toptenManager.SortPlayers ();
		int index = uiManager.toptenManager.players.IndexOf (uiManager.toptenManager.me);
		index = Mathf.Max (1, index);
		if (index == 1) {
			nextNo.text = index.ToString () + "st";
		} else if (index == 2) {
			nextNo.text = index.ToString () + "nd";
		} else if (index == 3) {
			nextNo.text = index.ToString () + "rd";
		} else {
			nextNo.text = index.ToString () + "th";
		} 
		nextScore.text = uiManager.toptenManager.players [index - 1].score.GetString ();
	}
	
	

}
