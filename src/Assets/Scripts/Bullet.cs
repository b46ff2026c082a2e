/*
 * Forwards every 2D trigger entry to hitCallback, which other code assigns; when no callback is
 * set, contacts are ignored.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	[HideInInspector]
	public Knife knife;

    [HideInInspector]
    public System.Action<Collider2D> hitCallback;

	private GameManager gameManager;

	void Awake () {
		gameManager = Global.Singleton.gameManager;
	}

	void OnTriggerEnter2D(Collider2D other) {
        hitCallback?.Invoke(other);
	}
}
