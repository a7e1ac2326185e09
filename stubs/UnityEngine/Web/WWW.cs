// Stand-in for the Unity engine (WWW): a yield instruction that reads a file:// URL or a plain path, or does a real HTTP GET; ZHOUSE_SERVER replaces the scheme and host of every http(s) URL.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly Task task;
        private byte[] data = new byte[0];
        private string err;

        public WWW(string url)
        {
            this.url = url;
            task = Task.Run(() => Load(url));
        }

        public string url { get; }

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

        private async Task Load(string u)
        {
            try
            {
                if (u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || u.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using (HttpResponseMessage r = await Http.GetAsync(Redirect(u)))
                    {
                        data = await r.Content.ReadAsByteArrayAsync();
                        if (!r.IsSuccessStatusCode)
                        {
                            err = (int)r.StatusCode + " " + r.ReasonPhrase;
                        }
                    }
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
