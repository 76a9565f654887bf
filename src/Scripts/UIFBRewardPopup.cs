/*
 * When shown while the saved "checkFB" value equals SUCCESS, adds the diamond number shown in
 * rewardDiaText to the saved "pkDia" count, logs an analytics event and calls start. The confirm
 * button runs and clears the confirm callback, then hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFBRewardPopup : MonoBehaviour {

    [SerializeField]
    private Text rewardDiaText;

    System.Action onConfirm;

    public void Show(bool show, System.Action start = null, System.Action confirm = null) {

        // This is set on every call, so the Show(false) from the confirm button clears it too.
        this.onConfirm = confirm;

        if (show)
        {
            if (FileManager.LoadInt("checkFB") == (int)FB_RESULT.SUCCESS)
            {
                // Both values go through int.Parse, so non-numeric text throws before anything is
                // saved.
                int diaCount = int.Parse(FileManager.LoadString("pkDia"));
                int reward = int.Parse(rewardDiaText.text);

                diaCount += reward;

                UnityAnalyticsManager.m_instance.CustomEvent("FC_FACEBOOK");
                FileManager.Save("pkDia", diaCount);

                if (start != null)
                    start();
            }
        }

        this.gameObject.SetActive(show);
    }

    public void OnClickConfirmButton() {

        if (this.onConfirm != null) {
            this.onConfirm();
            this.onConfirm = null;
        }

        this.Show(false);
    }
}
