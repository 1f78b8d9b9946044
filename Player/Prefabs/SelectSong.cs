using UnityEngine;
using static Fill;

public static partial class Prefabs
{
    /// <summary>A button of the game's own kind (UIBtn) on an object, with the renderer it reads.</summary>
    public static UIBtn Button(GameObject go)
    {
        var b = go.GetComponent<UIBtn>() ?? go.AddComponent<UIBtn>();
        RendererFor(b);
        return b;
    }

    /// <summary>A song row of SelectSong: the frame button sits in a group under the row (the click reads the row two levels up), the number in a group of its own.</summary>
    [Prefab("prefab/SelectSong/SongObj")]
    [Prefab("prefab/SelectSong/BasicSongObj")]
    static GameObject SongObjPrefab(string path)
    {
        var song = Add<SongObj>("SongObj");
        song.isBasicSong = path.EndsWith("BasicSongObj");
        song.RankDiff = 1;
        Scenes.Group("Frame", song.transform, song.UI_SongFramePic);
        song.UI_SongFramePic.gameObject.AddComponent<BoxCollider>();
        Button(song.UI_SongFramePic.gameObject);
        Scenes.Group("Number", song.transform, song.ID_Number);
        Scenes.Mesh(song.Icon);
        Scenes.Mesh(song.Icon_Def);
        return song.gameObject;
    }

    /// <summary>An album or folder tile of the device library: the frame button right under the tile.</summary>
    [Prefab("prefab/SelectSong/AlbumObj")]
    static GameObject AlbumObjPrefab()
    {
        var album = Add<AlbumObj>("AlbumObj");
        Button(album.UI_AlbumFrame);
        Scenes.Mesh(album.Icon);
        Scenes.Mesh(album.Icon_Def);
        return album.gameObject;
    }

    /// <summary>A song row of the device library: the frame button right under the row.</summary>
    [Prefab("prefab/SelectSong/LibSongObj")]
    static GameObject LibSongObjPrefab()
    {
        var song = Add<LibSongObj>("LibSongObj");
        Button(song.UI_SongFrame);
        Scenes.Mesh(song.Icon);
        Scenes.Mesh(song.Icon_Def);
        return song.gameObject;
    }
}
