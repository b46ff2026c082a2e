/*
 * Moves the fruits of one piece around its centre and handles boss splits. Awake sorts the
 * children into orbiting fruits and empty slots, and Start selects the first speed profile. Each
 * Update advances the profile's clock, switches profiles when time runs out, and repositions every
 * fruit and slot. The fruits list is the shared state: cut checks, progress and boss spawns read
 * or change it, and a spawned fruit joins it only after reaching its slot.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PieceProperty {
	[Header ("最小速度")]
	public float minSpeed;
	[Header ("最大速度")]
	public float maxSpeed;
	[Header ("时间")]
	public float time;
	[Header ("曲线")]
	public AnimationCurve curve;
	[Header ("距离模式")]
	public bool isDistanceMode;
}

public class Piece : MonoBehaviour {

	public PieceProperty[] animations;

	public bool pause;

	private int animationIndex;
	private float currentSpeed;
	private float currentTime;

	private List<Fruit> fruits = new List<Fruit>();
	private List<SecondFruit> seconds = new List<SecondFruit>();

	private float fullAngle;

	private LineRenderer moveLr;
	private GameObject line1;
	private GameObject line2;
	private float line1angle;
	private float line2angle;
	
	void Awake () {
		InitFruits();
	}

	void Start () {
		StartLoop();
	}

	private void InitFruits() {
		foreach (Transform t in transform) {
			// SecondFruit is tested first because it derives from Fruit; otherwise a slot would
			// also pass the Fruit check and orbit as a fruit.
			if (t.GetComponent<SecondFruit>()) {
				SecondFruit sf = t.GetComponent<SecondFruit>();
				sf.CalculateR();
				seconds.Add(sf);
			} else if (t.GetComponent<Fruit>()) {
				Fruit fruit = t.GetComponent<Fruit>();
				fruit.CalculateR();
				fruit.piece = this;
				fruits.Add(fruit);
			}
		}
	}

	private void StartLoop() {
		if (animations.Length <= 0) {
			gameObject.SetActive(false);
			return;
		}
		animationIndex = 0;
		currentTime = 0;

		currentSpeed = animations[animationIndex].minSpeed;
	}

	private void NextLoop() {
		animationIndex += 1;
		if (animationIndex >= animations.Length) {
			animationIndex = 0;
		}

		currentSpeed = animations[animationIndex].minSpeed;
		currentTime = 0;
	}

	void Update () {
		if (pause) {
			return;
		}
		// A spent profile hands over to the next one, wrapping to the first, and nothing moves
		// that frame; a profile time of zero switches on every frame.
		if (currentTime >= animations[animationIndex].time) {
			NextLoop();
			return;
		}

		float percent = currentTime / animations[animationIndex].time;

		// Example: minSpeed 0.01, maxSpeed 0.05 and a curve value of 0.5 give a step of 0.03
		// radians, added once per frame rather than scaled by deltaTime.
		currentSpeed = animations[animationIndex].minSpeed + (animations[animationIndex].maxSpeed - animations[animationIndex].minSpeed) * animations[animationIndex].curve.Evaluate(percent);
		
		MoveAllFruits();

		currentTime += Time.deltaTime;
	}

	private void MoveAllFruits() {
		float percent = currentTime / animations[animationIndex].time;

		for (int i = 0; i < fruits.Count; i++) {
			// In distance mode currentSpeed is replaced per fruit by 0.1 times the curve at that
			// fruit's own angle, so the slot loop below uses the last fruit's value.
			if (animations[animationIndex].isDistanceMode) {
				currentSpeed = 0.1f * animations[animationIndex].curve.Evaluate(fruits[i].angle);
				fruits[i].angle += currentSpeed;
				if (Mathf.Abs(fruits[i].angle - 2 * Mathf.PI) < 0.02f){
					Debug.Log(currentTime);
				}
			} else {
				fruits[i].angle += currentSpeed;
			}
			
			// x uses sine and y uses cosine, so angle 0 sits straight above the centre and a
			// growing angle moves clockwise at radius r.
			fruits[i].transform.localPosition = new Vector3(Mathf.Sin(fruits[i].angle) * fruits[i].r, Mathf.Cos(fruits[i].angle) * fruits[i].r);
		}

		for (int i = 0; i < seconds.Count; i++) {
			seconds[i].angle += currentSpeed;
			seconds[i].transform.localPosition = new Vector3(Mathf.Sin(seconds[i].angle) * seconds[i].r, Mathf.Cos(seconds[i].angle) * seconds[i].r);
		}
	}

	public bool CheckFinished() {
		bool finished = true;
		for (int i = 0; i < fruits.Count; i++) {
			if (!fruits[i].IsRemove()) {
				finished = false;
				break;
			}
		}

		return finished;
	}

	public void OnFruitCut(Fruit cutfruit) {
		if (cutfruit.IsBoss() && !cutfruit.isSecond) {
			// Random.Range with ints excludes its upper bound, hence the +1 so that boss_split_max
			// itself can be drawn.
			int count = Random.Range(Global.Singleton.configManager.gameConfig.boss_split_min.value, Global.Singleton.configManager.gameConfig.boss_split_max.value + 1);
			for (int i = 0; i < count; i++) {
				SecondFruit pos = GetAvailableSecond();
				// Spawning stops once every slot is claimed, so fewer than count fruits may
				// appear.
				if (pos == null) {
					break;
				}
				GameObject createdFruitObj = PrefabPoolManager.Singleton.SpawnObject(cutfruit.GetBossCreateFruitName (), PREFAB_TYPE.FRUIT, 1);
				createdFruitObj.transform.SetParent(transform);
				Fruit createdFruit = createdFruitObj.GetComponent<Fruit>();
				createdFruit.transform.position = cutfruit.transform.position;
				// The new fruit is locked and has no collider while it travels, and it is added to
				// fruits only in OnFruitMoveToSecondPos.
				createdFruit.removeLock = true;
				createdFruit.SetCircleColliderEnable(false);
				createdFruit.piece = this;
				createdFruit.isSecond = true;
				createdFruit.SecondCreateReset ();
				createdFruit.MoveToPosition(pos.transform);
			}
		}
		// A spawned fruit that is cut leaves the list, which drops it from progress, remaining
		// counts and the finish check.
		if (cutfruit.isSecond && fruits.Contains(cutfruit)){
			fruits.Remove(cutfruit);
		}
	}

	public void OnFruitMoveToSecondPos(Fruit fruit) {
		fruit.removeLock = false;
		fruit.SetCircleColliderEnable(true);
		fruit.CalculateR();
		fruits.Add(fruit);
	}

	private SecondFruit GetAvailableSecond() {
		SecondFruit ret = null;
		for (int i = 0; i < seconds.Count; i++) {
			// A slot is marked used as soon as it is picked, and nothing here clears that mark, so
			// each slot is handed out at most once.
			if (!seconds[i].used) {
				ret = seconds[i];
				ret.used = true;
				break;
			}
		}

		return ret;
	}

	public float GetProgress () {
		int removeCount = 0;
		for (int i = 0; i < fruits.Count; i++) {
			if (fruits[i].IsRemove()) {
				removeCount++;
			}
		}
		// Example: 3 of 4 removed gives 0.75; with no fruits this is 0/0 and yields NaN.
		return removeCount * 1.0f / fruits.Count;
	}

	public int GetFruitCount() {
		return fruits.Count + seconds.Count;
	}

	public List<Fruit> GetAllFruits() {
		return fruits;
	}

	public int GetFruitRemainCount() {
		int ret = 0;
		for (int i = 0; i < fruits.Count; i++) {
			if (!fruits[i].IsRemove()) {
				ret++;
			}
		}

		return ret;
	}

	private void EditorHelper () {
		line1 = GameObject.Instantiate(Resources.Load<GameObject>("misc/pieceEditorHelper"));
		line1.transform.SetParent(transform);
		line1.transform.localScale = Vector3.one;
		line1.transform.localPosition = new Vector3(0, 4, 0);
		LineRenderer lr = line1.GetComponent<LineRenderer>();
		lr.SetPositions(new Vector3[]{transform.position, new Vector3(0, transform.position.y + 5, 0)});

		line2 = GameObject.Instantiate(line1);
		line2.transform.SetParent(transform);
		line2.transform.localScale = Vector3.one;
		line2.transform.localPosition = new Vector3(0, 0, 0);
		moveLr = line2.GetComponent<LineRenderer>();

		line1angle = 0;
		line2angle = 0;
	}

	public void CutAllFruits() 
	{
		for (int i = 0; i < fruits.Count; i++) 
		{
			fruits[i].OnCut();
		}
	}
}
