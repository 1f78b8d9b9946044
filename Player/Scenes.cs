// The Player's scene table: for each scene the scripts load, what the Unity scene held (objects and their inspector fields).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static class Scenes
{
    static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
    {
        ["Logo"] = Logo,
        // registered empty until their scripts are in the build
        ["TitleScreen"] = Empty,
    };

    public static IEnumerable<string> Names { get { return table.Keys; } }

    public static bool Build(string name)
    {
        if (!table.TryGetValue(name, out var build)) return false;
        build();
        return true;
    }

    static void Empty() { }

    static void Logo()
    {
        var main = Add<Main_Logo>("Main_Logo");
        var popup = Obj("PopUP", main.transform, false);
        main.PopUPTitle.transform.SetParent(popup.transform, false);
        main.PopUPMessage.transform.SetParent(popup.transform, false);
        Obj("OK", popup.transform).AddComponent<Button>().onClick.AddListener(main.PopUPMessageOK);
    }
}
