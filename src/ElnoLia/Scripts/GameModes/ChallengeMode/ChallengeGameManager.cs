/*
 * Runs a challenge round in which the player's challenge weapons act as lives. A round starts with
 * one life per weapon, each miss spends a life and moves to the next weapon in the list, and
 * running out of lives fails the round. GetWeaponIndex works out the current weapon from how many
 * lives are gone, unless a continue has fixed a particular weapon. Each phase change plays a
 * two-second start animation before play resumes. Event handlers, the skill and the knife manager
 * are set up on enable and removed on disable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Spine.Unity;

public class ChallengeGameManager : GameManager
{
    /// <summary>
    /// Start animations chosen by PlayStartAnimation: slots from 0 up follow the weapon index, slot
    /// 4 is for the last weapon and slot 5 is for a continue.
    /// </summary>
    public SkeletonAnimation[] startAnimation;

    /// <summary>
    /// Lives left; ResetLife sets it to the number of challenge weapons.
    /// </summary>
    private FakeInt life;

    //the weapon saved when player continue game
    private FakeInt continueWeapon;

    private void Awake()
    {
        TSingleton<Global>.Singleton.gameManager = this;
        pieceManager = GetComponent<ChallengePieceManager>();
        score = new FakeInt();
        life = new FakeInt();
        ResetLife();
        bonusLevel = gameObject.AddComponent<ChallengeBonus>();

        knifeManager = new ChallengeKnifeManager();
    }

    /// <summary>
    /// Skill is rebuilt on every enable because OnDisable removes it, and life is reset again from
    /// the current weapon list.
    /// </summary>
    private void OnEnable()
    {
        TSingleton<Global>.Singleton.gameManager = this;
        InitEvents();
        ResetLife();
        knifeManager.Init(this);
        skill = new Skill(this);
    }

    private void InitEvents()
    {
        EventManager.StartListening(EVENT_TYPE.OnGameStart, OnStartGame);
        EventManager.StartListening(EVENT_TYPE.OnGameContinue, OnGameContinue);
        EventManager.StartListening(EVENT_TYPE.OnGamePause, OnGamePause);
        EventManager.StartListening(EVENT_TYPE.OnGameResume, OnGameResume);
        EventManager.StartListening(EVENT_TYPE.OnGameQuit, OnGameQuit);
    }

    private void OnDisable()
    {
        EventManager.StopListening(EVENT_TYPE.OnGameStart, OnStartGame);
        EventManager.StopListening(EVENT_TYPE.OnGameContinue, OnGameContinue);
        EventManager.StopListening(EVENT_TYPE.OnGamePause, OnGamePause);
        EventManager.StopListening(EVENT_TYPE.OnGameResume, OnGameResume);
        EventManager.StopListening(EVENT_TYPE.OnGameQuit, OnGameQuit);
        skill.OnRemove();
        knifeManager.OnRemove();
    }

    /// <summary>
    /// ResetGame runs only once the two-second start animation has finished.
    /// </summary>
    private void OnStartGame(object pram)
    {
        ResetLife();
        continueWeapon = null;
        score.SetValue(0);
        skill.ClearEnergy();
        EventManager.TriggerEvent(EVENT_TYPE.OnGameLifeRecharge);
        EventManager.TriggerEvent(EVENT_TYPE.OnLevelScoreChange, 0);
        bottom.SetActive(true);

        juicer.ClearJuices();

        PlayStartAnimation(() => 
        {
            ResetGame();
        });
    }

    /// <summary>
    /// A continued game keeps the existing pieces. A fresh round builds the first piece, holds
    /// WAIT_TO_START and switches to START after 0.5 s, and only then do the pieces start, unless
    /// this is a bonus level.
    /// </summary>
    private void ResetGame(bool createKnife = true)
    {
        pieceManager.pieceRoot.gameObject.SetActive(true);
        EventManager.TriggerEvent(EVENT_TYPE.OnChangeWeapon, GetWeaponID());
        AddSkillEnergy(GetWeaponID());
        touchLock = false;
        if (continueGame)
        {
            continueGame = false;
            pieceManager.ContinueGame();
        }
        else
        {
            SetGameStatus(GAME_STATUS.WAIT_TO_START);
            pieceManager.Init();

            juicer.InitPiece();

            EventManager.TriggerEvent(EVENT_TYPE.OnLevelProgressChange, 0f);
            EventManager.TriggerEvent(EVENT_TYPE.OnStatsStartPiece, 1);
            DOVirtual.DelayedCall(0.5f, () => 
            {
                SetGameStatus(GAME_STATUS.START);

                if (!bonusLevel.IsBonus())
                {
                    pieceManager.StartGame();
                }

                TSingleton<Global>.Singleton.socialAndStats.OnEnterGame();
            });
            SetGameStatus(GAME_STATUS.START);
            if (createKnife)
            {
                knifeManager.CreateKnife();
            }
            SetGameStatus(GAME_STATUS.WAIT_TO_START);
        }
        EventManager.TriggerEvent(EVENT_TYPE.OnLevelScoreChange, score.GetValue());
    }

    void Update()
    {
        // A click throws a knife only when no UI object is selected, input is unlocked and the
        // round is running.
        if (Input.GetMouseButtonDown(0) && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == null && !touchLock)
        {
            if (gameStatus == GAME_STATUS.START)
            {
                knifeManager.OnClick();
            }
        }
    }

    private void SaveGame()
    {

    }

    public void ResetLife()
    {
        life.SetValue(TSingleton<Global>.Singleton.saveManager.playerData.challenge_weapons.Count);
    }

    /// <summary>
    /// Worked case with three weapons: the first two misses take life from 3 to 2 and then to 1,
    /// each switching to the next weapon. The third miss reaches 0 and fails the round after 0.9 s.
    /// Life never goes below 0.
    /// </summary>
    public override void OnKnifeMiss()
    {
        if (gameStatus != GAME_STATUS.START || bonusLevel.IsBonus())
            return;

        if (life.GetValue() > 0)
        {
            life.Add(-1);
        }
        EventManager.TriggerEvent(EVENT_TYPE.OnGameLifeChange, life.GetValue());

        gameUI.ShowDead();

        if (life.GetValue() > 0)
        {
            SwitchToNextKnife();
        }
        else
        {
            SetGameStatus(GAME_STATUS.FAIL);
            DOVirtual.DelayedCall(0.9f, () =>
            {
                ClearGameBoard();
                // Records how much fruit was left on the piece, for example "miss3".
                failedReason = "miss" + pieceManager.GetCurrentPiece().GetFruitRemainCount();
                pieceManager.OnGameFailed();
                EventManager.TriggerEvent(EVENT_TYPE.OnGameFailed, pieceManager.GetPieceIndex + 1);
            });
            TSingleton<Global>.Singleton.socialAndStats.OnFirstKnifeMiss();
        }
    }

    public override void OnKnifeHit(Knife knife, Transform other)
    {
        AddScore(knife.GetCombo());
        ShowScore(knife, other);
        EventManager.TriggerEvent(EVENT_TYPE.OnLevelProgressChange, pieceManager.GetProgress());
    }

    public override void OnGameContinue(object pram)
    {
        // pram must be a boxed int weapon id.
        int id = (int)pram;
        continueWeapon = new FakeInt(id);
        SetGameStatus(GAME_STATUS.PAUSED);
        DOVirtual.DelayedCall(0.5f, () =>
        {
            bottom.SetActive(true);
            PlayStartAnimation(() =>
            {
                pieceManager.ContinueGame();
                SetGameStatus(GAME_STATUS.START);
                EventManager.TriggerEvent(EVENT_TYPE.OnChangeWeapon, id);
                AddSkillEnergy(id);
                knifeManager.CreateKnife();
                EventManager.TriggerEvent(EVENT_TYPE.OnGameLifeChange, life.GetValue());
                skill.ShowHideUI(true);
            }, true);
        });
        // The extra life is added at once, before the delayed callback, so the life count the
        // callback broadcasts already includes it; after a failure that count is 1.
        life.Add(1);
    }

    /// <summary>
    /// Sets gameStatus directly. START is restored before OnChangeWeapon fires, and the weapon id
    /// is read after the miss has lowered life, so it names the next weapon. The total wait is 0.6
    /// s plus the 2 s animation.
    /// </summary>
    private void SwitchToNextKnife()
    {
        gameStatus = GAME_STATUS.WAIT_TO_START;
        knifeManager.ClearKnives();
        DOVirtual.DelayedCall(0.6f, () =>
        {
            PlayStartAnimation(() =>
            {
                gameStatus = GAME_STATUS.START;
                EventManager.TriggerEvent(EVENT_TYPE.OnChangeWeapon, GetWeaponID());
                AddSkillEnergy(GetWeaponID());
            });
        });
    }

    /// <summary>
    /// Adds one energy unit for each point of the weapon skill's energy; a skill id of 0 means the
    /// weapon has none. For example, a skill with energy 3 makes three AddEnergy calls.
    /// </summary>
    private void AddSkillEnergy(int id)
    {
        if (TSingleton<Global>.Singleton.configManager.weaponConfigs[id].skill > 0)
        {
            for (int i = 0; i < TSingleton<Global>.Singleton.configManager.skillConfigs[TSingleton<Global>.Singleton.configManager.weaponConfigs[id].skill].energy; ++i)
            {
                skill.AddEnergy();
            }
        }
    }

    /// <summary>
    /// Lives spent equal weapons used: with 3 weapons and 2 lives left, the index is 1.
    /// </summary>
    public int GetWeaponIndex()
    {
        return TSingleton<Global>.Singleton.saveManager.playerData.challenge_weapons.Count - life.GetValue();
    }

    public int GetWeaponID()
    {
        if (continueWeapon != null)
        {
            return continueWeapon.GetValue();
        }
        return TSingleton<Global>.Singleton.saveManager.playerData.challenge_weapons[GetWeaponIndex()].GetValue();
    }

    /// <summary>
    /// Continues use slot 5, and the last weapon in the list uses slot 4 unless it is also the
    /// first. The callback runs after 2 s, once the animation is hidden again.
    /// </summary>
    public void PlayStartAnimation(System.Action callback, bool extra = false)
    {
        int index = GetWeaponIndex();
        if (extra)
        {
            index = 5;
        }
        if (index > 0 && index == TSingleton<Global>.Singleton.saveManager.playerData.challenge_weapons.Count - 1)
        {
            index = 4;
        }
        startAnimation[index].gameObject.SetActive(true);
        startAnimation[index].state.ClearTracks();
        startAnimation[index].state.SetAnimation(0, "animation", false);
        DOVirtual.DelayedCall(2.0f, () =>
        {
            startAnimation[index].gameObject.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        });
    }
}
