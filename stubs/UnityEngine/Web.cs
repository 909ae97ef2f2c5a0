// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm making real HTTP requests. Every request goes
// to this machine's server stand-in (GAME_SERVER, default http://127.0.0.1:8411), keeping the path and
// query, so the host names in the code are never contacted. A WWW is done by the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly List<WWW> pending = new List<WWW>();

        readonly Task request;
        readonly int readyFrame;
        bool finished;

        public string error { get; private set; }
        public string text { get; private set; } = string.Empty;
        public byte[] bytes { get; private set; } = new byte[0];
        public bool isDone { get { return finished && Simulation.FrameCount >= readyFrame; } }

        public static string Server
        {
            get
            {
                string s = Environment.GetEnvironmentVariable("GAME_SERVER");
                return (string.IsNullOrEmpty(s) ? "http://127.0.0.1:8411" : s).TrimEnd('/');
            }
        }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            readyFrame = Simulation.FrameCount + 1;
            Uri uri = new Uri(url);
            string target = Server + uri.PathAndQuery;
            request = Task.Run(() => Send(target, form));
            pending.Add(this);
        }

        async Task Send(string target, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null ? await client.GetAsync(target)
                    : await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
                bytes = await response.Content.ReadAsByteArrayAsync();
                text = System.Text.Encoding.UTF8.GetString(bytes);
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        /// <summary>Waits for the requests sent before this frame, so each is done on the next frame.</summary>
        internal static void FinishPending()
        {
            foreach (WWW w in pending.ToArray())
            {
                w.request.Wait();
                w.finished = true;
                pending.Remove(w);
            }
        }
    }
}
