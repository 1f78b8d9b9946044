// The Player's scene table: for each scene the scripts load, what the Unity scene held (objects and their inspector fields).
// Each scene is a static method of this class marked [Scene("Name")], in Player/Scenes/; scenes whose script is not
// in the build stand as [EmptyScene("Name")].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static Fill;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class SceneAttribute : Attribute { public readonly string Name; public SceneAttribute(string name) { Name = name; } }

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class EmptySceneAttribute : Attribute { public readonly string Name; public EmptySceneAttribute(string name) { Name = name; } }

public static partial class Scenes
{
    static Dictionary<string, Action> table;

    static Dictionary<string, Action> Table
    {
        get
        {
            // The table is built on first use and then cached.
            if (table != null) return table;
            table = new Dictionary<string, Action>();
            var methods = typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            // Empty scenes are entered first so that a real [Scene] of the same name overwrites
            // them. Two [Scene]s with one name keep whichever method comes last from GetMethods.
            foreach (var m in methods)
                foreach (var a in m.GetCustomAttributes<EmptySceneAttribute>())
                    table[a.Name] = (Action)m.CreateDelegate(typeof(Action));
            foreach (var m in methods)
                foreach (var a in m.GetCustomAttributes<SceneAttribute>())
                    table[a.Name] = (Action)m.CreateDelegate(typeof(Action));
            return table;
        }
    }

    /// <summary>
    /// The names come out sorted, not in declaration order.
    /// </summary>
    public static IEnumerable<string> Names { get { return Table.Keys.OrderBy(n => n); } }

    public static bool Build(string name)
    {
        // An unknown name builds nothing and returns false.
        if (!Table.TryGetValue(name, out var build)) return false;
        build();
        return true;
    }

    // a scene the scripts load whose script is not in the build
    [EmptyScene("AudioGame_Calibrate")]
    static void Empty() { }

    /// <summary>The scene's main camera: tagged, orthographic at the size the scene's layout uses.</summary>
    public static void Camera(Camera cam, float orthographicSize)
    {
        cam.tag = "MainCamera";
        cam.orthographic = true;
        cam.orthographicSize = orthographicSize;
    }

    /// <summary>
    /// A message box as the scenes hold it: the panel `MessageBox` holds the texts and buttons and opens with the box;
    /// the preview-sound buttons and each price stand in a group of their own, which the box shows or hides; a store
    /// box's parts (description, value, prices) stand under PurchaseMessage, which a plain box hides.
    /// </summary>
    public static void StoreBox(MessageBox_Base box)
    {
        var panel = box.MessageBox.transform;
        foreach (Transform child in box.transform)
            if (child != panel && child != box.UI_BlackFrame.transform) child.SetParent(panel, false);
        if (box is MessageBox_Store store)
        {
            Group("SoundButtons", panel, store.UIBtn_Sound1, store.UIBtn_Sound2);
            var purchase = store.PurchaseMessage.transform;
            Group("PriceCrystal", purchase, store.Price_Crystal);
            Group("PriceGem", purchase, store.Price_Gem);
            foreach (var go in new[] { store.GetCrystal, store.GetGem, store.GetSlot_N, store.GetSlot_G, store.GetLife,
                store.PurchaseDescription.gameObject, store.GetValue_Number.gameObject, store.PriceText.gameObject })
                go.transform.SetParent(purchase, false);
        }
        // Box and black frame start closed.
        box.MessageBox.SetActive(false);
        box.UI_BlackFrame.gameObject.SetActive(false);
    }

    /// <summary>A new object holding the members, under the parent.</summary>
    public static GameObject Group(string name, Transform parent, params Component[] members)
    {
        var g = Obj(name, parent);
        // worldPositionStays false keeps each member's local position, now relative to the group.
        foreach (var m in members) m.transform.SetParent(g.transform, false);
        return g;
    }
}
