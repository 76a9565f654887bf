/*
 * Chooses between two fail popups by whether the saved coin balance covers retrycoin, and shows
 * the retry and revive buttons or their off versions according to the flags. It also starts a wait
 * timer. StopWait and ReStartWait forward to the TimeGauge on both popups as well.
 */
using UnityEngine;

public class Revive : MonoBehaviour
{
    GameController gameCtrl;
    [SerializeField]
    GameObject punchFailPopup1, punchFailPopup1RetryBtn, punchFailPopup1RetryOffBtn, punchFailPopup1ReviveBtn, punchFailPopup1ReviveOffBtn;
    [SerializeField]
    GameObject punchFailPopup2, punchFailPopup2RetryBtn, punchFailPopup2RetryOffBtn, punchFailPopup2ReviveBtn, punchFailPopup2ReviveOffBtn;
    [SerializeField]
    float waitTime = 3.0f; // 컨티뉴 팝업 대기시간
    [SerializeField]
    float elapsedTime;
    [SerializeField]
    bool startWait;

    private void Awake()
    {
        // Needs an object tagged GameController in the scene when this awakes.
        gameCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    public void Show(bool show, int retrycoin, bool ableretry = true, bool ablerevive = true)
    {
        // Both are hidden first, so at most one popup is visible after the call.
        punchFailPopup1.SetActive(false);
        punchFailPopup2.SetActive(false);

        string coinStr = FileManager.LoadString("pkCoin");
        int coin = int.Parse(coinStr);

        // popup2 is for players who can afford the retry: with 500 coins and retrycoin 500 it is
        // chosen, while with 499 popup1 is.
        if (coin >= retrycoin)
        {
            if (show)
            {
                punchFailPopup2RetryBtn.SetActive( ableretry);
                punchFailPopup2RetryOffBtn.SetActive(!ableretry);

                punchFailPopup2ReviveBtn.SetActive(ablerevive);
                punchFailPopup2ReviveOffBtn.SetActive(!ablerevive);
            }

            punchFailPopup2.SetActive(show);
        }
        else
        {
            if (show)
            {
                punchFailPopup1RetryBtn.SetActive(ableretry);
                punchFailPopup1RetryOffBtn.SetActive(!ableretry);

                punchFailPopup1ReviveBtn.SetActive(ablerevive);
                punchFailPopup1ReviveOffBtn.SetActive(!ablerevive);
            }

            punchFailPopup1.SetActive(show);
        }

        // The timer restarts on every call, hiding included, with elapsedTime back at zero.
        StartWait();
    }

    private void StartWait()
    {
        startWait = true;
        elapsedTime = 0f;
    }

    public void StopWait()
    {
        startWait = false;
        punchFailPopup1.GetComponent<TimeGauge>().StopWait();
        punchFailPopup2.GetComponent<TimeGauge>().StopWait();
    }

    public void ReStartWait()
    {
        startWait = true;
        punchFailPopup1.GetComponent<TimeGauge>().ReStartWait();
        punchFailPopup2.GetComponent<TimeGauge>().ReStartWait();
    }
}
