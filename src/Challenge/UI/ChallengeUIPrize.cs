/*
 * Shows the fixed challenge prize table: Awake fills five rows with a diamond or coin icon and the
 * amount from ChallengeConfig, and OK hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeUIPrize : ChallengeUIBase
{
	public Transform title;
	public Transform[] subtitle;
	public Transform[] rows;
	public Transform btn;

	public Image[] icons;
	public Text[] prizes;
	public Sprite imgCoin;
	public Sprite imgDiamond;

	void Awake(){
		for (int i = 0; i < 5; i++) {
			icons [i].sprite = ChallengeConfig.diamond[i] ? imgDiamond : imgCoin;
			prizes [i].text = ChallengeConfig.prize [i].ToString ();
		}
	}

	void OnEnable ()
	{
		
	}

	public void OnClickOK ()
	{
		gameObject.SetActive (false);
	}
}
