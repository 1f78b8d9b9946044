// The Player's stand-in for what a Unity scene or prefab file holds: objects, and the inspector fields that point at them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class PartsAttribute : Attribute { public readonly Type Type; public PartsAttribute(Type type) { Type = type; } }

public static partial class Fill
{
    /// <summary>A new object, under a parent if one is given.</summary>
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>An object carrying a script, its inspector fields filled.</summary>
    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var c = Obj(name, parent).AddComponent<T>();
        Prepare(c, 0);
        return c;
    }

    static bool Inspector(FieldInfo f)
    {
        return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
            && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
    }

    /// <summary>
    /// Every null inspector field of an engine type gets an object of that type: a child object named after
    /// the field for components and game objects, a blank asset for textures, sprites, fonts, clips and materials.
    /// </summary>
    public static void Fields(Component c, int depth = 0)
    {
        for (var t = c.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!Inspector(f) || f.GetValue(c) is UnityEngine.Object o && o != null) continue;
                var value = Make(f.FieldType, f.Name, c.transform, depth);
                if (value != null) f.SetValue(c, value);
            }
    }

    static object Make(Type type, string name, Transform parent, int depth)
    {
        if (type == typeof(GameObject)) return Obj(name, parent);
        if (typeof(Component).IsAssignableFrom(type))
        {
            if (type.IsAbstract || depth >= 3) return null;
            var go = Obj(name, parent);
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            var comp = go.AddComponent(type);
            Prepare(comp, depth + 1);
            return comp;
        }
        return Asset(type, name);
    }

    /// <summary>
    /// What the prefabs of some scripts carry that their code cannot show (parts, array lengths): a static method of
    /// this class marked [Parts(typeof(Script))] prepares each new component of that script, in Player/Parts/.
    /// </summary>
    static Dictionary<Type, Action<Component>> parts;

    static Dictionary<Type, Action<Component>> Parts
    {
        get
        {
            if (parts != null) return parts;
            parts = new Dictionary<Type, Action<Component>>();
            foreach (var m in typeof(Fill).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                foreach (var a in m.GetCustomAttributes<PartsAttribute>())
                    parts[a.Type] = (Action<Component>)m.CreateDelegate(typeof(Action<Component>));
            return parts;
        }
    }

    static void Prepare(Component c, int depth)
    {
        RendererFor(c);
        if (Parts.TryGetValue(c.GetType(), out var parts)) parts(c);
        Fields(c, depth);
    }

    /// <summary>
    /// A script with a `MyRendererType` field works on the renderer its default value names
    /// (MeshRenderer, Image, Sprite, GUITexture, Text): the object gets that component.
    /// </summary>
    public static void RendererFor(Component c)
    {
        var f = c.GetType().GetField("MyRendererType");
        if (f == null || !f.FieldType.IsEnum) return;
        var go = c.gameObject;
        switch (f.GetValue(c).ToString())
        {
            case "MeshRenderer":
                if (go.GetComponent<Renderer>() == null) go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
                break;
            case "Image": if (go.GetComponent<UnityEngine.UI.Image>() == null) go.AddComponent<UnityEngine.UI.Image>(); break;
            case "Sprite": if (go.GetComponent<SpriteRenderer>() == null) go.AddComponent<SpriteRenderer>(); break;
            case "GUITexture": if (go.GetComponent<GUITexture>() == null) go.AddComponent<GUITexture>(); break;
            case "Text": if (go.GetComponent<UnityEngine.UI.Text>() == null) go.AddComponent<UnityEngine.UI.Text>(); break;
        }
    }

    /// <summary>A blank placeholder for art and sound the repository does not hold.</summary>
    public static UnityEngine.Object Asset(Type type, string name)
    {
        UnityEngine.Object a = null;
        if (type == typeof(Texture2D) || type == typeof(Texture)) a = new Texture2D(2, 2);
        else if (type == typeof(Sprite)) a = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        else if (type == typeof(Font)) a = new Font();
        else if (type == typeof(AudioClip)) a = AudioClip.Create(name, 44100, 1, 44100, false);
        else if (type == typeof(Material)) a = new Material(Shader.Find("Standard"));
        if (a != null) a.name = name;
        return a;
    }

    /// <summary>An array field of the given length, its elements filled as single fields are.</summary>
    public static void Array(Component c, string field, int length)
    {
        var f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        var type = f.FieldType.GetElementType();
        var arr = System.Array.CreateInstance(type, length);
        for (int i = 0; i < length; i++) arr.SetValue(Make(type, field + i, c.transform, 1), i);
        f.SetValue(c, arr);
    }
}
