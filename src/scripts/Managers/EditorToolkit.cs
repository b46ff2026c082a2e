/*
 * Keyboard shortcuts for testing. Three four-letter key sequences reset the save data, grant coins
 * and diamonds, or unlock weapons; the number keys switch the language, pause or resume, set the
 * level, switch the game mode, write challenge data, or spawn effects. Awake deactivates the
 * object, so Update runs only after something activates it again.
 */
using UnityEngine;
using DG.Tweening;

public class EditorToolkit : MonoBehaviour
{
	/// <summary>
	/// Each sequence keeps its own progress, so one key press can advance several sequences at
	/// once, since they share w and y.
	/// </summary>
	string lastKey1 = string.Empty;
	string lastKey2 = string.Empty;
	string lastKey3 = string.Empty;

	private void Awake()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
		//wyqd
		if (Input.GetKeyDown("w") || Input.GetKeyDown("y") || Input.GetKeyDown("q") || Input.GetKeyDown("d"))
		{
			// A watched key that does not continue the sequence resets it; pressing w twice leaves
			// it empty rather than restarting at w.
			if (lastKey1 == string.Empty && Input.GetKeyDown("w"))
			{ lastKey1 = "w"; }
			else if (lastKey1 == "w" && Input.GetKeyDown("y"))
			{ lastKey1 = "y"; }
			else if (lastKey1 == "y" && Input.GetKeyDown("q"))
			{ lastKey1 = "q"; }
			else if (lastKey1 == "q" && Input.GetKeyDown("d"))
			{ Debug.Log("知道了知道了");

				// Along with the save data, the PlayerPrefs entries for "abcopyed" and "topten"
				// are also reset.
				TSingleton<Global>.Singleton.saveManager.ClearData();
				PlayerPrefs.SetInt("abcopyed", 0);
				PlayerPrefs.SetString("topten", string.Empty);
				lastKey1 = string.Empty; }
			else { lastKey1 = string.Empty; }
		}

		//wyjb
		if (Input.GetKeyDown("w") || Input.GetKeyDown("y") || Input.GetKeyDown("j") || Input.GetKeyDown("b"))
		{
			if (lastKey2 == string.Empty && Input.GetKeyDown("w"))
			{ lastKey2 = "w"; }
			else if (lastKey2 == "w" && Input.GetKeyDown("y"))
			{ lastKey2 = "y"; }
			else if (lastKey2 == "y" && Input.GetKeyDown("j"))
			{ lastKey2 = "j"; }
			else if (lastKey2 == "j" && Input.GetKeyDown("b"))
			{
				Debug.Log("你要什么??");

				TSingleton<Global>.Singleton.saveManager.ChangeCoin(10000, "unknown");
				TSingleton<Global>.Singleton.saveManager.ChangeDiamond(100);
				
				lastKey2 = string.Empty; }
			else { lastKey2 = string.Empty; }
		}

		if (Input.GetKeyDown("w") || Input.GetKeyDown("y") || Input.GetKeyDown("w") || Input.GetKeyDown("q"))
		{
			if (lastKey3 == string.Empty && Input.GetKeyDown("w"))
			{ lastKey3 = "w"; }
			else if (lastKey3 == "w" && Input.GetKeyDown("y"))
			{ lastKey3 = "y"; }
			else if (lastKey3 == "y" && Input.GetKeyDown("w"))
			{ lastKey3 = "w2"; }
			else if (lastKey3 == "w2" && Input.GetKeyDown("q"))
			{
				Debug.Log("给你给你");
				// Unlocks weapon ids 1 to 80.
				for (int i = 1; i < 81; i++)
				{
					TSingleton<Global>.Singleton.saveManager.SetWeaponUnlock(i);
				}
				lastKey3 = string.Empty; }
			else { lastKey3 = string.Empty; }
		}
		if (Input.GetKeyDown("2"))
		{
			TSingleton<Global>.Singleton.langManager.ChangeLang("cn");
		}
		if (Input.GetKeyDown("3"))
		{
			TSingleton<Global>.Singleton.langManager.ChangeLang("en");
		}
		if (Input.GetKeyDown("4"))
		{
			EventManager.TriggerEvent(EVENT_TYPE.OnGamePause);
		}
		if (Input.GetKeyDown("5"))
		{
			EventManager.TriggerEvent(EVENT_TYPE.OnGameResume);
		}
		if (Input.GetKeyDown("6"))
		{
			// Sets the saved level to 40 and writes the save at once.
			TSingleton<Global>.Singleton.saveManager.playerData.level.SetValue(40);
			TSingleton<Global>.Singleton.saveManager.SaveData();
		}
		if (Input.GetKeyDown("7"))
		{
			TSingleton<Global>.Singleton.modeSwitch.ChangeMode(GAME_MODE.CHALLENGE);
		}
		if (Input.GetKeyDown("8"))
		{
			TSingleton<Global>.Singleton.modeSwitch.ChangeMode(GAME_MODE.NORMAL);
		}
		if (Input.GetKeyDown("9"))
		{
			// Builds a challenge save with a fixed timestamp and type 1, saves it, then sets the
			// challenge high score to 200.
			var topTenChallenge = new ChallengeToptenSave(null);
			topTenChallenge.json.lastupdate = TSingleton<Global>.Singleton.GetTimeStampOfDate(new System.DateTime(2018, 12, 25, 14, 24, 34));
			topTenChallenge.json.type = 1;
			topTenChallenge.SaveData();
			TSingleton<Global>.Singleton.saveManager.playerData.challenge_highscore.SetValue(200);
		}
		if (Input.GetKeyDown("0"))
		{
			// Spawns five effects for each fruit id 0 to 16 and despawns each after 0.5 s; each
			// callback captures its own effect variable.
			for (int i = 0; i < 17; i++)
			{
				for (int j = 0; j < 5; j++)
				{
					var effect = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(TSingleton<Global>.Singleton.configManager.fruitConfigs[i].effect, PREFAB_TYPE.EFFECT, 5);
					DOVirtual.DelayedCall(0.5f, () =>
					{
						TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
					});
				}

			}
		}
	}
}
