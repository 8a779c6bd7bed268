// Stand-in for the Unity engine's WWW: GET, or POST with headers, to http and file URLs, done in the background;
// in the web player the embedding page's cookies go with each request.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task m_task;
        private string m_text = "";
        private string m_error;

        private readonly string url;
        /// <summary>The cookies of the page that embeds the web player, while there is one.</summary>
        internal static Func<string> s_pageCookies;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            string cookies = s_pageCookies?.Invoke();
            m_task = Task.Run(() => Fetch(postData, headers, cookies));
        }

        private async Task Fetch(byte[] postData, Hashtable headers, string pageCookies)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    m_text = File.ReadAllText(uri.LocalPath);
                    return;
                }
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (DictionaryEntry h in headers)
                        if (!request.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value) && request.Content != null)
                            request.Content.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value);
                // The browser sends the page's cookies with a request that names none.
                if (!string.IsNullOrEmpty(pageCookies) && !request.Headers.Contains("Cookie"))
                    request.Headers.TryAddWithoutValidation("Cookie", pageCookies);
                HttpResponseMessage response = await s_client.SendAsync(request);
                m_text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                m_error = e.InnerException?.Message ?? e.Message;
            }
        }

        public bool isDone { get { return m_task.IsCompleted; } }
        public string error { get { return isDone ? m_error : null; } }
        public string text { get { return isDone ? m_text : ""; } }

        public void Dispose() { }
    }
}
