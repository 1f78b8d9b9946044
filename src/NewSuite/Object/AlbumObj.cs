/*
 * Fills one album entry with its name, a song count with a language-dependent suffix, and either
 * the album's texture or a default icon. TextureSet records whether the icon is settled; when
 * DateInitial finds no texture it leaves it false, so AlbumTextureSet can supply the image later.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlbumObj : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public int ObjId;
	public int AlbumId;

	public GameObject UI_AlbumFrame;

	public GameObject Icon_Def;
	public GameObject Icon;
	public Text Album;
	public Text SongCount;

	public bool TextureSet = false;

	void Awake () {
		UIInitial();
	}

	void UIInitial(){
		float ratio = (float)Screen.width/ (float)Screen.height;

		//pad裝置
		if(ratio > 1.55f){

		}
		//pad裝置
		else if(ratio > 1.4f){

		}
	}

	public void DateInitial(string AlbumName, int songCount, bool isDefIcon = false)
	{
		Album.text		=	AlbumName;

		if(isDefIcon){
			Icon.SetActive(false);
			Icon_Def.SetActive(true);
			TextureSet = true;
		}else{
			
			// Indexed by AlbumId, so AlbumId must be assigned before DateInitial runs.
			if(SongLibrary.AlbumLibTexture[AlbumId] != null){
				Icon.SetActive(true);
				Icon.GetComponent<Renderer>().material.mainTexture = SongLibrary.AlbumLibTexture[AlbumId];
				Icon_Def.SetActive(false);
				TextureSet = true;
			}else{
				Icon.SetActive(false);
				Icon_Def.SetActive(true);
				// False marks the icon as still waiting for a texture.
				TextureSet = false;
			}
		}
		// English, Japanese and any unlisted language get the English suffix; the Chinese variants
		// share one Chinese suffix.
		switch(GameDate.Language)
		{
			case SystemLanguage.English:
			case SystemLanguage.Japanese:
			default:
				SongCount.text = songCount.ToString() + " songs";
				break;
			case SystemLanguage.ChineseTraditional:
			case SystemLanguage.Chinese:
				SongCount.text = songCount.ToString() + " 首歌曲";
				break;
			case SystemLanguage.ChineseSimplified:
				SongCount.text = songCount.ToString() + " 首歌曲";
				break;
		}
	}

	public void AlbumTextureSet(Texture2D AlbumTexture){
		// Set even for a null texture, so the default icon is then accepted as final.
		TextureSet = true;
		if(AlbumTexture != null){
			Icon.SetActive(true);
			Icon.GetComponent<Renderer>().material.mainTexture = AlbumTexture;
			Icon_Def.SetActive(false);
		}else{			
			Icon.SetActive(false);
			Icon_Def.SetActive(true);
		}
	}
}
