// Stand-in for the Unity engine (UnityEngine.dll): WWW and WWWForm. http(s) URLs are fetched with HttpClient in the
// background, through the box's network proxy (HttpClient.DefaultProxy, set by the player); file:// URLs read the
// file, and jar:…!/assets/<name> (an APK's assets) reads StreamingAssets/<name>.
// A coroutine that yields a WWW waits while keepWaiting is true.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        volatile bool done;
        byte[] data = new byte[0];

        public string url { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }
        public bool isDone { get { return done; } }
        public bool keepWaiting { get { return !done; } }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            string streamingAssetsPath = Application.streamingAssetsPath;
            Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("http://") || url.StartsWith("https://"))
                        await Fetch(postData, headers);
                    else
                        ReadFile(LocalPath(url, streamingAssetsPath));
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                done = true;
            });
        }

        static string LocalPath(string url, string streamingAssetsPath)
        {
            int assets = url.IndexOf("!/assets/");
            if (url.StartsWith("jar:") && assets >= 0)
                return Path.Combine(streamingAssetsPath, url.Substring(assets + "!/assets/".Length));
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            path = "/" + path.TrimStart('/');
            if (path.Length > 2 && path[2] == ':') path = path.Substring(1);
            return path;
        }

        void ReadFile(string path)
        {
            if (!File.Exists(path))
            {
                error = "Couldn't open file " + path;
                return;
            }
            data = File.ReadAllBytes(path);
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                req.Content = new ByteArrayContent(postData);
                foreach (KeyValuePair<string, string> h in headers)
                    req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            using (HttpResponseMessage res = await client.SendAsync(req))
            {
                foreach (KeyValuePair<string, IEnumerable<string>> h in res.Headers)
                    responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                foreach (KeyValuePair<string, IEnumerable<string>> h in res.Content.Headers)
                    responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                data = await res.Content.ReadAsByteArrayAsync();
                if (!res.IsSuccessStatusCode)
                    error = (int)res.StatusCode + " " + res.ReasonPhrase;
            }
        }

        public byte[] bytes { get { return data; } }

        public string text
        {
            get
            {
                int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, bom, data.Length - bom);
            }
        }

        // A new texture sized from the image data; data that is no image gives an 8x8 texture, as in Unity.
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8);
                t.LoadImage(data);
                t.name = Path.GetFileNameWithoutExtension(url);
                return t;
            }
        }

        public AudioClip audioClip
        {
            // The clip holds no samples in this stub and only takes a name from the URL, unlike
            // Unity, which decodes the downloaded audio.
            get { return new AudioClip { name = Path.GetFileNameWithoutExtension(url) }; }
        }

        // No data loads as a bundle (see AssetBundle).
        public AssetBundle assetBundle
        {
            get
            {
                Debug.LogError("The AssetBundle '" + url + "' can't be loaded because it is not a valid AssetBundle.");
                return null;
            }
        }

        /// <summary>
        /// This stub does nothing here and the background download runs on, whereas Unity's Dispose
        /// aborts a download in progress and frees the request.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.Append('&');
            fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
