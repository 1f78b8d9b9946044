// Stand-in for the Unity engine's WWW (headless): reads file:// URLs and plain paths at once; any other address answers with an error (there is no network).
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] data;
        public string url { get; private set; }
        public string error { get; private set; }
        /// <summary>
        /// isDone is always true in this stub, unlike Unity's WWW, which reports false until its
        /// download finishes.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public int bytesDownloaded { get { return data != null ? data.Length : 0; } }
        public override bool keepWaiting { get { return false; } }

        public WWW(string url)
        {
            this.url = url;
            string path = LocalPath(url);
            if (path == null) error = "Cannot connect to destination host";
            else if (!File.Exists(path)) error = "Couldn't open file " + path;
            else data = File.ReadAllBytes(path);
        }

        static string LocalPath(string url)
        {
            if (url.StartsWith("file://")) return Uri.UnescapeDataString(url.Substring(7)).Replace("//", "/");
            if (url.Contains("://")) return null;
            return url;
        }

        public byte[] bytes { get { return data ?? new byte[0]; } }
        public string text { get { return data == null ? string.Empty : System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        /// <summary>
        /// Always a blank 2x2 texture in this stub, whereas Unity decodes the downloaded image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(2, 2); } }
        public AudioClip GetAudioClip() { return GetAudioClip(false, false); }
        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return AudioClip.FromBytes(data, url.ToLowerInvariant().EndsWith(".mp3"), Path.GetFileNameWithoutExtension(url)); }
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType type) { return AudioClip.FromBytes(data, type == AudioType.MPEG, Path.GetFileNameWithoutExtension(url)); }
        public void Dispose() { }
    }
}
