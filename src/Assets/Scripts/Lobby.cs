/*
 * Runs the lobby screen. Bruce Lee's enter animation plays first, and its completion switches to a
 * looping idle on a second skeleton. The saved "checkFB" state decides between a Facebook-connect
 * prompt and the ready buttons with best score and hits. While shown, Escape opens the exit popup.
 * Show sets the update flag that Update checks.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
public class Lobby : MonoBehaviour {

    [SerializeField]
    GameController gameCtrl;
    [SerializeField]
    GameObject root;

    [SerializeField]
    GameObject toolTipGo;
    [SerializeField]
    GameObject enterBruceLee;
    /// <summary>
    /// Cached in Awake, which Unity runs before OnEnable uses it.
    /// </summary>
    SkeletonAnimation enterSka;

    [SerializeField]
    GameObject readyBruceLee;
    SkeletonAnimation readySka;

    // 베스트 스코어 수정 보완 
    [SerializeField]
    Text bestScoreText;
    [SerializeField]
    Text bestHitText;

    /// <summary>
    /// True only between Show(true) and Show(false); it gates the Escape handling.
    /// </summary>
    [SerializeField]
    bool update;

    /// <summary>
    /// When set, Awake shows the lobby without an outside call.
    /// </summary>
    [SerializeField]
    bool selfShow;

    [SerializeField]
    GameObject exitGamePopupGo;

    [SerializeField]
    MenuSlide menuSlide;

    [SerializeField]
    GameObject facebookConnectBtn;
    [SerializeField]
    GameObject fbconnectBtnContainer;
    [SerializeField]
    GameObject readyBtnContainer;

    void Awake()
    {
        enterSka = enterBruceLee.GetComponent<SkeletonAnimation>();
        enterSka.Initialize(true);
        enterSka.state.Complete += OnComplete;

        readySka = readyBruceLee.GetComponent<SkeletonAnimation>();
        readySka.Initialize(true);

        if (selfShow)
        {
            Show(true);
        }
    }
    void OnEnable()
    {
        // Restarts the entrance each time the object is enabled; Show(true) also sets it.
        enterSka.state.SetAnimation(0, "enter", false);
        toolTipGo.SetActive(true);
    }
    void OnComplete(TrackEntry te)
    {
        if ("enter" == te.animation.name)
        {
            // Once "enter" finishes, that skeleton goes to "none" and the ready skeleton takes
            // over with a looping idle.
            enterSka.state.SetAnimation(0, "none", false);
            readyBruceLee.SetActive(true);
            readySka.state.SetAnimation(0, "idle", true);
        }
    }

    public void Show(bool show)
    {
        root.SetActive(show);

        if(show)
        {
            update = true;
            // The title music starts only when music is on and it is not already playing.
            if(gameCtrl.playMusic && !gameCtrl.titleBgm.playing)
            {
                gameCtrl.TitleBgm(true);
            }
            
            if(gameCtrl.playSound)
            {
                AudioManager.Main.PlayNewSound("char_enter");
            }

            enterBruceLee.SetActive(true);
            enterSka.state.SetAnimation(0, "enter", false);
            CheckFBState();
        }
        else
        {
            update = false;
            enterSka.state.SetAnimation(0, "none", false);
            readyBruceLee.SetActive(false);

            menuSlide.hide = false;
            menuSlide.Slide();
        }
    }

    public void ShowExitGame(bool show)
    {
        if (show)
        {
            if (gameCtrl.playSound)//** click sound **
            {
                AudioManager.Main.PlayNewSound("Button_2");
            }

            exitGamePopupGo.SetActive(true);
        }
        else
        {
            if (gameCtrl.playSound)//** click sound **
            {
                AudioManager.Main.PlayNewSound("Button_1");
            }

            exitGamePopupGo.SetActive(false);
        }
    }
    void Update () {
        // Escape only opens the exit popup; while the popup is open, the key does nothing.
        if (!update)
            return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(!exitGamePopupGo.activeSelf)
            {
                if (gameCtrl.playSound)//** click sound **
                {
                    AudioManager.Main.PlayNewSound("Button_2");
                }

                exitGamePopupGo.SetActive(true);
            }
        }
    }

    public void OnClickFBConnectButton()
    {
        if (GameNetworkManager.Instance.IsNetworking)
        {
            // On success, "checkFB" is saved as SUCCESS before the reward popup, whose callback
            // refreshes the buttons.
            FBManager.Instance.ConnectFB(delegate ()
            {
                FileManager.Save("checkFB", (int)FB_RESULT.SUCCESS);
                gameCtrl.ShowFBConnectRewardPopup(true, delegate ()
                {
                    CheckFBState();
                });
            },
            null);
        }
        else
        {
            // Offline: the error popup's retry callback calls this method again.
            StartCoroutine(gameCtrl.ShowNetworkErrorPopup(true, null
            , delegate ()
            {
                OnClickFBConnectButton();
            }, null));
        }
    }

    public void OnClickConnectFBLaterButton()
    {
        FileManager.Save("checkFB", (int)FB_RESULT.LATER);

        CheckFBState();
    }

    public void AppQuit()
    {
        if (gameCtrl.playSound)//** click sound **
        {
            AudioManager.Main.PlayNewSound("Button_2");
        }

        // Quit is invoked by name after 0.5 seconds, so renaming that method breaks the quit.
        Invoke("Quit", 0.5f);
    }
    public void OnClickRankingButton()
    {
        if(GameNetworkManager.Instance.IsNetworking)
        {
            GPGSManager.m_instance.ShowLeaderboardUI();
        }
        else
        {
            StartCoroutine(gameCtrl.ShowNetworkErrorPopup(true, null
            , delegate ()
            {
                OnClickRankingButton();
            }, null));
        }
    }

    void CheckFBState()
    {
        int iCheckFB = FileManager.LoadInt("checkFB");
        
        // NONE shows only the connect prompt. Any other state shows the ready buttons, with scores
        // formatted "{0:n0}" (12345 becomes "12,345" under a comma-grouping culture).
        if (iCheckFB == (int)FB_RESULT.NONE)
        {
            //연동 하기 보여줌
            fbconnectBtnContainer.SetActive(true);
            readyBtnContainer.SetActive(false);
        }
        else
        {
            fbconnectBtnContainer.SetActive(false);
            readyBtnContainer.SetActive(true);

            bestScoreText.text = string.Format("{0:n0}", FileManager.LoadInt("bestScore"));
            bestHitText.text = string.Format("{0:n0}", FileManager.LoadInt("bestHit"));
            // Any state other than SUCCESS, such as LATER, keeps the Facebook button visible.
            if (iCheckFB != (int)FB_RESULT.SUCCESS)//연계 보상 끝난상태면
            {
                facebookConnectBtn.SetActive(true);
            }
            else
            {
                facebookConnectBtn.SetActive(false);
            }
        }
    }



    private void Quit()
    {
        Application.Quit();
    }

}
