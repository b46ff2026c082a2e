/*
 * Runs one round of the knife-throwing game. It listens for start, continue, give-up, pause,
 * resume and quit events and moves gameStatus between WAIT_TO_START, START, PAUSED, WIN and FAIL.
 * Clicks reach the KnifeManager only while the status is START and touch is unlocked. Hits add
 * score and progress, misses spend lives, and CheckGameWin or OnKnifeMiss ends the round after a
 * delay. The fail flag makes the next start reset score, energy and lives, and continueGame makes
 * the next ResetGame resume the current piece instead of rebuilding it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    public Transform knifeRoot;
    public GameObject bottom;
    public Juicer juicer;
    public SkillUI skillUI;
    public Canvas canvas;
    public GameUI gameUI;
    public GameObject tutorial;
    [HideInInspector]
    public Skill skill;
    [HideInInspector]
    public PieceManager pieceManager;
    [HideInInspector]
    public KnifeManager knifeManager;
    [HideInInspector]
    public string failedReason;
    public BonusLevel bonusLevel;

    /// <summary>
    /// Only cleared when a start follows a failed or given-up round, or on quitting a round not
    /// won, so it keeps growing across won levels.
    /// </summary>
    protected FakeInt score;

    /// <summary>
    /// Only START lets Update forward clicks and lets CheckGameWin and OnKnifeMiss act.
    /// </summary>
    protected GAME_STATUS gameStatus;


    /// <summary>
    /// Set by give-up and by quitting a round that was not won; the next OnStartGame consumes it to
    /// reset score, skill energy and lives.
    /// </summary>
    protected bool fail = false;

    /// <summary>
    /// Set by OnGameContinue so the following ResetGame calls pieceManager.ContinueGame and skips
    /// rebuilding the level and creating a knife; ResetGame clears it.
    /// </summary>
    protected bool continueGame = false;

    public GAME_STATUS GetGameStatus
    {
        get { return gameStatus; }
    }

    GameObject tutorialTap;
    GameObject tutorialTip;

    /// <summary>
    /// Remaining misses before failure, refilled to configManager.gameLife by ResetLife and by
    /// OnGameContinue.
    /// </summary>
    FakeInt life;

    bool applySkill;

    /// <summary>
    /// Awake runs before OnEnable, which needs the knifeManager created here. bonusLevel is looked
    /// up by the scene object name "bonusLevel", replacing any Inspector value, so that object must
    /// exist.
    /// </summary>
    void Awake()
    {
        Global.Singleton.gameManager = this;
        pieceManager = GetComponent<PieceManager>();
        score = new FakeInt();
        knifeManager = new KnifeManager();
        bonusLevel = GameObject.Find("bonusLevel").GetComponent<BonusLevel>();
        life = new FakeInt();
        ResetLife();
        PreloadEffects();
    }

    /// <summary>
    /// Warms the prefab pool with the effect of every fruit type whose enum value is below COIN,
    /// indexing fruitConfigs by the FRUIT_TYPE value.
    /// </summary>
    void PreloadEffects() {
        for (int i = 0; i < (int)FRUIT_TYPE.COIN; i++) {
            for (int j = 0; j < 1; j++) {
                PrefabPoolManager.Singleton.SpawnObject(Global.Singleton.configManager.fruitConfigs[i].effect, PREFAB_TYPE.EFFECT, 5);
                DG.Tweening.DOVirtual.DelayedCall(0.5f, () => {
                });
            }
        }
    }

    /// <summary>
    /// Set by pause and cleared by resume, quit and every ResetGame; while set, Update ignores
    /// clicks.
    /// </summary>
    protected bool touchLock;

    /// <summary>
    /// Subscriptions and a new Skill are made on every enable and removed in OnDisable, keeping
    /// each enable/disable pair balanced.
    /// </summary>
    void OnEnable()
    {
        Global.Singleton.gameManager = this;

        InitEvents();
        knifeManager.Init(this);
        skill = new Skill(this);
    }

    void Start()
    {
        Global.Singleton.socialAndStats.OnRecordStartTime(false);
        Global.Singleton.socialAndStats.OnEnterMainMenu();
        // Spawns one more effect per fruit type below COIN, in addition to the ones spawned by
        // PreloadEffects in Awake.
        for (int i = 0; i < (int)FRUIT_TYPE.COIN; i++) {
            for (int j = 0; j < 1; j++) {
                PrefabPoolManager.Singleton.SpawnObject(Global.Singleton.configManager.fruitConfigs[i].effect, PREFAB_TYPE.EFFECT, 1);
            }
        }
    }

    void InitEvents()
    {
        EventManager.StartListening(EVENT_TYPE.OnGameStart, OnStartGame);
        EventManager.StartListening(EVENT_TYPE.OnGameContinue, OnGameContinue);
        EventManager.StartListening(EVENT_TYPE.OnGameGiveUp, OnGameGiveUp);
        EventManager.StartListening(EVENT_TYPE.OnGamePause, OnGamePause);
        EventManager.StartListening(EVENT_TYPE.OnGameResume, OnGameResume);
        EventManager.StartListening(EVENT_TYPE.OnGameQuit, OnGameQuit);
    }

	void OnDisable()
	{
        EventManager.StopListening(EVENT_TYPE.OnGameStart, OnStartGame);
        EventManager.StopListening(EVENT_TYPE.OnGameContinue, OnGameContinue);
        EventManager.StopListening(EVENT_TYPE.OnGameGiveUp, OnGameGiveUp);
        EventManager.StopListening(EVENT_TYPE.OnGamePause, OnGamePause);
        EventManager.StopListening(EVENT_TYPE.OnGameResume, OnGameResume);
        EventManager.StopListening(EVENT_TYPE.OnGameQuit, OnGameQuit);
        skill.OnRemove();
        knifeManager.OnRemove();
	}

	/// <summary>
	/// After a win none of this reset runs, so score and lives carry into the next level; after a
	/// failure they are wiped and OnGameLifeRecharge is raised before the board is rebuilt.
	/// </summary>
	void OnStartGame(object pram)
    {
        if (fail) {
            score.SetValue(0);
            fail = false;
            skill.ClearEnergy();
            ResetLife();
            EventManager.TriggerEvent(EVENT_TYPE.OnGameLifeRecharge, null);
        }
        bottom.SetActive(true);
        pieceManager.pieceRoot.gameObject.SetActive(true);
        ResetGame();
    }

    /// <summary>
    /// Either resumes the current piece after a continue, or builds a new level. A new level waits
    /// in WAIT_TO_START and switches to START 0.5 s later, unless the status changed meanwhile. For
    /// example, a quit within that half second sets FAIL, and the delayed start then does nothing.
    /// Both paths re-broadcast the score.
    /// </summary>
    void ResetGame(bool createKnife = true)
    {
        touchLock = false;
        if (continueGame) {
            continueGame = false;
            pieceManager.ContinueGame();
        } else {
            SetGameStatus(GAME_STATUS.WAIT_TO_START);

            pieceManager.Init();
            juicer.ClearJuices();
            juicer.InitPiece();

            EventManager.TriggerEvent(EVENT_TYPE.OnLevelProgressChange, 0f);
            EventManager.TriggerEvent(EVENT_TYPE.OnStatsStartPiece, 1);
            DG.Tweening.DOVirtual.DelayedCall(0.5f, () =>
            {
                if (gameStatus != GAME_STATUS.WAIT_TO_START)
                    return;
                SetGameStatus(GAME_STATUS.START);
                if (!bonusLevel.IsBonus())
                {
                    pieceManager.StartGame();
                }
                ShowTutorial();
                Global.Singleton.socialAndStats.OnEnterGame();
                if (!applySkill)
                {
                    applySkill = true;
                }
            });
            // Status is START only while the first knife is created and returns to WAIT_TO_START
            // right after, so the guard in the delayed call above still passes.
            SetGameStatus(GAME_STATUS.START);
            if (createKnife)
                knifeManager.CreateKnife();
            SetGameStatus(GAME_STATUS.WAIT_TO_START);
        }
        
        EventManager.TriggerEvent(EVENT_TYPE.OnLevelScoreChange, score.GetValue());
    }

    void Update()
    {
        // A click counts only when no UI element is selected in the EventSystem, touch is unlocked
        // and the round has started.
        if (Input.GetMouseButtonDown(0) && EventSystem.current.currentSelectedGameObject == null && !touchLock && gameStatus == GAME_STATUS.START)
        {
            knifeManager.OnClick();
        }
    }

    /// <summary>
    /// The current piece finishing clears the stuck knives. If CheckNextPiece returns true, the
    /// status becomes WIN, which blocks further clicks, misses and checks. Three seconds later
    /// progress is saved, the board is cleared and OnGameFinishLevel is raised.
    /// </summary>
    public void CheckGameWin() {
        if (gameStatus != GAME_STATUS.START)
            return;

        if (pieceManager.CheckCurrentPieceFinished())
        {
            knifeManager.ClearKnives();
        }
        if (pieceManager.CheckNextPiece())
        {
            SetGameStatus(GAME_STATUS.WIN);
            DOVirtual.DelayedCall(3f, () => {
                SaveGame();
                ClearGameBoard();
                EventManager.TriggerEvent(EVENT_TYPE.OnGameFinishLevel, null);
            });
        }
    }

    /// <summary>
    /// Used on win, fail and quit. Nulling tutorialTip here keeps the 5 s timer in
    /// ShowSecondTutorial from despawning it a second time.
    /// </summary>
    public void ClearGameBoard()
    {
        knifeManager.ClearKnives();
        bottom.SetActive(false);
        if(skill.skill != null) {
            skill.skill.OnClearKnives();
        }
        if (tutorial != null)
            tutorial.SetActive(false);
        if (tutorialTip != null) {
            PrefabPoolManager.Singleton.DespawnObject(tutorialTip, PREFAB_TYPE.EFFECT);
            tutorialTip = null;
        }
    }

    /// <summary>
    /// Ignored outside START and in bonus levels, and lives never go below 0. With gameLife 3, the
    /// first two misses leave 2 and then 1, each only flashing the dead image. The third leaves 0,
    /// sets FAIL, and after 0.9 s clears the board and raises OnGameFailed with the 1-based piece
    /// index.
    /// </summary>
    public virtual void OnKnifeMiss()
    {
        if (gameStatus != GAME_STATUS.START || bonusLevel.IsBonus())
            return;

        if (life.GetValue() > 0) {
            life.Add(-1);
        }
        EventManager.TriggerEvent(EVENT_TYPE.OnGameLifeChange, life.GetValue());

        gameUI.ShowDead();
        if (life.GetValue() > 0) 
            return;

        SetGameStatus(GAME_STATUS.FAIL);
        DOVirtual.DelayedCall(0.9f, () => {
            ClearGameBoard();
            // "miss" followed by the number of fruits still left on the current piece, e.g.
            // "miss4".
            failedReason = "miss" + pieceManager.GetCurrentPiece().GetFruitRemainCount();
            pieceManager.OnGameFailed();
            EventManager.TriggerEvent(EVENT_TYPE.OnGameFailed, pieceManager.GetPieceIndex + 1);
        });
        Global.Singleton.socialAndStats.OnFirstKnifeMiss();
    }

    private void SaveGame()
    {
        // Any normal win resets a bonusPassed value of 1 back to 0 before the level advances.
        if (Global.Singleton.saveManager.playerData.bonusPassed == 1)
        {
            Global.Singleton.saveManager.playerData.bonusPassed = 0;
        }
        // Stores this level's juice id and advances the saved level by one before writing to disk.
        Global.Singleton.saveManager.playerData.juices.Add(juicer.GetJuiceID());
        Global.Singleton.saveManager.playerData.level.Add(1);
        Global.Singleton.saveManager.SaveData();
        Global.Singleton.configManager.PreloadLevel(1);
    }

    /// <summary>
    /// In bonus levels no score or progress is recorded; only the tutorial handling runs.
    /// </summary>
    public virtual void OnKnifeHit(Knife knife, Transform other)
    {
        if (!bonusLevel.IsBonus()) {
            AddScore(knife.GetCombo());
            ShowScore(knife, other);
            EventManager.TriggerEvent(EVENT_TYPE.OnLevelProgressChange, pieceManager.GetProgress());
        }

        // Must run before the next line because ShowSecondTutorial checks tutorial.activeSelf;
        // tutorial must be assigned for the next line.
        ShowSecondTutorial();
        tutorial.SetActive(false);
    }

    public int GetScore() { return score.GetValue(); }

    /// <summary>
    /// Revives a failed round. The current piece is paused, and each fruit not yet removed gets a
    /// staggered grow-and-settle tween with a pooled "tobig" effect; the i-th live fruit starts at
    /// 0.9 + 0.1·i s. The round resumes after 1.5 + 0.1·cnt s (1.9 s for 4 live fruits). At that
    /// point the piece unpauses, the status returns to START, a new knife appears and CheckGameWin
    /// runs. Lives are refilled at once.
    /// </summary>
    public virtual void OnGameContinue(object pram)
    {
        continueGame = true;
        pieceManager.GetCurrentPiece().pause = true;

        int cnt = 0;
        for (int i = 0; i < pieceManager.GetCurrentPiece().GetAllFruits().Count; ++i) {
            Fruit fruit = pieceManager.GetCurrentPiece().GetAllFruits()[i];
            if (!fruit.IsRemove())
            {
                GameObject effect = PrefabPoolManager.Singleton.SpawnObject("tobig", PREFAB_TYPE.EFFECT, 1);
                effect.transform.SetParent(fruit.transform.parent);
                effect.transform.position = fruit.transform.position;
                effect.SetActive(false);
                // Target is the configured fruit scale plus 0.2 for a watermelon or 0.3 otherwise;
                // the tween overshoots it by 0.6 over 0.3 s, then settles over 0.15 s.
                float scale = Global.Singleton.configManager.fruitConfigs[(int)fruit.type].scale + (fruit.type == FRUIT_TYPE.WATERMELON ? 0.2f : 0.3f);
                // 播放动画
                DG.Tweening.Sequence seq = DG.Tweening.DOTween.Sequence();
                seq.AppendInterval(0.9f + cnt++ * 0.1f);
                seq.AppendCallback(() => { effect.SetActive(true); });
                seq.Append(fruit.transform.DOScale(scale + 0.6f, 0.3f));
                seq.Append(fruit.transform.DOScale(scale, 0.15f));
                seq.AppendInterval(1f);
                seq.AppendCallback(() => {
                    PrefabPoolManager.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
                });
            }
        }

        // PAUSED blocks clicks, misses and win checks until the delayed call below sets START.
        SetGameStatus(GAME_STATUS.PAUSED);
        DOVirtual.DelayedCall(1.5f + cnt * 0.1f, () =>
        {
            pieceManager.GetCurrentPiece().pause = false;
            SetGameStatus(GAME_STATUS.START);
            knifeManager.CreateKnife();
            CheckGameWin();

            EventManager.TriggerEvent(EVENT_TYPE.OnGameLifeRecharge, null);
        });

        life.SetValue(Global.Singleton.configManager.gameLife);
    }

    /// <summary>
    /// Marks the round failed so the next start resets it; the stored highscore keeps the larger of
    /// itself and the current score.
    /// </summary>
    protected void OnGameGiveUp(object pram)
    {
        fail = true;
        applySkill = false;

        Global.Singleton.saveManager.playerData.highscore.SetValue(Mathf.Max(score.GetValue(), Global.Singleton.saveManager.playerData.highscore.GetValue()));

        EventManager.TriggerEvent(EVENT_TYPE.OnLevelProgressChange, 0f);
        pieceManager.OnGameFinished();
    }

    public void SetGameStatus(GAME_STATUS status)
    {
        this.gameStatus = status;
    }


    public void AddScore(int add)
    {
        score.Add(add);
        EventManager.TriggerEvent(EVENT_TYPE.OnLevelScoreChange, score.GetValue());
    }

    /// <summary>
    /// Shows a floating "+combo" label at the hit point. Combos above 2 start fully opaque and
    /// lower ones at 0.3 alpha. The label rises 2 units over 1.2 s, fades from 0.8 s to 1.2 s and
    /// returns to the pool. Exceptions are caught so OnKnifeHit carries on.
    /// </summary>
    protected void ShowScore(Knife knife, Transform other)
    {
        if (knife == null || other == null)
        {
            return;
        }
        FinalCutEffect.ShowEffect(knife, other, pieceManager.GetCurrentPiece());
        
        try
        {
            GameObject score = PrefabPoolManager.Singleton.SpawnObject("score", PREFAB_TYPE.EFFECT, 1);
            score.transform.DOKill();
            score.transform.SetParent(GameObject.Find("Canvas").transform);
            // Starts with zero height so the DOScale below unfolds it to full size with an OutBack
            // overshoot.
            score.transform.localScale = new Vector3(1, 0);
            score.transform.position = other.position;
            int combo = knife.GetCombo();
            Text text = score.GetComponent<Text>();
            text.text = "+" + combo;
            text.color = ScoreHelper.GetColor(combo);
            text.fontSize = ScoreHelper.GetFontSize(combo);
            text.DOFade((combo > 2) ? 1.0f : 0.3f, 0);
            score.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack);
            score.transform.DOMove(score.transform.position + new Vector3(0, 2), 1.2f);
            text.DOFade(0f, 0.4f).SetDelay(0.8f).OnComplete(() => {
                PrefabPoolManager.Singleton.DespawnObject(score, PREFAB_TYPE.EFFECT);
            });
            Global.Singleton.audioManager.PlaySFX(AUDIO_SFX.SCORE, false);
        }
        catch
        {
        }
    }

    void ShowTutorial() {
        // Only on the first saved level and its first piece; the pooled "score" text is reused as
        // a "TAP" label below and right of the tutorial.
        if(Global.Singleton.saveManager.playerData.level.GetValue() == 1 && pieceManager.GetPieceIndex == 0) {
            tutorial.SetActive(true);
            tutorialTap = PrefabPoolManager.Singleton.SpawnObject("score", PREFAB_TYPE.EFFECT, 1);
            tutorialTap.transform.SetParent(canvas.transform);
            tutorialTap.transform.localScale = Vector3.one;
            tutorialTap.transform.position = tutorial.transform.position + new Vector3(0.6f, -2f);
            tutorialTap.GetComponent<Text>().text = "TAP";
        }
    }

    public void ShowSecondTutorial() {
        // True only between ShowTutorial and the first hit, because OnKnifeHit hides the tutorial
        // right after this call.
        if (tutorial.activeSelf) {
            PrefabPoolManager.Singleton.DespawnObject(tutorialTap, PREFAB_TYPE.EFFECT);
            tutorialTap = null;
            // "COOL!" grows over 0.2 s, holds 1 s, shrinks over 0.2 s and is despawned at 1.4 s,
            // when the tip starts to grow.
            GameObject cool = PrefabPoolManager.Singleton.SpawnObject("score", PREFAB_TYPE.EFFECT, 1);
            cool.transform.SetParent(canvas.transform);
            cool.transform.localScale = Vector3.zero;
            cool.transform.position = tutorial.transform.position + new Vector3(-4f, 1f);
            Text text = cool.GetComponent<Text>();
            text.text = "COOL!";
            text.color = Color.white;
            text.fontSize = 90;
            Sequence seq = DOTween.Sequence();
            seq.Append(cool.transform.DOScale(1, 0.2f).SetEase(Ease.InQuad));
            seq.AppendInterval(1);
            seq.Append(cool.transform.DOScale(0, 0.2f).SetEase(Ease.InQuad));
            DOVirtual.DelayedCall(1.4f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(cool, PREFAB_TYPE.EFFECT);
            });

            // "Now slice all fruits!"
            tutorialTip = PrefabPoolManager.Singleton.SpawnObject("score", PREFAB_TYPE.EFFECT, 1);
            tutorialTip.transform.SetParent(canvas.transform);
            tutorialTip.transform.localScale = Vector3.zero;
            tutorialTip.transform.position = tutorial.transform.position + new Vector3(-4f, 0f);
            Text text2 = tutorialTip.GetComponent<Text>();
            RectTransform rt = tutorialTip.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(900, 300);
            text2.text = "Now slice all fruits!";
            text2.color = Color.white;
            text2.fontSize = 70;
            Sequence seq2 = DOTween.Sequence();
            // The tip holds for 3 s and has shrunk by 4.8 s; the 5 s despawn skips it if
            // ClearGameBoard already took it.
            seq2.AppendInterval(1.4f);
            seq2.Append(tutorialTip.transform.DOScale(1, 0.2f).SetEase(Ease.InQuad));
            seq2.AppendInterval(3);
            seq2.Append(tutorialTip.transform.DOScale(0, 0.2f).SetEase(Ease.InQuad));
            DOVirtual.DelayedCall(5, () =>
            {
                if(tutorialTip != null) {
                    PrefabPoolManager.Singleton.DespawnObject(tutorialTip, PREFAB_TYPE.EFFECT);
                    tutorialTip = null;
                }
            });
        }
    }

    protected void OnGamePause(object pram)
    {
        touchLock = true;
    }

    protected void OnGameResume(object pram)
    {
        touchLock = false;
    }

    protected void OnGameQuit(object pram)
    {
        // Quitting any round not won counts as a failure, so the next start resets score, energy
        // and lives.
        if (gameStatus != GAME_STATUS.WIN) {
            fail = true;
            score.SetValue(0);
            skill.HideBoard(null);
            skill.ClearEnergy();
            gameStatus = GAME_STATUS.FAIL;
        }
        
        touchLock = false;
        pieceManager.OnGameFinished();
        ClearGameBoard();
        EventManager.TriggerEvent(EVENT_TYPE.OnLevelProgressChange, 0f);
        // ClearGameBoard only removes the tip, so the "TAP" label is despawned here.
        if (tutorialTap != null) {
            PrefabPoolManager.Singleton.DespawnObject(tutorialTap, PREFAB_TYPE.EFFECT);
            tutorialTap = null;
        }
        applySkill = false;
    }

    public void ResetLife() {
        life.SetValue(Global.Singleton.configManager.gameLife);
    }

    // 以技能技能条
    void AddSkillEnergy(int id) {
        // A weapon skill id above 0 means the weapon has a skill; one AddEnergy call is made for
        // each point of that skill's configured energy.
        if (Global.Singleton.configManager.weaponConfigs[id].skill > 0) {
            for (int i = 0; i < Global.Singleton.configManager.skillConfigs[Global.Singleton.configManager.weaponConfigs[id].skill].energy; i++) {
                skill.AddEnergy();
            }
        }
    }

}
