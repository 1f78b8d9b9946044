// Stand-in for the iTween plugin (the game's modified copy): tweens run on the engine stand-in's game time.
// Each tween is an iTween component on its target, advanced in Update by Time.deltaTime (Time.unscaledDeltaTime with
// "ignoretimescale"), after its "delay"; it removes itself when done unless it loops. Timing: the component added in
// frame F first moves in frame F+1, and each frame first advances the time and then applies it, so a 1 s linear tween is
// half-way after 30 frames and lands exactly on its end value (and fires "oncomplete") in frame 60.
// Loops: "loop" restarts from the start, "pingPong" runs the same curve backwards; each leg waits "delay" again, fires
// "onstart" at its start and "oncomplete" at its end (as iTween does).
// Hash keys are case-insensitive (lowered) and int/double values are taken as float, as iTween's argument cleaning does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    /// <summary>The texture the game sets before a camera fade (the game's own addition to iTween).</summary>
    public static Texture2D _cameraTexture;
    /// <summary>The full-screen fade object made by CameraFadeAdd.</summary>
    public static GameObject cameraFade;
    static readonly List<iTween> tweens = new List<iTween>();

    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic, punch,
        /// <summary>The game's button release: rushes 20% past the target by mid-time, then settles back onto it.</summary>
        easeClick1,
        /// <summary>The game's button release: first dips 20% back away from the target (first 30% of the time), then eases out onto it.</summary>
        easeClick2,
    }
    public enum LoopType { none, loop, pingPong }

    // what iTween shows of a running tween
    public string id, type, method, _name;
    public EaseType easeType;
    public LoopType loopType;
    public float time, delay;
    public bool isRunning, isPaused;

    Hashtable args;
    Action<float, float> apply;   // (eased fraction, raw fraction)
    object value;                 // ValueTo's current value
    float runningTime, delayLeft;
    bool reverse, legStarted, generated, stopped, ignoreTimeScale, isChild;

    // ---------------- arguments ----------------

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
        var h = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2) h.Add(args[i], args[i + 1]);
        return h;
    }

    static Hashtable Clean(Hashtable source)
    {
        var h = new Hashtable();
        if (source == null) return h;
        foreach (DictionaryEntry e in source)
        {
            object v = e.Value is int || e.Value is double || e.Value is long || e.Value is decimal ? Convert.ToSingle(e.Value) : e.Value;
            h[e.Key is string s ? s.ToLowerInvariant() : e.Key] = v;
        }
        return h;
    }

    static bool Has(Hashtable a, string k) { return a.ContainsKey(k) && a[k] != null; }
    static float F(Hashtable a, string k, float def) { return Has(a, k) ? Convert.ToSingle(a[k]) : def; }
    static bool B(Hashtable a, string k, bool def) { return Has(a, k) ? Convert.ToBoolean(a[k]) : def; }
    static Vector3 V(object o)
    {
        switch (o)
        {
            case Vector3 v: return v;
            case Vector2 v: return new Vector3(v.x, v.y, 0);
            default: return Vector3.zero;
        }
    }
    // the key's Vector3, else the current value with "x"/"y"/"z" put in (added when add is true)
    static Vector3 VectorArg(Hashtable a, string key, Vector3 current, bool add)
    {
        if (Has(a, key)) return add ? current + V(a[key]) : V(a[key]);
        Vector3 v = current;
        if (Has(a, "x")) v.x = add ? v.x + F(a, "x", 0) : F(a, "x", 0);
        if (Has(a, "y")) v.y = add ? v.y + F(a, "y", 0) : F(a, "y", 0);
        if (Has(a, "z")) v.z = add ? v.z + F(a, "z", 0) : F(a, "z", 0);
        return v;
    }
    static Space SpaceArg(Hashtable a) { return Has(a, "space") && a["space"] is Space s ? s : Space.Self; }

    static iTween Launch(GameObject target, Hashtable a, string type, string method)
    {
        if (target == null) return null;
        var t = target.AddComponent<iTween>();
        t.args = a;
        t.type = type;
        t.method = method;
        t.id = Guid.NewGuid().ToString();
        t._name = Has(a, "name") ? a["name"].ToString() : null;
        t.time = F(a, "time", 1f);
        t.delay = F(a, "delay", 0f);
        t.delayLeft = t.delay;
        t.ignoreTimeScale = B(a, "ignoretimescale", false);
        t.isChild = B(a, "ischild", false);
        t.easeType = ParseEase(Has(a, "easetype") ? a["easetype"] : type == "audio" ? EaseType.linear : EaseType.easeOutExpo);
        t.loopType = ParseLoop(Has(a, "looptype") ? a["looptype"] : LoopType.none);
        tweens.Add(t);
        return t;
    }

    static EaseType ParseEase(object o)
    {
        if (o is EaseType e) return e;
        if (Enum.TryParse(o.ToString(), true, out EaseType p)) return p;
        Debug.LogWarning("iTween: Unsupported easeType supplied! Default will be used.");
        return EaseType.easeOutExpo;
    }
    static LoopType ParseLoop(object o)
    {
        if (o is LoopType l) return l;
        if (Enum.TryParse(o.ToString(), true, out LoopType p)) return p;
        Debug.LogWarning("iTween: Unsupported loopType supplied! Default will be used.");
        return LoopType.none;
    }

    // ---------------- move ----------------

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        if (Has(args, "position") && args["position"] is Transform tr) args["position"] = tr.position;
        Launch(target, args, "move", "to");
    }
    public static void MoveFrom(GameObject target, Vector3 position, float time) { MoveFrom(target, Hash("position", position, "time", time)); }
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        if (target == null) return;
        args = Clean(args);
        if (Has(args, "position") && args["position"] is Transform tr) args["position"] = tr.position;
        bool local = B(args, "islocal", false);
        Transform t = target.transform;
        Vector3 original = local ? t.localPosition : t.position;
        Vector3 from = VectorArg(args, "position", original, false);
        if (local) t.localPosition = from; else t.position = from;
        args.Remove("x"); args.Remove("y"); args.Remove("z");
        args["position"] = original;
        Launch(target, args, "move", "to");
    }
    public static void MoveAdd(GameObject target, Vector3 amount, float time) { MoveAdd(target, Hash("amount", amount, "time", time)); }
    public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, Clean(args), "move", "add"); }
    public static void MoveBy(GameObject target, Vector3 amount, float time) { MoveBy(target, Hash("amount", amount, "time", time)); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Clean(args), "move", "by"); }

    // ---------------- scale ----------------

    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        if (Has(args, "scale") && args["scale"] is Transform tr) args["scale"] = tr.localScale;
        Launch(target, args, "scale", "to");
    }
    public static void ScaleFrom(GameObject target, Vector3 scale, float time) { ScaleFrom(target, Hash("scale", scale, "time", time)); }
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        if (target == null) return;
        args = Clean(args);
        if (Has(args, "scale") && args["scale"] is Transform tr) args["scale"] = tr.localScale;
        Vector3 original = target.transform.localScale;
        target.transform.localScale = VectorArg(args, "scale", original, false);
        args.Remove("x"); args.Remove("y"); args.Remove("z");
        args["scale"] = original;
        Launch(target, args, "scale", "to");
    }
    public static void ScaleAdd(GameObject target, Vector3 amount, float time) { ScaleAdd(target, Hash("amount", amount, "time", time)); }
    public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, Clean(args), "scale", "add"); }
    public static void ScaleBy(GameObject target, Vector3 amount, float time) { ScaleBy(target, Hash("amount", amount, "time", time)); }
    public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, Clean(args), "scale", "by"); }

    // ---------------- rotate ----------------

    public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
    public static void RotateTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        if (Has(args, "rotation") && args["rotation"] is Transform tr) args["rotation"] = tr.eulerAngles;
        Launch(target, args, "rotate", "to");
    }
    public static void RotateFrom(GameObject target, Vector3 rotation, float time) { RotateFrom(target, Hash("rotation", rotation, "time", time)); }
    public static void RotateFrom(GameObject target, Hashtable args)
    {
        if (target == null) return;
        args = Clean(args);
        if (Has(args, "rotation") && args["rotation"] is Transform tr) args["rotation"] = tr.eulerAngles;
        bool local = B(args, "islocal", false);
        Transform t = target.transform;
        Vector3 original = local ? t.localEulerAngles : t.eulerAngles;
        Vector3 from = VectorArg(args, "rotation", original, false);
        if (local) t.localEulerAngles = from; else t.eulerAngles = from;
        args.Remove("x"); args.Remove("y"); args.Remove("z");
        args["rotation"] = original;
        Launch(target, args, "rotate", "to");
    }
    public static void RotateAdd(GameObject target, Vector3 amount, float time) { RotateAdd(target, Hash("amount", amount, "time", time)); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, Clean(args), "rotate", "add"); }
    /// <summary>"amount" in whole turns (1 = 360 degrees), as iTween's RotateBy.</summary>
    public static void RotateBy(GameObject target, Vector3 amount, float time) { RotateBy(target, Hash("amount", amount, "time", time)); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Clean(args), "rotate", "by"); }

    // ---------------- shake ----------------

    public static void ShakePosition(GameObject target, Vector3 amount, float time) { ShakePosition(target, Hash("amount", amount, "time", time)); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, Clean(args), "shake", "position"); }
    public static void ShakeRotation(GameObject target, Vector3 amount, float time) { ShakeRotation(target, Hash("amount", amount, "time", time)); }
    public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, Clean(args), "shake", "rotation"); }
    public static void ShakeScale(GameObject target, Vector3 amount, float time) { ShakeScale(target, Hash("amount", amount, "time", time)); }
    public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, Clean(args), "shake", "scale"); }

    // ---------------- value, audio ----------------

    /// <summary>Tweens "from" to "to" (float, Vector2, Vector3, Color or Rect) and sends each value to "onupdate".</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        if (!Has(args, "onupdate") || !args.ContainsKey("from") || !args.ContainsKey("to"))
        {
            Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
            return;
        }
        Launch(target, args, "value", "to");
    }

    public static void AudioTo(GameObject target, float volume, float pitch, float time) { AudioTo(target, Hash("volume", volume, "pitch", pitch, "time", time)); }
    /// <summary>"volume"/"pitch" of "audiosource" or the target's AudioSource; linear unless "easetype" is given.</summary>
    public static void AudioTo(GameObject target, Hashtable args) { Launch(target, Clean(args), "audio", "to"); }

    // ---------------- colour ----------------

    public static void ColorTo(GameObject target, Color color, float time) { ColorTo(target, Hash("color", color, "time", time)); }
    /// <summary>"color" or "r"/"g"/"b"/"a" on the object's Graphic, SpriteRenderer, TextMesh, GUITexture, GUIText, Renderer
    /// material ("namedcolorvalue", default _Color); "includechildren" (default true) gives each child its own tween, without callbacks.</summary>
    public static void ColorTo(GameObject target, Hashtable args)
    {
        if (target == null) return;
        args = Clean(args);
        if (B(args, "includechildren", true))
            foreach (Transform child in target.transform)
            {
                var copy = (Hashtable)args.Clone();
                copy["ischild"] = true;
                ColorTo(child.gameObject, copy);
            }
        Launch(target, args, "color", "to");
    }
    public static void ColorFrom(GameObject target, Color color, float time) { ColorFrom(target, Hash("color", color, "time", time)); }
    public static void ColorFrom(GameObject target, Hashtable args)
    {
        if (target == null) return;
        args = Clean(args);
        if (B(args, "includechildren", true))
            foreach (Transform child in target.transform)
            {
                var copy = (Hashtable)args.Clone();
                copy["ischild"] = true;
                ColorFrom(child.gameObject, copy);
            }
        string prop = Has(args, "namedcolorvalue") ? args["namedcolorvalue"].ToString() : "_Color";
        Color? original = GetColor(target, prop);
        if (original == null) { Launch(target, args, "color", "to"); return; }
        SetColor(target, prop, ColorArg(args, original.Value));
        foreach (var k in new[] { "r", "g", "b", "a" }) args.Remove(k);
        args["color"] = original.Value;
        Launch(target, args, "color", "to");
    }
    /// <summary>Tweens the alpha ("alpha" or "amount") of the object's colour.</summary>
    public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
    public static void FadeTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        if (Has(args, "amount") && !Has(args, "alpha")) args["alpha"] = args["amount"];
        if (Has(args, "alpha")) args["a"] = args["alpha"];
        ColorTo(target, args);
    }

    static Color ColorArg(Hashtable a, Color current)
    {
        if (Has(a, "color")) return (Color)a["color"];
        Color c = current;
        if (Has(a, "r")) c.r = F(a, "r", 0);
        if (Has(a, "g")) c.g = F(a, "g", 0);
        if (Has(a, "b")) c.b = F(a, "b", 0);
        if (Has(a, "a")) c.a = F(a, "a", 0);
        return c;
    }

    static Color? GetColor(GameObject go, string prop)
    {
        var g = go.GetComponent<Graphic>(); if (g != null) return g.color;
        var s = go.GetComponent<SpriteRenderer>(); if (s != null) return s.color;
        var tm = go.GetComponent<TextMesh>(); if (tm != null) return tm.color;
        var gt = go.GetComponent<GUITexture>(); if (gt != null) return gt.color;
        var gx = go.GetComponent<GUIText>(); if (gx != null) return gx.color;
        var r = go.GetComponent<Renderer>(); if (r != null && r.material != null) return r.material.GetColor(prop);
        var l = go.GetComponent<Light>(); if (l != null) return l.color;
        return null;
    }
    static void SetColor(GameObject go, string prop, Color c)
    {
        var g = go.GetComponent<Graphic>(); if (g != null) { g.color = c; return; }
        var s = go.GetComponent<SpriteRenderer>(); if (s != null) { s.color = c; return; }
        var tm = go.GetComponent<TextMesh>(); if (tm != null) { tm.color = c; return; }
        var gt = go.GetComponent<GUITexture>(); if (gt != null) { gt.color = c; return; }
        var gx = go.GetComponent<GUIText>(); if (gx != null) { gx.color = c; return; }
        var r = go.GetComponent<Renderer>(); if (r != null && r.material != null) { r.material.SetColor(prop, c); return; }
        var l = go.GetComponent<Light>(); if (l != null) l.color = c;
    }

    // ---------------- camera fade ----------------

    public static Texture2D CameraTexture(Color color)
    {
        var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        var pixels = new Color[tex.width * tex.height];
        for (int i = 0; i < pixels.Length; i++) pixels[i] = color;
        tex.SetPixels(pixels);
        tex.Apply();
        return tex;
    }
    /// <summary>Makes the full-screen fade object (a GUITexture showing _cameraTexture, or black, at alpha 0); an existing one is handed back.</summary>
    public static GameObject CameraFadeAdd() { return CameraFadeAdd(_cameraTexture != null ? _cameraTexture : CameraTexture(Color.black)); }
    public static GameObject CameraFadeAdd(Texture2D texture) { return CameraFadeAdd(texture, 999999); }
    public static GameObject CameraFadeAdd(Texture2D texture, int depth)
    {
        if (cameraFade) return cameraFade;
        cameraFade = new GameObject("iTween Camera Fade");
        cameraFade.transform.position = new Vector3(0.5f, 0.5f, depth);
        var gt = cameraFade.AddComponent<GUITexture>();
        gt.texture = texture;
        gt.color = new Color(0.5f, 0.5f, 0.5f, 0f);
        return cameraFade;
    }
    public static void CameraFadeDestroy() { if (cameraFade) Destroy(cameraFade); cameraFade = null; }
    public static void CameraFadeTo(float amount, float time) { CameraFadeTo(Hash("amount", amount, "time", time)); }
    public static void CameraFadeTo(Hashtable args)
    {
        if (!cameraFade) { Debug.LogError("iTween Error: You must first add a camera fade object with CameraFadeAdd() before atttempting to use camera fading."); return; }
        args = Clean(args);
        if (Has(args, "amount")) args["a"] = args["amount"];
        ColorTo(cameraFade, args);
    }
    public static void CameraFadeFrom(float amount, float time) { CameraFadeFrom(Hash("amount", amount, "time", time)); }
    public static void CameraFadeFrom(Hashtable args)
    {
        if (!cameraFade) { Debug.LogError("iTween Error: You must first add a camera fade object with CameraFadeAdd() before atttempting to use camera fading."); return; }
        args = Clean(args);
        if (Has(args, "amount")) args["a"] = args["amount"];
        ColorFrom(cameraFade, args);
    }

    // ---------------- stop, pause, count ----------------

    static IEnumerable<iTween> All()
    {
        tweens.RemoveAll(t => t == null || t.stopped);
        var live = new HashSet<GameObject>(Runtime.LiveObjects());
        return tweens.Where(t => live.Contains(t.gameObject)).ToArray();
    }
    static IEnumerable<iTween> On(GameObject target, bool includechildren)
    {
        if (target == null) return new iTween[0];
        var list = target.GetComponents<iTween>().Where(t => !t.stopped).ToList();
        if (includechildren) foreach (Transform child in target.transform) list.AddRange(On(child.gameObject, true));
        return list;
    }
    // iTween's type filter: "move" matches every move tween, "moveto" only MoveTo/MoveFrom
    static bool OfType(iTween t, string type) { string s = t.type + t.method; return s.Length >= type.Length && string.Equals(s.Substring(0, type.Length), type, StringComparison.OrdinalIgnoreCase); }

    public static void Stop() { foreach (var t in All()) t.Dispose(); }
    public static void Stop(string type) { foreach (var t in All().Where(t => OfType(t, type))) t.Dispose(); }
    public static void StopByName(string name) { foreach (var t in All().Where(t => t._name == name)) t.Dispose(); }
    public static void Stop(GameObject target) { Stop(target, false); }
    public static void Stop(GameObject target, bool includechildren) { foreach (var t in On(target, includechildren)) t.Dispose(); }
    public static void Stop(GameObject target, string type) { Stop(target, type, false); }
    public static void Stop(GameObject target, string type, bool includechildren) { foreach (var t in On(target, includechildren).Where(t => OfType(t, type))) t.Dispose(); }
    public static void StopByName(GameObject target, string name) { StopByName(target, name, false); }
    public static void StopByName(GameObject target, string name, bool includechildren) { foreach (var t in On(target, includechildren).Where(t => t._name == name)) t.Dispose(); }

    public static void Pause() { foreach (var t in All()) t.SetPaused(true); }
    public static void Pause(string type) { foreach (var t in All().Where(t => OfType(t, type))) t.SetPaused(true); }
    public static void Pause(GameObject target) { Pause(target, false); }
    public static void Pause(GameObject target, bool includechildren) { foreach (var t in On(target, includechildren)) t.SetPaused(true); }
    public static void Resume() { foreach (var t in All()) t.SetPaused(false); }
    public static void Resume(string type) { foreach (var t in All().Where(t => OfType(t, type))) t.SetPaused(false); }
    public static void Resume(GameObject target) { Resume(target, false); }
    public static void Resume(GameObject target, bool includechildren) { foreach (var t in On(target, includechildren)) t.SetPaused(false); }

    public static int Count() { return All().Count(); }
    public static int Count(string type) { return All().Count(t => OfType(t, type)); }
    public static int Count(GameObject target) { return On(target, false).Count(); }
    public static int Count(GameObject target, string type) { return On(target, false).Count(t => OfType(t, type)); }

    void SetPaused(bool paused) { isPaused = paused; enabled = !paused; }

    void Dispose()
    {
        if (stopped) return;
        stopped = true;
        isRunning = false;
        tweens.Remove(this);
        Destroy(this);
    }

    void OnDestroy() { stopped = true; tweens.Remove(this); }

    // ---------------- running ----------------

    void Update()
    {
        if (stopped || args == null) return;
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!legStarted)
        {
            delayLeft -= dt;
            if (delayLeft > 1e-5f) return;
            dt = Mathf.Max(0f, -delayLeft);
            legStarted = true;
            CallBack("onstart");
            if (stopped) return;
            if (!generated)
            {
                generated = true;
                if (ConflictCheck()) return;
                Generate();
                if (apply == null) { Dispose(); return; }
            }
            isRunning = true;
        }
        runningTime += dt;
        if (time <= 0f || runningTime >= time - 1e-4f) { Complete(); return; }
        float p = runningTime / time;
        if (reverse) p = 1f - p;
        apply(Ease(easeType, p), p);
        if (type != "value") CallBack("onupdate");
    }

    void Complete()
    {
        isRunning = false;
        float p = reverse ? 0f : 1f;
        apply(Ease(easeType, p), p);
        if (loopType == LoopType.none) Dispose();
        else
        {
            if (loopType == LoopType.loop) apply(Ease(easeType, 0f), 0f);
            else reverse = !reverse;
            runningTime = 0f;
            delayLeft = delay;
            legStarted = false;
        }
        CallBack("oncomplete");
    }

    // a newer tween of the same kind replaces a running one; an identical one is dropped instead (iTween's rule)
    bool ConflictCheck()
    {
        if (type == "value") return false;
        foreach (var other in GetComponents<iTween>())
        {
            if (other == this || other.stopped || !other.isRunning || other.type != type || other.method != method) continue;
            bool same = other.args.Count == args.Count && args.Keys.Cast<object>().All(k => other.args.ContainsKey(k) && Equals(other.args[k], args[k]));
            if (same) { Dispose(); return true; }
            other.Dispose();
        }
        return false;
    }

    void CallBack(string kind)
    {
        if (isChild || !Has(args, kind)) return;
        object cb = args[kind];
        object param = kind == "onupdate" && type == "value" ? value : args.ContainsKey(kind + "params") ? args[kind + "params"] : null;
        switch (cb)
        {
            case string method:
                var target = Has(args, kind + "target") ? args[kind + "target"] as GameObject : gameObject;
                if (target) target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
                break;
            case Action<object> a: a(param); break;
            case Action a0: a0(); break;
        }
    }

    void SpeedToTime(float distance) { if (Has(args, "speed")) { float s = F(args, "speed", 0); time = s > 0 ? distance / s : 0f; } }

    // reads the start values when the tween starts and makes its apply step
    void Generate()
    {
        Transform tr = transform;
        bool local = B(args, "islocal", false);
        Space space = SpaceArg(args);
        switch (type + "/" + method)
        {
            // A "path", "orienttopath" or "looktarget" argument has no effect in this stub: only
            // the straight line from the start to "position" is tweened, whereas iTween's MoveTo
            // can follow a "path" of points and turn the object along its way or toward a look
            // target.
            case "move/to":
            {
                Vector3 a = local ? tr.localPosition : tr.position, b = VectorArg(args, "position", a, false);
                SpeedToTime(Vector3.Distance(a, b));
                apply = (e, p) => { Vector3 v = Vector3.LerpUnclamped(a, b, e); if (local) tr.localPosition = v; else tr.position = v; };
                break;
            }
            case "move/add":
            case "move/by":
            {
                Vector3 amount = VectorArg(args, "amount", Vector3.zero, false), last = Vector3.zero;
                SpeedToTime(amount.magnitude);
                apply = (e, p) => { Vector3 v = amount * e; tr.Translate(v - last, space); last = v; };
                break;
            }
            case "scale/to":
            case "scale/add":
            case "scale/by":
            {
                Vector3 a = tr.localScale, b;
                if (method == "to") b = VectorArg(args, "scale", a, false);
                else if (method == "add") b = VectorArg(args, "amount", a, true);
                else { Vector3 m = VectorArg(args, "amount", Vector3.one, false); b = Vector3.Scale(a, m); }
                SpeedToTime(Vector3.Distance(a, b));
                apply = (e, p) => tr.localScale = Vector3.LerpUnclamped(a, b, e);
                break;
            }
            case "rotate/to":
            {
                Vector3 a = local ? tr.localEulerAngles : tr.eulerAngles, b = VectorArg(args, "rotation", a, false);
                b = new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x), a.y + Mathf.DeltaAngle(a.y, b.y), a.z + Mathf.DeltaAngle(a.z, b.z));
                SpeedToTime(Vector3.Distance(a, b));
                apply = (e, p) => { Vector3 v = Vector3.LerpUnclamped(a, b, e); if (local) tr.localEulerAngles = v; else tr.eulerAngles = v; };
                break;
            }
            case "rotate/add":
            case "rotate/by":
            {
                Vector3 amount = VectorArg(args, "amount", Vector3.zero, false), last = Vector3.zero;
                if (method == "by") amount *= 360f;
                SpeedToTime(amount.magnitude);
                apply = (e, p) => { Vector3 v = amount * e; tr.Rotate(v - last, space); last = v; };
                break;
            }
            case "shake/position":
            {
                Vector3 start = local ? tr.localPosition : tr.position, amount = VectorArg(args, "amount", Vector3.zero, false);
                apply = (e, p) => { Vector3 v = start + Jitter(amount, 1f - p); if (local) tr.localPosition = v; else tr.position = v; };
                break;
            }
            case "shake/rotation":
            {
                Vector3 start = tr.eulerAngles, amount = VectorArg(args, "amount", Vector3.zero, false);
                apply = (e, p) => { tr.eulerAngles = start; tr.Rotate(Jitter(amount, 1f - p), space); };
                break;
            }
            case "shake/scale":
            {
                Vector3 start = tr.localScale, amount = VectorArg(args, "amount", Vector3.zero, false);
                apply = (e, p) => tr.localScale = start + Jitter(amount, 1f - p);
                break;
            }
            case "value/to":
                apply = ValueApply(args["from"], args["to"]);
                break;
            case "audio/to":
            {
                AudioSource src = Has(args, "audiosource") ? args["audiosource"] as AudioSource : GetComponent<AudioSource>();
                if (src == null) { Debug.LogError("iTween Error: AudioTo requires an AudioSource."); break; }
                float v0 = src.volume, p0 = src.pitch, v1 = F(args, "volume", v0), p1 = F(args, "pitch", p0);
                apply = (e, p) => { src.volume = Mathf.LerpUnclamped(v0, v1, e); src.pitch = Mathf.LerpUnclamped(p0, p1, e); };
                break;
            }
            case "color/to":
            {
                string prop = Has(args, "namedcolorvalue") ? args["namedcolorvalue"].ToString() : "_Color";
                Color? current = GetColor(gameObject, prop);
                if (current == null) break;
                Color a = current.Value, b = ColorArg(args, a);
                GameObject go = gameObject;
                apply = (e, p) => SetColor(go, prop, Color.LerpUnclamped(a, b, e));
                break;
            }
        }
    }

    static Vector3 Jitter(Vector3 amount, float scale)
    {
        Vector3 m = amount * scale;
        return new Vector3(UnityEngine.Random.Range(-m.x, m.x), UnityEngine.Random.Range(-m.y, m.y), UnityEngine.Random.Range(-m.z, m.z));
    }

    Action<float, float> ValueApply(object from, object to)
    {
        switch (from)
        {
            case float a:
                float b = Convert.ToSingle(to);
                return (e, p) => { value = a + (b - a) * e; CallBack("onupdate"); };
            case Vector2 a2:
                Vector2 b2 = (Vector2)to;
                return (e, p) => { value = Vector2.LerpUnclamped(a2, b2, e); CallBack("onupdate"); };
            case Vector3 a3:
                Vector3 b3 = (Vector3)to;
                return (e, p) => { value = Vector3.LerpUnclamped(a3, b3, e); CallBack("onupdate"); };
            case Color ac:
                Color bc = (Color)to;
                return (e, p) => { value = Color.LerpUnclamped(ac, bc, e); CallBack("onupdate"); };
            case Rect ar:
                Rect br = (Rect)to;
                return (e, p) => { value = new Rect(ar.x + (br.x - ar.x) * e, ar.y + (br.y - ar.y) * e, ar.width + (br.width - ar.width) * e, ar.height + (br.height - ar.height) * e); CallBack("onupdate"); };
        }
        Debug.LogError("iTween Error: ValueTo() cannot tween a " + (from == null ? "null" : from.GetType().Name) + ".");
        return null;
    }

    // ---------------- easing: fraction of the way from start to end at progress t (0..1); 0 at 0 and 1 at 1 ----------------

    static float Ease(EaseType ease, float t)
    {
        const float pi = Mathf.PI;
        switch (ease)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1 - (1 - t) * (1 - t);
            case EaseType.easeInOutQuad: return InOut(t, 2);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1 - Mathf.Pow(1 - t, 3);
            case EaseType.easeInOutCubic: return InOut(t, 3);
            case EaseType.easeInQuart: return Mathf.Pow(t, 4);
            case EaseType.easeOutQuart: return 1 - Mathf.Pow(1 - t, 4);
            case EaseType.easeInOutQuart: return InOut(t, 4);
            case EaseType.easeInQuint: return Mathf.Pow(t, 5);
            case EaseType.easeOutQuint: return 1 - Mathf.Pow(1 - t, 5);
            case EaseType.easeInOutQuint: return InOut(t, 5);
            case EaseType.easeInSine: return 1 - Mathf.Cos(t * pi / 2);
            case EaseType.easeOutSine: return Mathf.Sin(t * pi / 2);
            case EaseType.easeInOutSine: return (1 - Mathf.Cos(t * pi)) / 2;
            case EaseType.easeInExpo: return t <= 0 ? 0 : t >= 1 ? 1 : Mathf.Pow(2, 10 * (t - 1));
            case EaseType.easeOutExpo: return t <= 0 ? 0 : t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
            case EaseType.easeInOutExpo:
                if (t <= 0) return 0;
                if (t >= 1) return 1;
                return t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, -20 * t + 10)) / 2;
            case EaseType.easeInCirc: return 1 - Mathf.Sqrt(Mathf.Max(0, 1 - t * t));
            case EaseType.easeOutCirc: return Mathf.Sqrt(Mathf.Max(0, 1 - (t - 1) * (t - 1)));
            case EaseType.easeInOutCirc:
                return t < 0.5f ? (1 - Mathf.Sqrt(Mathf.Max(0, 1 - 4 * t * t))) / 2 : (Mathf.Sqrt(Mathf.Max(0, 1 - (2 * t - 2) * (2 * t - 2))) + 1) / 2;
            case EaseType.spring: return 1 - (1 - t) * (1 - t) * Mathf.Cos(2.5f * pi * t);   // overshoots (~1.3 at t=0.4) and settles
            case EaseType.easeInBounce: return 1 - Bounce(1 - t);
            case EaseType.easeOutBounce: return Bounce(t);
            case EaseType.easeInOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
            case EaseType.easeInBack: { const float s = 1.70158f; return t * t * ((s + 1) * t - s); }
            case EaseType.easeOutBack: { const float s = 1.70158f; float u = t - 1; return 1 + u * u * ((s + 1) * u + s); }
            case EaseType.easeInOutBack:
            {
                const float s = 1.70158f * 1.525f;
                return t < 0.5f ? (2 * t) * (2 * t) * ((s + 1) * 2 * t - s) / 2 : ((2 * t - 2) * (2 * t - 2) * ((s + 1) * (2 * t - 2) + s) + 2) / 2;
            }
            case EaseType.easeInElastic:
                if (t <= 0) return 0;
                if (t >= 1) return 1;
                return -Mathf.Pow(2, 10 * t - 10) * Mathf.Sin((10 * t - 10.75f) * 2 * pi / 3);
            case EaseType.easeOutElastic:
                if (t <= 0) return 0;
                if (t >= 1) return 1;
                return Mathf.Pow(2, -10 * t) * Mathf.Sin((10 * t - 0.75f) * 2 * pi / 3) + 1;
            case EaseType.easeInOutElastic:
                if (t <= 0) return 0;
                if (t >= 1) return 1;
                return t < 0.5f
                    ? -(Mathf.Pow(2, 20 * t - 10) * Mathf.Sin((20 * t - 11.125f) * 2 * pi / 4.5f)) / 2
                    : Mathf.Pow(2, -20 * t + 10) * Mathf.Sin((20 * t - 11.125f) * 2 * pi / 4.5f) / 2 + 1;
            case EaseType.punch: return Mathf.Exp(-4 * t) * Mathf.Sin(6 * pi * t);   // a knock that dies away back to the start
            case EaseType.easeClick1:
                if (t < 0.5f) { float u = t / 0.5f; return 1.2f * (1 - (1 - u) * (1 - u)); }
                return 1.2f - 0.2f * (1 - Mathf.Cos((t - 0.5f) / 0.5f * pi)) / 2;
            case EaseType.easeClick2:
                if (t < 0.3f) return -0.2f * Mathf.Sin(t / 0.3f * pi / 2);
                return -0.2f + 1.2f * (1 - Mathf.Pow(1 - (t - 0.3f) / 0.7f, 3));
        }
        return t;
    }

    static float InOut(float t, int n) { return t < 0.5f ? Mathf.Pow(2, n - 1) * Mathf.Pow(t, n) : 1 - Mathf.Pow(-2 * t + 2, n) / 2; }

    static float Bounce(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1 / d) return n * t * t;
        if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
