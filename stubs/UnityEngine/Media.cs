// Stand-in for the Unity engine's assets and audio (headless): AudioClip with real samples (WAV, MP3 through NLayer), AudioSource, textures, sprites, fonts, materials.
using System;
using System.IO;

namespace UnityEngine
{
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public sealed class AudioClip : Object
    {
        internal float[] data = new float[0];
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public int samples { get { return data.Length / Math.Max(1, channels); } }
        public float length { get { return samples / (float)frequency; } }
        public bool loadInBackground { get; set; }
        public bool preloadAudioData { get; set; } = true;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }
        public bool GetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < buffer.Length; i++) buffer[i] = start + i < data.Length ? data[start + i] : 0f;
            return true;
        }
        public bool SetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < buffer.Length && start + i < data.Length; i++) data[start + i] = buffer[i];
            return true;
        }
        public bool LoadAudioData() { return true; }

        public static AudioClip FromFile(string file)
        {
            return FromBytes(File.ReadAllBytes(file), Path.GetExtension(file).ToLowerInvariant() == ".mp3", Path.GetFileNameWithoutExtension(file));
        }

        /// <summary>Decodes a WAV (PCM 8/16/24/32 bit or float) or an MP3 file into samples.</summary>
        public static AudioClip FromBytes(byte[] bytes, bool mp3, string name)
        {
            var clip = new AudioClip { name = name };
            if (bytes == null || bytes.Length < 12) return clip;
            if (mp3 || !(bytes[0] == 'R' && bytes[1] == 'I' && bytes[2] == 'F' && bytes[3] == 'F')) return DecodeMp3(bytes, clip);
            int pos = 12, format = 1, bits = 16;
            while (pos + 8 <= bytes.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                int body = pos + 8;
                if (id == "fmt ")
                {
                    format = BitConverter.ToInt16(bytes, body);
                    clip.channels = BitConverter.ToInt16(bytes, body + 2);
                    clip.frequency = BitConverter.ToInt32(bytes, body + 4);
                    bits = BitConverter.ToInt16(bytes, body + 14);
                }
                else if (id == "data")
                {
                    size = Math.Min(size, bytes.Length - body);
                    int step = bits / 8, n = size / step;
                    clip.data = new float[n];
                    for (int i = 0; i < n; i++)
                    {
                        int o = body + i * step;
                        clip.data[i] = format == 3 && bits == 32 ? BitConverter.ToSingle(bytes, o)
                            : bits == 8 ? (bytes[o] - 128) / 128f
                            : bits == 16 ? BitConverter.ToInt16(bytes, o) / 32768f
                            : bits == 24 ? ((bytes[o] << 8 | bytes[o + 1] << 16 | bytes[o + 2] << 24) >> 8) / 8388608f
                            : BitConverter.ToInt32(bytes, o) / 2147483648f;
                    }
                }
                pos = body + size + (size & 1);
            }
            return clip;
        }

        static AudioClip DecodeMp3(byte[] bytes, AudioClip clip)
        {
            try
            {
                using (var mp3 = new NLayer.MpegFile(new MemoryStream(bytes)))
                {
                    clip.channels = mp3.Channels;
                    clip.frequency = mp3.SampleRate;
                    var all = new System.Collections.Generic.List<float>();
                    var buffer = new float[8192];
                    int read;
                    while ((read = mp3.ReadSamples(buffer, 0, buffer.Length)) > 0)
                        for (int i = 0; i < read; i++) all.Add(buffer[i]);
                    clip.data = all.ToArray();
                }
            }
            catch (Exception e) { Debug.Log("mp3 decode failed: " + e.Message); }
            return clip;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        float timeValue;
        public AudioClip clip { get { return clipValue; } set { clipValue = value; timeValue = 0; isPlaying = false; } }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public bool ignoreListenerPause { get; set; }
        bool playing;
        public bool isPlaying { get { Advance(); return playing; } private set { playing = value; } }
        /// <summary>How many one-shots were played: the sound effects a person would hear.</summary>
        public int oneShots { get; private set; }
        public AudioClip lastOneShot { get; private set; }

        public float time
        {
            get { Advance(); return timeValue; }
            set { Advance(); timeValue = Mathf.Max(0, value); }
        }
        public int timeSamples
        {
            get { return clipValue != null ? (int)(time * clipValue.frequency) : 0; }
            set { if (clipValue != null) time = value / (float)clipValue.frequency; }
        }

        int lastFrame = -1;
        /// <summary>
        /// Unlike Unity, where playback follows the audio clock, the position here moves only when
        /// read. It moves by whole frames elapsed since the last read, each worth
        /// Runtime.FrameTime, scaled by pitch and by Time.timeScale unless ignoreListenerPause is
        /// set. With pitch 1, timeScale 1 and three frames since the last read, time grows by three
        /// frame times.
        /// </summary>
        void Advance()
        {
            if (lastFrame == Time.frameCount) return;
            int frames = lastFrame < 0 ? 0 : Time.frameCount - lastFrame;
            lastFrame = Time.frameCount;
            if (!playing || clipValue == null || frames <= 0) return;
            timeValue += frames * Runtime.FrameTime * (ignoreListenerPause ? 1f : Time.timeScale) * pitch;
            if (timeValue >= clipValue.length)
            {
                if (loop && clipValue.length > 0) timeValue %= clipValue.length;
                else { timeValue = 0; playing = false; }
            }
        }

        /// <summary>Plays the clip: a playing one starts again from the start, a paused one goes on.</summary>
        public void Play() { Advance(); if (playing) timeValue = 0; if (clipValue != null) isPlaying = true; }
        /// <summary>
        /// The delay is ignored in this stub, so playback starts at once, unlike Unity, which
        /// starts the clip only after the given delay; PlayDelayed and PlayScheduled below do the
        /// same.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayScheduled(double time) { Play(); }
        public void Pause() { Advance(); isPlaying = false; }
        public void UnPause() { Advance(); if (clipValue != null) isPlaying = true; }
        public void Stop() { Advance(); isPlaying = false; timeValue = 0; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// Unlike Unity, which plays the clip over the current sound, this stub only counts the
        /// call and keeps the clip; volumeScale is ignored.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots++; lastOneShot = clip; }
        /// <summary>
        /// Empty in this stub: nothing is created or played, unlike Unity, which plays the clip
        /// from a temporary source at the position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }

        /// <summary>The samples around the playing position, as Unity's output buffer.</summary>
        public void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples, 0, samples.Length);
            if (clipValue == null || !isPlaying) return;
            int ch = clipValue.channels, start = (int)(time * clipValue.frequency) - samples.Length;
            for (int i = 0; i < samples.Length; i++)
            {
                int idx = (start + i) * ch + Math.Min(channel, ch - 1);
                if (idx >= 0 && idx < clipValue.data.Length) samples[i] = clipValue.data[idx] * volume;
            }
        }

        /// <summary>The magnitude spectrum of the window that ends at the playing position.</summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int n = samples.Length * 2;
            var re = new float[n];
            GetOutputData(re, channel);
            var im = new float[n];
            for (int i = 0; i < n; i++) re[i] *= Window(window, i, n);
            Fft(re, im);
            for (int i = 0; i < samples.Length; i++) samples[i] = (float)Math.Sqrt(re[i] * re[i] + im[i] * im[i]) / samples.Length;
        }

        static float Window(FFTWindow w, int i, int n)
        {
            double x = 2 * Math.PI * i / (n - 1);
            switch (w)
            {
                case FFTWindow.Hamming: return (float)(0.54 - 0.46 * Math.Cos(x));
                case FFTWindow.Hanning: return (float)(0.5 - 0.5 * Math.Cos(x));
                case FFTWindow.Blackman: return (float)(0.42 - 0.5 * Math.Cos(x) + 0.08 * Math.Cos(2 * x));
                case FFTWindow.BlackmanHarris: return (float)(0.35875 - 0.48829 * Math.Cos(x) + 0.14128 * Math.Cos(2 * x) - 0.01168 * Math.Cos(3 * x));
                case FFTWindow.Triangle: return 1f - Math.Abs((i - (n - 1) / 2f) / ((n - 1) / 2f));
                default: return 1f;
            }
        }

        static void Fft(float[] re, float[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1) j ^= bit;
                j ^= bit;
                if (i < j) { (re[i], re[j]) = (re[j], re[i]); (im[i], im[j]) = (im[j], im[i]); }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double ang = -2 * Math.PI / len;
                for (int i = 0; i < n; i += len)
                    for (int k = 0; k < len / 2; k++)
                    {
                        float wr = (float)Math.Cos(ang * k), wi = (float)Math.Sin(ang * k);
                        int a = i + k, b = i + k + len / 2;
                        float xr = re[b] * wr - im[b] * wi, xi = re[b] * wi + im[b] * wr;
                        re[b] = re[a] - xr; im[b] = im[a] - xi;
                        re[a] += xr; im[a] += xi;
                    }
            }
        }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); for (int i = 0; i < 16; i++) t.pixels[i] = Color.white; return t; } }
        public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }
        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge here, whereas Unity clamps or
        /// repeats them according to wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// Nothing is decoded in this stub: the pixels and size stay unchanged and any non-empty
        /// array gives true, unlike Unity, which decodes PNG or JPG data and resizes the texture.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        /// <summary>
        /// Returns an empty array here, not the encoded image that Unity gives; EncodeToJPG does
        /// the same.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
        public byte[] EncodeToJPG() { return new byte[0]; }
        public void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>
        /// Bounds here assume 100 pixels per unit and a centred box, ignoring the pivot and the
        /// pixelsPerUnit that Unity uses.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "Sprite" }; }
        /// <summary>
        /// pixelsPerUnit is dropped in this stub.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with that name, unlike Unity, which returns null when no
        /// shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; }
        readonly System.Collections.Generic.Dictionary<string, object> props = new System.Collections.Generic.Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Copies only the shader, color and main texture; the offset, scale, render queue and
        /// values set by name are not copied, unlike Unity, which copies every property.
        /// </summary>
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        public void SetColor(string n, Color c) { if (n == "_Color") color = c; props[n] = c; }
        public Color GetColor(string n) { return n == "_Color" ? color : props.TryGetValue(n, out var v) ? (Color)v : Color.white; }
        public void SetFloat(string n, float f) { props[n] = f; }
        public float GetFloat(string n) { return props.TryGetValue(n, out var v) ? (float)v : 0f; }
        public void SetTexture(string n, Texture t) { if (n == "_MainTex") mainTexture = t; props[n] = t; }
        public Texture GetTexture(string n) { return n == "_MainTex" ? mainTexture : props.TryGetValue(n, out var v) ? (Texture)v : null; }
        public void SetTextureOffset(string n, Vector2 o) { if (n == "_MainTex") mainTextureOffset = o; }
        public Vector2 GetTextureOffset(string n) { return mainTextureOffset; }
        /// <summary>
        /// Always true here, unlike Unity, which reports whether the shader has that property.
        /// </summary>
        public bool HasProperty(string n) { return true; }
    }
}
