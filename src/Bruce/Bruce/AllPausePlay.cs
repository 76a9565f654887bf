/*
 * Handles the app being suspended. The pause popup appears unless the shop tab is open, and in
 * that case time is frozen instead. PausePlay restores time and hides the popup.
 */
using UnityEngine;

public class AllPausePlay : MonoBehaviour {

    [SerializeField] GameObject pausePopup;
    [SerializeField] GameObject shopDiaTab;

    public void PausePlay() {
        
        Time.timeScale = 1;
        pausePopup.SetActive(false);
    }

    void OnApplicationPause(bool pauseStatus) {

        if(pauseStatus) {
            if (!shopDiaTab.activeInHierarchy) {
                pausePopup.SetActive(true);
            }
            else {
                Time.timeScale = 0;
            }
        }
        else {
            // On resume, only the shop-tab case restores time here. The popup case waits for
            // PausePlay.
            if(shopDiaTab.activeInHierarchy) {
                Time.timeScale = 1;
            }
        }
    }
}
