/*
 * Pause popup that freezes time while it is enabled. Continue, Help and GotoMain each play a
 * button sound when sound is on and then close the popup. On close, time resumes unless Continue
 * set showPauseToStart, in which case pauseToStart is shown and time stays stopped, or unless the
 * how-to-play screen is open.
 */
using UnityEngine;

public class UIPausePopup : MonoBehaviour
{
    [SerializeField]
    private GameController gameCtrl;

    [SerializeField]
    private NPCController npcCtrl;

	[SerializeField]
	private InGame ingame;

    [SerializeField]
    private GameObject pauseToStart;
    private bool showPauseToStart;

    void OnEnable() {
        // A timeScale of 0 makes Time.deltaTime zero, which also halts TimeGauge's count.
        Time.timeScale = 0;
        pauseToStart.SetActive(false);
    }

    void OnDisable() {

        // Help opens HowToPlay before deactivating the popup, so this check fails and time stays
        // stopped.
        if (ingame.HowToPlay.activeInHierarchy == false)
        {
            if (showPauseToStart)
            {
                pauseToStart.SetActive(true);
                showPauseToStart = false;
            }
            else {
                Time.timeScale = 1;
            }
        }
        else
        {
            showPauseToStart = false;
        }
    }

    public void Continue() {

        if(gameCtrl.playSound)
			AudioManager.Main.PlayNewSound("Button_2");

        showPauseToStart = true;

        this.gameObject.SetActive(false);
    }

    public void Help() {

        if(gameCtrl.playSound)
			AudioManager.Main.PlayNewSound("Button_2");

        ingame.ShowHowToPlay(true);
        this.gameObject.SetActive(false);
    }

    public void GotoMain() {

        if (gameCtrl.playSound)
			AudioManager.Main.PlayNewSound("Button_2");

        // Time has to run again here, because Invoke uses scaled time and at timeScale 0 the
        // 0.1-second delay would never pass.
        Time.timeScale = 1;

        ingame.GoToMain();
		npcCtrl.GoToMain();

        // ingame and npcCtrl are told first; the lobby switch and the popup close follow 0.1
        // seconds later.
        Invoke("InvokeMain", 0.1f);   
    }

    void InvokeMain() {
        gameCtrl.InGameToLobby();
        this.gameObject.SetActive(false);
    }
}
