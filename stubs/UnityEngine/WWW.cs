// Stand-in for the engine's WWW and WWWForm: a form POSTed with HttpClient; done on the answer or an error.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        /// <summary>
        /// The encoding is ignored in this stub, while Unity encodes the value with it.
        /// </summary>
        public void AddField(string fieldName, string value, System.Text.Encoding e) { AddField(fieldName, value); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task request;

        public bool isDone { get { return request.IsCompleted; } }
        public string text { get; private set; }
        public string error { get; private set; }

        public WWW(string url, WWWForm form)
        {
            request = Send(url, new FormUrlEncodedContent(form.fields));
        }

        async Task Send(string url, HttpContent content)
        {
            try
            {
                var answer = await client.PostAsync(url, content);
                text = await answer.Content.ReadAsStringAsync();
                if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
        }

        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }

        public void Dispose() { }
    }
}
