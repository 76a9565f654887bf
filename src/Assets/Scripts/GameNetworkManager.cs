/*
 * Sends form POSTs to serverUrl + api as coroutines on this object and hands the finished WWW back
 * with the caller's id, so one callback can tell requests apart. IsNetworking checks only the
 * device's reachability, not the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameNetworkManager : MonoBehaviour
{
    public static GameNetworkManager Instance;

    [SerializeField]
    private string serverUrl = "http://localhost:5080/";

    public bool IsNetworking
    {
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    public void post(int id, string api, Dictionary<string, string> fields, Action<int, WWW> callback)
    {
        StartCoroutine(Post(id, api, fields, callback));
    }

    private IEnumerator Post(int id, string api, Dictionary<string, string> fields, Action<int, WWW> callback)
    {
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> field in fields)
        {
            form.AddField(field.Key, field.Value);
        }

        WWW www = new WWW(serverUrl + api, form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("network error: " + api + " " + www.error);
        }

        if (callback != null)
        {
            callback(id, www);
        }
    }
}
