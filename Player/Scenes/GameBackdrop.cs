using UnityEngine;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The spectrum backdrop of a game scene, behind and below its field (no colliders: taps go past it). The scripts
    /// name no scene; they read what each game scene holds: the heard song's player (the main script's AudioBG, tagged
    /// "AudioBG", with a Spectrum that keeps the 1024 bands the terrains read) and the main camera. Terrains are
    /// Unity planes (10x10 squares): TerrainSpectrum under the field (its texture scrolling), TerrainSpectrum1new and
    /// TerrainSpectrum2 beyond it; SceneBox01 raises its row of boxes far behind; TerrainLoop carries a strip of scenery along
    /// the side, TextureLoop one across the far end, each back to its start at the end of its run.
    /// </summary>
    static void GameBackdrop(AudioSource heard, IOSSpectrum iosHeard)
    {
        // The terrains find the heard song's player by this tag, so the tag must be set before
        // they look for it.
        heard.tag = "AudioBG";
        var spectrum = heard.gameObject.AddComponent<Spectrum>();
        // Turns on the 1024-band spectrum that the terrains read from this Spectrum.
        spectrum.Calspectrum1024 = true;
        var root = Obj("Backdrop");

        // A plane is 10 units a side before scale, so at scale 40 each terrain is 400 wide. With
        // centres at z 0, 400 and 800, the edges meet at 200 and 600.
        var terrain = Plane("TerrainSpectrum", root.transform, new Vector3(0, -40, 0), 40).AddComponent<TerrainSpectrum>();
        terrain.AudioBG = spectrum;
        terrain.AudioBG_IOS = iosHeard;
        terrain.TextureLoopMove = true;
        // Twenty squares a side gives a finer grid, but it is the same 400-unit plane. This script
        // takes the player's GameObject, not the Spectrum.
        Plane("TerrainSpectrum1new", root.transform, new Vector3(0, -40, 400), 40, 20).AddComponent<TerrainSpectrum1new>().AudioBG = heard.gameObject;
        Plane("TerrainSpectrum2", root.transform, new Vector3(0, -40, 800), 40).AddComponent<TerrainSpectrum2>();

        var boxes = Obj("SceneBox01", root.transform).AddComponent<SceneBox01>();
        boxes.mBox = Prefabs.Asset(() =>
        {
            var box = Obj("Box");
            box.AddComponent<MeshFilter>();
            box.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
            box.transform.localScale = new Vector3(20, 20, 20);
            return box;
        });

        var strip = Obj("TerrainLoop", root.transform).AddComponent<TerrainLoop>();
        // The start is also where it stands, so the first run begins in place. It runs 400 units
        // along z, from 200 to -200.
        strip.StartPos = strip.transform.position = new Vector3(-300, -40, 200);
        strip.EndPos = new Vector3(-300, -40, -200);
        strip.LoopSpeed = 2;
        var slide = Obj("TextureLoop", root.transform).AddComponent<TextureLoop>();
        // Runs 600 units along x, from 300 to -300. LoopSpeed points the same way, toward -x.
        slide.StartPos = slide.transform.localPosition = new Vector3(300, -40, 300);
        slide.EndPos = new Vector3(-300, -40, 300);
        slide.LoopSpeed = new Vector3(-120, 0, 0);
        slide.isLocal = false;
        // Each gets a material of its own, so changing one leaves the other alone.
        foreach (var go in new[] { strip.gameObject, slide.gameObject })
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
    }

    /// <summary>A Unity plane of n x n squares (10 units a side before its scale), facing up, with its picture.</summary>
    static GameObject Plane(string name, Transform parent, Vector3 position, float scale, int n = 10)
    {
        var go = Obj(name, parent);
        go.transform.position = position;
        go.transform.localScale = new Vector3(scale, 1, scale);
        // Vertex count is (n + 1)², e.g. 121 for n = 10 and 441 for n = 20.
        var vertices = new Vector3[(n + 1) * (n + 1)];
        var normals = new Vector3[vertices.Length];
        for (int z = 0, i = 0; z <= n; z++)
            for (int x = 0; x <= n; x++, i++)
            {
                // The plane spans 5 to -5 on x and z whatever n is, in steps of 10 / n. A larger n
                // gives more points, not a larger plane.
                vertices[i] = new Vector3(5 - 10f * x / n, 0, 5 - 10f * z / n);
                normals[i] = Vector3.up;
            }
        var mesh = new Mesh { name = "Plane", vertices = vertices, normals = normals };
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
        return go;
    }
}
