using UnityEngine;
using System.Collections.Generic;

// 裝置音樂庫 (Android): 專輯與資料夾清單, 由 AndroidToolManager 讀取後填入
public static class SongLibrary {

    //專輯名稱
    public static List<string> AlbumLib = new List<string>();
    //專輯內歌曲數
    public static List<int> AlbumLibSongCount = new List<int>();
    //專輯封面 (null = 無封面)
    public static List<Texture2D> AlbumLibTexture = new List<Texture2D>();
    //專輯封面是否已讀取
    public static List<bool> isGetAlbumLibTexture = new List<bool>();

    //資料夾名稱
    public static List<string> FolderLib = new List<string>();
    //資料夾內歌曲數
    public static List<int> FolderLibSongCount = new List<int>();

    //專輯清單已讀取
    public static bool isGetAlbum = false;
    //資料夾清單已讀取
    public static bool isGetFolder = false;
}
