// The Player's start and command loop (see README: options and commands).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GamePlayer
{
    /// <summary>
    /// Returns 2 for an unknown option or a scene that will not load, and 0 once input ends or a
    /// quit is requested.
    /// </summary>
    public static int Run(string[] args, TextReader input, TextWriter output)
    {
        string scene = "Logo";
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                // Each option that takes a value reads the next argument through ++i, so the loop
                // skips over it.
                case "--data": Application.persistentDataPath = Path.GetFullPath(args[++i]); break;
                case "--platform": Application.platform = Enum.Parse<RuntimePlatform>(args[++i], true); break;
                case "--language": Application.systemLanguage = Enum.Parse<SystemLanguage>(args[++i], true); break;
                // Takes two values, width then height; for example, "--screen 1280 720".
                case "--screen": Screen.width = int.Parse(args[++i]); Screen.height = int.Parse(args[++i]); break;
                case "--scene": scene = args[++i]; break;
                default: output.WriteLine("unknown option: " + args[i]); return 2;
            }
        }
        // The data folder is created even when --data was not given, before Runtime is reset and
        // any scene loads.
        Directory.CreateDirectory(Application.persistentDataPath);
        Runtime.Reset();
        Runtime.Output = output;
        Runtime.SceneBuilder = Scenes.Build;
        Runtime.PrefabProvider = Prefabs.Load;
        SceneManager.BuildScenes.Clear();
        SceneManager.BuildScenes.AddRange(Scenes.Names);
        // Only AudioGame_ scenes get Prepare's game data before they load.
        if (scene.StartsWith("AudioGame_")) Prepare(scene);
        if (!Runtime.LoadSceneNow(scene)) { output.WriteLine("no scene: " + scene); return 2; }

        string line;
        // QuitRequested is checked before each read, so lines after a quit command are never read.
        while (!Runtime.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // A failing command prints "error:" with its message, and the loop goes on to the next
            // line.
            try { Command(line, output); }
            catch (Exception e) { output.WriteLine("error: " + e.Message); }
        }
        // Quit runs once, either from a quit command or here at the end of input.
        if (!Runtime.QuitRequested) Runtime.Quit();
        output.Flush();
        return 0;
    }

    /// <summary>
    /// A --scene start of a game or editor scene: what a user's path holds when the scene loads. The game's data as Logo and
    /// TitleScreen load it; for a game scene with no song chosen, the song SelectSong's Play would hand on (the first own
    /// song, else built-in song 0, as the chapter map's boss elf chooses).
    /// </summary>
    static void Prepare(string scene)
    {
        GameDate.DateInitialLoad();
        // Game data loads for every AudioGame_ scene, but a song is chosen only for AudioGame_0
        // scenes that have no clip yet.
        if (!scene.StartsWith("AudioGame_0") || GameDate.AudioBGClip != null) return;
        GameDate.CalActiveSongID();
        // With ActiveSongID [4, 7], UseBasicSong is false, SongID is 4, and the clip is read from
        // the file of SongDates[4].
        GameDate.UseBasicSong = GameDate.ActiveSongID.Count == 0;
        GameDate.SongID = GameDate.UseBasicSong ? 0 : GameDate.ActiveSongID[0];
        if (GameDate.UseBasicSong)
        {
            var song = GameDate.BasicSongDates[0];
            (GameDate.AudioName, GameDate.AudioPath, GameDate.BPM) = (song.SongName, song.SongPath, song.BPM);
            // Built-in songs load through Resources; own songs load from their file path.
            GameDate.AudioBGClip = Resources.Load<AudioClip>(song.SongPath);
        }
        else
        {
            var song = GameDate.SongDates[GameDate.SongID];
            (GameDate.AudioName, GameDate.AudioPath, GameDate.BPM) = (song.SongName, song.SongPath, song.BPM);
            GameDate.AudioBGClip = AudioClip.FromFile(song.SongPath);
        }
        GameDate.SongLength = GameDate.AudioBGClip.length;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same way whatever the system's number format.
    /// </summary>
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Command(string line, TextWriter output)
    {
        // The verb ends at the first space. For "tap  100 200", rest is "100 200" and words is
        // ["100", "200"], because empty entries are dropped.
        int sp = line.IndexOf(' ');
        string verb = sp < 0 ? line : line.Substring(0, sp);
        string rest = sp < 0 ? string.Empty : line.Substring(sp + 1).Trim();
        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (verb)
        {
            case "wait": Runtime.Run(Num(rest)); break;
            case "click": Click(rest, output); break;
            // Tap is a press and a release, with Runtime.Frame after each; press, move and release
            // are separate commands so a drag can span several lines.
            case "tap": Input.Press(new Vector2(Num(words[0]), Num(words[1]))); Runtime.Frame(); Input.Release(); Runtime.Frame(); break;
            case "press": Input.Press(new Vector2(Num(words[0]), Num(words[1]))); Runtime.Frame(); break;
            case "move": Input.Move(new Vector2(Num(words[0]), Num(words[1]))); Runtime.Frame(); break;
            case "release": Input.Release(); Runtime.Frame(); break;
            case "key":
                // "key LeftControl+Z" puts both keys down, calls Runtime.Frame, then lifts both
                // and calls it again; key names ignore case.
                var keys = Array.ConvertAll(rest.Split('+'), k => Enum.Parse<KeyCode>(k.Trim(), true));   // X+C: pressed together
                foreach (var k in keys) Input.KeyDown(k);
                Runtime.Frame();
                foreach (var k in keys) Input.KeyUp(k);
                Runtime.Frame();
                break;
            case "wheel": Input.mouseScrollDelta = new Vector2(0, Num(rest)); Runtime.Frame(); break;
            case "gui": GUI.PressNext(rest); Runtime.Frame(); break;
            case "input":
                int cut = rest.IndexOf(' ');
                // The first word is the path and the rest is the text, spaces included: "input
                // Form/Name hello world" types "hello world".
                Type(cut < 0 ? rest : rest.Substring(0, cut), cut < 0 ? string.Empty : rest.Substring(cut + 1));
                break;
            case "slide": Slide(words[0], Num(words[1]), output); break;
            case "show": Show(output); break;
            case "quit": Runtime.Quit(); break;
            default: output.WriteLine("unknown command: " + verb); break;
        }
    }

    /// <summary>The active object at the path; `path#N` is the N-th of several such objects (as `show` numbers them).</summary>
    static GameObject FindActive(string path)
    {
        // "Button#2" is the second matching active object in LiveObjects order. Because of the
        // hash > 0 test, a path that starts with # is never split.
        int n = 1, hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out n)) path = path.Substring(0, hash);
        else n = 1;
        return Runtime.LiveObjects().Where(g => g.activeInHierarchy && Runtime.Matches(g, path)).Skip(n - 1).FirstOrDefault();
    }

    /// <summary>The object's path for `show`, with `#N` when it is the N-th active object of that path.</summary>
    static string Numbered(GameObject go, Dictionary<GameObject, string> names)
    {
        // The first call names every active object at once and fills the shared dictionary, so
        // later calls in the same show are lookups.
        if (names.TryGetValue(go, out var name)) return name;
        var counts = new Dictionary<string, int>();
        foreach (var g in Runtime.LiveObjects().Where(g => g.activeInHierarchy))
        {
            string path = Runtime.PathOf(g);
            counts[path] = counts.TryGetValue(path, out int c) ? c + 1 : 1;
            // The first object with a path keeps the plain path; the second becomes path#2,
            // matching what FindActive accepts.
            names[g] = counts[path] > 1 ? path + "#" + counts[path] : path;
        }
        // An object left out of the active list falls back to its plain path.
        return names.TryGetValue(go, out name) ? name : Runtime.PathOf(go);
    }

    /// <summary>
    /// Click sends these messages in this order: down, up-as-button, up.
    /// </summary>
    static readonly string[] mouseMessages = { "OnMouseDown", "OnMouseUpAsButton", "OnMouseUp" };

    static bool Clickable(GameObject go)
    {
        var s = go.GetComponent<Selectable>();
        // A Selectable decides by its interactable state alone; colliders and scripts are not
        // checked.
        if (s != null) return s.IsInteractable();
        // mouse messages come through a collider: one that is switched off takes no tap (one with none is the builder's shorthand)
        var colliders = go.GetComponents<Collider>();
        if (colliders.Length > 0 && colliders.All(c => !c.enabled)) return false;
        // Otherwise the object needs an active, enabled script that takes a pointer click or
        // press, or has one of the mouse messages.
        return go.GetComponents<MonoBehaviour>().Any(m => m.isActiveAndEnabled
            && (m is IPointerClickHandler || m is IPointerDownHandler || mouseMessages.Any(n => Runtime.Has(m, n))));
    }

    /// <summary>A tap on the object: the mouse messages to its scripts, then the pointer events a uGUI click sends.</summary>
    static void Click(string path, TextWriter output)
    {
        var go = FindActive(path);
        if (go == null || !Clickable(go)) { output.WriteLine("nothing to click: " + path); return; }
        // The loop goes message by message, so every script gets OnMouseDown before any script
        // gets OnMouseUpAsButton.
        foreach (var name in mouseMessages)
            foreach (var mb in go.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled && Runtime.Has(mb, name)) Runtime.Call(mb, name, null, true);
        // One event object is shared by down, up and click, and its position is the current mouse
        // position, not the object's.
        var data = new PointerEventData(EventSystem.current) { pointerPress = go, position = Input.mousePosition };
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
        Runtime.Frame();
    }

    /// <summary>Types into the InputField at the path and ends the edit; with no such field (e.g. `input gui TEXT`), the next IMGUI text field gets the text.</summary>
    static void Type(string path, string text)
    {
        // When the path matches nothing, or an object with no InputField, the text goes to the
        // next IMGUI text field.
        var field = FindActive(path)?.GetComponent<InputField>();
        if (field != null)
        {
            field.text = text;
            // Invoking onEndEdit runs the listeners a finished edit would run, with the text just
            // set.
            field.onEndEdit.Invoke(field.text);
        }
        else GUI.TypeNext(text);
        Runtime.Frame();
    }

    static void Slide(string path, float value, TextWriter output)
    {
        var slider = FindActive(path)?.GetComponent<Slider>();
        // A missing slider is reported and no frame runs.
        if (slider == null) { output.WriteLine("no slider: " + path); return; }
        slider.value = value;
        Runtime.Frame();
    }

    static void Show(TextWriter output)
    {
        output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        // The same active list drives both passes, and names is shared between them so the
        // numbering is worked out once.
        var active = Runtime.LiveObjects().Where(g => g.activeInHierarchy).ToList();
        var names = new Dictionary<GameObject, string>();
        foreach (var go in active)
        {
            foreach (var t in go.GetComponents<Text>())
                if (t.enabled && !string.IsNullOrEmpty(t.text)) output.WriteLine(Numbered(go, names) + ": " + t.text);
            foreach (var t in go.GetComponents<GUIText>())
                if (t.enabled && !string.IsNullOrEmpty(t.text)) output.WriteLine(Numbered(go, names) + ": " + t.text);
            foreach (var t in go.GetComponents<TextMesh>())
                if (!string.IsNullOrEmpty(t.text)) output.WriteLine(Numbered(go, names) + ": " + t.text);
            foreach (var f in go.GetComponents<InputField>())
                output.WriteLine(Numbered(go, names) + ": [" + f.text + "]");
            foreach (var n in go.GetComponents<UINumber>())
                output.WriteLine(Numbered(go, names) + ": #" + (n.StringValue.Length > 0 ? n.StringValue : n.intValue.ToString()));
        }
        // IMGUI lines come after all object texts, and clickable objects are listed last.
        foreach (var s in GUI.Drawn) output.WriteLine("gui: " + s);
        foreach (var go in active)
            if (Clickable(go)) output.WriteLine("click: " + Numbered(go, names));
    }
}
