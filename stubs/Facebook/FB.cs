// Stand-in for the Facebook SDK (Facebook.Unity.FB): sign-in and Graph API answered from the placeholder accounts in accounts.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        class Account
        {
            public string id, name, picture;
            public List<string> friends = new List<string>();
        }

        static List<Account> accounts;
        static string accountId;
        static string loggedInId;
        static int requestCount;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return loggedInId != null; } }

        // Stand-in only: the account that logs in. Set by a test, else env FB_ACCOUNT, else the first account.
        public static string AccountId
        {
            get
            {
                if (!string.IsNullOrEmpty(accountId)) return accountId;
                string env = Environment.GetEnvironmentVariable("FB_ACCOUNT");
                if (!string.IsNullOrEmpty(env)) return env;
                return Accounts().Count > 0 ? Accounts()[0].id : null;
            }
            set { accountId = value; }
        }

        static List<Account> Accounts()
        {
            if (accounts == null)
            {
                accounts = new List<Account>();
                string path = Path.Combine(AppContext.BaseDirectory, "accounts.json");
                var list = File.Exists(path) ? Json.Deserialize(File.ReadAllText(path)) as List<object> : null;
                foreach (Dictionary<string, object> item in list ?? new List<object>())
                {
                    var account = new Account { id = item["id"] as string, name = item["name"] as string, picture = item["picture"] as string };
                    foreach (object friend in item["friends"] as List<object>)
                        account.friends.Add(friend as string);
                    accounts.Add(account);
                }
            }
            return accounts;
        }

        static Account Find(string id)
        {
            return Accounts().FirstOrDefault(a => a.id == id);
        }

        static bool Offline()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        /// <summary>
        /// Init succeeds at once and calls back synchronously here; the real SDK initialises
        /// asynchronously.
        /// </summary>
        public static void Init(Action onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>
        /// No login dialog is shown and the result is never cancelled: the account comes from
        /// AccountId in accounts.json, where the real SDK asks the user.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result result;
            Account account = Find(AccountId);
            if (!IsInitialized) result = Result.Fail("FB.Init has not been called");
            else if (Offline()) result = Result.Fail("network unreachable");
            else if (account == null) result = Result.Fail("no such account: " + AccountId);
            else
            {
                loggedInId = account.id;
                var raw = new Dictionary<string, object>();
                raw["user_id"] = account.id;
                raw["access_token"] = "placeholder-token-" + account.id;
                raw["granted_permissions"] = permissions == null ? new List<string>() : permissions.ToList();
                result = Result.Ok(Json.Serialize(raw));
            }
            if (callback != null) callback(result);
        }

        // Stand-in for a sign-out, so a test can start over.
        public static void LogOut()
        {
            loggedInId = null;
        }

        static Dictionary<string, object> Graph(Account account)
        {
            var data = new Dictionary<string, object> { { "url", account.picture } };
            var picture = new Dictionary<string, object> { { "data", data } };
            return new Dictionary<string, object> { { "id", account.id }, { "name", account.name }, { "picture", picture } };
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result;
            string path = query.Split('?')[0].TrimEnd('/');
            Account me = loggedInId == null ? null : Find(loggedInId);
            if (me == null) result = Result.Fail("not logged in");
            else if (Offline()) result = Result.Fail("network unreachable");
            else if (path == "/me" || path == "me")
                result = Result.Ok(Json.Serialize(Graph(me)));
            else if (path == "/me/friends" || path == "me/friends")
            {
                // Every listed friend found in accounts.json is returned, while the real
                // /me/friends gives only friends who also use the app and granted user_friends.
                var friends = new List<object>();
                foreach (string id in me.friends)
                {
                    Account friend = Find(id);
                    if (friend != null) friends.Add(Graph(friend));
                }
                result = Result.Ok(Json.Serialize(new Dictionary<string, object> { { "data", friends } }));
            }
            else result = Result.Fail("unsupported query: " + query);
            if (callback != null) callback(result);
        }

        /// <summary>
        /// The request is printed and succeeds without a dialog; the real SDK shows a request
        /// dialog to the user.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Result result;
            Account me = loggedInId == null ? null : Find(loggedInId);
            if (me == null) result = Result.Fail("not logged in");
            else if (Offline()) result = Result.Fail("network unreachable");
            else
            {
                List<string> recipients = (to ?? me.friends).ToList();
                Console.WriteLine("facebook: app request \"" + message + "\" (" + title + ") to " + string.Join(",", recipients));
                requestCount++;
                var raw = new Dictionary<string, object> { { "request", "request_" + requestCount }, { "to", recipients } };
                result = Result.Ok(Json.Serialize(raw));
            }
            if (callback != null) callback(result);
        }
    }
}
