// Stand-in for the Unity engine's WWW: a real GET of an http(s) or file URL on a background task.
// Progress follows the bytes received; an image body becomes its texture (else the 8x8 placeholder).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        volatile bool done;
        long received, total = -1;
        byte[] data;
        string failure;
        Texture2D tex;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(Fetch);
        }

        public string url { get; }
        public bool isDone => done;
        public float progress => done ? 1f : total > 0 ? (float)Interlocked.Read(ref received) / total : 0f;
        public string error => done ? failure : null;
        public byte[] bytes => done ? data : null;
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
        public override bool keepWaiting => !done;

        public Texture2D texture
        {
            get
            {
                if (tex == null && done)
                {
                    tex = new Texture2D(8, 8);
                    tex.LoadImage(data);
                }
                return tex;
            }
        }

        /// <summary>
        /// Dispose does nothing in this stub, so the background download keeps running; Unity's WWW
        /// aborts an unfinished download when it is disposed.
        /// </summary>
        public void Dispose()
        {
        }

        async Task Fetch()
        {
            try
            {
                if (url.StartsWith("file://"))
                    data = File.ReadAllBytes(new Uri(url).LocalPath);
                else
                {
                    using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        total = response.Content.Headers.ContentLength ?? -1;
                        var body = new MemoryStream();
                        var buffer = new byte[8192];
                        int n;
                        while ((n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            body.Write(buffer, 0, n);
                            Interlocked.Add(ref received, n);
                        }
                        data = body.ToArray();
                        if (!response.IsSuccessStatusCode)
                            failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (HttpRequestException)
            {
                failure = "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }
    }
}
