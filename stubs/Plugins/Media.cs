// Stand-ins for the media plugins: Prime31 MediaPlayerTrack (an iOS library song), SongTrack (an Android library song), IOSSpectrum (the iOS player's metering, computed from the real samples) and MP3Import (decodes a song file into an AudioSource through the engine's decoder, MP3 by NLayer).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Prime31
{
    /// <summary>A song of the iOS music library.</summary>
    public class MediaPlayerTrack
    {
        public string title = "";
        public string artist = "";
        public string album = "";
        public string assetURL = "";
        /// <summary>Length in seconds.</summary>
        public float duration;

        public override string ToString() { return title + " - " + artist + " (" + album + ")"; }
    }
}

/// <summary>A song of the Android music library (see AndroidToolManager).</summary>
public class SongTrack
{
    public string Songname = "";
    public string Artist = "";
    public string Album = "";
    /// <summary>The song's file path.</summary>
    public string Url = "";
    /// <summary>Length in seconds.</summary>
    public float SongTime;
    /// <summary>Index of the album in the library's album list (its picture), -1 for none.</summary>
    public int AlbumTextureId = -1;

    /// <summary>A song file's length in seconds (0 when it cannot be read).</summary>
    public static float LengthOf(string path)
    {
        try
        {
            if (Path.GetExtension(path).ToLowerInvariant() == ".mp3")
                using (var mp3 = new NLayer.MpegFile(path)) return (float)mp3.Duration.TotalSeconds;
            return AudioClip.FromFile(path).length;
        }
        catch (Exception) { return 0f; }
    }
}

/// <summary>
/// Metering of one iOS native player (PlayerID: -1 basic, 0, 1; see IOSAudioPlayerManager), measured each frame from the clip's samples at the
/// playing position, whatever the player's volume (the game meters a silent player):
/// CurrentEnergy is the sum of the 64-band magnitude spectrum in hundredths of the engine-side Spectrum's amplitude (the game's iOS thresholds,
/// 30/40/20, are 100 times its engine ones, 0.3/0.4/0.2), CurrentSpectrumEnergy the level
/// in dB (-160 silence .. 0 full scale), AveSpectrumEnergy the mean level of what has played. CalEndTime finds the end of the song's last loud part.
/// </summary>
public class IOSSpectrum : MonoBehaviour
{
    public int PlayerID = -1;
    public float CurrentEnergy;
    public float CurrentSpectrumEnergy = -160f;
    public float AveSpectrumEnergy = -160f;
    /// <summary>Where the sound stops (set by CalEndTime).</summary>
    public float QuietTime;
    public float EndTime;

    const float SamplingInterval = 0.5f;
    readonly List<Vector2> history = new List<Vector2>();
    float sampleTimer, furthest, levelSum;
    int levelCount;

    AudioSource Source { get { return IOSAudioPlayerManager.Player(PlayerID).Source; } }

    public float CurrentTime
    {
        get { return IOSAudioPlayerManager._currentTime(PlayerID); }
        set { IOSAudioPlayerManager._SetCurrentTime(value, PlayerID); }
    }
    public bool Playing { get { return IOSAudioPlayerManager._playing(PlayerID); } }
    public bool isPlaying() { return Playing; }

    public void Play() { IOSAudioPlayerManager._Play(PlayerID); }
    public void Pause() { IOSAudioPlayerManager._Pause(PlayerID); }
    public void Stop() { IOSAudioPlayerManager._Stop(PlayerID); }

    /// <summary>The player reached the end of its song: the song has been measured through.</summary>
    public void CompletePlay()
    {
        furthest = Mathf.Max(furthest, IOSAudioPlayerManager._duration(PlayerID));
        CurrentEnergy = 0f;
        CurrentSpectrumEnergy = -160f;
    }

    public void InitialData()
    {
        history.Clear();
        sampleTimer = furthest = levelSum = 0f;
        levelCount = 0;
        CurrentEnergy = 0f;
        CurrentSpectrumEnergy = AveSpectrumEnergy = -160f;
        QuietTime = EndTime = 0f;
    }

