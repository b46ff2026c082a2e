/*
 * Fills a cup with juice as fruit land in it and plays the finished-juice reward. OnFruitIn picks
 * one of two paths: in a bonus level a single bonus piece is reused and resized from the cut
 * count, otherwise each fruit stacks a new pooled piece whose height InitPiece sets from the
 * current piece's fruit count, so InitPiece must run first for the stack to fit. CreateJuice later
 * clears the pieces, rolls a juice id from lists built once in Awake, flies a juice sprite along a
 * fixed path and pays a reward on a timer. The juices list and juice_bonus track every spawned
 * piece so ClearJuices can return them to the pool.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Juicer : MonoBehaviour
{
    // 飘有几种状态：未完成/已完成/bonus
    public AnimationCurve juiceMoveCurve;
    public AnimationCurve juiceRotateCurve;

    public Color[] juiceColors;
    public Transform juice_root;

    public Color[] bonusColors;

    /// <summary>
    /// Id of the last juice rolled by CreateJuice, returned by GetJuiceID and sent with the
    /// OnJuiceGet event.
    /// </summary>
    private int currentJuice;
    /// <summary>
    /// Filled once in Awake and never cleared, so these lists reflect the juice configs loaded at
    /// that time.
    /// </summary>
    private List<int> ingame_list = new List<int>();
    private List<int> finish_list = new List<int>();
    public List<int> bonus_list = new List<int>();

    /// <summary>
    /// Added to the juice sprite's start point and to every waypoint, shifting the whole flight
    /// path up by 1.02 units.
    /// </summary>
    private Vector3 height_fix = new Vector3(0, 1.02f);

    /// <summary>
    /// World position captured in Awake; the idle and bounce tweens move relative to this point and
    /// return to it.
    /// </summary>
    private Vector3 juicer_pos;

    private List<GameObject> juices = new List<GameObject>();
    /// <summary>
    /// Local position under juice_root of the cup bottom; GetJuicePosition stacks pieces upward
    /// from here.
    /// </summary>
    private Vector3 juice_start = new Vector3(0.146f, -0.909f, 0);
    /// <summary>
    /// Height of one stacked piece; stays 0.1 until InitPiece replaces it.
    /// </summary>
    private float juice_height = 0.1f;

    /// <summary>
    /// The one reused piece shown during a bonus level; null until the first bonus fruit and again
    /// after ClearJuices.
    /// </summary>
    private SpriteRenderer juice_bonus;

    private void Awake()
    {
        juicer_pos = transform.position;
        InitJuiceList();
        JuicerIdleAnimation();
    }

    /// <summary>
    /// Runs for each fruit landing in the cup: adds juice for the current mode, then bounces the
    /// cup and refreshes the bonus counter label in both modes.
    /// </summary>
    public void OnFruitIn(FRUIT_TYPE type)
    {
        if (TSingleton<Global>.Singleton.gameManager.bonusLevel.IsBonus())
        {
            AddBonusLevelJuice(type);
        }
        else
        {
            AddJuice(type);
        }
        PlayFruitInAnimation();
        TSingleton<Global>.Singleton.gameManager.bonusLevel.RefreshCountLabel();
    }

    private void AddBonusLevelJuice(FRUIT_TYPE type)
    {
        if (juice_bonus == null)
        {
            // Spawned once and kept; later bonus fruit only recolor and resize it.
            var obj = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("juice_piece", PREFAB_TYPE.EFFECT);
            obj.transform.SetParent(juice_root);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0.146f, -0.874f);
            juice_bonus = obj.GetComponent<SpriteRenderer>();
        }
        juice_bonus.color = bonusColors[TSingleton<Global>.Singleton.gameManager.bonusLevel.GetBonusLevel()];
        // Height grows linearly with cuts; the 1f forces float division, so a cut count at half of
        // MAX_CUT gives 0.5 * 4.48 = 2.24 units.
        juice_bonus.size = new Vector2(1.5f, 1f * TSingleton<Global>.Singleton.gameManager.bonusLevel.cutCount.GetValue() / BonusLevel.MAX_CUT * 4.48f);
        PlayJuiceEffect(type, juice_bonus.transform.position);
    }

    private void AddJuice(FRUIT_TYPE type)
    {
        // Boss fruit add no piece, no effect and no sound.
        if (type == FRUIT_TYPE.BOSS_BANANA || type == FRUIT_TYPE.BOSS_GRAPE || type == FRUIT_TYPE.BOSS_RASBERRY)
        {
            return;
        }

        var obj = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("juice_piece", PREFAB_TYPE.EFFECT);
        obj.transform.SetParent(juice_root);
        obj.transform.localScale = Vector3.one;
        // The index is the current piece count, so each new piece sits directly above the previous
        // one.
        obj.transform.localPosition = GetJuicePosition(juices.Count);
        SpriteRenderer juice_item = obj.GetComponent<SpriteRenderer>();
        juice_item.color = juiceColors[(int)type];
        juice_item.size = new Vector2(1.5f, juice_height);
        juices.Add(obj);
        PlayJuiceEffect(type, obj.transform.position);
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.FRUIT_INTO_CUP, false);
    }

    private void PlayJuiceEffect(FRUIT_TYPE type, Vector3 position)
    {
        string name = "juicerboom_coin";
        // Bonus levels use the coin burst; otherwise the prefab name comes from the fruit's
        // config, indexed by the fruit type's integer value.
        if (!TSingleton<Global>.Singleton.gameManager.bonusLevel.IsBonus())
        {
            name = TSingleton<Global>.Singleton.configManager.fruitConfigs[(int)type].juice;
        }
        GameObject juice = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(name, PREFAB_TYPE.EFFECT);
        // Parented two levels above juice_root and placed relative to the juicer's local position,
        // then returned to the pool after one second.
        juice.transform.SetParent(juice_root.parent.parent);
        juice.transform.localScale = Vector3.one;
        juice.transform.localPosition = transform.localPosition + new Vector3(0.12f, 1.47f);
        DOVirtual.DelayedCall(1f, () =>
        {
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(juice, PREFAB_TYPE.EFFECT);
        });
    }

    /// <summary>
    /// Returns the center of piece index: half a height plus index heights above juice_start; with
    /// height 0.1 and index 2, y = -0.909 + 0.05 + 0.2 = -0.659.
    /// </summary>
    private Vector3 GetJuicePosition(int index)
    {
        return juice_start + new Vector3(0, juice_height / 2 + juice_height * index);
    }

    /// <summary>
    /// Squash-and-stretch bounce: scale to 1.15 x 0.949 and drop 0.084 units in 0.06 s, then spring
    /// back with OutBack over 0.15 s to scale 1 and juicer_pos.
    /// </summary>
    private void PlayFruitInAnimation()
    {
        var scaleSequence = DOTween.Sequence();
        scaleSequence.Append(transform.DOScale(new Vector3(1.15f, 0.949f), 0.06f));
        scaleSequence.Append(transform.DOScale(new Vector3(1f, 1f), 0.15f).SetEase(Ease.OutBack));
        var moveSequence = DOTween.Sequence();
        moveSequence.Append(transform.DOMove(juicer_pos + new Vector3(0f, -0.084f), 0.060f));
        moveSequence.Append(transform.DOMove(juicer_pos, 0.15f).SetEase(Ease.OutBack));
    }

    /// <summary>
    /// Two endless loops (loops -1) of 2 s per cycle: a slight widen-and-flatten and a 0.0326-unit
    /// sink, both returning to the Awake state.
    /// </summary>
    private void JuicerIdleAnimation()
    {
        float duration = 1.0f;
        var sequence1 = DOTween.Sequence();
        sequence1.Append(transform.DOScale(new Vector3(1.03f, 0.98f), duration));
        sequence1.Append(transform.DOScale(new Vector3(1.00f, 1.00f), duration));
        sequence1.SetLoops(loops: -1);

        var sequence2 = DOTween.Sequence();
        sequence2.Append(transform.DOMove(juicer_pos + new Vector3(0f, -0.0326f), duration));
        sequence2.Append(transform.DOMove(juicer_pos, duration));
        sequence2.SetLoops(loops: -1);
    }

    /// <summary>
    /// Returns every stacked piece and the bonus piece to the pool; nulling juice_bonus makes the
    /// next bonus fruit spawn a fresh one.
    /// </summary>
    public void ClearJuices()
    {
        for (int i = 0; i < juices.Count; i++)
        {
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(juices[i], PREFAB_TYPE.EFFECT);
        }
        juices.Clear();
        if (juice_bonus != null)
        {
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(juice_bonus.gameObject, PREFAB_TYPE.EFFECT);
            juice_bonus = null;
        }
    }

    /// <summary>
    /// Plays the finished-juice sequence. Timeline from the call: at 0.8 s the cup empties and
    /// bounces; the sprite waits 0.7 s, grows for 0.2 s, follows the arc until 1.6 s, runs the
    /// bottom path until 1.86 s, pauses 0.3 s and slides off to x = 8 by 2.96 s, then is despawned.
    /// </summary>
    public void CreateJuice(bool ingame = true)
    {
        DOVirtual.DelayedCall(0.8f, () =>
        {
            ClearJuices();
            // Random.Range with int arguments excludes 11, so the effect uses a random fruit type
            // from 0 to 10.
            PlayJuiceEffect((FRUIT_TYPE)UnityEngine.Random.Range(0, 11), transform.position + new Vector3(0.148f, 1.507f));
            PlayFruitInAnimation();
            TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.JUICE_DONE, false);
        });

        // Rolled before the sprite is spawned because the sprite's image comes from this juice's
        // config.
        currentJuice = GetRandomJuice(ingame);
        GameObject juice = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(TSingleton<Global>.Singleton.configManager.juiceConfigs[currentJuice].image, PREFAB_TYPE.SPRITE);
        juice.transform.position = transform.position + new Vector3(0.148f, 0.207f) + height_fix;
        juice.transform.localScale = Vector3.zero;
        juice.transform.Rotate(Vector3.zero);

        Vector3[] waypoint = new Vector3[]
        {
                        juice.transform.position,
                        new Vector3(-3.47f,-4.13f)+height_fix,
                        new Vector3(-3,-2.64f)+height_fix,
                        new Vector3(-2.1f,-1.26f)+height_fix,
                        new Vector3(-1.04f,-0.51f)+height_fix,
                        new Vector3(-0.08f,-1.33f)+height_fix,
                        new Vector3(0.64f,-2.68f)+height_fix,
                        new Vector3(0.96f,-4.01f)+height_fix,
                        new Vector3(1.16f,-5.34f)+height_fix,
                        new Vector3(1.24f,-6.61f)+height_fix
        };
        // Starts at the last point of waypoint, so the two paths join without a jump.
        Vector3[] waypointBottom = new Vector3[]
        {
                        new Vector3(1.24f,-6.61f)+height_fix,
                        new Vector3(1.37f,-6.33f)+height_fix,
                        new Vector3(1.55f,-6.13f)+height_fix,
                        new Vector3(1.83f,-6.1f)+height_fix,
                        new Vector3(2.01f,-6.31f)+height_fix,
                        new Vector3(2.21f,-6.66f)+height_fix
        };
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.7f);
        sequence.Append(juice.transform.DOScale(1f, 0.2f).SetEase(Ease.OutQuad));
        sequence.Append(juice.transform.DOPath(waypoint, 0.7f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(juiceMoveCurve));
        sequence.Append(juice.transform.DOPath(waypointBottom, 0.26f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.OutSine));
        sequence.Append(juice.transform.DOMove(new Vector3(8, -6.66f) + height_fix, 0.8f).SetDelay(0.3f));
        sequence.AppendCallback(() =>
        {
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(juice, PREFAB_TYPE.SPRITE);
        });
        // Starts at 0.9 s and lasts 0.7 s, matching the main arc, so the sprite makes one full
        // turn during it.
        juice.transform.DOBlendableRotateBy(new Vector3(0, 0, -360f), 0.7f, RotateMode.FastBeyond360).SetDelay(0.9f).SetEase(juiceRotateCurve);


        // 给奖励
        GiveAward(ingame, juice);
        // Fired at once with the juice id, well before the sprite lands or the reward is paid.
        EventManager.TriggerEvent(EVENT_TYPE.OnJuiceGet, currentJuice);
    }

    /// <summary>
    /// At 2.1 s, when the sprite rests at the end of the bottom path just before sliding off, fires
    /// OnCreateLevelReward and pays 2 coins in-game or 3 diamonds otherwise, with the gain
    /// animation starting from the sprite's position.
    /// </summary>
    private void GiveAward(bool ingame, GameObject juice)
    {
        DOVirtual.DelayedCall(2.1f, () =>
        {

            EventManager.TriggerEvent(EVENT_TYPE.OnCreateLevelReward, juice);
            if (ingame)
            {
                TSingleton<Global>.Singleton.saveManager.ChangeCoin(2, "unknown");
                UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().CoinProdution(2, juice.transform.position);
            }
            else
            {
                TSingleton<Global>.Singleton.saveManager.ChangeDiamond(3);
                UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().DiamondProdution(3, juice.transform.position);
                TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.DIAMOND, false);
            }
        });
    }

    void Update()
    {
        // Pressing the 1 key runs CreateJuice with its default in-game reward.
        if (Input.GetKeyDown("1"))
        {
            CreateJuice();
        }
    }

    /// <summary>
    /// ingame_list: 1, finish_list: 0, bonus_list: 2
    /// </summary>
    private void InitJuiceList()
    {
        // Configs with any other ingame value go into no list.
        foreach (var pair in TSingleton<Global>.Singleton.configManager.juiceConfigs)
        {
            if (pair.Value.ingame == 1)
            {
                ingame_list.Add(pair.Key);
            }
            else if (pair.Value.ingame == 0)
            {
                finish_list.Add(pair.Key);
            }
            else if (pair.Value.ingame == 2)
            {
                bonus_list.Add(pair.Key);
            }
        }
    }

    /// <summary>
    /// In a bonus level the bonus level number indexes bonus_list directly and ingame is ignored,
    /// so bonus_list needs an entry for each level.
    /// </summary>
    public int GetRandomJuice(bool ingame)
    {
        if (TSingleton<Global>.Singleton.gameManager.bonusLevel.IsBonus())
        {
            return bonus_list[TSingleton<Global>.Singleton.gameManager.bonusLevel.GetBonusLevel()];
        }
        if (ingame)
        {
            return ingame_list[UnityEngine.Random.Range(0, ingame_list.Count)];
        }
        // Finish juices are rerolled until the id is not already among the player's saved juices,
        // so an owned juice is not returned.
        int random = finish_list[UnityEngine.Random.Range(0, finish_list.Count)];
        while(TSingleton<Global>.Singleton.saveManager.playerData.juices.Contains(random))
        {
            random = finish_list[UnityEngine.Random.Range(0, finish_list.Count)];
        }
        return random;
    }

    public int GetJuiceID()
    {
        return currentJuice;
    }

    public void InitPiece()
    {
        var fruitCount = TSingleton<Global>.Singleton.gameManager.pieceManager.GetCurrentPiece().GetFruitCount();
        // Spreads 2.3 units across the piece's fruit: 5 fruit give 0.46 each, so five pieces fill
        // exactly 2.3 units.
        juice_height = 2.3f / (fruitCount * 1f);
    }
}
