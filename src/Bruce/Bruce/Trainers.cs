/*
 * Indexes its child objects by their names parsed as integers, hides them all at start, and shows,
 * hides or animates them by number. Show returns the object, or null for an unknown number.
 */
using UnityEngine;
using System.Collections.Generic;


public class Trainers : MonoBehaviour {

	private Dictionary<int, GameObject> trainers;

	private void Awake () {
	
		trainers = new Dictionary<int, GameObject> ();
		int childCount = transform.childCount;
		for (int i = 0; i < childCount; i++) {
			GameObject go = transform.GetChild (i).gameObject;
			// int.Parse throws on a non-numeric child name, and Add throws on a repeated number.
			trainers.Add (int.Parse (go.name), go);
			go.SetActive (false);
		}
	}

	public GameObject Show(int trainer) {
	
		if (trainers.ContainsKey (trainer)) {
			trainers [trainer].SetActive (true);
			return trainers [trainer];
		}
		return null;
	}

	public void Hide(int trainer) {

		if (trainers.ContainsKey (trainer)) {
			trainers [trainer].SetActive (false);
		}
	}

	public void HideAll() {

		foreach (KeyValuePair<int, GameObject> go in trainers) {
			go.Value.SetActive (false);
		}
	}

	public void PlayAllAnimaion(string aniName) {

		foreach (KeyValuePair<int, GameObject> go in trainers) {
			// Only visible trainers animate, and each of them must have an NPC component.
			if (go.Value.activeSelf) {

				go.Value.GetComponent<NPC> ().PlayAnimation (aniName, false);
			}
		}
	}
}
