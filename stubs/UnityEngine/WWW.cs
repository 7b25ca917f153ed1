// Stand-in for the Unity engine (UnityEngine.WWW, WWWForm): a real HTTP request on a background task; a coroutine yielding it waits until it is done.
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
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Requests here fail after 30 seconds; Unity's WWW sets no timeout of its own.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool m_Done;
        string m_Error, m_Text = "";

        public WWW(string url, WWWForm form) : this(url, form.data) { }
        public WWW(string url, byte[] postData)
        {
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response;
                    if (postData == null) response = await s_Client.GetAsync(url);
                    else
                    {
                        var content = new ByteArrayContent(postData);
                        content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                        response = await s_Client.PostAsync(url, content);
                    }
                    m_Text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e) { m_Error = e.GetBaseException().Message; }
                finally { m_Done = true; }
            });
        }

        public string error { get { return m_Done ? m_Error : null; } }
        public string text { get { return m_Done ? m_Text : ""; } }
        public override bool keepWaiting { get { return !m_Done; } }
        // Nothing native is held here; the shared HttpClient stays open.
        public void Dispose() { }
    }
}
