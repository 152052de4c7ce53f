// Stand-in for Unity's web requests (WWWForm, UnityWebRequest, texture download): real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data;
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient();
        readonly string url;
        readonly WWWForm form;

        UnityWebRequest(string url, WWWForm form) { this.url = url; this.form = form; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        // Null on success; the HTTP status line or the failure's message otherwise.
        public string error { get; private set; }

        public static UnityWebRequest Post(string url, WWWForm form) => new UnityWebRequest(url, form);
        internal static UnityWebRequest Get(string url) => new UnityWebRequest(url, null);

        // Done once the HTTP exchange has finished; until then it is in EngineHost.Pending.
        public AsyncOperation SendWebRequest()
        {
            // Nothing stops a second call from sending the request again, whereas Unity throws
            // InvalidOperationException when a request that was already sent is sent once more.
            var op = new AsyncOperation();
            Task.Run(() => Send(op));
            Func<bool> pending = null;
            pending = () => { if (!op.isDone) return true; EngineHost.Pending.Remove(pending); return false; };
            EngineHost.Pending.Add(pending);
            return op;
        }

        async Task Send(AsyncOperation op)
        {
            try
            {
                using var response = form == null
                    ? await client.GetAsync(url)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            op.done = true;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => UnityWebRequest.Get(uri);
    }

    public static class DownloadHandlerTexture
    {
        public static Texture2D GetContent(UnityWebRequest www) => new Texture2D(www.downloadHandler.data);
    }
}
