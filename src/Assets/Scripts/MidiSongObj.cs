/*
 * Drives one song entry in the song list. It loads the entry's name, composer, unlock rule and
 * per-level stats from MidiSongLib, shows the lock icon, and switches between an expanded "on"
 * look and a collapsed "off" look. Setting isOn plays 0.2-second iTween transitions, while the
 * _NoAct variants apply the same end states at once. Awake caches the parent transform as MainObj
 * before Start calls InfoReset, and MoveToNewPos and Hide both act on that parent. OnValidate
 * previews the on/off look in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class MidiSongObj : MonoBehaviour {
	public enum LockStatus
	{
		Lock=0,
		Unlock=1,
		TempUnlock=2,
	}

	public bool _isOn;
	private Color OnColor = new Color(1f, 1f, 0.705f, 0.5f);
	private Color OffColor = new Color(0f, 0f, 0, 0.5f);
	public Vector3 OrgPos;
	public int ObjID;
	public Text UI_SongName;
	public Text UI_Compose;

	public int SongID;
	public string Compose = string.Empty;
	public bool isHide = false;
	public Vector3 ObjSize = new Vector3(1055f, 120f, 1f);
		
	private Transform MainObj;
	private Tool_iTween ObjBg;
	
	public UIButton ObjButton;

	/// <summary>
	/// Each of these four arrays holds one entry per song level, index 0 to 3, and Awake allocates
	/// them before InfoReset fills them.
	/// </summary>
	public float[] StarValue;	
	public int[] rank;
	public int[] Score;
	public int[] FullCombo;	
			
	public LockStatus Lockstatus;
	public GameObject LockIcon;
	public int UnlockType = 0;
	public int UnlockValue = 1;

	public bool isOn{
		get{
			return _isOn;
		}
		// Plays a transition only on an actual change, so setting the current value again does
		// nothing.
		set{
			if(value != _isOn){
				_isOn = value;
				if(_isOn)
					ToOn();
				else
					ToOff();
			}
		}
	}

	public void SwitchOn(){
		isOn = !isOn;
	}
	
	private void ToOn(){
		iTween.Stop(ObjBg.gameObject);
		iTween.Stop(UI_SongName.gameObject);
		
		ObjBg.ScaleTo(false, new Vector3(1f, 2f, 1f), 0.2f);
		ObjBg.ColorTo(OnColor, 0.2f);
		iTween.MoveTo(UI_SongName.gameObject, 
            iTween.Hash("position", new Vector3(0f, 20f, 0f), 
                    "easetype", iTween.EaseType.easeInOutSine, "time", 0.2f, "islocal", true));
		UI_Compose.gameObject.SetActive(true);
	}
	
	private void ToOff(){
		iTween.Stop(ObjBg.gameObject);
		iTween.Stop(UI_SongName.gameObject);
		
		ObjBg.ScaleTo(false, new Vector3(1f, 1f, 1f), 0.2f);
		ObjBg.ColorTo(OffColor, 0.2f);
		iTween.MoveTo(UI_SongName.gameObject, 
            iTween.Hash("position", new Vector3(0f, 0f, 0f), 
                    "easetype", iTween.EaseType.easeInOutSine, "time", 0.2f, "islocal", true));
		UI_Compose.gameObject.SetActive(false);
	}
	
	private void ToOn_NoAct(){
		// Doubles only the y size of ObjSize, so with the default size the entry becomes 1055 by
		// 240.
		transform.localScale = new Vector3(ObjSize.x, ObjSize.y * 2, ObjSize.z);
		GetComponent<SpriteRenderer>().color = OnColor;
		UI_SongName.transform.localPosition = new Vector3(0, 20f, 0);
		UI_Compose.gameObject.SetActive(true);
	}
	
	private void ToOff_NoAct(){
		transform.localScale = ObjSize;
		GetComponent<SpriteRenderer>().color = OffColor;
		UI_SongName.transform.localPosition = new Vector3(0f, 0f, 0f);
		UI_Compose.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Entries with ObjID below NowId move up 80, the entry equal to NowId moves up 40, and the
	/// rest return to OrgPos. For example, with NowId 3, entry 1 is at +80, entry 3 at +40 and
	/// entry 5 at OrgPos.
	/// </summary>
	public void MoveToNewPos(int NowId){
		Vector3 NowPos = OrgPos;
		if(NowId == ObjID)
			NowPos += new Vector3(0, 40f, 0);
		else if(NowId > ObjID)
			NowPos += new Vector3(0, 80f, 0);
		
		// Skips the tween when the parent is already in place, so calling this again does not
		// restart the motion.
		if(MainObj.localPosition != NowPos){
			iTween.Stop(MainObj.gameObject);
			iTween.MoveTo(MainObj.gameObject, 
            	iTween.Hash("position", NowPos, 
                        "easetype", iTween.EaseType.easeInOutSine, "time", 0.2f, "islocal", true));
        }
	}
	
	public void UnlockSong(){		
		// Chapter 1 uses MidiSongDates and any other chapter uses MidiSongDates2. InfoReset then
		// reloads the state and the UI.
		Lockstatus = LockStatus.Unlock;		
		(GameDate.chapter == 1 ? MidiSongLib.MidiSongDates : MidiSongLib.MidiSongDates2)[SongID].Unlock();
		InfoReset();
	}

	void Awake(){
		StarValue = new float[4];			
		// Each level's rank starts at 8 until InfoReset reads the stored rank.
		rank = new int[4]{8, 8, 8, 8};
		Score = new int[4];
		FullCombo = new int[4];

		if(ObjButton == null){
			ObjButton = GetComponent<UIButton>();
		}
		
		ObjBg = GetComponent<Tool_iTween>();
		MainObj = transform.parent;
	}

	void Start () { 	
		InfoReset();
	}

	public void InfoReset(){
		// An out-of-range SongID only logs a message. The previous fields stay as they were, and
		// the entry is still shown and redrawn below.
		if(SongID < MidiSongLib.GetLibCount(GameDate.chapter)){
			if(MidiSongLib.GetUnlock(SongID) == 1)
				Lockstatus = LockStatus.Unlock;
			else
				Lockstatus = LockStatus.Lock;
			
			UI_SongName.text = MidiSongLib.GetSongName(SongID);
			Compose = MidiSongLib.GetCompose(SongID);
			UI_Compose.text = Compose;
			UnlockType = MidiSongLib.GetUnlockType(SongID);
			UnlockValue = MidiSongLib.GetUnlockValue(SongID);

			for(int SongLv = 0; SongLv < StarValue.Length; SongLv++){
				StarValue[SongLv] = MidiSongLib.GetStarValue(SongID, SongLv, GameDate.chapter);
				rank[SongLv] = MidiSongLib.GetRank(SongID, SongLv, GameDate.chapter);
				Score[SongLv] = MidiSongLib.GetHighestScore(SongID, SongLv, GameDate.chapter);
				FullCombo[SongLv] = MidiSongLib.GetHighestFullcombo(SongID, SongLv, GameDate.chapter);
			}
		}
		else{
			Debug.Log("歌曲ID超出，MidiSongLib 資料長度");
		}
		
		isHide = false;
		MainObj.gameObject.SetActive(true);
		UISet();
	}

	private void UISet(){
		// An entry with UnlockType 0 that is not unlocked becomes TempUnlock, which hides the lock
		// icon just as Unlock does. Only Lock shows it.
		if(UnlockType == 0 && Lockstatus != LockStatus.Unlock)
			Lockstatus = LockStatus.TempUnlock;
		
		switch(Lockstatus){
        	case LockStatus.Unlock:
            	LockIcon.SetActive(false);
        	break;
        	case LockStatus.Lock:
            	LockIcon.SetActive(true);
        	break;
			case LockStatus.TempUnlock:
				LockIcon.SetActive(false);
			break;
    	}
		
		if(_isOn)
			ToOn_NoAct();
		else
			ToOff_NoAct();
		
	}

	public void Hide(){
		isHide = true;
		ToOff_NoAct();
		// Sets the backing field directly so that no on/off tween starts on an object that is
		// being deactivated.
		_isOn = false;
		MainObj.gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs in the editor outside play mode, so changing _isOn in the inspector previews the look
	/// with no tween.
	/// </summary>
	void OnValidate(){
        if(!Application.isPlaying){
        	if(_isOn)
				ToOn_NoAct();
        	else
				ToOff_NoAct();
        }        
    }
}
