// Stand-ins for the native device bridges (Android tools, the iOS audio player, the iOS store, iOS permission requests): components the game adds; the music library is a folder, the native player plays through the engine's audio, the store answers unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>A native bridge receives the device's messages by object name, so it lives across scenes.</summary>
public class DeviceBridge : MonoBehaviour
{
    protected virtual void Awake() { DontDestroyOnLoad(gameObject); }
}

/// <summary>A hidden object that lives across scenes: the stand-ins' next-frame answers and the native players' sources.</summary>
internal sealed class PluginHost : MonoBehaviour
{
    static PluginHost host;
    static int checkedFrame = -1;
    internal readonly Dictionary<int, IOSAudioPlayerManager.NativePlayer> players = new Dictionary<int, IOSAudioPlayerManager.NativePlayer>();

    /// <summary>The live host; made again after the engine was reset for a new start.</summary>
    internal static PluginHost Get()
    {
        if (host != null && Time.frameCount != checkedFrame && (Time.frameCount < checkedFrame || !Runtime.LiveObjects().Contains(host.gameObject))) host = null;
        checkedFrame = Time.frameCount;
        if (host == null)
        {
            var go = new GameObject("PluginHost") { hideFlags = HideFlags.HideAndDontSave };
            DontDestroyOnLoad(go);
            host = go.AddComponent<PluginHost>();
        }
        return host;
    }

    /// <summary>Runs an answer on the next frame, as a native callback arrives.</summary>
    internal static void Later(Action answer) { Get().StartCoroutine(NextFrame(answer)); }
    static IEnumerator NextFrame(Action answer) { yield return null; answer(); }

    void Update() { IOSAudioPlayerManager.Poll(players); }
}

/// <summary>Calls into the game's own assembly by name (the plugins are built before it).</summary>
internal static class GameCode
{
    internal static Type Find(string typeName)
    {
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            var t = asm.GetType(typeName, false);
            if (t != null) return t;
        }
        return null;
    }

    internal static object Call(string typeName, string method, Type[] types, params object[] args)
    {
        var m = Find(typeName)?.GetMethod(method, BindingFlags.Public | BindingFlags.Static, null, types, null);
        if (m == null) throw new MissingMethodException(typeName, method);
        try { return m.Invoke(null, args); }
        catch (TargetInvocationException e) { throw e.InnerException ?? e; }
    }

    /// <summary>Sets a static field or settable property of a game class, if it has one of that type.</summary>
    internal static void Set(Type type, string name, object value)
    {
        if (type == null) return;
        var f = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
        if (f != null && !f.IsInitOnly && f.FieldType.IsInstanceOfType(value)) { f.SetValue(null, value); return; }
        var p = type.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
        if (p != null && p.CanWrite && p.PropertyType.IsInstanceOfType(value)) p.SetValue(null, value);
    }
}

/// <summary>
/// The Android tools: the device music library, read from the folder <see cref="MusicDir"/>.
/// Layout: MusicDir/&lt;album or folder&gt;/&lt;song&gt;.mp3|.wav (a song two levels down, MusicDir/&lt;artist&gt;/&lt;album&gt;/&lt;song&gt;, takes the upper folder as its artist;
/// a file named "Artist - Title" names both). An album's picture is a blank texture when its folder holds an image file.
/// The library lists are also handed to the game's SongLibrary (AlbumLib, AlbumLibSongCount, FolderLib, FolderLibSongCount, AlbumLibTexture, isGetAlbumLibTexture, isGetAlbum, isGetFolder) when it has such members.
/// </summary>
public class AndroidToolManager : DeviceBridge
{
    /// <summary>The music folder: the environment variable GAME_MUSIC_DIR, else persistentDataPath/Music.</summary>
    public static string MusicDir
    {
        get
        {
            string env = Environment.GetEnvironmentVariable("GAME_MUSIC_DIR");
            return string.IsNullOrEmpty(env) ? Path.Combine(Application.persistentDataPath, "Music") : env;
        }
    }

    /// <summary>Messages from the device (a missing music folder).</summary>
    public static event Action<string> OnMessageEvent;
    /// <summary>The device's back key: raised by nothing here, the engine's Escape key reaches the scripts itself.</summary>
    public static event Action OnBackKeyDownEvent;
    public static event Action<float> OnGetSongLibProgress;
    public static event Action OnGetSongLibEnd;
    public static event Action<float> OnGetSongProgress;
    public static event Action OnGetSongEnd;
    public static event Action OnGetAlbumPicEnd;

