// Stand-in for the game's backend server: plain HTTP on 127.0.0.1 answering each posted form by its TAG from a file of replies, and serving the ad images.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace StandIn
{
    public class GameServer : IDisposable
    {
        HttpListener listener;
        readonly Dictionary<string, string> replies = new Dictionary<string, string>();
        readonly List<Dictionary<string, string>> received = new List<Dictionary<string, string>>();
        readonly string ads;

        /// Base address, ending with "/".
        public string Url { get; private set; }

        /// The forms received so far, in order (a copy).
        public List<Dictionary<string, string>> Received { get { lock (received) return new List<Dictionary<string, string>>(received); } }

        public GameServer(string repliesFile, string adsFolder = null)
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(repliesFile)))
            {
                foreach (var p in doc.RootElement.EnumerateObject()) replies[p.Name] = p.Value.GetRawText();
            }
            ads = adsFolder ?? Path.Combine(Path.GetDirectoryName(Path.GetFullPath(repliesFile)), "ads");
            for (int tries = 0; ; tries++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                listener = new HttpListener();
                listener.Prefixes.Add(Url);
                try { listener.Start(); break; }
                catch (HttpListenerException) when (tries < 5) { }
            }
            Task.Run(Serve);
        }

        /// Replaces the reply to one TAG ($SERVER/ in it stands for Url).
        public void SetReply(string tag, string json) { lock (received) replies[tag] = json; }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = await listener.GetContextAsync(); }
                catch (Exception) { return; } // stopped
                try { Answer(c.Request, c.Response); }
                catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
                finally { c.Response.Close(); }
            }
        }

        void Answer(HttpListenerRequest req, HttpListenerResponse res)
        {
            byte[] body;
            string file = Uri.UnescapeDataString(req.Url.AbsolutePath);
            if (req.HttpMethod == "POST")
            {
                var fields = HttpUtility.ParseQueryString(new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd());
                var form = new Dictionary<string, string>();
                foreach (string k in fields) if (k != null) form[k] = fields[k];
                string reply;
                lock (received)
                {
                    received.Add(form);
                    replies.TryGetValue(form.GetValueOrDefault("TAG", ""), out reply);
                }
                body = Encoding.UTF8.GetBytes((reply ?? "{\"status\":\"ERROR\",\"message\":\"Unknown request\"}").Replace("$SERVER/", Url));
                res.ContentType = "application/json";
            }
            else if (file.StartsWith("/ads/") && File.Exists(Path.Combine(ads, Path.GetFileName(file))))
            {
                body = File.ReadAllBytes(Path.Combine(ads, Path.GetFileName(file)));
                res.ContentType = "image/png";
            }
            else
            {
                res.StatusCode = 404;
                return;
            }
            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
        }

        public void Dispose() => listener.Close();
    }
}
