/*
 * Builds every piece of the current level up front, hidden, then shows them one at a time.
 * CheckNextPiece advances index when the shown piece is cleared, and a delayed call brings in the
 * next piece after 1.5 seconds. Init must run before StartGame, and index points at the active
 * piece throughout.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PieceManager : MonoBehaviour {

	public Transform pieceRoot;

	private GameManager gameManager;

	protected int index;
	protected int passedLevel;

	protected List<Piece> pieces = new List<Piece>();

	public int GetPieceIndex {
		get {
			return index;
		}
	}

	protected virtual void Awake() {
		gameManager = GetComponent<GameManager>();
	}

	public virtual void Init () {
		index = 0;
		int level = Global.Singleton.saveManager.playerData.level.GetValue ();
		pieces.Clear ();
		for (int i = 0; i < Global.Singleton.configManager.levelConfigs [level].pieces.Count; i++) {
			GameObject piece = GameObject.Instantiate<GameObject> (ResourceHelper.LoadPiecePrefab(Global.Singleton.configManager.levelConfigs [level].pieces [i]));
			piece.transform.SetParent (pieceRoot);
			piece.transform.localScale = Vector3.one;
			piece.transform.localPosition = Vector3.zero;
			piece.SetActive (false);
			pieces.Add(piece.GetComponent<Piece>());
		}
	}

	public void PreloadLevel() {
	}

	public void StartGame () {
		LoadNextPiece();
	}

	private void LoadNextPiece() {
		pieces[index].gameObject.SetActive(true);
	}

	private void OnPieceFinished() {
		DestroyCurrentPiece();
	}

	public bool CheckCurrentPieceFinished()
	{
		return pieces[index].CheckFinished();
	}
	 
	/// <summary>
	/// Returns true only when the last piece is cleared; it returns false while the current piece
	/// is unfinished and while a next piece is pending.
	/// </summary>
	public virtual bool CheckNextPiece() {
		if (CheckCurrentPieceFinished())
		{
			OnPieceFinished();
			index++;
			
			gameManager.juicer.CreateJuice(index < pieces.Count);
			gameManager.SetGameStatus(GAME_STATUS.WAIT_PIECE_CHANGE);

			// index is already incremented, so this passes the number of pieces cleared, e.g. 1
			// after the first; index + 1 in the delayed call is then the number of the piece about
			// to start.
			EventManager.TriggerEvent(EVENT_TYPE.OnStatsFinishPiece, index);

			if (index == pieces.Count) {
				OnGameFinished ();
				return true;
			}

			Global.Singleton.gameManager.skill.ShowHideUI (false);
			DOVirtual.DelayedCall(1.5f, () => {
				EventManager.TriggerEvent(EVENT_TYPE.OnStatsStartPiece, index + 1);
				gameManager.juicer.InitPiece();
				LoadNextPiece();
				Global.Singleton.gameManager.skill.ShowHideUI (true);
				gameManager.SetGameStatus(GAME_STATUS.START);
				EventManager.TriggerEvent(EVENT_TYPE.OnGameFinishPiece, null);
			});
		}

		return false;
	}

	public void OnGameFailed() {
		DestroyCurrentPiece();
	}
	
	public float GetProgress() {
		// Example: with 4 pieces, index 1 and the current piece half cleared, this gives 0.25 +
		// 0.25 * 0.5 = 0.375.
		float ret = index * 1.0f / pieces.Count;
		ret += 1.0f / pieces.Count * pieces[index].GetProgress();
		return ret;
	}

	public void OnGameFinished () {
		ClearPieces();
	}

	private void ClearPieces() {
		for (int i = 0; i < pieces.Count; i++) {
			Destroy(pieces[i].gameObject);
		}
		pieces.Clear();
	}

	/// <summary>
	/// Only hides the piece, so ContinueGame can show the same piece again.
	/// </summary>
	private void DestroyCurrentPiece() {
		pieces[index].gameObject.SetActive(false);
	}

	public void ContinueGame() {
		pieces[index].gameObject.SetActive(true);
	}

	public Piece GetCurrentPiece () {
		return pieces[index];
	}

	public int GetPassedLevel() {
		return passedLevel;
	}
}