    public static List<string> AlbumLib = new List<string>();
    public static List<int> AlbumLibSongCount = new List<int>();
    public static List<string> FolderLib = new List<string>();
    public static List<int> FolderLibSongCount = new List<int>();
    public static List<Texture2D> AlbumLibTexture = new List<Texture2D>();
    public static List<bool> isGetAlbumLibTexture = new List<bool>();
    public static bool isGetAlbum, isGetFolder;
    /// <summary>The folders behind FolderLib, in the same order.</summary>
    public static List<string> FolderPaths = new List<string>();

    /// <summary>The last song list asked for (album, folder or search).</summary>
    public List<SongTrack> SongTracks = new List<SongTrack>();

    static string scannedDir;
    static readonly string[] SongTypes = { ".mp3", ".wav" };
    static readonly string[] PictureTypes = { ".jpg", ".jpeg", ".png" };

    protected override void Awake()
    {
        base.Awake();
        if (scannedDir != MusicDir) { ClearLibrary(); scannedDir = MusicDir; }
    }

    class Song { public string Path, Title, Artist, Album, Folder; }

    static List<Song> Scan()
    {
        string root = MusicDir;
        var songs = new List<Song>();
        if (!Directory.Exists(root)) { OnMessageEvent?.Invoke("Music folder not found: " + root); return songs; }
        foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
        {
            if (!SongTypes.Contains(Path.GetExtension(file).ToLowerInvariant())) continue;
            string dir = Path.GetDirectoryName(file);
            string rel = Path.GetRelativePath(root, dir);
            string[] parts = rel == "." ? new string[0] : rel.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var s = new Song { Path = file, Folder = dir, Title = Path.GetFileNameWithoutExtension(file) };
            s.Album = parts.Length > 0 ? parts[parts.Length - 1] : "";
            s.Artist = parts.Length > 1 ? parts[parts.Length - 2] : "<unknown>";
            int dash = s.Title.IndexOf(" - ", StringComparison.Ordinal);
            if (dash > 0) { s.Artist = s.Title.Substring(0, dash).Trim(); s.Title = s.Title.Substring(dash + 3).Trim(); }
            songs.Add(s);
        }
        return songs;
    }

    static void ClearLibrary()
    {
        AlbumLib.Clear(); AlbumLibSongCount.Clear(); AlbumLibTexture.Clear(); isGetAlbumLibTexture.Clear();
        FolderLib.Clear(); FolderLibSongCount.Clear(); FolderPaths.Clear();
        isGetAlbum = isGetFolder = false;
        PushToGame();
    }

    /// <summary>Hands the lists to the game's SongLibrary, as the native side fills it.</summary>
    static void PushToGame()
    {
        var lib = GameCode.Find("SongLibrary");
        GameCode.Set(lib, "AlbumLib", AlbumLib);
        GameCode.Set(lib, "AlbumLibSongCount", AlbumLibSongCount);
        GameCode.Set(lib, "FolderLib", FolderLib);
        GameCode.Set(lib, "FolderLibSongCount", FolderLibSongCount);
        GameCode.Set(lib, "AlbumLibTexture", AlbumLibTexture);
        GameCode.Set(lib, "isGetAlbumLibTexture", isGetAlbumLibTexture);
        GameCode.Set(lib, "isGetAlbum", isGetAlbum);
        GameCode.Set(lib, "isGetFolder", isGetFolder);
    }

    /// <summary>Reads the albums (the folders that hold songs, by name) and raises the library progress and end events.</summary>
    public IEnumerator GetAlbumList()
    {
        OnGetSongLibProgress?.Invoke(0f);
        yield return null;
        var albums = Scan().Where(s => s.Album.Length > 0).GroupBy(s => s.Album, StringComparer.OrdinalIgnoreCase).OrderBy(g => g.Key, StringComparer.OrdinalIgnoreCase).ToList();
        AlbumLib.Clear(); AlbumLibSongCount.Clear(); AlbumLibTexture.Clear(); isGetAlbumLibTexture.Clear();
        foreach (var g in albums)
        {
            AlbumLib.Add(g.Key); AlbumLibSongCount.Add(g.Count()); AlbumLibTexture.Add(null); isGetAlbumLibTexture.Add(false);
        }
        isGetAlbum = true;
        scannedDir = MusicDir;
        PushToGame();
        OnGetSongLibProgress?.Invoke(100f);
        yield return null;
        OnGetSongLibEnd?.Invoke();
    }

    /// <summary>Reads the folders that hold songs and raises the library progress and end events.</summary>
    public IEnumerator GetFolderList()
    {
        OnGetSongLibProgress?.Invoke(0f);
        yield return null;
        var folders = Scan().GroupBy(s => s.Folder).OrderBy(g => g.Key, StringComparer.OrdinalIgnoreCase).ToList();
        FolderLib.Clear(); FolderLibSongCount.Clear(); FolderPaths.Clear();
        foreach (var g in folders)
        {
            FolderLib.Add(Path.GetFileName(g.Key.TrimEnd(Path.DirectorySeparatorChar))); FolderLibSongCount.Add(g.Count()); FolderPaths.Add(g.Key);
        }
        isGetFolder = true;
        scannedDir = MusicDir;
        PushToGame();
        OnGetSongLibProgress?.Invoke(100f);
        yield return null;
        OnGetSongLibEnd?.Invoke();
    }