    void Update()
    {
        var src = Source;
        if (!IOSAudioPlayerManager.IsPlaying(src) || src.clip == null) { CurrentEnergy = 0f; CurrentSpectrumEnergy = -160f; return; }
        float t = src.time;
        furthest = Mathf.Max(furthest, t);
        var clip = src.clip;
        int at = (int)(t * clip.frequency);
        CurrentEnergy = 100f * SpectrumSum(clip, at);
        CurrentSpectrumEnergy = Level(clip, at);
        levelSum += CurrentSpectrumEnergy;
        levelCount++;
        AveSpectrumEnergy = levelSum / levelCount;
        sampleTimer += Time.deltaTime;
        if (sampleTimer >= SamplingInterval)
        {
            sampleTimer = 0f;
            history.Add(new Vector2(t, CurrentEnergy));
        }
    }

    /// <summary>The time the song's last loud part ends; QuietTime is set to where its sound stops.</summary>
    public float CalEndTime()
    {
        float end = furthest;
        QuietTime = end;
        EndTime = end - 2f;
        if (history.Count == 0) return EndTime;
        float total = 0f; int real = 0;
        foreach (var h in history) if (h.y > 0.02f) { total += h.y; real++; }
        float average = real > 0 ? total / real : 0f;
        EndTime = end - 1f;
        bool sound = false;
        for (int i = history.Count - 1; i >= 0; i--)
        {
            if (!sound && history[i].y > average * 0.02f) { QuietTime = Mathf.Min(end, history[i].x + SamplingInterval); sound = true; }
            if (history[i].y > average) { EndTime = history[i].x; break; }
        }
        return EndTime;
    }

    /// <summary>Sum of the 64-band magnitude spectrum (Blackman-Harris window) of the 128 samples of channel 0 ending at the position.</summary>
    static float SpectrumSum(AudioClip clip, int at)
    {
        const int n = 128;
        var x = new float[n];
        var buffer = new float[n * clip.channels];
        clip.GetData(buffer, Math.Max(0, at - n));
        for (int i = 0; i < n; i++)
        {
            double w = 2 * Math.PI * i / (n - 1);
            x[i] = buffer[i * clip.channels] * (float)(0.35875 - 0.48829 * Math.Cos(w) + 0.14128 * Math.Cos(2 * w) - 0.01168 * Math.Cos(3 * w));
        }
        float sum = 0f;
        for (int k = 0; k < n / 2; k++)
        {
            double re = 0, im = 0;
            for (int i = 0; i < n; i++) { double a = -2 * Math.PI * k * i / n; re += x[i] * Math.Cos(a); im += x[i] * Math.Sin(a); }
            sum += (float)Math.Sqrt(re * re + im * im) / (n / 2);
        }
        return sum;
    }

    /// <summary>The level in dB of the 1024 frames ending at the position, all channels.</summary>
    static float Level(AudioClip clip, int at)
    {
        const int n = 1024;
        var buffer = new float[n * clip.channels];
        clip.GetData(buffer, Math.Max(0, at - n));
        double sq = 0;
        foreach (var v in buffer) sq += v * v;
        double rms = Math.Sqrt(sq / buffer.Length);
        return rms > 1e-8 ? Mathf.Max(-160f, (float)(20 * Math.Log10(rms))) : -160f;
    }
}

/// <summary>Decodes a song file (MP3 through NLayer, or WAV) into this object's AudioSource and starts it playing.</summary>
public class MP3Import : MonoBehaviour
{
    public AudioSource audioSource;

    /// <summary>Throws when the file is missing or holds no playable sound.</summary>
    public void StartImport(string path)
    {
        if (audioSource == null) audioSource = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
        var clip = AudioClip.FromFile(path);
        if (clip.samples == 0)
        {
            string message = "cannot decode " + path;
            var unityException = GameCode.Find("UnityEngine.UnityException");
            throw unityException != null ? (Exception)Activator.CreateInstance(unityException, message) : new InvalidDataException(message);
        }
        audioSource.clip = clip;
        audioSource.Play();
    }
}
