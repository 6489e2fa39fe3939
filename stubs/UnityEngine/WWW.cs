// Stand-in for the engine's WWW and WWWForm: a real HTTP request through HttpClient (GET, form
// POST, raw POST with headers). HttpClient's standard https_proxy setting is how a run points the
// game's server address at the server stand-in on this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        public void AddField(string fieldName, int value) => AddField(fieldName, value.ToString());

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));

        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Requests here fail after 30 seconds; Unity's WWW sets no such limit.
        /// </summary>
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] body;
        string failure;

        public string url { get; }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            foreach (var h in headers ?? new Dictionary<string, string>())
            {
                if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    if (request.Content != null)
                    {
                        request.Content.Headers.Remove("Content-Type");
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
                    }
                }
                else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            Engine.Requests.Add(this);
            task = Send(request);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = await Client.SendAsync(request).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                failure = ex.InnerException?.Message ?? ex.Message;
            }
        }

        public bool isDone => task.IsCompleted;

        public override bool keepWaiting => !isDone;

        public string error => isDone ? failure : null;

        public string text => isDone && body != null ? Encoding.UTF8.GetString(body) : "";

        public byte[] bytes => isDone ? body : null;

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                if (isDone && body != null) t.LoadImage(body);
                return t;
            }
        }

        public void Dispose() { }
    }
}