    /// <summary>The songs of an album at least minLength seconds long, into SongTracks.</summary>
    public IEnumerator GetAlbumSongList(float minLength, int albumId)
    {
        string album = albumId >= 0 && albumId < AlbumLib.Count ? AlbumLib[albumId] : null;
        return ListSongs(minLength, s => album != null && string.Equals(s.Album, album, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>The songs of a folder at least minLength seconds long, into SongTracks.</summary>
    public IEnumerator GetFolderSongList(float minLength, int folderId)
    {
        string folder = folderId >= 0 && folderId < FolderPaths.Count ? FolderPaths[folderId] : null;
        return ListSongs(minLength, s => s.Folder == folder);
    }

    /// <summary>The songs whose title, artist, album or file name holds the text, at least minLength seconds long, into SongTracks.</summary>
    public IEnumerator GetSearchSongList(float minLength, string text)
    {
        string t = (text ?? "").Trim();
        return ListSongs(minLength, s => t.Length > 0 && new[] { s.Title, s.Artist, s.Album, Path.GetFileName(s.Path) }.Any(x => x.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0));
    }

    IEnumerator ListSongs(float minLength, Func<Song, bool> pick)
    {
        OnGetSongProgress?.Invoke(0f);
        yield return null;
        var found = Scan().Where(pick).ToList();
        var tracks = new List<SongTrack>();
        for (int i = 0; i < found.Count; i++)
        {
            var s = found[i];
            float length = SongTrack.LengthOf(s.Path);
            if (length >= minLength)
                tracks.Add(new SongTrack { Songname = s.Title, Artist = s.Artist, Album = s.Album, Url = s.Path, SongTime = length, AlbumTextureId = AlbumIndex(s.Album) });
            OnGetSongProgress?.Invoke((i + 1) * 100f / found.Count);
            yield return null;
        }
        SongTracks.Clear();
        SongTracks.AddRange(tracks);
        OnGetSongEnd?.Invoke();
    }

    static int AlbumIndex(string album)
    {
        return album.Length == 0 ? -1 : AlbumLib.FindIndex(a => string.Equals(a, album, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Loads an album's picture: a blank texture when the album's folder holds an image file, else none.</summary>
    public IEnumerator GetAlbumTexture(int albumId)
    {
        if (albumId < 0 || albumId >= AlbumLib.Count) yield break;
        if (!isGetAlbumLibTexture[albumId])
        {
            string album = AlbumLib[albumId];
            string picture = Scan().Where(s => string.Equals(s.Album, album, StringComparison.OrdinalIgnoreCase)).Select(s => s.Folder).Distinct()
                .SelectMany(d => Directory.GetFiles(d)).FirstOrDefault(f => PictureTypes.Contains(Path.GetExtension(f).ToLowerInvariant()));
            AlbumLibTexture[albumId] = picture == null ? null : new Texture2D(128, 128) { name = Path.GetFileNameWithoutExtension(picture) };
            isGetAlbumLibTexture[albumId] = true;
        }
        yield return null;
    }

    /// <summary>Loads an album's picture, then raises OnGetAlbumPicEnd.</summary>
    public IEnumerator GetAlbumTexture_Event(int albumId)
    {
        yield return GetAlbumTexture(albumId);
        OnGetAlbumPicEnd?.Invoke();
    }
}

/// <summary>
/// The iOS native audio player: players by id (-1 the basic player, used when no id is given; 0 and 1 the others), each playing through an engine
/// AudioSource on a hidden object. OnFinishPlaying(id) is raised when a player reaches the end of its song.
/// </summary>
public class IOSAudioPlayerManager : DeviceBridge
{
    public static event Action<string> OnFinishPlaying;

    internal class NativePlayer { public AudioSource Source; public bool Playing; }

    static string cachedPath;
    static DateTime cachedStamp;
    static AudioClip cachedClip;

    internal static NativePlayer Player(int id)
    {
        var host = PluginHost.Get();
        if (!host.players.TryGetValue(id, out var p))
        {
            var src = host.gameObject.AddComponent<AudioSource>();
            src.playOnAwake = false;
            host.players[id] = p = new NativePlayer { Source = src };
        }
        return p;
    }

    internal static void Poll(Dictionary<int, NativePlayer> players)
    {
        foreach (var kv in players.ToArray())
            if (kv.Value.Playing && !IsPlaying(kv.Value.Source))
            {
                kv.Value.Playing = false;
                OnFinishPlaying?.Invoke(kv.Key.ToString());
            }
    }

    /// <summary>A source's playing state, brought up to the game time first (the engine advances a source when its time is read).</summary>
    internal static bool IsPlaying(AudioSource source) { float unused = source.time; return source.isPlaying; }

    static AudioClip Load(string path)
    {
        string full = Path.GetFullPath(path);
        var stamp = File.GetLastWriteTimeUtc(full);
        if (cachedPath != full || cachedStamp != stamp || cachedClip == null)
        {
            var clip = AudioClip.FromFile(full);
            if (clip.samples == 0) throw new InvalidDataException("not a playable song: " + path);
            cachedPath = full; cachedStamp = stamp; cachedClip = clip;
        }
        return cachedClip;
    }

    public static void _InputSongPath(string path) { _InputSongPath(path, -1); }
    /// <summary>Loads a song file into a player (stopped, at 0).</summary>
    public static void _InputSongPath(string path, int id)
    {
        var p = Player(id);
        p.Source.clip = Load(path);
        p.Playing = false;
    }

    public static void _SetVolume(float volume) { _SetVolume(volume, -1); }
    public static void _SetVolume(float volume, int id) { Player(id).Source.volume = Mathf.Clamp01(volume); }
    public static void _SetRate(float rate) { _SetRate(rate, -1); }
    public static void _SetRate(float rate, int id) { Player(id).Source.pitch = rate; }
    public static void _SetCurrentTime(float time) { _SetCurrentTime(time, -1); }
    public static void _SetCurrentTime(float time, int id) { Player(id).Source.time = time; }

    public static void _Play() { _Play(-1); }
    public static void _Play(int id)
    {
        var p = Player(id);
        if (p.Source.clip == null) return;
        p.Source.Play();
        p.Playing = true;
    }
    public static void _Pause() { _Pause(-1); }
    public static void _Pause(int id) { var p = Player(id); p.Source.Pause(); p.Playing = false; }
    public static void _Stop() { _Stop(-1); }
    public static void _Stop(int id) { var p = Player(id); p.Source.Stop(); p.Playing = false; }

    public static bool _playing() { return _playing(-1); }
    public static bool _playing(int id) { return IsPlaying(Player(id).Source); }
    public static float _duration() { return _duration(-1); }
    public static float _duration(int id) { var c = Player(id).Source.clip; return c != null ? c.length : 0f; }
    public static float _currentTime() { return _currentTime(-1); }
    public static float _currentTime(int id) { return Player(id).Source.time; }

    /// <summary>Stops the basic player and lets its song go.</summary>
    public static void _CloseBasicPlayer() { Close(-1); }
    /// <summary>Stops every player and lets their songs go.</summary>
    public static void _CloseAllAudioPlayer()
    {
        foreach (var id in PluginHost.Get().players.Keys.ToArray()) Close(id);
    }
    static void Close(int id) { var p = Player(id); p.Source.Stop(); p.Source.clip = null; p.Playing = false; }

    public static IEnumerator VolumeTo(float volume, float time) { return VolumeTo(volume, time, -1); }
    /// <summary>Moves a player's volume to the value over the time (game time).</summary>
    public static IEnumerator VolumeTo(float volume, float time, int id)
    {
        var src = Player(id).Source;
        float from = src.volume, t = 0f;
        while (t < time)
        {
            src.volume = Mathf.Lerp(from, volume, t / time);
            yield return null;
            t += Time.deltaTime;
        }
        src.volume = Mathf.Clamp01(volume);
    }
    /// <summary>Fades the basic player's volume down to the value over the time.</summary>
    public static IEnumerator VolumeFadeOut(float volume, float time) { return VolumeTo(volume, time, -1); }
}

/// <summary>
/// The iOS store: no purchase is ever paid. A purchase answers <see cref="PurchaseAnswer"/> (false: failed or cancelled) unless a test's own call sets it;
/// a restore finds nothing. The scripts add the component but call nothing on it today.
/// </summary>
public class IOSStoreManager : DeviceBridge
{
    /// <summary>Test hook: the answer to every purchase. False (unpaid) unless a test sets it.</summary>
    public static bool PurchaseAnswer = false;

    public static void BuyProduct(string productId, Action<bool> callback) { callback?.Invoke(PurchaseAnswer); }
    public static void RestorePurchases(Action<string[]> callback) { callback?.Invoke(new string[0]); }
}

/// <summary>iOS permission requests: the scripts add the component and ask nothing of it.</summary>
public class IOSRequestAuthorization : DeviceBridge { }
