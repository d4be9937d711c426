// Stand-in for the engine's WWW and WWWForm: a real HTTP GET or POST run in the background.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        readonly Task m_Task;
        byte[] m_Bytes;
        string m_Error;
        Dictionary<string, string> m_Headers = new Dictionary<string, string>();

        public readonly string url;
        /// <summary>
        /// Stored but never read in this stub; in the engine it sets the priority of the asset
        /// bundle decompression thread.
        /// </summary>
        public ThreadPriority threadPriority = ThreadPriority.Normal;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Task = Run(url, postData, headers);
        }

        async Task Run(string u, byte[] post, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, u);
                string contentType = "application/x-www-form-urlencoded";
                if (post != null) req.Content = new ByteArrayContent(post);
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                if (post != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                using var resp = await s_Client.SendAsync(req).ConfigureAwait(false);
                var hd = new Dictionary<string, string>();
                hd["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                foreach (var h in resp.Headers) hd[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                foreach (var h in resp.Content.Headers) hd[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                m_Headers = hd;
                if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { m_Error = e.InnerException?.Message ?? e.Message; m_Bytes = new byte[0]; }
        }

        public bool isDone { get { return m_Task.IsCompleted; } }
        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
        public string text { get { return isDone && m_Bytes != null ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? m_Headers : new Dictionary<string, string>(); } }
    }

    public class WWWForm
    {
        readonly StringBuilder m_Body = new StringBuilder();
        public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public void AddField(string fieldName, string value)
        {
            if (m_Body.Length > 0) m_Body.Append('&');
            m_Body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }
        public byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }
    }
}
