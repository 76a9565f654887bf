/*
 * Shows the finished game's score and hit count, records and reports new bests, and builds a
 * ranking request from the Facebook friend list. Show reads the curScore and curHit values saved
 * during play, compares them with the stored bests, and starts the record effects and a repeating
 * cheer. Each time it is shown it asks for the friend list; the success handler posts the player's
 * best values and friends to the game server and fills the ranking popup, while every failure path
 * shows the popup with no list. When offline, the Facebook connect and invite buttons fall back to
 * the controller's network error popup with a retry.
 */
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using Timers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameResult : MonoBehaviour
{
    [SerializeField]
    private GameController gameCtrl;
    [SerializeField]
    private GameObject root;    
    [SerializeField]
    private GameObject bruceLeeGo;
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Text hitText;
    [SerializeField]
    private GameObject scoreNew;
    [SerializeField]
    private GameObject hitNew;
    [SerializeField]
    private ResultEffect resultEffect;

    [SerializeField]
    private RankingPopup gameRankingPopup;

    /// <summary>
    /// Whether this showing set a new best score or hit count; these decide the extra animation and
    /// the cheer.
    /// </summary>
    private bool newScore;
    private bool newHit;

    public void Show(bool show)
    {   
        root.SetActive(show);
        bruceLeeGo.SetActive(show);
        
        if (show)
        {
            scoreNew.SetActive(false);
            hitNew.SetActive(false);

            int bestScore = FileManager.LoadInt("bestScore");
            int bestHit = FileManager.LoadInt("bestHit");
            int curScore = FileManager.LoadInt("curScore");
            scoreText.text = string.Format("{0:n0}", curScore);
            int curHit = FileManager.LoadInt("curHit");
            hitText.text = string.Format("{0:n0}", curHit);
        
            newScore = false;
            newHit = false;
            // Only a strictly higher value counts: with best 1200 and current 1500, 1500 is saved,
            // the new marker shows and the score is reported to Google Play; an equal score counts
            // as no record.
            if (curScore > bestScore)
            {
                newScore = true;
                scoreNew.SetActive(true);
                FileManager.Save("bestScore", curScore);
                // 구글플레이 출력카운트.
                GPGSManager.m_instance.ReportScore("score", curScore);
            }

            if (curHit > bestHit)
            {
                newHit = true;
                hitNew.SetActive(true);
                FileManager.Save("bestHit", curHit);
                GPGSManager.m_instance.ReportScore("hit", curHit);
            }  

            resultEffect.PlayAnimation();

            // A new record in either value plays the new-record effect and a cheer, and a timer
            // calls WaitCheer for more cheers until the screen is hidden.
            if (newScore || newHit)
            {
                resultEffect.PlayNewAnimation();
                if (gameCtrl.playSound)
                {
                    AudioManager.Main.PlayNewSound("cheer");
                }
                TimersManager.SetTimer(this, 5f, 100u, WaitCheer);                
            }

            // 친구 목록 받아오기
            FBManager.Instance.GetFriendListThisApp(OnGetFriendListSuccess, OnGetFriendListFail);
        }
        else
        {
            // Hiding clears the cheer timer so the cheers stop with the screen.
            TimersManager.ClearTimer(WaitCheer);
            resultEffect.Hide();
        }
        
    }

    private void WaitCheer()
    {
        if (gameCtrl.playSound)
        {
            AudioManager.Main.PlayNewSound("cheer");
        }
    }

    private void OnGetFriendListSuccess(string jsonMessage)
    {
        int curScore = FileManager.LoadInt("curScore");
        int curHit = FileManager.LoadInt("curHit");
        int bestScore = FileManager.LoadInt("bestScore");
        int bestHit = FileManager.LoadInt("bestHit");

        // The larger of current and best is sent: a current score of 800 with a best of 1500 posts
        // 1500.
        if (curScore < bestScore)
        {
            curScore = bestScore;
        }

        if (curHit < bestHit)
        {
            curHit = bestHit;
        }

        // Expects a data array whose items carry id, name and picture.data.url; each friend is
        // reduced to those three strings.
        Dictionary<string, object> response = Json.Deserialize(jsonMessage) as Dictionary<string, object>;
        List<object> friends = response["data"] as List<object>;
        List<Dictionary<string, string>> friendList = new List<Dictionary<string, string>>();
        foreach(Dictionary<string, object> item in friends)
        {
            Dictionary<string, string> friend = new Dictionary<string, string>();
            string id = item["id"] as string;
            string name = item["name"] as string;
            Dictionary<string, object> picture = item["picture"] as Dictionary<string, object>;
            Dictionary<string, object> pictureData = picture["data"] as Dictionary<string, object>;
            string url = pictureData["url"] as string;

            friend.Add("id", id);
            friend.Add("name", name);
            friend.Add("url", url);

            friendList.Add(friend);
        }

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("myid", FBManager.Instance.MyId);
        post.Add("myname", FBManager.Instance.MyName);
        post.Add("mypicture", FBManager.Instance.MyPictureUrl);
        post.Add("score", curScore.ToString());
        post.Add("hit", curHit.ToString());
        // The friend list is nested as a JSON string inside the form fields.
        post.Add("friends", Json.Serialize(friendList));

        GameNetworkManager.Instance.post(100, "registplayer", post, 
            (int id, WWW www) =>
            {
                // Only a response with no error and result "success" shows the ranking list;
                // "fail", any other result, or a request error shows the popup without a list.
                if (string.IsNullOrEmpty(www.error))
                {
                    Dictionary<string, object> response2 = Json.Deserialize(www.text) as Dictionary<string, object>;
                    string result = response2["result"] as string;

                    switch (result)
                    {
                        case "success":
                            var _rankingList = response2["rankinglist"] as List<object>;
                            gameRankingPopup.Show(true, true, _rankingList);
                            break;
                        case "fail":
                            gameRankingPopup.Show(false, true, null);
                            break;
                        default:
                            gameRankingPopup.Show(false, true, null);
                            break;
                    }
                }
                else
                {
                    gameRankingPopup.Show(false, true, null);
                }
            }
        );
    }

    private void OnGetFriendListFail(string error)
    {
        gameRankingPopup.Show(false, true, null);
    }

    public void OnClickFBConnectButton()
    {
        if (GameNetworkManager.Instance.IsNetworking)
        {
            FBManager.Instance.ConnectFB(() =>
            {
                // The first successful connection is recorded in checkFB and opens the reward
                // popup, whose start action fetches the friend list; later connections fetch it
                // directly.
                if (FileManager.LoadInt("checkFB") != (int)FB_RESULT.SUCCESS)
                {
                    FileManager.Save("checkFB", (int)FB_RESULT.SUCCESS);
                    gameCtrl.ShowFBConnectRewardPopup(true, () =>
                    {
                        FBManager.Instance.GetFriendListThisApp(OnGetFriendListSuccess, OnGetFriendListFail);
                    });                    
                }
                else
                {
                    FBManager.Instance.GetFriendListThisApp(OnGetFriendListSuccess, OnGetFriendListFail);
                }
            });
        }
        else
        {
            // Offline, the error popup's retry action calls this method again.
            StartCoroutine(gameCtrl.ShowNetworkErrorPopup(true, null, OnClickFBConnectButton));
        }
    }

    public void OnClickInviteFriendButton()
    {
        if (GameNetworkManager.Instance.IsNetworking)
        {
            // Sends a Facebook app request with a fixed message and the product name as its title;
            // the result is only logged.
            FB.AppRequest("Come play this great game!",
                null,
                null,
                null,
                null,
                null,
                Application.productName,
                delegate (IAppRequestResult result) {
                    Debug.Log(result.RawResult);
                });
        }
        else
        {
            StartCoroutine(gameCtrl.ShowNetworkErrorPopup(true, null, OnClickInviteFriendButton));
        }
    }
}
