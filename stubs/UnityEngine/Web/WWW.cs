// Stand-in for the Unity engine (WWW): a yield instruction that reads a file:// URL or a plain path, or does a real HTTP GET; ZHOUSE_SERVER replaces the scheme and host of every http(s) URL.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Http = new HttpClient();
        private static readonly System.Collections.Generic.List<Task> inFlight = new System.Collections.Generic.List<Task>();
        private readonly Task task;
        private byte[] data = new byte[0];
        private string err;

        public WWW(string url)
        {
            this.url = url;
            task = Track(Task.Run(() => Load(url)));
        }

        public WWW(string url, byte[] postData, System.Collections.Generic.Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(HttpMethod.Post, Redirect(url)) { Content = new ByteArrayContent(postData ?? new byte[0]) };
            foreach (var h in headers ?? new System.Collections.Generic.Dictionary<string, string>())
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            task = Track(Task.Run(() => Send(request)));
        }

        static WWW()
        {
            PlayerLoop.EarlyUpdate += Pace;
        }

        private static Task Track(Task t)
        {
            lock (inFlight) inFlight.Add(t);
            return t;
        }

        /// <summary>A frame lasts FrameSeconds: while requests are in flight, it waits that long in real time for them.</summary>
        private static void Pace()
        {
            Task[] pending;
            lock (inFlight) { inFlight.RemoveAll(t => t.IsCompleted); pending = inFlight.ToArray(); }
            // Unity never holds a frame for a download; here each frame stops until one pending
            // request finishes or FrameSeconds of real time pass, whichever comes first.
            if (pending.Length > 0) Task.WaitAny(pending, (int)(PlayerLoop.FrameSeconds * 1000));
        }

        public string url { get; }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        // Holds no native memory: the response is plain managed bytes.
        public void Dispose()
        {
        }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public byte[] bytes
        {
            // Reading bytes, and so text or texture, blocks the caller until the request ends, as
            // does error below; Unity does not wait, and its data is ready only once isDone is
            // true.
            get { task.Wait(); return data; }
        }

        public string error
        {
            get { task.Wait(); return err; }
        }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }

        internal static string Redirect(string url)
        {
            string server = Environment.GetEnvironmentVariable("ZHOUSE_SERVER");
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out Uri u) || (u.Scheme != "http" && u.Scheme != "https"))
            {
                return url;
            }
            return server.TrimEnd('/') + u.PathAndQuery;
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage r = await Http.SendAsync(request))
                {
                    data = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                err = e.Message;
            }
        }

        private async Task Load(string u)
        {
            try
            {
                if (u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || u.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    await Send(new HttpRequestMessage(HttpMethod.Get, Redirect(u)));
                    return;
                }
                string path = u.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? u.Substring(7) : u;
                if (!File.Exists(path))
                {
                    path = Uri.UnescapeDataString(path);
                }
                if (!File.Exists(path))
                {
                    err = "Couldn't open file " + path;
                    return;
                }
                data = await File.ReadAllBytesAsync(path);
            }
            catch (Exception e)
            {
                err = e.Message;
            }
        }
    }
}
