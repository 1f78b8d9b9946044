/*
 * Keeps static running totals for a suite of songs played back to back. initData shuffles
 * GameDate.ActiveSongID into SuiteSequence and resets every counter and the player's life. After
 * each song but the last, NextSongCalculate folds GameDate's per-song results into the totals and
 * advances; EndSongCalculate folds in the final song without advancing. CheckEnd reports when the
 * sequence or the song limit is used up, and CalScore adds per-hit points scaled by a combo-based
 * rate.
 */
using UnityEngine;
using System.Collections.Generic;

public class SuiteModeData : MonoBehaviour {

	/// <summary>
	/// Shuffled song IDs in play order; NowId indexes into it.
	/// </summary>
	public static List<int> SuiteSequence = new List<int>();

	/// <summary>
	/// Note times of all finished songs joined into one timeline; NotePowerList holds the matching
	/// powers in the same order.
	/// </summary>
	public static List<float> NoteList = new List<float>();
	public static List<float> NotePowerList = new List<float>();

	//目前模式的歌曲數量
	public static int SongMaxCount = 3;
	//NOW 目前是第幾首歌
	public static int SongCount = 1;

	public static int NowId = 0;

	public static int Perfect_P = 0;	
	public static int Perfect = 0;
	public static int Good = 0;
	public static int Bad = 0;
	public static int Miss = 0;
	public static int NoteTotal = 0;
	public static float NoteTotalPower = 0;
	public static float ScoreRate = 1f;
	public static int Score = 0;
	public static float SongLength = 0f;
	public static float MaxLength = 150f;

	//目前曲目最高分
	public static int HighestScore_C1 = 0;
	public static int HighestScore_C2 = 0;

	public static bool CheckEnd(){
		// Either limit ends the suite: with SongMaxCount 3 and five IDs, three NextSongCalculate
		// calls make SongCount 4 and it returns true while NowId 3 is still in range.
		if(NowId >= SuiteSequence.Count || SongCount > SongMaxCount){
			return true;
		}
		else{
			return false;
		}
	}

	public static void initData(){

		SuiteSequence.Clear();
		// Each pass removes a random entry, so the loop shuffles and empties
		// GameDate.ActiveSongID; a second call without refilling it yields an empty sequence.
		while (GameDate.ActiveSongID.Count > 0) 
		{
			int i = UnityEngine.Random.Range(0, GameDate.ActiveSongID.Count);
			SuiteSequence.Add(GameDate.ActiveSongID[i]);
			GameDate.ActiveSongID.RemoveAt(i);
		}

		Debug.Log("Count:" + SuiteSequence.Count);
		for(int i = 0; i < SuiteSequence.Count; i++){
			Debug.Log(i+":"+SuiteSequence[i]);
		}

		NoteList.Clear();
		NotePowerList.Clear();

		Perfect_P = 0;
		Perfect = 0; 
		Good = 0;
		Bad = 0 ;
		Miss = 0;
		NoteTotal = 0;
		NoteTotalPower = 0;
		Score = 0;
		ScoreRate = 1f; 
		SongLength = 0f;

		SongCount = 1;
		NowId = 0;
		// Life is refilled once per suite, not per song, and the setter clamps it to MaxLife.
		StageData.Life = StageData.MaxLife;
	}

