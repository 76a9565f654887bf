/*
 * Signs the user in to Facebook in a chain. ConnectFB initialises the SDK if needed, logs in with
 * read permissions, then fetches /me and stores the id, name and picture URL before calling
 * success; a failure at any step calls fail instead. MyId, MyName and MyPictureUrl stay null until
 * a ConnectFB completes, and Awake sets the static Instance. GetFriendListThisApp hands the raw
 * Graph JSON of friends to its callbacks.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;

public class FBManager : MonoBehaviour
{
    public static FBManager Instance;

    public string MyId { get; private set; }
    public string MyName { get; private set; }
    public string MyPictureUrl { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    // 페이스북 초기화 → 로그인 → 내 정보 읽기
    public void ConnectFB(Action success, Action fail = null)
    {
        if (FB.IsInitialized)
        {
            LogIn(success, fail);
        }
        else
        {
            FB.Init(() => LogIn(success, fail));
        }
    }

    private void LogIn(Action success, Action fail)
    {
        List<string> perms = new List<string>() { "public_profile", "user_friends" };
        FB.LogInWithReadPermissions(perms, (ILoginResult result) =>
        {
            // A cancel counts as a failure just like an error, so fail runs either way.
            if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
            {
                Debug.Log("FB login failed: " + (result.Cancelled ? "cancelled" : result.Error));
                if (fail != null)
                {
                    fail();
                }
                return;
            }
            ReadMe(success, fail);
        });
    }

    private void ReadMe(Action success, Action fail)
    {
        FB.API("/me?fields=id,name,picture", HttpMethod.GET, (IGraphResult result) =>
        {
            // A Graph error and a body that is not a JSON object both become null and go to fail.
            Dictionary<string, object> me = string.IsNullOrEmpty(result.Error) ? Json.Deserialize(result.RawResult) as Dictionary<string, object> : null;
            if (me == null)
            {
                Debug.Log("FB /me failed: " + result.Error);
                if (fail != null)
                {
                    fail();
                }
                return;
            }

            MyId = me["id"] as string;
            MyName = me["name"] as string;
            Dictionary<string, object> picture = me["picture"] as Dictionary<string, object>;
            // The picture URL sits under picture.data.url in the reply; a reply without these keys
            // throws here rather than reaching fail.
            Dictionary<string, object> pictureData = picture["data"] as Dictionary<string, object>;
            MyPictureUrl = pictureData["url"] as string;

            if (success != null)
            {
                success();
            }
        });
    }

    // 이 앱을 쓰는 친구 목록 (Graph API JSON 그대로)
    public void GetFriendListThisApp(Action<string> success, Action<string> fail)
    {
        if (!FB.IsLoggedIn)
        {
            // Unlike ConnectFB, both callbacks are required here, since fail is called without a
            // null check.
            fail("not logged in");
            return;
        }

        FB.API("/me/friends?fields=id,name,picture", HttpMethod.GET, (IGraphResult result) =>
        {
            if (string.IsNullOrEmpty(result.Error))
            {
                success(result.RawResult);
            }
            else
            {
                fail(result.Error);
            }
        });
    }
}
