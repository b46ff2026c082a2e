/*
 * Runs the coin round. On OnGameStart it checks IsBonus, then puts pooled fruits on a ring object
 * at the piece root. Update turns the ring and counts the timer down only while the game status is
 * START. OnFruitCut counts cuts only on fruits in its own list and brings them back half a second
 * later. FinishRound despawns the fruits, clears the board, marks bonusPassed, saves and
 * broadcasts the count. Pause and resume only flip a flag, and quit stops the round without
 * reporting it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// 金币关：关卡表标了 bonus 的关，bonusPassed 为 0 时先玩一轮。
// 一圈水果绕着转，切到一个算一个（不计分，飞空不扣命），时间到或切满 80 个结束，切的个数就是金币数
public class BonusLevel : MonoBehaviour
{
    public const int MAX_CUT = 80;

    /// <summary>
    /// Reset to 0 at each start and left untouched after the round, so the finish event can still
    /// read it.
    /// </summary>
    public FakeInt cutCount = new FakeInt();
    public Text countLabel;
    public float roundTime = 10f;
    public int fruitCount = 8;
    public float radius = 1.6f;
    public float speed = 1.5f;

    /// <summary>
    /// Cuts count only when the fruit is in this list, so fruits from ordinary pieces are ignored.
    /// </summary>
    private List<Fruit> fruits = new List<Fruit>();
    private Transform ring;
    private bool running;
    private bool paused;
    private float timer;
    private float angle;

    void Awake()
    {
        // Each listener added here is removed in OnDestroy with the same method.
        EventManager.StartListening(EVENT_TYPE.OnGameStart, OnStartGame);
        EventManager.StartListening(EVENT_TYPE.OnFruitCut, OnFruitCut);
        EventManager.StartListening(EVENT_TYPE.OnGamePause, OnGamePause);
        EventManager.StartListening(EVENT_TYPE.OnGameResume, OnGameResume);
        EventManager.StartListening(EVENT_TYPE.OnGameQuit, OnGameQuit);
    }

    void OnDestroy()
    {
        EventManager.StopListening(EVENT_TYPE.OnGameStart, OnStartGame);
        EventManager.StopListening(EVENT_TYPE.OnFruitCut, OnFruitCut);
        EventManager.StopListening(EVENT_TYPE.OnGamePause, OnGamePause);
        EventManager.StopListening(EVENT_TYPE.OnGameResume, OnGameResume);
        EventManager.StopListening(EVENT_TYPE.OnGameQuit, OnGameQuit);
    }

    public virtual bool IsBonus()
    {
        PlayerData data = Global.Singleton.saveManager.playerData;
        LevelConfig config;
        // This is false when the level has no config entry, when its config is not flagged bonus,
        // or once bonusPassed is non-zero.
        return data.bonusPassed == 0 && Global.Singleton.configManager.levelConfigs.TryGetValue(data.level.GetValue(), out config) && config.bonus;
    }

    // 果汁等级：Juicer.bonus_list / bonusColors 的下标
    public int GetBonusLevel()
    {
        int levels = Global.Singleton.gameManager.juicer.bonus_list.Count;
        // Integer division maps cuts onto the list. With 5 levels, 40 cuts gives 40*5/80 = 2, and
        // 80 cuts gives 5, which is clamped to 4.
        return Mathf.Clamp(cutCount.GetValue() * levels / MAX_CUT, 0, levels - 1);
    }

    public void RefreshCountLabel()
    {
        if (countLabel != null)
        {
            countLabel.text = cutCount.GetString();
        }
    }

    protected virtual void OnStartGame(object pram)
    {
        if (!IsBonus())
        {
            return;
        }
        cutCount.SetValue(0);
        timer = roundTime;
        paused = false;
        running = true;
        CreateFruits();
        if (countLabel != null)
        {
            countLabel.gameObject.SetActive(true);
        }
        RefreshCountLabel();
    }

    void CreateFruits()
    {
        if (ring == null)
        {
            ring = new GameObject("ring").transform;
            ring.SetParent(transform);
        }
        ring.position = Global.Singleton.gameManager.pieceManager.pieceRoot.position;
        for (int i = 0; i < fruitCount; i++)
        {
            // 0..10 是出果汁的普通水果
            string name = Global.Singleton.configManager.fruitConfigs[Random.Range(0, 11)].name;
            Fruit fruit = PrefabPoolManager.Singleton.SpawnObject(name, PREFAB_TYPE.FRUIT).GetComponent<Fruit>();
            fruit.transform.SetParent(ring);
            // The fruit is tied to no piece while it is on the ring.
            fruit.piece = null;
            fruit.removeLock = false;
            fruit.ResetFruit();
            fruits.Add(fruit);
        }
        PlaceFruits();
    }

    void PlaceFruits()
    {
        for (int i = 0; i < fruits.Count; i++)
        {
            // Fruits are spaced evenly; with 8 fruits the step is 2π/8 rad. Sin is used for x and
            // cos for y, so angle 0 sits straight above the centre and a growing angle moves
            // clockwise.
            float a = angle + i * 2 * Mathf.PI / fruits.Count;
            fruits[i].transform.localPosition = new Vector3(Mathf.Sin(a) * radius, Mathf.Cos(a) * radius);
        }
    }

    void Update()
    {
        // The timer also stands still during WAIT_PIECE_CHANGE or PAUSED, not only when paused is
        // set.
        if (!running || paused || Global.Singleton.gameManager.GetGameStatus != GAME_STATUS.START)
        {
            return;
        }
        angle += speed * Time.deltaTime;
        PlaceFruits();
        timer -= Time.deltaTime;
        // The round ends on whichever comes first, the timer running out or the cut count reaching
        // MAX_CUT.
        if (timer <= 0 || cutCount.GetValue() >= MAX_CUT)
        {
            FinishRound();
        }
    }

    void OnFruitCut(object pram)
    {
        Fruit fruit = (Fruit)pram;
        if (!running || !fruits.Contains(fruit))
        {
            return;
        }
        cutCount.Add(1);
        // 切掉的水果过一会儿长回来
        DOVirtual.DelayedCall(0.5f, () =>
        {
            // If the round ended or the list was cleared within the delay, nothing is reset.
            if (running && fruits.Contains(fruit))
            {
                fruit.ResetFruit();
            }
        });
    }

    void FinishRound()
    {
        // StopRound runs first, so late cut events and delayed regrowth calls see running false
        // and an empty list.
        StopRound();
        GameManager gameManager = Global.Singleton.gameManager;
        gameManager.SetGameStatus(GAME_STATUS.WAIT_TO_START);
        gameManager.ClearGameBoard();
        gameManager.pieceManager.OnGameFinished();
        // Once this is 1, IsBonus returns false, so the bonus round is played once.
        Global.Singleton.saveManager.playerData.bonusPassed = 1;
        Global.Singleton.saveManager.SaveData();
        EventManager.TriggerEvent(EVENT_TYPE.OnBonusLevelFinish, cutCount.GetValue());
    }

    void StopRound()
    {
        running = false;
        for (int i = 0; i < fruits.Count; i++)
        {
            if (fruits[i] != null)
            {
                // Tweens on the fruit's transform are stopped before it goes back to the pool.
                fruits[i].transform.DOKill();
                PrefabPoolManager.Singleton.DespawnObject(fruits[i].gameObject, PREFAB_TYPE.FRUIT);
            }
        }
        fruits.Clear();
        if (countLabel != null)
        {
            countLabel.gameObject.SetActive(false);
        }
    }

    void OnGamePause(object pram)
    {
        paused = true;
    }

    void OnGameResume(object pram)
    {
        paused = false;
    }

    void OnGameQuit(object pram)
    {
        if (running)
        {
            // Quitting sends no finish event and leaves bonusPassed at 0, so the round can be
            // played again.
            StopRound();
        }
    }
}
