// Stand-in for Unity's WWW (engine stand-in, not Unity's code): a real HTTP GET on a background task,
// yielded on by coroutines until it is done. A failure sets error and leaves textures as they were.
// The setting GAME_WWW_HOST (e.g. http://127.0.0.1:8080) sends every request to that host instead, same path.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        volatile bool done;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await Client.GetAsync(Target(url)))
                    {
                        if (response.IsSuccessStatusCode) bytes = await response.Content.ReadAsByteArrayAsync();
                        else error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                done = true;
            });
        }

        static string Target(string url)
        {
            string host = Environment.GetEnvironmentVariable("GAME_WWW_HOST");
            return string.IsNullOrEmpty(host) ? url : host.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public override bool keepWaiting { get { return !done; } }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (done && error == null && bytes != null) texture.LoadImage(bytes);
        }

        // Releases the request; here, the downloaded bytes.
        public void Dispose()
        {
            bytes = null;
        }
    }
}
