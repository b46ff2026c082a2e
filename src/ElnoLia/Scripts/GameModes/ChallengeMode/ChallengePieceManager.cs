/*
 * Feeds challenge mode an endless run of pieces from a level list built from config. Each level
 * names one or more pieces, and one of them is picked at random. Only the current piece and one
 * preloaded, inactive next piece exist at a time. After the last level, the run loops back to the
 * first level marked as repeating.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ChallengePieceManager : PieceManager
{
    private int level_index;
    /// <summary>
    /// Index of the first level whose repeat value is 1; it stays 0 when no level has that value,
    /// so the loop then restarts from the first level.
    /// </summary>
    private int repeat_start = 0;
    private List<LevelConfig> challenge_levels = new List<LevelConfig>();

    protected override void Awake()
    {
        base.Awake();

        LoadLevels();
    }

    /// <summary>
    /// Builds only the first level's piece, inactive; later pieces come from PreloadNextLevel.
    /// </summary>
    public override void Init()
    {
        index = 0;
        passedLevel = 0;
        pieces.Clear();
        level_index = 0;

        // This level is fixed
        string wood = challenge_levels[level_index].pieces[Random.Range(0, challenge_levels[level_index].pieces.Count)];

        GameObject go = Instantiate(ResourceHelper.LoadPiecePrefab(wood));
        go.transform.SetParent(pieceRoot);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(false);
        pieces.Add(go.GetComponent<Piece>());
    }

    /// <summary>
    /// Always returns false. When a piece is finished, it swaps in the preloaded next piece, holds
    /// WAIT_PIECE_CHANGE for 1.5 s, then shows the new piece and goes back to START.
    /// </summary>
    public override bool CheckNextPiece()
    {
        if (CheckCurrentPieceFinished())
        {
            ++passedLevel;

            RemoveCurrentPiece();

            PreloadNextLevel();

            TSingleton<Global>.Singleton.gameManager.juicer.CreateJuice(true);

            TSingleton<Global>.Singleton.gameManager.SetGameStatus(GAME_STATUS.WAIT_PIECE_CHANGE);

            DOVirtual.DelayedCall(1.5f, () =>
            {
                EventManager.TriggerEvent(EVENT_TYPE.OnStatsStartPiece, index + 1);
                TSingleton<Global>.Singleton.gameManager.juicer.InitPiece();
                LoadRandomNextPiece();
                TSingleton<Global>.Singleton.gameManager.skill.ShowHideUI(true);
                TSingleton<Global>.Singleton.gameManager.SetGameStatus(GAME_STATUS.START);
                EventManager.TriggerEvent(EVENT_TYPE.OnGameFinishPiece);
            });
        }
        return false;
    }

    /// <summary>
    /// Removing the piece first means that, when it was the only one, the piece PreloadNextLevel
    /// appends takes its slot.
    /// </summary>
    private void RemoveCurrentPiece()
    {
        Destroy(pieces[index].gameObject);
        pieces.RemoveAt(index);
    }

    private void LoadRandomNextPiece()
    {
        pieces[index].gameObject.SetActive(true);
    }

    private void PreloadNextLevel()
    {
        // Example with 5 levels and repeat_start 2: the order runs 0, 1, 2, 3, 4, 2, 3, 4, 2 and
        // so on.
        ++level_index;
        if (level_index >= challenge_levels.Count)
        {
            level_index = repeat_start;
        }

        string newPiece = challenge_levels[level_index].pieces[Random.Range(0, challenge_levels[level_index].pieces.Count)];

        GameObject go = Instantiate(ResourceHelper.LoadPiecePrefab(newPiece));
        go.transform.SetParent(pieceRoot);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(false);
        pieces.Add(go.GetComponent<Piece>());
    }

    private void LoadLevels()
    {
        for (int i = 0; i < TSingleton<Global>.Singleton.configManager.challengeJson.id.Length; i++)
        {
            // The id, pieces and repeat arrays are read side by side by index, and each pieces
            // entry is a comma-separated list of prefab names.
            string[] pieceNames = TSingleton<Global>.Singleton.configManager.challengeJson.pieces[i].Split(',');
            LevelConfig level = new LevelConfig();
            level.pieces = new List<string>(pieceNames.Length);
            for (int j = 0; j < pieceNames.Length; j++)
            {
                level.pieces.Add(pieceNames[j]);
            }
            level.type = TSingleton<Global>.Singleton.configManager.challengeJson.repeat[i];
            if (repeat_start == 0 && level.type == 1)
            {
                repeat_start = i;
            }
            challenge_levels.Add(level);
        }
    }
}
