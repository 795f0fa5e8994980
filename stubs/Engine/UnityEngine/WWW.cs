// Stand-in for UnityEngine.WWW: file:// URLs and plain paths are read from disk at construction
// (done at once; `error` is set when the file is missing); http(s) URLs to 127.0.0.1/localhost are
// fetched in the background (done when the answer is in); any other host answers the error
// "cannot reach <host>". Coroutines wait on it with `yield return www` (PlayerLoop polls isDone).
// Written for this project from the game's calls; not Unity's code.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string m_Url;
        readonly string m_Path;
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done;
        byte[] m_Bytes;
        string m_Error;
        AssetBundle m_Bundle;
        Texture2D m_Texture;
        AudioClip m_AudioClip;

        public WWW(string url)
        {
            m_Url = url ?? "";
            if (m_Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || m_Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                if (!Uri.TryCreate(m_Url, UriKind.Absolute, out uri)) { Finish(null, "malformed URL " + m_Url); return; }
                m_Path = uri.AbsolutePath;
                if (uri.IsLoopback) Fetch(uri);
                else Finish(null, "cannot reach " + uri.Host);
                return;
            }
            m_Path = LocalPath(m_Url);
            if (m_Path == null) Finish(null, "cannot read " + m_Url);
            else if (!File.Exists(m_Path)) Finish(IsArt(m_Path) ? new byte[0] : null, IsArt(m_Path) ? null : "Couldn't open file " + m_Path);
            else Finish(File.ReadAllBytes(m_Path), null);
        }

        // Art is not shipped: a bundle of textures, sound, animations, sprite collections, effects or shaders
        // that is not there is read as an empty one, whose assets are blank.
        static bool IsArt(string path)
        {
            string folder = Path.GetFileName(Path.GetDirectoryName(path) ?? "").ToLowerInvariant();
            return Array.IndexOf(new[] { "texture", "audio", "animation", "spritecollection", "fx", "shader" }, folder) >= 0;
        }

        // "file:///C:/x", "file:////home/x", "file:///home/x" or a plain path -> a full local path;
        // a query such as "?guid=..." plays no part in a file's name.
        static string LocalPath(string url)
        {
            string p = url;
            int query = p.IndexOf('?');
            if (query >= 0) p = p.Substring(0, query);
            if (p.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                p = p.Substring(5).TrimStart('/');
                bool drive = p.Length >= 2 && p[1] == ':';
                if (!drive) p = "/" + p;
            }
            else if (p.Contains("://") || p.StartsWith("jar:", StringComparison.OrdinalIgnoreCase)) return null;
            try { return Path.GetFullPath(p); }
            catch (Exception) { return null; }
        }

        async void Fetch(Uri uri)
        {
            try
            {
                using (HttpResponseMessage response = await s_Http.GetAsync(uri, m_Cancel.Token))
                {
                    byte[] data = await response.Content.ReadAsByteArrayAsync();
                    if (response.IsSuccessStatusCode) Finish(data, null);
                    else Finish(data, (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                Finish(null, m_Cancel.IsCancellationRequested ? "aborted" : "cannot reach " + uri.Host + ": " + e.Message);
            }
        }

        void Finish(byte[] data, string error)
        {
            m_Bytes = data ?? new byte[0];
            m_Error = error;
            m_Done = true;
        }

        public string url { get { return m_Url; } }
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : 0f; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }

        // UTF-8 without a byte order mark.
        public string text { get { return Decode(bytes); } }

        internal static string Decode(byte[] data)
        {
            if (data == null) return "";
            int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(data, skip, data.Length - skip);
        }

        string AssetName { get { return Path.GetFileNameWithoutExtension(m_Path ?? ""); } }

        // The bundle at this URL (null while loading or when the file could not be read, as in Unity).
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_Done || m_Error != null) return null;
                return m_Bundle ?? (m_Bundle = new AssetBundle(m_Path, m_Bytes));
            }
        }

        // Art is not shipped: a blank texture or clip named after the file.
        public Texture2D texture
        {
            get
            {
                if (!m_Done || m_Error != null) return null;
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(1, 1) { name = AssetName };
                    m_Texture.LoadImage(m_Bytes);
                }
                return m_Texture;
            }
        }


        public void Dispose()
        {
            if (!m_Done) m_Cancel.Cancel();
            m_Bytes = new byte[0];
        }
    }
}
