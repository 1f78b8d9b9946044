/*
 * Holds static stage state: life with a maximum raised by two upgrade levels stored in
 * PlayerPrefs, a MIDI-mode score, and event delegates whose On wrappers skip the call when no
 * handler is attached. The instance side only keeps the list of active notes, emptied by initial
 * and GameEndClear.
 */
#define RELEASE

using UnityEngine;
using System.Collections.Generic;

public class StageData : UnitySingletonG<StageData> {

	public static float MaxLife
	{
		// Base 100 plus 20 per guitar level and 10 per normal level: LifeLvG 2 and LifeLv 3 give
		// 170.
		get{ return _MaxLife + LifeLvG * 20 + LifeLv * 10; }
	}

	// Declare the event using a delegate.
	public delegate void AudioEvent(int Power);
	public delegate void StageEvent();
	public delegate void MUGEvent2(int HitGrade);
	public delegate void StageEndEvent (int results);
	public delegate void SEEvent(int SEID);
	public delegate void MidiSEEvent(Note N);
	public delegate void PuzzleEvent(Note HitObj);
	public delegate void FXEvent(int FXID, Note HitObj);
	public delegate void UIEvent();

	public List<Note> ActiveNoteList = new List<Note>();	

	public static float Life{
		get{ return _Life; }
		// Clamped to 0 through MaxLife; raising a level does not raise the current life until it
		// is set again.
		set{ _Life = Mathf.Clamp( value, 0, MaxLife);}
	}	//玩家血量
	public static int LifeLv;	//玩家最大血量LV
	public static int LifeLvG;	//玩家最大血量LV_Guitar
	public static int LifeLv_Max  = 99;	//玩家最大血量LV max值
	public static int LifeLvG_Max = 99;	//玩家最大血量LV_Guitar max值
	/// <summary>
	/// Increments, caps at 99 and saves at once; at the cap it stays 99 but still saves.
	/// </summary>
	public static void AddLifeLv(){ LifeLv++;
		LifeLv = Mathf.Clamp(LifeLv, 0, LifeLv_Max);
		PlayerPrefs.SetInt("LifeLv", LifeLv);
		PlayerPrefs.Save();
	}
	public static void AddLifeLvG(){ LifeLvG++;
		LifeLvG = Mathf.Clamp(LifeLvG, 0, LifeLvG_Max);
		PlayerPrefs.SetInt("LifeLvG", LifeLvG);
		PlayerPrefs.Save();
	}

	public static void LoadLifeData(){
		// Stored values are clamped on load so they cannot exceed the caps.
		LifeLv = Mathf.Clamp( PlayerPrefs.GetInt("LifeLv", 0), 0, LifeLv_Max);
		LifeLvG = Mathf.Clamp( PlayerPrefs.GetInt("LifeLvG", 0), 0, LifeLvG_Max);
	}

	private static float _MaxLife = 100f;
	public static float _Life	= 100f;

	public static float BPMRate = 1f;
	public static float PlaySpeed = 1f;
	public static float BPM = 100f;
	public static List<MidiNoteData> MidiDatas;
	public static List<MidiTrack> MidiTracks;
	public static float Score = 0f;
	private static int HitNoteValue = 0;
	private static int TotalNoteValue = 0;


	//只要Note發生生成事件就必須發送NoteEvent
	public static StageEvent ComboClear;
	public static MUGEvent2 _ComboSet;
	public static SEEvent HitNoteSE;
	public static SEEvent HitNoteSE_Drag;
	public static MidiSEEvent HitMidiSE;
	public static MidiSEEvent HitMidiSE_Drag;
	public static FXEvent HitNoteFX;
	public static FXEvent HitNoteFX_Drag;
	public static FXEvent EditHitNoteFX;
	public static FXEvent EditHitNoteFX_Drag;
	public static StageEvent PauseEvent;
	public static StageEvent ResumeEvent;
	public static StageEvent RetryEvent;
	public static StageEndEvent GameEndEvent;
	public static AudioEvent NoteEvent;
	public static PuzzleEvent PuzzleGridStatusSet;

	public static void BaseScoreSet(List<MidiNoteData> GameMidiDatas){
		TotalNoteValue	= GameMidiDatas.Count;
	}

	public static void CalScore_MidiMode(int HitGrade){
		// Grades 1 to 4 weigh 1, 5, 10 and 10; other grades add nothing.
		switch(HitGrade)
		{
		case 1:
			HitNoteValue++;
			break;
		case 2:
			HitNoteValue += 5;
			break;
		case 3:
			HitNoteValue += 10;
			break;
		case 4:
			HitNoteValue += 10;
			break;
		}
		// Integer math truncates each term before they are summed: NoteTotal 100, HitNoteValue 500
		// and MaxCombo 50 give 450000 + 50000 = 500000. Every note at weight 10 with a full combo
		// reaches 1000000.
		Score = 90000 * HitNoteValue / GameDate.NoteTotal + 100000 * GameDate.MaxCombo / GameDate.NoteTotal;
	}

	public static void CalScore_MidiMode(){
		// Same formula without a new hit, clamped to 0 through 1000000.
		Score = Mathf.Clamp(90000 * HitNoteValue / GameDate.NoteTotal + 100000 * GameDate.MaxCombo / GameDate.NoteTotal, 0, 1000000);
	}

	public static void Reset(){
		BPMRate = 1f;
		PlaySpeed = 1f;
		Score = 0f;
		HitNoteValue = 0;
		// Uses the current MaxLife, so upgrade levels loaded beforehand count.
		Life = MaxLife;
	}

	public static void ComboSet(int HitGrade){
		if(_ComboSet != null){
			_ComboSet(HitGrade);
		}
	}

	public static void OnPauseEvent(){
		if(PauseEvent != null){
			PauseEvent();
		}			
	}

	public static void OnResumeEvent(){
		if(ResumeEvent != null){
			ResumeEvent();
		}
	}

	public static void OnRetryEvent(){
		if(RetryEvent != null){
			RetryEvent();
		}
	}

	public static void OnGameEndEvent(int results){
		if(GameEndEvent != null){
			GameEndEvent(results);
		}
	}

	public static void OnNoteEvent(int Power){
		if(NoteEvent != null){
			NoteEvent(Power);
		}
	}


	public void initial(){
		ActiveNoteList.Clear();
	}

	public void GameEndClear(){
		ActiveNoteList.Clear();
	}
}
