// The Player's prefab table: what the game's prefab files held, answered to Resources.Load.
// Each prefab is a static method of this class marked [Prefab("path")] that returns the prefab's root object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static Fill;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class PrefabAttribute : Attribute { public readonly string Path; public PrefabAttribute(string path) { Path = path; } }

public static partial class Prefabs
{
    /// <summary>
    /// Maps each prefab path to its builder method. It is filled on the first Load from every
    /// [Prefab] attribute, and one method may serve several paths.
    /// </summary>
    static Dictionary<string, MethodInfo> table;
    /// <summary>
    /// Keeps each built root by path, so a second Load of the same path returns the same object
    /// without building again.
    /// </summary>
    static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

    public static UnityEngine.Object Load(string path)
    {
        if (made.TryGetValue(path, out var go)) return go;
        if (table == null)
        {
            table = new Dictionary<string, MethodInfo>();
            foreach (var m in typeof(Prefabs).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                foreach (var a in m.GetCustomAttributes<PrefabAttribute>()) table[a.Path] = m;
        }
        // A path with no builder gives null.
        if (!table.TryGetValue(path, out var build)) return null;
        bool was = Runtime.CreatingAssets;
        Runtime.CreatingAssets = true;
        // A builder with one parameter receives the path, which lets SongObjPrefab tell
        // BasicSongObj from SongObj. The root is cached only when the build returns.
        try { return made[path] = (GameObject)build.Invoke(null, build.GetParameters().Length == 1 ? new object[] { path } : null); }
        finally { Runtime.CreatingAssets = was; }
    }

    [Prefab("prefab/Com/ComSEPlayer")]
    static GameObject ComSEPlayer() { return Add<ComSEPlayer>("ComSEPlayer").gameObject; }

    [Prefab("prefab/Com/UILoadPage")]
    static GameObject UILoadPagePrefab()
    {
        var page = Add<UILoadPage>("UILoadPage");
        // Both pages start as clear black and inactive.
        foreach (var img in new[] { page.LoadPage, page.BlackPage })
        {
            img.color = new Color(0, 0, 0, 0);
            img.gameObject.SetActive(false);
        }
        page.TipText.gameObject.SetActive(false);
        // With LoadIcon and TipText moved under LoadPage, hiding or showing LoadPage also hides or
        // shows them.
        page.LoadIcon.transform.SetParent(page.LoadPage.transform, false);
        page.TipText.transform.SetParent(page.LoadPage.transform, false);
        return page.gameObject;
    }

    [Prefab("prefab/Com/Message")]
    static GameObject MessagePrefab()
    {
        var message = Add<Message>("Message");
        // The text moves under the frame, so hiding the frame also hides the text.
        message.MessageText.transform.SetParent(message.MessageFrame.transform, false);
        message.MessageFrame.SetActive(false);
        return message.gameObject;
    }
}
