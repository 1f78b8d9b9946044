/*
 * Converts between rhythm-game note charts and line-based text track files. The first line of a
 * file holds the song header, each line starting with '#' opens a new track, and the lines that
 * follow hold comma-separated entries of '|'-separated fields. The loaders read a file from
 * streaming assets or Resources and parse it into MidiTrack objects holding MidiNoteData entries.
 * Files whose text starts with "BPM" are first rewritten through MidiSong_Original. The
 * NoteToString methods write Note lists back in the same layout, and the pitch helpers map note
 * names to ids 0 to 87.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Globalization;

/// <summary>
/// One parsed note: its time, lateral position, a numeric type code, a type-dependent value, and
/// parallel lists of sound-effect ids and times.
/// </summary>
public class MidiNoteData
{
	/// <summary>
	/// bar, beat and division are only filled by the string overload of LoadMidiTracks; the other
	/// parsers leave them at 0.
	/// </summary>
	public int bar;
	public int beat;
	public int division;
	
	public float time;
	public float Pos;
	public float NoteValue;
	public List<int> SEID = new List<int>();
	public List<float> SETime = new List<float>();
	/// <summary>
	/// Defaults to 1, so a note whose type matches no case in the Note constructor keeps code 1
	/// with NoteValue 0.
	/// </summary>
	public int Type = 1;
	
	/// <summary>
	/// Builds an entry from a live Note, reading its position from the transform's x coordinate.
	/// </summary>
	public MidiNoteData(Note N)
	{
		time = N.MusicTime;
		Pos = N.transform.position.x;
		// In chapter 2 the magnitude is clamped to 40..100 and then scaled toward 40 by 5/6,
		// keeping the sign: 100 becomes 90, 70 becomes 65, and -10 becomes -40. A position of
		// exactly 0 counts as positive and becomes 40.
		if(GameDate.chapter == 2)
		{
			if(Pos >= 0)
			{
				Pos = Mathf.Clamp(Pos,40,100);
				Pos = 40 + (Pos - 40)*5/6;
			}
			else
			{
				Pos = Mathf.Clamp(Mathf.Abs(Pos),40,100);
				Pos = -(40 + (Pos - 40)*5/6);
			}
		}
		// Type codes are Drag 0, Normal 1, Double 2 (value 1), Arrow 3 (value is the angle) and
		// Hold 4 (value is the hold length); ListNoteToString writes the same codes.
		switch(N.MyNoteType)
		{
			case NoteDate.NoteType.DragNote:
				Type = 0;
				NoteValue = 0;
				break;
			
			case NoteDate.NoteType.Normal:
				Type = 1;
				NoteValue = 0;
				break;
			
			case NoteDate.NoteType.Double:
				Type = 2;
				NoteValue = 1;
				break;
			
			case NoteDate.NoteType.ArrowNote:
				Type = 3;
				NoteValue = N.ArrowNoteAngle;
				break;
			
			case NoteDate.NoteType.HoldNote:
				Type = 4;
				NoteValue = N.HoldLength;
				break;
			
			default:
				break;
		}
		SEID.AddRange(N.SEID);
		SETime.AddRange(N.SETime);
	}
	
	/// <summary>
	/// Used by the text parsers, which fill the fields themselves.
	/// </summary>
	public MidiNoteData()
	{
	}
}

/// <summary>
/// One track of a chart, carrying a copy of the song header values so that each track can be used
/// on its own.
/// </summary>
public class MidiTrack
{
	/// <summary>
	/// Set by the parsers to the same value on every track: the largest final-entry time across the
	/// tracks.
	/// </summary>
	public float Length;
	public string SongName = string.Empty;
	public string Compose = string.Empty;
	
	public float BPM;
	public int beatMax;
	public int divisionMax;
	/// <summary>
	/// Pairs of (position, beat count) taken from the header's beat list; the first pair is always
	/// (0, default beat count). Only the BPM track gets them.
	/// </summary>
	public List<Vector2> beatMax2 = new List<Vector2>();
	
	/// <summary>
	/// True only for a track opened by a "#BPM" line directly after the header.
	/// </summary>
	public bool isBPMTrack;
	
	public List<MidiNoteData> MidiDatas = new List<MidiNoteData>();
	
	/// <summary>
	/// Reads streaming-assets MidiData/MidiDataNN.txt, where Id 3 gives "MidiData03.txt". Returns
	/// null when the file is missing or cannot be opened.
	/// </summary>
	public static List<MidiTrack> LoadMidiTracks(int Id)
	{
		string path = Application.streamingAssetsPath + "/MidiData/MidiData" + Id.ToString("00") + ".txt";
		
		if (File.Exists(path))
		{
			StreamReader file = null;
			try
			{
				file = File.OpenText(path);
			}
			catch(Exception e)
			{
				Debug.Log("檔案格式錯誤");
				return null;
			}
			string data = file.ReadToEnd();
			file.Close();file.Dispose();

			// Text starting with "BPM" is converted and written back over the same file, then read
			// again so the parser sees the converted text. If conversion fails, the original text
			// is parsed as it is.
			if(data.Substring(0,3) == "BPM")
			{
				if (ConvertMidiData(path,data))
				{
					Debug.Log("ConvertMidiData-OK:");
					file = null;
					try
					{
						file = File.OpenText(path);
					}
					catch(Exception e)
					{
						Debug.Log("檔案格式錯誤");
						return null;
					}
					data = file.ReadToEnd();
					file.Close();file.Dispose();
				}
			}

			List<MidiTrack> TracksData = LoadMidiTracks(data);
			return TracksData;
		}
		else Debug.Log("無資料");
		return null;
	}
	
	/// <summary>
	/// Parses the MIDI-derived layout. The header is bpm|division|beat list|song name|composer, and
	/// entries are time|value|bar|beat|division.
	/// </summary>
	static List<MidiTrack> LoadMidiTracks(string data)
	{
		List<MidiTrack> MT = new List<MidiTrack>();
		// Horizontal spacing between the lanes assigned to successive tracks.
		float xTime = 20f;
		int TrackIdx = 0;
		
		string[] Datas = data.Split('\n');
		
		float Length = 0;
		
		//全局資訊-1.bpm,division,beat,SongName,Compose;2.bpm+pos 3.bpm+pos...
		string[] GDs = Datas[0].Split('|');
		float bpm = float.Parse(GDs[0].Trim(), CultureInfo.InvariantCulture);
		int division = int.Parse(GDs[1].Trim());
		
		// The beat list "4,16,3" gives beat1 4 and pairs (0,4) and (16,3). A trailing unpaired
		// value, as in "4,16,3,32", is ignored.
		string[] BeatTime = GDs[2].Trim().Split(',');//第一段為預設
		int beat1 = int.Parse(BeatTime[0]);
		List<Vector2> beat2 = new List<Vector2>();
		beat2.Add(new Vector2(0,int.Parse(BeatTime[0])));
		if(BeatTime.Length > 2)
		{
			for(int b = 1;b+1 < BeatTime.Length;b+=2)
			{
				beat2.Add(new Vector2(float.Parse(BeatTime[b], CultureInfo.InvariantCulture),int.Parse(BeatTime[b+1])));
			}
		}
		
		string SongName = GDs[3].Trim();
		string Compose = GDs[4].Trim();
		
		bool isBPM = false;
		for(int i = 1;i < Datas.Length;i++)
		{
			// Only the line directly after the header can open the BPM track; a "#BPM" line
			// anywhere else opens an ordinary track.
			if(i == 1 && Datas[i].Length >= 4 && Datas[i].Substring(0,4) == "#BPM")
			{
				MidiTrack MD = new MidiTrack();
				MD.isBPMTrack = true;
				MD.BPM = bpm;
				MD.beatMax = beat1;
				MD.beatMax2.AddRange(beat2);
				MD.divisionMax = division;
				MD.SongName = SongName;
				MD.Compose = Compose;
				MT.Add(MD);
				TrackIdx = MT.Count-1;
				isBPM = true;
			}
			else
			{
				// Lines of one character or less, including empty ones, are skipped. Entry lines
				// go into the most recently opened track, so a '#' line must come before them.
				if(Datas[i].Length > 1)
				{
					if(Datas[i].Substring(0,1) == "#")
					{
						MidiTrack MD = new MidiTrack();
						MD.isBPMTrack = false;
						MD.BPM = bpm;
						MD.beatMax = beat1;
						MD.divisionMax = division;
						MD.SongName = SongName;
						MD.Compose = Compose;
						MT.Add(MD);
						TrackIdx = MT.Count-1;
						isBPM = false;
					}
					else
					{
						string[] MidiData = Datas[i].Split(',');
						for(int k = 0;k < MidiData.Length;k++)
						{
							if(MidiData[k].Length > 1)
							{
								string[] MD = MidiData[k].Split('|');
								
								// In the BPM track, the second field is divided by the header bpm.
								// With a header of 120 and a field of 180, NoteValue is 1.5. These
								// entries get type 4, position 200 and a single sound id 0.
								if(isBPM && MD.Length >= 5)
								{
									MidiNoteData MDTemp = new MidiNoteData();
									MDTemp.time = float.Parse(MD[0], CultureInfo.InvariantCulture);
									MDTemp.SEID.Add(0);
									
									MDTemp.bar = int.Parse(MD[2]);
									MDTemp.beat = int.Parse(MD[3]);
									MDTemp.division = int.Parse(MD[4]);
									
									MDTemp.NoteValue = float.Parse(MD[1], CultureInfo.InvariantCulture)/MT[TrackIdx].BPM;
									MDTemp.Type = 4;
									MDTemp.Pos = 200;

									MT[TrackIdx].MidiDatas.Add(MDTemp);
								}
								else if(MD.Length >= 5)
								{
									MidiNoteData MDTemp = new MidiNoteData();
									MDTemp.time = float.Parse(MD[0], CultureInfo.InvariantCulture);
									// In ordinary tracks, the second field is a pitch name such as
									// "C#3", which is converted to a sound id.
									MDTemp.SEID.Add(PitchToId(MD[1]));
									
									MDTemp.bar = int.Parse(MD[2]);
									MDTemp.beat = int.Parse(MD[3]);
									MDTemp.division = int.Parse(MD[4]);
									// The lane comes from the track's index in the list, which
									// counts the BPM track if there is one. Indices 0 to 10 give
									// -100 to 100 in steps of 20. From index 11 the positions
									// start again at 10 (11 gives 10, 15 gives 90), and index 16
									// or more is clamped to 100.
									if(TrackIdx <= 10)
										MDTemp.Pos = (-100f)+xTime*TrackIdx;
									else
										MDTemp.Pos = (-210f)+xTime*TrackIdx;
									MDTemp.Pos = Mathf.Clamp(MDTemp.Pos,-100,100);
									
									MT[TrackIdx].MidiDatas.Add(MDTemp);
								}
								else
								{
									Debug.Log("游標資訊不足");
								}
							}
						}
					}
				}
			}
		}
		
		// Removes tracks with no entries without advancing i, and finds the latest time, taking
		// each track's last listed entry as its end.
		for(int i = 0;i < MT.Count;)
		{
			if(MT[i].MidiDatas.Count > 0)
			{
				if(Length < MT[i].MidiDatas[MT[i].MidiDatas.Count-1].time)
					Length = MT[i].MidiDatas[MT[i].MidiDatas.Count-1].time;
				i++;
			}
			else
			{
				MT.RemoveAt(i);
			}
		}
		
		for(int i = 0;i < MT.Count;i++)
		{
			MT[i].Length = Length;
		}
		
		return MT;
	}
	
	/// <summary>
	/// Writes a chart in the layout NoteTextToMidiTracks reads. Sections #1 and #2 are always
	/// written, even when empty, which gives an empty line the parser skips. Section #3 is written
	/// only when N3 has notes.
	/// </summary>
	public static string NoteToString(List<Note> N1,List<Note> N2,List<Note> N3,float bpm,int division,int beat,string songName,string compose)
	{
		string s = bpm.ToString() + '|' + division + '|' + beat + '|' + songName + '|' + compose + '\n';
		s += "#1" + '\n';
		
		string ss = ListNoteToString(N1);
		s += ss + '\n';

		s += "#2" + '\n';

		ss = ListNoteToString(N2);
		s += ss + '\n';

		if(N3.Count > 0)
		{
			s += "#3" + '\n';
			ss = ListNoteToString(N3);
			s += ss + '\n';
		}
		return s;
	}
	
	/// <summary>
	/// Joins the notes with commas, each as time|x|type code|value followed by its sound fields.
	/// </summary>
	static string ListNoteToString(List<Note> N)
	{
		string ss = string.Empty;
		for(int i = 0;i < N.Count;i++)
		{
			if(i == 0)
			{
				switch(N[i].MyNoteType)
				{
					case NoteDate.NoteType.DragNote:
						ss += N[i].MusicTime + "|" + N[i].transform.position.x + "|" + 0 + "|" + 0;
						break;

					case NoteDate.NoteType.Normal:
						ss += N[i].MusicTime + "|" + N[i].transform.position.x + "|" + 1 + "|" + 0;
						break;
					
					case NoteDate.NoteType.Double:
						ss += N[i].MusicTime + "|" + N[i].transform.position.x + "|" + 2 + "|" + 1;
						break;
					
					case NoteDate.NoteType.ArrowNote:
						ss += N[i].MusicTime + "|" + N[i].transform.position.x + "|" + 3 + "|" + N[i].ArrowNoteAngle;
						break;
					
					case NoteDate.NoteType.HoldNote:
						ss += N[i].MusicTime + "|" + N[i].transform.position.x + "|" + 4 + "|" + N[i].HoldLength;
						break;
					
					default:
						break;
				}
			}
			else
			{
				switch(N[i].MyNoteType)
				{
					case NoteDate.NoteType.DragNote:
						ss += "," + N[i].MusicTime + "|" + N[i].transform.position.x + "|" + 0 + "|" + 0;
						break;
					
					case NoteDate.NoteType.Normal:
						ss += "," + N[i].MusicTime + "|" + N[i].transform.position.x + "|" + 1 + "|" + 0;
						break;
					
					case NoteDate.NoteType.Double:
						ss += "," + N[i].MusicTime + "|" + N[i].transform.position.x + "|" + 2 + "|" + 1;
						break;
					
					case NoteDate.NoteType.ArrowNote:
						ss += "," + N[i].MusicTime + "|" + N[i].transform.position.x + "|" + 3 + "|" + N[i].ArrowNoteAngle;
						break;
					
					case NoteDate.NoteType.HoldNote:
						ss += "," + N[i].MusicTime + "|" + N[i].transform.position.x + "|" + 4 + "|" + N[i].HoldLength;
						break;
					
					default:
						break;
				}
			}
			
			// A note with no sound ids writes its ID in their place. Otherwise every id is
			// written, and the times are appended with '_' to the last one: ids [5,7] with times
			// [0.5,1] give "|5|7_0.5_1". NoteTextToMidiTracks splits this back into the same
			// lists.
			if(N[i].SEID.Count < 1)
			{
				ss += "|" + N[i].ID;
			}
			else
			{
				for(int j = 0;j < N[i].SEID.Count;j++)
				{
					ss += "|" + N[i].SEID[j];
				}
				for(int j = 0;j < N[i].SETime.Count;j++)
				{
					ss += "_" + N[i].SETime[j];
				}
			}
		}
		return ss;
	}
	
	/// <summary>
	/// Older two-track layout that puts the note's ID third, before the type code and value
	/// (time|x|ID|type|value). It writes no sound times; NoteTextToMidiTracks3 reads this field
	/// order.
	/// </summary>
	public static string NoteToString2(List<Note> N1,List<Note> N2,float bpm,int division,int beat,string songName,string compose)
	{
		string s = bpm.ToString() + '|' + division + '|' + beat + '|' + songName + '|' + compose + '\n';
		s += "#1" + '\n';
		
		string ss = string.Empty;
		for(int i = 0;i < N1.Count;i++)
		{
			if(i == 0)
			{
				switch(N1[i].MyNoteType)
				{
					case NoteDate.NoteType.DragNote:
						ss += N1[i].MusicTime + "|" + N1[i].transform.position.x + "|" + N1[i].ID + "|" + 0 + "|" + 0;
						break;

					case NoteDate.NoteType.Normal:
						ss += N1[i].MusicTime + "|" + N1[i].transform.position.x + "|" + N1[i].ID + "|" + 1 + "|" + 0;
						break;
					
					case NoteDate.NoteType.Double:
						ss += N1[i].MusicTime + "|" + N1[i].transform.position.x + "|" + N1[i].ID + "|" + 2 + "|" + 1;
						break;
					
					case NoteDate.NoteType.ArrowNote:
						ss += N1[i].MusicTime + "|" + N1[i].transform.position.x + "|" + N1[i].ID + "|" + 3 + "|" + N1[i].ArrowNoteAngle;
						break;
					
					case NoteDate.NoteType.HoldNote:
						ss += N1[i].MusicTime + "|" + N1[i].transform.position.x + "|" + N1[i].ID + "|" + 4 + "|" + N1[i].HoldLength;
						break;
					
					default:
						break;
				}
			}
			else
			{
				switch(N1[i].MyNoteType)
				{
					case NoteDate.NoteType.DragNote:
						ss += "," + N1[i].MusicTime + "|" + N1[i].transform.position.x + "|" + N1[i].ID + "|" + 0 + "|" + 0;
						break;
					
					case NoteDate.NoteType.Normal:
						ss += "," + N1[i].MusicTime + "|" + N1[i].transform.position.x + "|" + N1[i].ID + "|" + 1 + "|" + 0;
						break;
					
					case NoteDate.NoteType.Double:
						ss += "," + N1[i].MusicTime + "|" + N1[i].transform.position.x + "|" + N1[i].ID + "|" + 2 + "|" + 1;
						break;
					
					case NoteDate.NoteType.ArrowNote:
						ss += "," + N1[i].MusicTime + "|" + N1[i].transform.position.x + "|" + N1[i].ID + "|" + 3 + "|" + N1[i].ArrowNoteAngle;
						break;
					
					case NoteDate.NoteType.HoldNote:
						ss += "," + N1[i].MusicTime + "|" + N1[i].transform.position.x + "|" + N1[i].ID + "|" + 4 + "|" + N1[i].HoldLength;
						break;
					
					default:
						break;
				}
			}
		}
		s += ss + '\n';

		s += "#2" + '\n';
		ss = string.Empty;
		for(int i = 0;i < N2.Count;i++)
		{
			if(i == 0)
			{
				switch(N2[i].MyNoteType)
				{
					case NoteDate.NoteType.DragNote:
						ss += N2[i].MusicTime + "|" + N2[i].transform.position.x + "|" + N2[i].ID + "|" + 0 + "|" + 0;
						break;

					case NoteDate.NoteType.Normal:
						ss += N2[i].MusicTime + "|" + N2[i].transform.position.x + "|" + N2[i].ID + "|" + 1 + "|" + 0;
						break;
					case NoteDate.NoteType.Double:
						ss += N2[i].MusicTime + "|" + N2[i].transform.position.x + "|" + N2[i].ID + "|" + 2 + "|" + 1;
						break;
					
					case NoteDate.NoteType.ArrowNote:
						ss += N2[i].MusicTime + "|" + N2[i].transform.position.x + "|" + N2[i].ID + "|" + 3 + "|" + N2[i].ArrowNoteAngle;
						break;
					
					case NoteDate.NoteType.HoldNote:
						ss += N2[i].MusicTime + "|" + N2[i].transform.position.x + "|" + N2[i].ID + "|" + 4 + "|" + N2[i].HoldLength;
						break;
					
					default:
						break;
				}
			}
			else
			{
				switch(N2[i].MyNoteType)
				{
					case NoteDate.NoteType.DragNote:
						ss += "," + N2[i].MusicTime + "|" + N2[i].transform.position.x + "|" + N2[i].ID + "|" + 0 + "|" + 0;
						break;
					
					case NoteDate.NoteType.Normal:
						ss += "," + N2[i].MusicTime + "|" + N2[i].transform.position.x + "|" + N2[i].ID + "|" + 1 + "|" + 0;
						break;
					
					case NoteDate.NoteType.Double:
						ss += "," + N2[i].MusicTime + "|" + N2[i].transform.position.x + "|" + N2[i].ID + "|" + 2 + "|" + 1;
						break;
					
					case NoteDate.NoteType.ArrowNote:
						ss += "," + N2[i].MusicTime + "|" + N2[i].transform.position.x + "|" + N2[i].ID + "|" + 3 + "|" + N2[i].ArrowNoteAngle;
						break;
					
					case NoteDate.NoteType.HoldNote:
						ss += "," + N2[i].MusicTime + "|" + N2[i].transform.position.x + "|" + N2[i].ID + "|" + 4 + "|" + N2[i].HoldLength;
						break;
					
					default:
						break;
				}
			}
		}
		s += ss + '\n';
		
		return s;
	}
	
	/// <summary>
	/// Loads a chart TextAsset from Resources. The name "Foo", Id 3, chapter 2 and difficulty 1
	/// give "TrackData/Foo_TrackData03_Ch2_D1". An empty name and a zero chapter or difficulty
	/// leave their parts out.
	/// </summary>
	public static List<MidiTrack> LoadResourcesTracks(string gameName,int Id,int chapter,int diff)
	{
		string gameStrName = string.Empty;
		string chapterStrName = string.Empty;
		string diffStrName = string.Empty;
		if(gameName.Length > 0)
			gameStrName = gameName + "_";
		if(chapter > 0)
			chapterStrName = "_Ch" + chapter;
		if(diff > 0)
			diffStrName = "_D" + diff;
			
		string path = "TrackData/" + gameStrName + "TrackData" + Id.ToString("00") + chapterStrName + diffStrName;

		TextAsset ta = (TextAsset)Resources.Load(path);
		
		// A missing asset yields an empty list rather than null, unlike the streaming loaders.
		if(ta)
		{
			List<MidiTrack> TracksData = NoteTextToMidiTracks(ta.text);
			return TracksData;
		}
		
		List<MidiTrack> MT = new List<MidiTrack>();
		return MT;
	}
	
	/// <summary>
	/// Streaming-assets counterpart of LoadResourcesTracks, which returns null when the file is
	/// missing or cannot be opened.
	/// </summary>
	public static List<MidiTrack> LoadStreamingTracks(string gameName,int Id,int chapter,int diff)
	{
		string gameStrName = string.Empty;
		string chapterStrName = string.Empty;
		string diffStrName = string.Empty;
		if(gameName.Length > 0)
			gameStrName = gameName + "_";
		if(chapter > 0)
			chapterStrName = "_Ch" + chapter;
		if(diff > 0)
			diffStrName = "_D" + diff;
		
		string path = Application.streamingAssetsPath + "/TrackData/" + gameStrName + "TrackData" + Id.ToString("00") + chapterStrName + diffStrName + ".txt";
		// With a game name the file sits in a folder whose name includes the underscore: "Foo"
		// gives "/TrackDataFoo_/Foo_TrackData03.txt". Without one it is
		// "/TrackData/TrackData03.txt".
		if(gameName.Length > 0)
			path = Application.streamingAssetsPath + "/TrackData" + gameStrName + "/" + gameStrName + "TrackData" + Id.ToString("00") + chapterStrName + diffStrName + ".txt";
		
		if (File.Exists(path))
		{
			StreamReader file = null;
			try
			{
				file = File.OpenText(path);
			}
			catch(Exception e)
			{
				Debug.Log("檔案格式錯誤");
				return null;
			}
			string data = file.ReadToEnd();
			file.Close();file.Dispose();
			
			List<MidiTrack> TracksData = NoteTextToMidiTracks(data);
			return TracksData;
		}
		Debug.Log("無資料");
		return null;
	}

	/// <summary>
	/// Parses the layout written by NoteToString. The header's third field must be a single integer
	/// here, not a beat list. Each entry needs at least five fields: time|pos|type|value, then one
	/// or more sound ids.
	/// </summary>
	protected static List<MidiTrack> NoteTextToMidiTracks(string data)
	{
		List<MidiTrack> MT = new List<MidiTrack>();
		int TrackIdx = 0;
		
		string[] Datas = data.Split('\n');
		string[] GDs = Datas[0].Split('|');
		float bpm = float.Parse(GDs[0].Trim(), CultureInfo.InvariantCulture);
		int division = int.Parse(GDs[1].Trim());
		int beatMax = int.Parse(GDs[2].Trim());
		
		string SongName = GDs[3].Trim();
		string Compose = GDs[4].Trim();
		
		for(int i = 1;i < Datas.Length;i++)
		{
			if(Datas[i].Length > 1)
			{
				if(Datas[i].Substring(0,1) == "#")
				{
					MidiTrack MD = new MidiTrack();
					MD.BPM = bpm;
					MD.beatMax = beatMax;
					MD.divisionMax = division;
					MD.SongName = SongName;
					MD.Compose = Compose;
					MT.Add(MD);
					TrackIdx = MT.Count-1;
				}
				else
				{
					string[] MidiData = Datas[i].Split(',');
					for(int k = 0;k < MidiData.Length;k++)
					{
						if(MidiData[k].Length > 1)
						{
							string[] MD = MidiData[k].Split('|');
							if(MD.Length >= 5)
							{
								MidiNoteData MDTemp = new MidiNoteData();
								MDTemp.time = float.Parse(MD[0], CultureInfo.InvariantCulture);
								MDTemp.Pos = float.Parse(MD[1], CultureInfo.InvariantCulture);
								MDTemp.Type = int.Parse(MD[2]);
								MDTemp.NoteValue = float.Parse(MD[3], CultureInfo.InvariantCulture);
								
								// Every field from index 4 on is a sound id. Only the last one is
								// split on '_', and its extra parts become the sound times.
								for(int id = 4;id < MD.Length;id++)
								{
									if(id == MD.Length-1)
									{
										string[] sid = MD[id].Split('_');
										MDTemp.SEID.Add(int.Parse(sid[0]));
										for(int s = 1;s < sid.Length;s++)
											MDTemp.SETime.Add(float.Parse(sid[s], CultureInfo.InvariantCulture));
									}
									else
										MDTemp.SEID.Add(int.Parse(MD[id]));
								}
								
								MT[TrackIdx].MidiDatas.Add(MDTemp);
							}
							else
							{
								Debug.Log("游標資訊不足");
							}
						}
					}
				}
			}
		}
		
		// Unlike the MIDI parser, empty tracks are kept; they are only skipped when computing the
		// shared length.
		float Length = 0;
		for(int i = 0;i < MT.Count;i++)
		{
			if(MT[i].MidiDatas.Count > 0 && Length < MT[i].MidiDatas[MT[i].MidiDatas.Count-1].time)
				Length = MT[i].MidiDatas[MT[i].MidiDatas.Count-1].time;
		}
		for(int i = 0;i < MT.Count;i++)
			MT[i].Length = Length;
		
		return MT;
	}
	
	/// <summary>
	/// Same layout without the '_' sound times, parsed with the current culture rather than the
	/// invariant one. Only the first track's Length is set, from its last entry, so that track must
	/// have entries.
	/// </summary>
	static List<MidiTrack> NoteTextToMidiTracks2(string data)
	{
		List<MidiTrack> MT = new List<MidiTrack>();
		int TrackIdx = 0;
		
		string[] Datas = data.Split('\n');
		string[] GDs = Datas[0].Split('|');
		float bpm = float.Parse(GDs[0].Trim());
		int division = int.Parse(GDs[1].Trim());
		int beatMax = int.Parse(GDs[2].Trim());
		
		string SongName = GDs[3].Trim();
		string Compose = GDs[4].Trim();
		
		for(int i = 1;i < Datas.Length;i++)
		{
			if(Datas[i].Length > 1)
			{
				if(Datas[i].Substring(0,1) == "#")
				{
					MidiTrack MD = new MidiTrack();
					MD.BPM = bpm;
					MD.beatMax = beatMax;
					MD.divisionMax = division;
					MD.SongName = SongName;
					MD.Compose = Compose;
					MT.Add(MD);
					TrackIdx = MT.Count-1;
				}
				else
				{
					string[] MidiData = Datas[i].Split(',');
					for(int k = 0;k < MidiData.Length;k++)
					{
						if(MidiData[k].Length > 1)
						{
							string[] MD = MidiData[k].Split('|');
							if(MD.Length >= 5)
							{
								MidiNoteData MDTemp = new MidiNoteData();
								MDTemp.time = float.Parse(MD[0]);
								MDTemp.Pos = float.Parse(MD[1]);
								MDTemp.Type = int.Parse(MD[2]);
								MDTemp.NoteValue = float.Parse(MD[3]);
								
								for(int id = 4;id < MD.Length;id++)
									MDTemp.SEID.Add(int.Parse(MD[id]));
								
								MT[TrackIdx].MidiDatas.Add(MDTemp);
							}
							else
							{
								Debug.Log("游標資訊不足");
							}
						}
					}
				}
			}
		}
		
		MT[0].Length = MT[0].MidiDatas[MT[0].MidiDatas.Count-1].time;
		
		return MT;
	}
	
	/// <summary>
	/// Reads the NoteToString2 field order, so the third field is the single sound id and the
	/// fourth and fifth are the type and value. As in NoteTextToMidiTracks2, only the first track
	/// gets a Length.
	/// </summary>
	static List<MidiTrack> NoteTextToMidiTracks3(string data)
	{
		List<MidiTrack> MT = new List<MidiTrack>();
		int TrackIdx = 0;
		
		string[] Datas = data.Split('\n');
		string[] GDs = Datas[0].Split('|');
		float bpm = float.Parse(GDs[0].Trim());
		int division = int.Parse(GDs[1].Trim());
		int beatMax = int.Parse(GDs[2].Trim());
		
		string SongName = GDs[3].Trim();
		string Compose = GDs[4].Trim();
		
		for(int i = 1;i < Datas.Length;i++)
		{
			if(Datas[i].Length > 1)
			{
				if(Datas[i].Substring(0,1) == "#")
				{
					MidiTrack MD = new MidiTrack();
					MD.BPM = bpm;
					MD.beatMax = beatMax;
					MD.divisionMax = division;
					MD.SongName = SongName;
					MD.Compose = Compose;
					MT.Add(MD);
					TrackIdx = MT.Count-1;
				}
				else
				{
					string[] MidiData = Datas[i].Split(',');
					for(int k = 0;k < MidiData.Length;k++)
					{
						if(MidiData[k].Length > 1)
						{
							string[] MD = MidiData[k].Split('|');
							if(MD.Length >= 5)
							{
								MidiNoteData MDTemp = new MidiNoteData();
								MDTemp.time = float.Parse(MD[0]);
								MDTemp.Pos = float.Parse(MD[1]);
								MDTemp.Type = int.Parse(MD[3]);
								MDTemp.NoteValue = float.Parse(MD[4]);
								MDTemp.SEID.Add(int.Parse(MD[2]));
								
								MT[TrackIdx].MidiDatas.Add(MDTemp);
							}
							else
							{
								Debug.Log("游標資訊不足");
							}
						}
					}
				}
			}
		}
		
		MT[0].Length = MT[0].MidiDatas[MT[0].MidiDatas.Count-1].time;
		
		return MT;
	}
	
	//Pitch的八度-1~7[0~87]
	public static int PitchToId(string Pitch)
	{
		int Oct = int.Parse(Pitch.Remove(0,2));
		int id = 0;
		if(Pitch == "A -1")id = 0;
		else if(Pitch == "A#-1")id = 1;
		else if(Pitch == "B -1")id = 2;
		else if(Oct < 7 && Oct >= 0)
		{
			// Octaves 0 to 6 map C..B to 2+12*oct+1 through 2+12*oct+12: "C 4" gives 51 and "A 4"
			// gives 60. Names or octaves that match nothing give 0.
			id = 2+12*Oct;
			switch(Pitch.Substring(0,2))
			{
				case "C ":
					id += 1;
					break;
				
				case "C#":
					id += 2;
					break;
				
				case "D ":
					id += 3;
					break;
				
				case "D#":
					id += 4;
					break;
				
				case "E ":
					id += 5;
					break;
				
				case "F ":
					id += 6;
					break;
				
				case "F#":
					id += 7;
					break;
				
				case "G ":
					id += 8;
					break;
				
				case "G#":
					id += 9;
					break;
				
				case "A ":
					id += 10;
					break;
				
				case "A#":
					id += 11;
					break;
				
				case "B ":
					id += 12;
					break;
				
				default:
					break;
			}
		}
		else if(Pitch == "C 7")id = 87;
		return id;
	}
	
	/// <summary>
	/// Inverse of PitchToId: 51 gives "C 4" and 60 gives "A 4". Ids outside 0..87 give an empty
	/// string.
	/// </summary>
	public static string SEIdToString(int SEId)
	{
		string Pitch = string.Empty;
		if(SEId == 0)Pitch = "A -1";
		else if(SEId == 1)Pitch = "A#-1";
		else if(SEId == 2)Pitch = "B -1";
		else if(SEId == 87)Pitch = "C 7";
		else if(SEId < 87 && SEId >= 3)
		{
			// Both operands are ints, so the division already truncates; ids from 3 upward count
			// from "C 0".
			int oct = Mathf.FloorToInt((SEId-3)/12);
			switch((SEId-3)%12)
			{
				case 0:
					Pitch = "C " + oct;
					break;
				
				case 1:
					Pitch = "C#" + oct;
					break;
				
				case 2:
					Pitch = "D " + oct;
					break;
				
				case 3:
					Pitch = "D#" + oct;
					break;
				
				case 4:
					Pitch = "E " + oct;
					break;
				
				case 5:
					Pitch = "F " + oct;
					break;
				
				case 6:
					Pitch = "F#" + oct;
					break;
				
				case 7:
					Pitch = "G " + oct;
					break;
				
				case 8:
					Pitch = "G#" + oct;
					break;
				
				case 9:
					Pitch = "A " + oct;
					break;
				
				case 10:
					Pitch = "A#" + oct;
					break;
				
				case 11:
					Pitch = "B " + oct;
					break;
				
				default:
					break;
			}
		}
		
		return Pitch;
	}
	
	/// <summary>
	/// Uses the same mapping as SEIdToString, but sharps are written with a space before the octave
	/// ("C# 4"), and id 1 gives "A__-1".
	/// </summary>
	public static string SEIdToFileName(int SEId)
	{
		string Pitch = string.Empty;
		if(SEId == 0)Pitch = "A -1";
		else if(SEId == 1)Pitch = "A__-1";
		else if(SEId == 2)Pitch = "B -1";
		else if(SEId == 87)Pitch = "C 7";
		else if(SEId < 87 && SEId >= 3)
		{
			int oct = Mathf.FloorToInt((SEId-3)/12);
			switch((SEId-3)%12)
			{
				case 0:
					Pitch = "C " + oct;
					break;
				
				case 1:
					Pitch = "C# " + oct;
					break;
				
				case 2:
					Pitch = "D " + oct;
					break;
				
				case 3:
					Pitch = "D# " + oct;
					break;
				
				case 4:
					Pitch = "E " + oct;
					break;
				
				case 5:
					Pitch = "F " + oct;
					break;
				
				case 6:
					Pitch = "F# " + oct;
					break;
				
				case 7:
					Pitch = "G " + oct;
					break;
				
				case 8:
					Pitch = "G# " + oct;
					break;
				
				case 9:
					Pitch = "A " + oct;
					break;
				
				case 10:
					Pitch = "A# " + oct;
					break;
				
				case 11:
					Pitch = "B " + oct;
					break;
				
				default:
					break;
			}
		}
		
		return Pitch;
	}

	/// <summary>
	/// Parses the text with MidiSong_Original, and on a non-null result replaces the file at path
	/// with that song's DataToString output. Returns false and leaves the file untouched when the
	/// parse yields null.
	/// </summary>
	static bool ConvertMidiData(string path,string data)
	{
		bool isSuccess = false;
		MidiSong_Original MS = MidiSong_Original.CreationMidiSong(data);
		
		if (MS != null)
		{
			FileInfo t = new FileInfo(path);
			if (t.Exists)
			{
				t.Delete();
			}
			string s = MS.DataToString();
			StreamWriter Writer;
			// The file was just deleted, so CreateText is the branch taken unless the file exists
			// again at this point.
			FileInfo t2 = new FileInfo(path); 
			if(!t2.Exists)
			{
				Writer = t2.CreateText();
			}
			else
			{
				Writer = t2.AppendText();
			}
			Writer.Write(s);
			Writer.Close();     
			Writer.Dispose(); 
			isSuccess = true;
		}
		return isSuccess;
	}
}

/// <summary>
/// A record of time, bar, beat, pitch text, division and bpm, with division defaulting to 1 and bpm
/// to 100.
/// </summary>
public class MidiData_Original
{
	public float time;
	public int bar;
	public int beat;
	public string pitch = string.Empty;
	public int division = 1;
	public float bpm = 100;

}
