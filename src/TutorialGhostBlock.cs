/*
 * Loops this block across three columns to demonstrate the expected swipe, restarting a finger
 * tween on each cycle. StopMove halts either loop and parks the block.
 */
using UnityEngine;
using System.Collections;

public class TutorialGhostBlock : MonoBehaviour {

	private Transform _transform;

	[SerializeField]
	private TweenPosition _fihgerTweenPosition;

	// Use this for initialization
	void Start() {
		_transform = transform;
	}

	public void StartMoveLeft() {
		// Started by name so that StopMove can stop it with the same string.
		StartCoroutine ("MoveLeft");
	}

	public void StartMoveRight() {
		StartCoroutine ("MoveRight");
	}

	public void StopMove() {
		StopCoroutine ("MoveLeft");
		StopCoroutine ("MoveRight");
		// Parks the block at x 0, y 440, whichever loop was running.
		_transform.localPosition = new Vector3 (0f, 440f, 0f);
	}

	IEnumerator MoveLeft() {
		while (true) {
			_fihgerTweenPosition.ResetToBeginning ();
			_fihgerTweenPosition.PlayForward ();
			_transform.localPosition = new Vector3 (400, 1200, 0);
			// One cycle takes 0.4 + 0.4 + 0.6 = 1.4 seconds, stepping from x 400 to 0 at 200 units
			// per column.
			yield return new WaitForSeconds (0.40f);
			_transform.localPosition = new Vector3 (200, 1200, 0);
			yield return new WaitForSeconds (0.40f);
			_transform.localPosition = new Vector3 (0, 1200, 0);
			yield return new WaitForSeconds (0.60f);
		}
	}

	IEnumerator MoveRight() {
		while (true) {
			_fihgerTweenPosition.ResetToBeginning ();
			_fihgerTweenPosition.PlayForward ();
			_transform.localPosition = new Vector3 (400, 1200, 0);
			yield return new WaitForSeconds (0.40f);
			_transform.localPosition = new Vector3 (600, 1200, 0);
			yield return new WaitForSeconds (0.40f);
			_transform.localPosition = new Vector3 (800, 1200, 0);
			yield return new WaitForSeconds (0.60f);
		}
	}
}
