// Stand-in for the Unity engine's WWW (UnityEngine): a real HTTP request through HttpClient, done when yielded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(30) };

        private readonly Task request;

        public string text { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }

        public WWW(string url) : this(url, null, new Dictionary<string, string>())
        {
        }

        /// <summary>Posts postData with the headers; without postData it is a GET with the headers.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            text = string.Empty;
            responseHeaders = new Dictionary<string, string>();
            HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
                message.Content = new ByteArrayContent(postData);
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            request = Send(message);
        }

        private async Task Send(HttpRequestMessage message)
        {
            try
            {
                HttpResponseMessage response = await client.SendAsync(message);
                foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                    responseHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public bool isDone { get { return request.IsCompleted; } }

        /// <summary>The frame loop waits for the answer, so the network takes no time of the loop's own.</summary>
        internal void WaitUntilDone()
        {
            // Blocks the calling thread until the request ends, whereas Unity's WWW finishes in
            // the background while frames keep running and offers no blocking wait.
            request.Wait();
        }
    }
}
