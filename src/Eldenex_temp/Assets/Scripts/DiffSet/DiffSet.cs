/*
 * Sets this object's texture or sprite from the 1-based GameDate.Difficulty when it starts, using
 * the renderer chosen by MyRendererType.
 */
using UnityEngine;

public class DiffSet : MonoBehaviour {
	public enum RendererType{
		GUITexture,
		MeshRenderer,
		SpriteRenderer,
		Image,
	}

	public Texture2D[] DiffTextures;
	public Sprite[] DiffSprite;

	public RendererType MyRendererType;

	// Use this for initialization
	void Start () {
		TextureSet(GameDate.Difficulty);
	}
	
	public void TextureSet(int DiffVaule)
	{
		int maxIndex = (MyRendererType == RendererType.Image || MyRendererType == RendererType.SpriteRenderer) ? DiffSprite.Length-1 : DiffTextures.Length-1;
		// Converts to a 0-based index and clamps it. For example, difficulty 3 with two sprites
		// uses index 1, and difficulty 0 uses index 0.
		DiffVaule = Mathf.Clamp(DiffVaule-1, 0, maxIndex);
		
		switch(MyRendererType)
		{
		case RendererType.GUITexture:
			this.GetComponent<GUITexture>().texture = DiffTextures[DiffVaule];
			break;
		case RendererType.MeshRenderer:
			this.GetComponent<Renderer>().material.mainTexture = DiffTextures[DiffVaule];
			break;
		case RendererType.Image:
			this.GetComponent<UnityEngine.UI.Image>().sprite = DiffSprite[DiffVaule];
			break;
		case RendererType.SpriteRenderer:
			this.GetComponent<SpriteRenderer>().sprite = DiffSprite[DiffVaule];
			break;
		}
	}
}
