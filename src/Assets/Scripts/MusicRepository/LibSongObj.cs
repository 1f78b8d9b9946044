/*
 * Shows one track from the device music library as a list row, filled from an iOS MediaPlayerTrack
 * or an Android SongTrack. Each DateInitial overload copies the title, artist, album, URL and
 * duration into the fields and text. Album art comes from SongLibrary's shared texture list
 * through AlbumTextureId, or from a texture passed in directly. Awake adapts the row's layout to
 * the screen aspect ratio before any data is set. Mark and UnMark change how the frame looks
 * through its UIBtn component.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31;

public class LibSongObj : MonoBehaviour {
	public int LibID;                     //音樂庫中的 ID    
    public MediaPlayerTrack IOSTrack;     //IOS 用物件
    public SongTrack AndroidTrack;       //android 用物件	
	/// <summary>
	/// -1 means there is no album texture, and UpdateIcon then shows the default icon.
	/// </summary>
	public int AlbumTextureId = -1; 

	public GameObject UI_SongFrame;
	public GameObject Icon_Def;
	public GameObject Icon;             //UI 框內元素
	/// <summary>
	/// Set to true only by the SongTrack overload without a texture, when the album texture at
	/// AlbumTextureId has not been fetched yet.
	/// </summary>
	public bool NeedUpdateIcon;         //是否需要更新專輯圖片      
	public Text Album;
	public Text SongName;  //UI 框內文字
	public Text Artist;	
	public Text Length;

	public float SongTime;        
	public string Url;                  //Song 的 Url
	public GameObject UI_Line;
	
	public bool isMark;

	void Awake(){	
		UIInitial();
	}
		
	public void DateInitial(MediaPlayerTrack LibSong){	
		IOSTrack = LibSong;		
		
		SongName.text = LibSong.title;
		Artist.text = LibSong.artist;
		// This first assignment is overwritten by the empty-album check just below.
		Album.text = LibSong.album;

		if(LibSong.album.Length > 0)
			Album.text = LibSong.album;
		else
			Album.text = "Unknown Album";
		
		Url = LibSong.assetURL;
		SongTime = LibSong.duration;	
		// The duration is cast to int before dividing, so 245.7 seconds shows as "04:05". Minutes
		// are not wrapped into hours, so 3725 seconds shows as "62:05".
		Length.text = "Length: " + ((int)LibSong.duration / 60).ToString("00") + ":" + ((int)LibSong.duration % 60).ToString("00");
		
		// The iOS path never sets AlbumTextureId, so it stays at -1 and this row keeps whatever
		// icons Awake left.
		NeedUpdateIcon = false;
	}

	public void DateInitial(SongTrack LibSong){
		AndroidTrack = LibSong;		
		
		SongName.text = LibSong.Songname;
		Artist.text = LibSong.Artist;

		if(LibSong.Album.Length > 0)
			Album.text = LibSong.Album;
		else
			Album.text = "Unknown Album";
		
		Url = LibSong.Url;
		SongTime = LibSong.SongTime;	
		Length.text = "Length: " + ((int)LibSong.SongTime / 60).ToString("00") + ":" + ((int)LibSong.SongTime % 60).ToString("00");

		AlbumTextureId = LibSong.AlbumTextureId;
		
		NeedUpdateIcon = false;
		// Asks for an icon refresh only when the index is valid and SongLibrary's
		// isGetAlbumLibTexture entry is still false. UpdateIcon runs right away anyway and shows
		// the default icon until that texture exists.
		if(AlbumTextureId >= 0 && AlbumTextureId < SongLibrary.isGetAlbumLibTexture.Count){
			if(!SongLibrary.isGetAlbumLibTexture[AlbumTextureId]){
				NeedUpdateIcon = true;
			}
		}
		UpdateIcon();
	}

	/// <summary>
	/// Takes the icon from the IconPic argument instead of SongLibrary and does not set
	/// AlbumTextureId. UpdateIcon could later replace this icon based on whatever id the field
	/// still holds.
	/// </summary>
	public void DateInitial(SongTrack LibSong, Texture2D IconPic){
		AndroidTrack = LibSong;		
		
		SongName.text = LibSong.Songname;
		Artist.text = LibSong.Artist;

		if(LibSong.Album.Length > 0)
			Album.text = LibSong.Album;
		else
			Album.text = "Unknown Album";
		
		Url = LibSong.Url;
		SongTime = LibSong.SongTime;	
		Length.text = "Length: " + ((int)LibSong.SongTime / 60).ToString("00") + ":" + ((int)LibSong.SongTime % 60).ToString("00");
		
		NeedUpdateIcon = false;
		// A null IconPic shows the default icon instead.
		if(IconPic != null){
			Icon.SetActive(true);
			Icon.GetComponent<Renderer>().material.mainTexture = IconPic;
			Icon_Def.SetActive(false);
		}
		else{
			Icon.SetActive(false);
			Icon_Def.SetActive(true);
		}
	}
		  
	/// <summary>
	/// Can be called again once SongLibrary has loaded the texture. It shows either the album icon
	/// or the default icon, never both, and any index outside AlbumLibTexture falls back to the
	/// default.
	/// </summary>
	public void UpdateIcon(){
		if(AlbumTextureId >= 0 && AlbumTextureId < SongLibrary.AlbumLibTexture.Count){
			if(SongLibrary.AlbumLibTexture[AlbumTextureId] != null){
				Icon.SetActive(true);
				Icon.GetComponent<Renderer>().material.mainTexture = SongLibrary.AlbumLibTexture[AlbumTextureId];
				Icon_Def.SetActive(false);
			}
			else{
				Icon.SetActive(false);
				Icon_Def.SetActive(true);
			}
		}
		else{			
			Icon.SetActive(false);
			Icon_Def.SetActive(true);
		}
	}

	void UIInitial(){
		float nowWidth = Screen.width;
		float nowHeight = Screen.height;
		float Ratio = nowWidth / nowHeight;

		if(Ratio > 1.55f){
			UI_SongFrame.transform.localScale = new Vector3(218f, UI_SongFrame.transform.localScale.y, UI_SongFrame.transform.localScale.z);
			Icon.transform.localPosition = new Vector3(-55f, Icon.transform.localPosition.y, Icon.transform.localPosition.z);
			Icon_Def.transform.localPosition = new Vector3(-55f, Icon_Def.transform.localPosition.y, Icon_Def.transform.localPosition.z);

			SongName.rectTransform.localPosition = new Vector3(-40f, SongName.rectTransform.localPosition.y, SongName.rectTransform.localPosition.z);
			SongName.rectTransform.sizeDelta = new Vector2(1000f, SongName.rectTransform.sizeDelta.y);
			Artist.rectTransform.localPosition = new Vector3(-40f, Artist.rectTransform.localPosition.y, Artist.rectTransform.localPosition.z);
			Artist.rectTransform.sizeDelta = new Vector2(650f, Artist.rectTransform.sizeDelta.y);
			// Uses Unity's object-to-bool test, so a row with no Album text assigned skips these
			// two lines.
			if(Album){
				Album.rectTransform.localPosition = new Vector3(-40f, Album.rectTransform.localPosition.y, Album.rectTransform.localPosition.z);
				Album.rectTransform.sizeDelta = new Vector2(650f, Album.rectTransform.sizeDelta.y);
			}
			Length.rectTransform.localPosition = new Vector3(32, Length.rectTransform.localPosition.y, Length.rectTransform.localPosition.z);

			UI_Line.transform.localScale = new Vector3(105f, UI_Line.transform.localScale.y, UI_Line.transform.localScale.z);
		}
		else if(Ratio > 1.4f){
			UI_SongFrame.transform.localScale = new Vector3(190f, UI_SongFrame.transform.localScale.y, UI_SongFrame.transform.localScale.z);
			Icon.transform.localPosition = new Vector3(-49f, Icon.transform.localPosition.y, Icon.transform.localPosition.z);
			Icon_Def.transform.localPosition = new Vector3(-49f, Icon_Def.transform.localPosition.y, Icon_Def.transform.localPosition.z);

			SongName.rectTransform.localPosition = new Vector3(-35f, SongName.rectTransform.localPosition.y, SongName.rectTransform.localPosition.z);
			SongName.rectTransform.sizeDelta = new Vector2(900f, SongName.rectTransform.sizeDelta.y);
			Artist.rectTransform.localPosition = new Vector3(-35f, Artist.rectTransform.localPosition.y, Artist.rectTransform.localPosition.z);
			Artist.rectTransform.sizeDelta = new Vector2(550f, Artist.rectTransform.sizeDelta.y);
			if(Album){
				Album.rectTransform.localPosition = new Vector3(-35f, Album.rectTransform.localPosition.y, Album.rectTransform.localPosition.z);
				Album.rectTransform.sizeDelta = new Vector2(550f, Album.rectTransform.sizeDelta.y);
			}
			Length.rectTransform.localPosition = new Vector3(25, Length.rectTransform.localPosition.y, Length.rectTransform.localPosition.z);

			UI_Line.transform.localScale = new Vector3(92f, UI_Line.transform.localScale.y, UI_Line.transform.localScale.z);
		}
		else{
			UI_SongFrame.transform.localScale = new Vector3(190f, UI_SongFrame.transform.localScale.y, UI_SongFrame.transform.localScale.z);
			Icon.transform.localPosition = new Vector3(-49f, Icon.transform.localPosition.y, Icon.transform.localPosition.z);
			Icon_Def.transform.localPosition = new Vector3(-49f, Icon_Def.transform.localPosition.y, Icon_Def.transform.localPosition.z);

			SongName.rectTransform.localPosition = new Vector3(-35f, SongName.rectTransform.localPosition.y, SongName.rectTransform.localPosition.z);
			SongName.rectTransform.sizeDelta = new Vector2(900f, SongName.rectTransform.sizeDelta.y);
			Artist.rectTransform.localPosition = new Vector3(-35f, Artist.rectTransform.localPosition.y, Artist.rectTransform.localPosition.z);
			Artist.rectTransform.sizeDelta = new Vector2(550f, Artist.rectTransform.sizeDelta.y);
			if(Album){
				Album.rectTransform.localPosition = new Vector3(-35f, Album.rectTransform.localPosition.y, Album.rectTransform.localPosition.z);
				Album.rectTransform.sizeDelta = new Vector2(550f, Album.rectTransform.sizeDelta.y);
			}
			Length.rectTransform.localPosition = new Vector3(25, Length.rectTransform.localPosition.y, Length.rectTransform.localPosition.z);

			UI_Line.transform.localScale = new Vector3(92f, UI_Line.transform.localScale.y, UI_Line.transform.localScale.z);
		}
	}
	
	public void Mark(){
		isMark = true;
        // Sets isMark before changing the frame through UIBtn, passing 1.05. UnMark reverses this
        // with UIRest.
        UI_SongFrame.GetComponent<UIBtn>().UIOn(1.05f);
    }
	
	public void UnMark(){
		isMark = false;
        UI_SongFrame.GetComponent<UIBtn>().UIRest();
    }
}
