using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The components that no script names, each through the scene it is joined to. The Player runs in this process (its
/// start and command loop, as `dotnet run --project Player` runs them) so that the test can look at the objects after.
/// </summary>
public class ComponentTests
{
    /// <summary>Runs the Player on a fresh data folder with the commands, checks the scene's objects, then clears the engine.</summary>
    static void InScene(string commands, Action<string> check, params string[] options)
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        PlayerPrefs.Reload();
        GameDate.InitialLoad = true;
        int errors = Runtime.ExceptionCount;
        var output = new StringWriter();
        var args = new List<string> { "--data", Application.persistentDataPath };
        args.AddRange(options);
        try
        {
            Assert.Equal(0, MainThread.Run(() => GamePlayer.Run(args.ToArray(), new StringReader(commands.Replace(";", "\n")), output)));
            Assert.Equal(errors, Runtime.ExceptionCount);
            check(output.ToString());
        }
        finally
        {
            MainThread.Run(() => { foreach (var g in Runtime.LiveObjects()) UnityEngine.Object.DestroyImmediate(g); return 0; });
            Runtime.Reset();
            Runtime.Output = Console.Out;
            Application.platform = RuntimePlatform.WindowsPlayer;
            Application.systemLanguage = SystemLanguage.English;
            Screen.width = 1920;
            Screen.height = 1080;
            GameDate.Language = SystemLanguage.English;
        }
    }

    static GameObject Find(string path) { return Runtime.LiveObjects().First(g => Runtime.Matches(g, path)); }

    [Fact]
    public void LanguageToolsSetTheStoreLabelsAndFontByLanguage()
    {
        const string ToStore = "wait 4;click UI_Menu/UI_Menu;click UI_Store;wait 1.5";
        InScene(ToStore, _ =>
        {
            Assert.Equal("商店", Find("Title").GetComponent<Text>().text);
            Assert.Equal("Font_CJK", Find("Title").GetComponent<Text>().font.name);
            Assert.Equal("Connecting...", Find("Status").GetComponent<Text>().text);
        }, "--scene", "SelectChapter", "--language", "ChineseTraditional");
        InScene(ToStore, _ =>
        {
            Assert.Equal("Store", Find("Title").GetComponent<Text>().text);
            Assert.Equal("Font_Default", Find("Title").GetComponent<Text>().font.name);
        }, "--scene", "SelectChapter", "--language", "German");
    }

    [Fact]
    public void CameraAndPanelFollowTheScreensAspect()
    {
        InScene("wait 2", _ =>
        {
            Assert.Equal(Find("CameraPath1").transform.position, Find("MainCamera").transform.position);
            Assert.Equal(Vector3.zero, Find("Panel").transform.localPosition);
        }, "--scene", "ScreenRatio");
        InScene("wait 2", _ =>
        {
            Assert.Equal(Find("CameraPath4").transform.position, Find("MainCamera").transform.position);
            Assert.Equal(new Vector3(0, -15, 0), Find("Panel").transform.localPosition);
        }, "--scene", "ScreenRatio", "--screen", "1024", "768");
    }

    [Fact]
    public void PlatformShowKeepsAnObjectOnItsPlatformsOnly()
    {
        InScene("wait 0.1", _ =>
        {
            Assert.True(Find("MobileOnly").activeSelf);
            Assert.False(Find("DesktopOnly").activeSelf);
            Assert.True(Find("AllPlatforms").activeSelf);
        }, "--scene", "PlatformShow", "--platform", "Android");
    }

    [Fact]
    public void ShowFPSReportsTheFrameRate()
    {
        InScene("wait 2", _ =>
        {
            Assert.Equal(50, Application.targetFrameRate);
            Assert.InRange(GameDate.FPS, 59f, 62f);
            Assert.InRange(Find("ShowFPS").GetComponent<ShowFPS>().GetAveFPS(), 59f, 62f);
        }, "--scene", "ShowFPS");
    }

    [Fact]
    public void UGuiButtonsFireTheirClickEvents()
    {
        InScene("wait 0.1;click Close;wait 0.5", _ => Assert.False(Find("Panel").activeSelf), "--scene", "UGuiButton");
        InScene("wait 0.1;click Close;wait 0.5;click Open;wait 0.5", _ => Assert.True(Find("Panel").activeSelf), "--scene", "UGuiButton");
    }

    [Fact]
    public void BezierMoversReachTheirEndPointAndStop()
    {
        InScene("wait 2.5", _ =>
        {
            Assert.Equal(new Vector3(10, 0, 5), Find("BezierMoveV2").transform.position);
            Assert.Equal(new Vector3(15, 0, 10), Find("BezierMoveV3").transform.position);
            Assert.Null(Find("BezierMoveV2").GetComponent<BezierMoveV2>());
            Assert.Null(Find("BezierMoveV3").GetComponent<BezierMoveV3>());
        }, "--scene", "BezierMove");
    }

    [Fact]
    public void TextureSetCyclesTexturesAndSortingOrderIsSet()
    {
        InScene("wait 0.5", _ =>
        {
            var gui = Find("GUITextures").GetComponent<Tool_TextureSet>();
            Assert.Same(gui.Textures[gui.TextureID], Find("GUITextures").GetComponent<GUITexture>().texture);
            var mesh = Find("MeshTextures").GetComponent<Tool_TextureSet>();
            Assert.Same(mesh.Textures[mesh.TextureID], Find("MeshTextures").GetComponent<Renderer>().material.mainTexture);
            var image = Find("ImageSprites").GetComponent<Tool_TextureSet>();
            Assert.Same(image.Sprites[image.TextureID], Find("ImageSprites").GetComponent<Image>().sprite);
            Assert.Equal(5, Find("SortedMesh").GetComponent<MeshRenderer>().sortingOrder);
            Assert.Equal(10, Find("SortedFX").GetComponent<ParticleSystemRenderer>().sortingOrder);
        }, "--scene", "TextureSet");
    }

    [Fact]
    public void ConvertAngleXzTurnsClockwiseFromForward()
    {
        Assert.Equal(90f, ToolConvert.ConvertAngle_xz(Vector3.zero, new Vector3(1, 0, 0)), 3);
        Assert.Equal(270f, ToolConvert.ConvertAngle_xz(Vector3.zero, new Vector3(-1, 5, 0)), 3);
        Assert.Equal(ToolConvert.ConvertAngle(Vector2.zero, new Vector2(-1, 1)), ToolConvert.ConvertAngle_xz(Vector3.zero, new Vector3(-1, 0, 1)), 3);
    }

    [Fact]
    public void ATweenOfTwoChannelsClosesItsObjectWhenTheLastEnds()
    {
        MainThread.Run(() =>
        {
            var tween = new GameObject("Tween").AddComponent<Tool_iTween>();
            tween.MoveFlag = tween.ScaleFlag = tween.CompleteColse = true;
            tween.MoveSetMode.Mode = tween.ScaleSetMode.Mode = Tool_iTween.Style.To;
            tween.MoveSetMode.Time = 0.2f;
            tween.ScaleSetMode.Time = 1f;
            for (int i = 0; i < 0.6f / Runtime.FrameTime; i++) Runtime.Frame();
            Assert.True(tween.gameObject.activeSelf);
            for (int i = 0; i < 0.6f / Runtime.FrameTime; i++) Runtime.Frame();
            Assert.False(tween.gameObject.activeSelf);
            UnityEngine.Object.DestroyImmediate(tween.gameObject);
            return 0;
        });
    }
}
