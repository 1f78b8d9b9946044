// The Player's prefab table: what the game's prefab files held, answered to Resources.Load.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static class Prefabs
{
    static readonly Dictionary<string, Func<GameObject>> table = new Dictionary<string, Func<GameObject>>
    {
        ["prefab/Com/ComSEPlayer"] = () => Add<ComSEPlayer>("ComSEPlayer").gameObject,
        ["prefab/Com/UILoadPage"] = UILoadPagePrefab,
    };
    static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

    public static UnityEngine.Object Load(string path)
    {
        if (made.TryGetValue(path, out var go)) return go;
        if (!table.TryGetValue(path, out var build)) return null;
        bool was = Runtime.CreatingAssets;
        Runtime.CreatingAssets = true;
        try { return made[path] = build(); }
        finally { Runtime.CreatingAssets = was; }
    }

    static GameObject UILoadPagePrefab()
    {
        var page = Add<UILoadPage>("UILoadPage");
        foreach (var img in new[] { page.LoadPage, page.BlackPage })
        {
            img.color = new Color(0, 0, 0, 0);
            img.gameObject.SetActive(false);
        }
        page.TipText.gameObject.SetActive(false);
        page.LoadIcon.transform.SetParent(page.LoadPage.transform, false);
        page.TipText.transform.SetParent(page.LoadPage.transform, false);
        return page.gameObject;
    }
}
