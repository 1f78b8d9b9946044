using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The renderer tools, which no scene of the source names: Tool_TextureSet cycling three textures on a GUITexture and
    /// on a mesh, and three sprites on an Image, every 5 frames; Tool_SetSortingOrder on a mesh and on a particle effect.
    /// Start it with `--scene TextureSet`.
    /// </summary>
    [Scene("TextureSet")]
    static void TextureSet()
    {
        var gui = Obj("GUITextures");
        gui.AddComponent<GUITexture>();
        Cycle(gui, Tool_TextureSet.RendererType.GUITexture);
        var mesh = Obj("MeshTextures");
        mesh.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
        Cycle(mesh, Tool_TextureSet.RendererType.MeshRenderer);
        var image = Obj("ImageSprites");
        image.AddComponent<Image>();
        Cycle(image, Tool_TextureSet.RendererType.ImageMode);

        var sorted = Obj("SortedMesh");
        sorted.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
        sorted.AddComponent<Tool_SetSortingOrder>().RendererSortingOrder = 5;
        var fx = Obj("SortedFX");
        fx.AddComponent<ParticleSystem>();
        fx.AddComponent<ParticleSystemRenderer>();
        fx.AddComponent<Tool_SetSortingOrder>().RendererSortingOrder = 10;
    }

    static void Cycle(GameObject go, Tool_TextureSet.RendererType type)
    {
        var tool = go.AddComponent<Tool_TextureSet>();
        tool.MyRendererType = type;
        tool.UpdateTextures = true;
        tool.UpdateInterval = 5;
        Array(tool, "Textures", 3);
        Array(tool, "Sprites", 3);
    }
}
