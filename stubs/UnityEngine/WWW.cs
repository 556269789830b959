// Stand-in for UnityEngine.WWW: a real HTTP GET on a background task with a short time-out, to this machine only
// (there is no network here: any other host fails at once, so the game's own fallback runs).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
        readonly Task task;
        volatile bool done;
        byte[] data = new byte[0];

        public WWW(string url)
        {
            this.url = url;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || !uri.IsLoopback)
            {
                error = "no network: " + url;
                done = true;
                return;
            }
            task = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage r = await client.GetAsync(url))
                    {
                        byte[] body = await r.Content.ReadAsByteArrayAsync();
                        if (r.IsSuccessStatusCode) data = body;
                        else error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                done = true;
            });
        }

        public string url { get; }
        public string error { get; private set; }
        public bool isDone => done;
        public byte[] bytes => done ? data : new byte[0];
        public string text => done ? System.Text.Encoding.UTF8.GetString(data) : "";
        public override bool keepWaiting => !done;

        /// <summary>
        /// Empty here, so the request runs on; Unity's Dispose aborts the download.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
