/*
 * Coordinates the challenge panels. Awake sizes the camera, builds a reusable fade and gives each
 * panel a reference back here. While enabled it listens for start, fail, continue and give-up
 * events and moves between panels with PanelSwitch. A failed run is offered one continue when its
 * score beats 70% of the high score; otherwise, or on give-up, OnGameFinish saves the high score,
 * flags the weapons for redraw, shows an interstitial and resets the home panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ChallengeUIManager : MonoBehaviour
{
	public ChallengeUIGame uiGame;
	public ChallengeUIHome uiHome;
	public ChallengeUIContinue uiContinue;
	public ChallengeUIResult uiResult;
	public ChallengeWeaponPrepare uiWeapon;
	public ChallengeUIPrize uiPrize;
	public UIGoldPanel goldPanel;
	[HideInInspector]
	public Tween fadeTween;
	public Image fadeImage;
	public EventSystem eventSystem;
	private bool isContinueShowed = false;
	public ChallengeToptenManager toptenManager;
	void Awake ()
	{
		InitOthers();
	}

	void InitOthers(){
		// Gives 9.6 on a 16:9 portrait screen and grows for taller ones: 1080 by 2340 gives 9.6 ×
		// 2.1667 / 1.7778 = 11.7.
		Camera.main.orthographicSize = 9.6f * (Screen.height*1.0f/Screen.width * 1f/1.7777778f);
		// The fade is built once, paused and kept alive so PanelSwitch can replay it forwards and
		// backwards.
		fadeTween = fadeImage.DOFade(1, 0.5f).SetEase(Ease.OutCirc);
		fadeTween.Pause();
		fadeTween.SetAutoKill(false);
		uiResult.uiManager = this;
		uiWeapon.uiManager = this;
		uiHome.uiManager = this;
		uiPrize.uiManager = this;
		uiGame.uiManager = this;

	}

	void OnEnable ()
	{
		EventManager.StartListening (EVENT_TYPE.OnChallengeBackStartGame, OnChallengeBackStartGame);
		EventManager.StartListening (EVENT_TYPE.OnChallengeBackToMenu, OnChallengeBackToMenu);
		EventManager.StartListening (EVENT_TYPE.OnGameFailed, OnGameFailed);
		EventManager.StartListening (EVENT_TYPE.OnGameContinue, OnGameContinue);
		EventManager.StartListening (EVENT_TYPE.OnGameGiveUp, OnGameGiveUp);
		uiHome.ShowTimer ();
	}

	void OnDisable ()
	{
		EventManager.StopListening (EVENT_TYPE.OnChallengeBackStartGame, OnChallengeBackStartGame);
		EventManager.StopListening (EVENT_TYPE.OnChallengeBackToMenu, OnChallengeBackToMenu);
		EventManager.StopListening (EVENT_TYPE.OnGameFailed, OnGameFailed);
		EventManager.StopListening (EVENT_TYPE.OnGameContinue, OnGameContinue);
		EventManager.StopListening (EVENT_TYPE.OnGameGiveUp, OnGameGiveUp);
	}

	void OnChallengeBackStartGame (object pram)
	{
		goldPanel.gameObject.SetActive (false);
		isContinueShowed = false;
		PanelSwitch (uiWeapon.gameObject,uiGame.gameObject);
		// The start event waits 0.5 s, the same length as the fade into the game panel.
		DOVirtual.DelayedCall (0.5f, () => {
			EventManager.TriggerEvent (EVENT_TYPE.OnGameStart,null);
		});
	}

	void OnChallengeBackToMenu (object pram)
	{

	}

	void OnGameFailed (object pram)
	{
		// With a high score of 1000, a score of 701 offers the continue and 700 does not.
		// isContinueShowed is reset only on start, which limits the offer to once per run.
		if (!isContinueShowed && Global.Singleton.gameManager.GetScore () > Global.Singleton.saveManager.playerData.challenge_highscore.GetValue () * 0.7f) {
			isContinueShowed = true;
			PanelSwitch (uiGame.gameObject,uiContinue.gameObject);
		} else {
			OnGameFinish ();
			PanelSwitch (uiGame.gameObject, uiHome.gameObject);
		}
	}

	void OnGameContinue (object pram)
	{
		PanelSwitch (uiContinue.gameObject,uiGame.gameObject);
	}

	void OnGameGiveUp (object pram)
	{
		OnGameFinish ();
		PanelSwitch (uiContinue.gameObject, uiHome.gameObject);
	}

	void OnGameFinish ()
	{
		Global.Singleton.saveManager.playerData.challenge_highscore.SetMax(Global.Singleton.gameManager.GetScore ());
		Global.Singleton.saveManager.playerData.challenge_weapon_clear = 1;
		Global.Singleton.adManager.ShowInterstitialAd ("ins10", false);
		uiHome.OnDefeat ();
	}

	public void PanelSwitch(GameObject from,GameObject to){
		// Input is blocked while the screen fades out. On completion the panels swap, input
		// returns and the fade plays back. Either panel may be null, and OnComplete replaces the
		// callback set by the previous switch.
		eventSystem.gameObject.SetActive (false);
		fadeTween.PlayForward ();
		fadeTween.OnComplete (() => {
			eventSystem.gameObject.SetActive (true);
			if(from!=null)from.SetActive(false);
			if(to!=null)to.SetActive(true);
			fadeTween.PlayBackwards();
		});
	}
}