	public static void NextSongCalculate(){
		Perfect_P 		+=	GameDate.Perfect_P;	
		Perfect 		+=	GameDate.Perfect;
		Good 			+=	GameDate.Good;
		Bad 			+=	GameDate.Bad;
		Miss 			+=	GameDate.Miss;
		NoteTotal 		+=	GameDate.NoteTotal;
		NoteTotalPower 	+=	GameDate.NoteTotalPower; 

		// Span between the first and last note times; GameDate.NoteList needs at least one entry
		// here.
		float length = GameDate.NoteList[GameDate.NoteList.Count-1] - GameDate.NoteList[0];
		SongLength += length;

		Debug.Log("SL:" + length);

		float[] tempIntList = new float[GameDate.NoteList.Count];
		GameDate.NoteList.CopyTo(tempIntList);
		// Offsets the new song's times by the last accumulated time so the timeline keeps running:
		// a previous last time of 60 and new times 2 and 5 become 62 and 65.
		if(NoteList.Count >= 1){
			float tempF = NoteList[NoteList.Count - 1];
			for(int i = 0; i < tempIntList.Length; i++){
				tempIntList[i] += tempF;
			}
		}
		NoteList.AddRange(tempIntList);

		float[] tempIntList2 = new float[GameDate.NotePowerList.Count];
		GameDate.NotePowerList.CopyTo(tempIntList2);
		NotePowerList.AddRange(tempIntList2);
	
		NowId++;
		SongCount++;
	}

	public static void EndSongCalculate(){
		Perfect_P 		+=	GameDate.Perfect_P;	
		Perfect 		+=	GameDate.Perfect;
		Good 			+=	GameDate.Good;
		Bad 			+=	GameDate.Bad;
		//考慮意外結束狀況..
		Miss 			+=	GameDate.NoteTotal - (GameDate.Bad + GameDate.Good + GameDate.Perfect + GameDate.Perfect_P);
		NoteTotal 		+=	GameDate.NoteTotal;
		NoteTotalPower 	+=	GameDate.NoteTotalPower; 

		float length = GameDate.NoteList[GameDate.NoteList.Count-1] - GameDate.NoteList[0];
		SongLength += length;

		Debug.Log("SL:" + length);

		float[] tempIntList = new float[GameDate.NoteList.Count];
		GameDate.NoteList.CopyTo(tempIntList);
		if(NoteList.Count >= 1){
			float tempF = NoteList[NoteList.Count - 1];
			for(int i = 0; i < tempIntList.Length; i++){
				tempIntList[i] += tempF;
			}
		}
		NoteList.AddRange(tempIntList);

		float[] tempIntList2 = new float[GameDate.NotePowerList.Count];
		GameDate.NotePowerList.CopyTo(tempIntList2);
		// Unlike NextSongCalculate it leaves NowId and SongCount as they are.
		NotePowerList.AddRange(tempIntList2);
	}

	public static void CalScore(int HitGrade){
		SetScoreRate();
		int score = 0;
		// Grades 1 to 4 give 40, 70, 90 and 100 times the rate, truncated by the int cast; any
		// other grade adds nothing. Grade 3 at rate 2 adds 180.
		switch(HitGrade)
		{
		case 1:
			score = (int)(40f * ScoreRate);
			break;
		case 2:
			score = (int)(70f * ScoreRate);
			break;
		case 3:
			score = (int)(90f * ScoreRate);
			break;
		case 4:
			score = (int)(100f * ScoreRate);
			break;
		}
		Score += score;
	}

	static void SetScoreRate(){
		// Only exact combo values change the rate; between them the last rate holds, so combo 150
		// keeps the 2 set at 100, and combo 0 drops it back to 1.
		switch(GameDate.Combo)
		{
		//1倍
		case 0:
			ScoreRate = 1f;
			break;
		//2倍
		case 100:
			ScoreRate = 2f;
			break;
		//3倍
		case 200:
			ScoreRate = 3f;
			break;
		//4倍
		case 300:
			ScoreRate = 4f;
			break;
		//5倍
		case 400:
			ScoreRate = 5f;
			break;
		//6倍
		case 500:
			ScoreRate = 6f;
			break;
		//7倍
		case 600:
			ScoreRate = 7f;
			break;
		//8倍
		case 700:
			ScoreRate = 8f;
			break;
		//9倍
		case 800:
			ScoreRate = 9f;
			break;
		//10倍
		case 1000:
			ScoreRate = 10f;
			break;
		}
	}
}
