// Stand-in for the iTween plugin (the game's modified copy): tweens run on the engine stand-in's time.
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>The texture the game sets before a camera fade (the game's own addition to iTween).</summary>
    public static Texture2D _cameraTexture;
}
