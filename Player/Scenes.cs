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
        ["TitleScreen"] = TitleScreen,
        // registered empty until their scripts are in the build
        ["SelectChapter"] = Empty,
        ["Chapter1"] = Empty,
        ["AudioGame_Calibrate"] = Empty,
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

    static void TitleScreen()
    {
        var main = Add<Main_TitleScreen>("Main_TitleScreen");
        main.gameObject.AddComponent<AudioSource>();
        Camera(main.MainCamera, 88f * 9f / 16f);
        StoreBox(main.MessageBox);
        main.UI_InGoogle.transform.SetParent(main.UI_GoogleplayBG.transform, false);
        main.SignInText.transform.SetParent(main.UI_InGoogle.transform, false);
        main.UI_StartBnt.gameObject.AddComponent<Tool_iTweenSet>();
        main.Elf.SetActive(false);
        main.UI_GameLogo.gameObject.SetActive(false);
        main.UI_StartBnt.gameObject.SetActive(false);
    }

    /// <summary>The scene's main camera: tagged, orthographic at the size the scene's layout uses.</summary>
    static void Camera(Camera cam, float orthographicSize)
    {
        cam.tag = "MainCamera";
        cam.orthographic = true;
        cam.orthographicSize = orthographicSize;
    }

    /// <summary>
    /// A message box as the scenes hold it: the panel `MessageBox` holds the texts and buttons and opens with the box;
    /// the preview-sound buttons and each price stand in a group of their own, which the box shows or hides.
    /// </summary>
    static void StoreBox(MessageBox_Base box)
    {
        var panel = box.MessageBox.transform;
        foreach (Transform child in box.transform)
            if (child != panel && child != box.UI_BlackFrame.transform) child.SetParent(panel, false);
        if (box is MessageBox_Store store)
        {
            Group("SoundButtons", panel, store.UIBtn_Sound1, store.UIBtn_Sound2);
            Group("PriceCrystal", panel, store.Price_Crystal);
            Group("PriceGem", panel, store.Price_Gem);
            foreach (var go in new[] { store.GetCrystal, store.GetGem, store.GetSlot_N, store.GetSlot_G, store.GetLife })
                go.transform.SetParent(store.PurchaseMessage.transform, false);
        }
        box.MessageBox.SetActive(false);
        box.UI_BlackFrame.gameObject.SetActive(false);
    }

    static void Group(string name, Transform parent, params Component[] members)
    {
        var g = Obj(name, parent);
        foreach (var m in members) m.transform.SetParent(g.transform, false);
    }
}
