/*
 * Switches the scene between normal and challenge play. ChangeMode records the mode, fades out the
 * outgoing panel's tween, and 0.5 s later toggles the two object groups and plays the incoming
 * panel's tween backwards to fade it in. Awake registers the component on the Global singleton,
 * which is how other code reaches ChangeMode.
 */
using UnityEngine;
using DG.Tweening;

public class GameModeSwitch : MonoBehaviour
{
    public GameObject[] gameObjs;
    public GameObject[] challengeObjs;
    public ChallengeUIManager challengeUIManager;
    public UIPanelSwitch panelSwitch;
    public Tween tweenGame;
    public Tween tweenChallenge;

    private GAME_MODE nowMode;
    public GAME_MODE GetNowMode
    {
        get
        {
            return nowMode;
        }
    }

    void Awake()
    {
        TSingleton<Global>.Singleton.modeSwitch = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChangeMode(GAME_MODE mode)
    {
        nowMode = mode;
        // Both tweens are re-read from their owners on every call, so these fields hold whatever
        // those components expose at that moment.
        tweenGame = panelSwitch.fadeTw;
        tweenChallenge = challengeUIManager.fadeTween;
        if (mode == GAME_MODE.CHALLENGE)
        {
            // Assigning an empty completion callback replaces any earlier one set on this tween.
            tweenGame.OnComplete(()=>
            {
            });
            tweenGame.PlayForward();
            DOVirtual.DelayedCall(0.5f, ()=>
            {
                for (int i = 0; i < gameObjs.Length; i++)
                {
                    gameObjs[i].SetActive(false);
                }
                for (int i = 0; i < challengeObjs.Length; i++)
                {
                    challengeObjs[i].SetActive(true);
                }
                tweenChallenge.PlayBackwards();
            });

        }
        // A mode other than CHALLENGE or NORMAL only updates nowMode.
        if (mode == GAME_MODE.NORMAL)
        {
            tweenChallenge.PlayForward();
            DOVirtual.DelayedCall(0.5f, () =>
            {
                for (int i = 0; i < gameObjs.Length; i++)
                {
                    gameObjs[i].SetActive(true);
                }
                for (int i = 0; i < challengeObjs.Length; i++)
                {
                    challengeObjs[i].SetActive(false);
                }
                tweenGame.PlayBackwards();
                // Returning to normal play re-sends the equipped weapon id to OnChangeWeapon
                // listeners.
                EventManager.TriggerEvent(EVENT_TYPE.OnChangeWeapon, TSingleton<Global>.Singleton.saveManager.GetWeaponEquiped());
            });
            
        }
    }
}
