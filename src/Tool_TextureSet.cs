/*
 * Cycles an image through a list every UpdateInterval frames: Start caches the Image for
 * ImageMode, Update checks the frame count, and TextureSet advances TextureID with wraparound and
 * assigns the next Texture2D or Sprite to a GUITexture, a Renderer's material or a UI Image.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用设定好的贴图替代当前贴图
/// </summary>
public class Tool_TextureSet : MonoBehaviour
{
    public enum RendererType
    {
        GUITexture,
        MeshRenderer,
        ImageMode
    }

    public bool UpdateTextures;
    public Texture2D[] Textures;
    public Sprite[] Sprites;
    /// <summary>
    /// Frames between swaps; must be non-zero, or the integer modulo in Update throws.
    /// </summary>
    public int UpdateInterval = 1;
    /// <summary>
    /// Index of the entry shown; it is advanced before use, so the first swap shows entry TextureID
    /// + 1.
    /// </summary>
    public int TextureID;
    public RendererType MyRendererType;


    private Image MyImage;


    void Start()
    {
        switch (MyRendererType)
        {
            case RendererType.GUITexture:

                break;
            case RendererType.MeshRenderer:

                break;
            case RendererType.ImageMode:
                MyImage = GetComponent<Image>();
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        // E.g. UpdateInterval = 3 swaps on frames 0, 3, 6 and so on.
        if (UpdateTextures && Time.frameCount % UpdateInterval ==0)
        {
            TextureSet();
        }
    }

    /// <summary>
    /// 贴图设置
    /// </summary>
    private void TextureSet()
    {
        switch (MyRendererType)
        {
            case RendererType.GUITexture:
                // Wraps to 0 at the last index: with 4 textures the IDs run 1, 2, 3, 0, 1.
                if (TextureID < Textures.Length - 1)
                {
                    TextureID++;
                }
                else
                {
                    TextureID = 0;
                }
                GetComponent<GUITexture>().texture = Textures[TextureID];
                break;
            case RendererType.MeshRenderer:
                if (TextureID < Textures.Length - 1)
                {
                    TextureID++;
                }
                else
                {
                    TextureID = 0;
                }
                // Renderer.material gives this renderer its own material instance, so objects
                // sharing the material keep their texture.
                GetComponent<Renderer>().material.mainTexture = Textures[TextureID];
                break;
            case RendererType.ImageMode:
                // Indexes Sprites rather than Textures; MyImage comes from Start, so the object
                // needs an Image component.
                if (TextureID < Sprites.Length - 1)
                {
                    TextureID++;
                }
                else
                {
                    TextureID = 0;
                }
                MyImage.sprite = Sprites[TextureID];                
                break;
            default:
                break;
        }
    }
}
