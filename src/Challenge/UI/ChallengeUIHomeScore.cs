/*
 * Counts the score label up from 0 to the game score over two seconds each time the panel is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChallengeUIHomeScore : MonoBehaviour {

	public Text scoreText;
	float textChangeTimer = 0.0f;
	float textChangeTime = 2;
	int targetScore ;

	void Start () {
		
	}

	void OnEnable(){
		targetScore = Global.Singleton.gameManager.GetScore();
		scoreText.text = "0";
	}

	void Update () {
		// A target of 500 shows 250 after 1 s. At 2 s it snaps to 500, and zeroing the target
		// stops the count.
		if(targetScore != 0){
			textChangeTimer += Time.deltaTime;
			if(textChangeTimer >= textChangeTime){
				scoreText.text = targetScore.ToString();
				targetScore = 0;
				textChangeTimer = 0;
			}else{
				scoreText.text = Mathf.Floor(Mathf.Lerp(0,targetScore,textChangeTimer*1.0f/textChangeTime)).ToString();
			}
		}
		
	}
}
