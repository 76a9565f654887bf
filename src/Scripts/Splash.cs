/*
 * Keeps the screen from sleeping, waits 1.5 seconds, then starts loading the "Opening" scene
 * asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class Splash : MonoBehaviour {

	void Start () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        StartCoroutine(StartOpening());
	}
	
    private IEnumerator StartOpening() {
        yield return new WaitForSeconds(1.5f);

        SceneManager.LoadSceneAsync("Opening");
    }
}
