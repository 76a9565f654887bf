// Stand-in for UnityEngine.WWW / WWWForm: a real HTTP POST, done at once in the constructor.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string error { get; private set; }
        public string text { get; private set; }
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return false; } }

        /// <summary>
        /// The POST runs to the end inside the constructor, so isDone is true at once; Unity's WWW
        /// works in the background.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            text = "";
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                error = "Cannot resolve destination host";
                return;
            }
            try
            {
                using (var content = new FormUrlEncodedContent(form.fields))
                using (HttpResponseMessage response = client.PostAsync(url, content).GetAwaiter().GetResult())
                {
                    text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
