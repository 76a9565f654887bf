/*
 * Runs the title screen: showing it starts the title music when music is on, and both buttons save
 * a "checkFB" state before entering the lobby.
 */
using UnityEngine;
using UnityEngine.UI;

public class Login : MonoBehaviour {

    [SerializeField]
    GameObject root;
    [SerializeField]
    GameController gameCtrl;

    [SerializeField]
    Lobby lobby;

    [SerializeField]
    GameObject bgOpening;
    [SerializeField]
    Background background;


    public void Show(bool show)
    {
        bgOpening.SetActive(show);
        root.SetActive(show);

        if(show && gameCtrl.playMusic)
        {
            // The second TitleBgm argument is true only when the title music is not already
            // playing.
            if (gameCtrl.titleBgm.playing)
            {
                gameCtrl.TitleBgm(true, false);
            }
            else
            {
                gameCtrl.TitleBgm(true, true);
            }            
        }
    }

    /// <summary>
    /// Shows the lobby, hides this screen and fades the background to "0".
    /// </summary>
    void EnterLobby()
    {
        if (gameCtrl.playSound)//** click sound **
        {
            AudioManager.Main.PlayNewSound("Button_2");
        }

        lobby.Show(true);
        root.SetActive(false);
        background.ChangeFade("0");
    }

    public void OnClickFBConnectButton()
    {
        if (GameNetworkManager.Instance.IsNetworking)
        {
            FBManager.Instance.ConnectFB(delegate ()
            {
                // The lobby opens only when the reward popup's callback runs.
                FileManager.Save("checkFB", (int)FB_RESULT.SUCCESS);//login(fb +1) and reward complete
            gameCtrl.ShowFBConnectRewardPopup(true, delegate ()
                {
                    EnterLobby();
                });
            },
            null);
        }
        else
        {
            StartCoroutine(gameCtrl.ShowNetworkErrorPopup(true, null
                        , delegate ()
                        {
                            OnClickFBConnectButton();
                        }, null));
        }
    }

    public void OnClickConnectLaterButton()
    {
        // Saving LATER keeps the Facebook button visible later in the lobby's CheckFBState.
        FileManager.Save("checkFB", (int)FB_RESULT.LATER); //  그냥 로그인
        
        EnterLobby();
    }
}
