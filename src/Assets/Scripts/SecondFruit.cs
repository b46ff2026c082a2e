/*
 * Fruit subtype that Piece treats as a spawn slot; used marks claimed slots.
 */
using UnityEngine;

public class SecondFruit : Fruit {

	public bool used;

	private SpriteRenderer spriteRenderer;

	void Awake () {
	}
}
