/*
 * Plays looping twinkles on six Spine star children, started one after another 0.2 seconds apart
 * each time the object is enabled. Awake initialises the six skeletons once. PlayStar then clears
 * each track, starts its looping animation and sets its speed to the small, medium or large rate.
 */
using UnityEngine;
using System.Collections;
using Spine;
using Spine.Unity;
using DG.Tweening;

public class FeverStars : MonoBehaviour {

	[SerializeField] float startS = 0.8f;
	[SerializeField] float startM = 1f;
	[SerializeField] float startL = 1.2f;

	private void Awake() {

		GameObject go = null;

		go = transform.GetChild (0).gameObject;
		// This expects at least six children, each with a SkeletonAnimation; GetChild throws past
		// the last one.
		go.GetComponent<SkeletonAnimation> ().Initialize (true);

		go = transform.GetChild (1).gameObject;
		go.GetComponent<SkeletonAnimation> ().Initialize (true);

		go = transform.GetChild (2).gameObject;
		go.GetComponent<SkeletonAnimation> ().Initialize (true);

		go = transform.GetChild (3).gameObject;
		go.GetComponent<SkeletonAnimation> ().Initialize (true);

		go = transform.GetChild (4).gameObject;
		go.GetComponent<SkeletonAnimation> ().Initialize (true);

		go = transform.GetChild (5).gameObject;
		go.GetComponent<SkeletonAnimation> ().Initialize (true);
	}

	private void OnEnable() {
		
		// This runs on every enable, so showing the stars again replays the staggered start. Unity
		// stops the coroutine when the object is disabled.
		StartCoroutine (PlayStar ());
	}

	IEnumerator PlayStar() {

		GameObject go = null;

		// The pattern is mirrored: children 0 and 5 are yellow at startS, 1 and 4 are pink at
		// startL, and 2 and 3 are blue at startM.
		go = transform.GetChild (0).gameObject;
		go.GetComponent<SkeletonAnimation> ().state.SetEmptyAnimation (0, 0f);
		go.GetComponent<SkeletonAnimation> ().state.SetAnimation (0, "3_yellow", true);
		go.GetComponent<SkeletonAnimation> ().timeScale = startS;
		// WaitForSeconds uses scaled time, so the sequence stalls while Time.timeScale is 0.
		// Otherwise the last star starts about 1 second after enable.
		yield return new WaitForSeconds (0.2f);

		go = transform.GetChild (1).gameObject;
		go.GetComponent<SkeletonAnimation> ().state.SetEmptyAnimation (0, 0f);
		go.GetComponent<SkeletonAnimation> ().state.SetAnimation (0, "1_pink", true);
		go.GetComponent<SkeletonAnimation> ().timeScale = startL;
		yield return new WaitForSeconds (0.2f);

		go = transform.GetChild (2).gameObject;
		go.GetComponent<SkeletonAnimation> ().state.SetEmptyAnimation (0, 0f);
		go.GetComponent<SkeletonAnimation> ().state.SetAnimation (0, "2_blue", true);
		go.GetComponent<SkeletonAnimation> ().timeScale = startM;
		yield return new WaitForSeconds (0.2f);

		go = transform.GetChild (3).gameObject;
		go.GetComponent<SkeletonAnimation> ().state.SetEmptyAnimation (0, 0f);
		go.GetComponent<SkeletonAnimation> ().state.SetAnimation (0, "2_blue", true);
		go.GetComponent<SkeletonAnimation> ().timeScale = startM;
		yield return new WaitForSeconds (0.2f);

		go = transform.GetChild (4).gameObject;
		go.GetComponent<SkeletonAnimation> ().state.SetEmptyAnimation (0, 0f);
		go.GetComponent<SkeletonAnimation> ().state.SetAnimation (0, "1_pink", true);
		go.GetComponent<SkeletonAnimation> ().timeScale = startL;
		yield return new WaitForSeconds (0.2f);

		go = transform.GetChild (5).gameObject;
		go.GetComponent<SkeletonAnimation> ().state.SetEmptyAnimation (0, 0f);
		go.GetComponent<SkeletonAnimation> ().state.SetAnimation (0, "3_yellow", true);
		go.GetComponent<SkeletonAnimation> ().timeScale = startS;
		yield return new WaitForSeconds (0.2f);

		yield return null;
	}
}
