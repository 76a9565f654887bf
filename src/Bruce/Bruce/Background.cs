/*
 * Switches between sprite backgrounds, which are the children of this object keyed by name, and
 * fades the new one in with a DOTween alpha tween. It also triggers two camera-shake tweens. Awake
 * builds the dictionary, makes only the first child visible and takes the fade duration from the
 * GameController. backupFrom carries the last source or target key between the ChangeFade calls
 * and CompleteFadeChange.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Background : MonoBehaviour {
	[SerializeField] string backupFrom = "0";
	[SerializeField] float fadeTime = 0.5f;
	[SerializeField] DOTweenAnimation[] camCtrls;

	private int backPreIndex = 1;

	private GameController gameCtrl;

	public Dictionary<string, GameObject> backgrounds;

	private void Awake() {

		gameCtrl = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		backgrounds = new Dictionary<string, GameObject>();
		// The GameController's value replaces the serialized fadeTime, so the inspector value has
		// no effect after Awake.
		fadeTime = gameCtrl.GetFadeInOutTime ();

		int childCount = this.transform.childCount;
		for (int child = 0; child < childCount; child++) {
			GameObject go = this.transform.GetChild (child).gameObject;
			// Add throws if two children share a name. Start and GetRandomBackground look up
			// numeric string keys, so children need names such as "0" and "1".
			backgrounds.Add (go.name, go);

			DOTweenAnimation fade = go.GetComponent<DOTweenAnimation> ();
			fade.duration = fadeTime;

			// The first child starts visible at full alpha. The rest start inactive and fully
			// transparent, ready to be faded in.
			if (child == 0) {
				go.SetActive (true);
				go.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1);
			} else {
				go.SetActive (false);
				go.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 0);
			}
		}

		// This replaces any inspector-assigned array with the tweens on this object. ShakeCamera
		// uses index 0 and ShakeUpDown uses index 1, so at least two are needed.
		camCtrls = GetComponents<DOTweenAnimation> ();

	}

	private void Start() {
		backgrounds ["0"].SetActive (true);

	}

	public void ShakeCamera() {

		camCtrls [0].DORestart ();
	}

	public void ShakeUpDown() {

		camCtrls [1].DORestart ();
	}

	public void CompleteShakeCamera() {
	}

	public void SetActive(string name) {

		backgrounds [name].SetActive (true);
	}

	public GameObject GetBackground(string name) {

		if (backgrounds.ContainsKey (name)) {

			return backgrounds [name];
		} else {

			return null;
		}
	}

	public GameObject GetRandomBackground() {

		// The int overload of Random.Range excludes its maximum. With 5 backgrounds this picks a
		// key from "1" to "4" and never "0".
		string select = Random.Range (1, backgrounds.Count).ToString();
		return backgrounds [select];
	}

	public void Reset(bool active) {

		foreach (KeyValuePair<string, GameObject> go in backgrounds) {
			go.Value.SetActive (active);
		}
	}

	public void ResetFade() {

		foreach (KeyValuePair<string, GameObject> go in backgrounds) {

			if ("0" == go.Key) {
				go.Value.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1f);
			} else {
				go.Value.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0f);
			}
		}
	}

	public void Show(string back) {

		if (backgrounds.ContainsKey (back)) {
			backgrounds [back].SetActive (true);
		}
	}

	public void ChangeFade(string from, string to) {

		// The source is hidden at once and only the target fades, from alpha 0 to 1, so there is
		// no cross-fade. from is stored so that CompleteFadeChange and the one-argument overload
		// know what to hide.
		backgrounds [from].SetActive (false);

		SpriteRenderer render = null;

		backgrounds [to].SetActive (true);
		render = backgrounds[to].GetComponent<SpriteRenderer>();
		render.color = new Color(1, 1, 1, 0);

		DOTweenAnimation fade = null;

		fade = backgrounds[to].GetComponent<DOTweenAnimation>();

		fade.animationType = DG.Tweening.Core.DOTweenAnimationType.Fade;
		fade.endValueFloat = 1f;
		fade.duration = fadeTime;
		fade.DORestart ();

		backupFrom = from;
	}

	/// <summary>
	/// This uses backupFrom as the source and then stores the target there, so consecutive calls
	/// chain: each call hides whatever the previous one showed.
	/// </summary>
	public void ChangeFade(string to) {

		backgrounds [backupFrom].SetActive (false);

		SpriteRenderer render = null;

		backgrounds [to].SetActive (true);
		render = backgrounds[to].GetComponent<SpriteRenderer>();
		render.color = new Color(1, 1, 1, 0);

		DOTweenAnimation fade = null;

		fade = backgrounds[to].GetComponent<DOTweenAnimation>();

		fade.animationType = DG.Tweening.Core.DOTweenAnimationType.Fade;
		fade.endValueFloat = 1f;
		fade.duration = fadeTime;
		fade.DORestart ();

		backupFrom = to;
	}

	public void CompleteFadeChange() {
		
		backgrounds[backupFrom].SetActive (false);
	}
}
