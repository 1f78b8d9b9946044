/*
 * Loads the game's text tables (chapter story, random dialog, bottle dialog, role dialog, bottle
 * descriptions and process text) into static lists and returns strings from them in the current
 * language. LoadAllDates loads each table from Resources as a TextAsset, splits it on '\n' and
 * passes the lines to a public parser. Each parser treats lines that start with '#' as section or
 * group markers. The methods whose names end in 2 parse the same layouts from a StreamReader over
 * streaming assets. The getters split one stored line into tab-separated fields with
 * ParsingStrings and pick the column for GameDate.Language, so the parsers must have run before
 * any getter indexes the lists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
				

/// <summary>
/// Every member is static, so the tables and progress flags are shared across the whole game no
/// matter how many instances of the component exist.
/// </summary>
public class DialogDate : MonoBehaviour {
	
	/// <summary>
	/// Each guard tests one list per source file, so a table is parsed only while that list is
	/// still empty. A second call does not add its lines again.
	/// </summary>
	public static void LoadAllDates()
	{
		if (Chapter1Start.Count == 0)
		{
			LoadChapterDates();
		}
		if (DialogDates_Normal.Count == 0)
		{
			LoadRandomDialogDates();
		}
		if (BottleDialogDates.Count == 0)
		{
			LoadBottleDialogDates();
		}
		if (RoleDialogDates_C1.Count == 0)
		{
			LoadRoleDialogDates();
		}
		if (BottleDescription.Count == 0)
		{
			LoadBottleDescriptions();
		}
		if (ProcessDates.Count == 0)
		{
			LoadProcessDates();
		}
	}
	
	static void LoadChapterDates2()
	{
		// Reads the same layout as the string[] overload, but from the streaming-assets folder. On
		// Android that folder is read through GetStreamReader's WWW branch.
		string myPath = Application.streamingAssetsPath + "/" + "ChapterDialogDate.txt";
		StreamReader reader = GetStreamReader(myPath);
		
		if(reader != null)//如果檔案不為空執行以下
		{
			try{
				// Reopens the path with File.OpenText and replaces the reader that GetStreamReader
				// returned. Lines are then read straight from the file system.
				reader = File.OpenText(myPath); //開啟檔案
				string line; //一列的名稱
				bool StartBool = false;
				bool BossBool = false;
				bool EndBool = false;
				while((line = reader.ReadLine()) != null)
				{
					// There is no length check here, so an empty line makes Substring throw. The
					// catch below then logs and returns, keeping every line already added.
					if(line.Substring(0,1) == "#") //當第一個字元是#時
					{
						if(!StartBool)
						{
							StartBool = true;
						}
						else if(!BossBool)
						{
							BossBool = true;
						}
						else if(!EndBool)
						{
							EndBool = true;
						}
					}
					else	//如果沒有"#"字串
					{
						if(EndBool)
						{
							Chapter1End.Add(line);
						}
						else if(BossBool)
						{
							Chapter1Boss.Add(line);
						}
						else if(StartBool)
						{
							Chapter1Start.Add(line);
						}
					}
				}
			}
			catch(Exception e){
				Debug.Log ("路徑錯誤或資料錯誤:"+e.Message);
				return;
			}
		}
		else
		{
			Debug.Log ("ChapterDialogDate.txt檔案是空的");
		}
	}

	static void LoadChapterDates()
	{
		string TextPath = "Data/ChapterDialogDate";
		// Resources.Load takes a path relative to a Resources folder with no file extension. The
		// cast yields null if nothing is found, and the implicit bool test below catches that.
		TextAsset t = (TextAsset)Resources.Load(TextPath);
		if(t && t.text.Length > 0)
		{
			// Splitting on '\n' alone leaves a trailing '\r' on each line of a CRLF file. That
			// '\r' then ends up in the last tab field of the line.
			LoadChapterDates(t.text.Split(new char[] {'\n'}));
		}		
		else
		{
			Debug.Log ("無資料");
		}
	}
	
	/// <summary>
	/// Runs a three-stage state machine: the first '#' line opens the Start section, the second
	/// opens Boss and the third opens End. Any later '#' lines change nothing, so later text stays
	/// in End. Text lines before the first '#' are dropped. For example, "#", "a", "#", "b", "#",
	/// "c" gives Start [a], Boss [b] and End [c].
	/// </summary>
	public static void LoadChapterDates(string[] SLib)
	{
		string line; //一列的名稱

		bool StartBool = false;
		bool BossBool = false;
		bool EndBool = false;

		for(int i = 0; i < SLib.Length; i++)
		{
			line = SLib[i];
			// Empty lines, such as the one left after a final '\n', are skipped, so Substring(0,1)
			// below always has a character to read.
			if(SLib[i].Length > 0)
			{
				if(line.Substring(0,1) == "#") //當第一個字元是#時
				{
					if(!StartBool)
					{
						StartBool = true;
					}
					else if(!BossBool)
					{
						BossBool = true;
					}
					else if(!EndBool)
					{
						EndBool = true;
					}
				}
				else	//如果沒有"#"字串
				{
					// Checks the latest stage first, because the earlier flags stay true once they
					// are set.
					if(EndBool)
					{
						Chapter1End.Add(line);
					}
					else if(BossBool)
					{
						Chapter1Boss.Add(line);
					}
					else if(StartBool)
					{
						Chapter1Start.Add(line);
					}
				}
			}
		}
	}

	static void LoadRandomDialogDates2()
	{
		string myPath = Application.streamingAssetsPath + "/" + "RandomDialogDate.txt";
		StreamReader reader = GetStreamReader(myPath);
		
		if(reader != null)//如果檔案不為空執行以下
		{
			try{
				reader = File.OpenText(myPath); //開啟檔案
				string line; //一列的名稱

				List<string> DialogLists = new List<string>();

				// The first '#' line is only a header. Every later '#' line closes the group of
				// text lines read since the previous marker.
				bool DecBool = false;
				while((line = reader.ReadLine()) != null)
				{
					if(line.Substring(0,1) == "#") //當第一個字元是#時
					{
						if(!DecBool)
						{
							DecBool = true;
						}
						else
						{
							// Reads the one digit after '#'. A bare "#" throws
							// ArgumentOutOfRangeException and a non-digit throws FormatException,
							// and both are caught below.
							int TypeID = int.Parse (line.Substring(1,1));

							List<string> TestLists = new List<string>(DialogLists);
							switch(TypeID)
							{
							case 0:
								DialogDates_Normal.Add(TestLists);
								break;
							case 1:
								DialogDates_Tips.Add(TestLists);
								break;
							case 2:
								DialogDates_Rank.Add(TestLists);
								break;
							case 3:
								DialogDates_Scene.Add(TestLists);
								break;
							default:
								DialogDates_Normal.Add(TestLists);
								break;
							}
							DialogLists.Clear();
						}
					}
					else	//如果沒有"#"字串
					{
						DialogLists.Add(line);
					}
				}
			}
			catch(Exception e){
				Debug.Log ("路徑錯誤或資料錯誤:"+e.Message);
				return;
			}
		}
		else
		{
			Debug.Log ("DialogDate.csv檔案是空的");
		}
	}

	static void LoadRandomDialogDates()
	{
		string TextPath = "Data/RandomDialogDate";
		TextAsset t = (TextAsset)Resources.Load(TextPath);
		if(t && t.text.Length > 0)
		{
			// Passes the split lines to the public overload, which can also be called with lines
			// from another source.
			LoadRandomDialogDates(t.text.Split(new char[] {'\n'}));
		}		
		else
		{
			Debug.Log ("無資料");
		}
	}
	
	/// <summary>
	/// Groups text lines into blocks, with the block's type given by the '#' line that follows it.
	/// For example, "#x", "a", "b", "#2", "c", "#0" appends [a,b] to DialogDates_Rank and [c] to
	/// DialogDates_Normal. Text after the last '#' line never reaches a list, and no try/catch
	/// guards the int.Parse below.
	/// </summary>
	public static void LoadRandomDialogDates(string[] SLib)
	{
		string line; //一列的名稱
		
		List<string> DialogLists = new List<string>();
		
		bool DecBool = false;

		for(int i = 0; i < SLib.Length; i++)
		{
			line = SLib[i];
			if(SLib[i].Length > 0)
			{
				if(line.Substring(0,1) == "#") //當第一個字元是#時
				{
					if(!DecBool)
					{
						DecBool = true;
					}
					else
					{
						// Only the second character is read, so "#12" counts as type 1. Types
						// outside 0 to 3 fall through to Normal.
						int TypeID = int.Parse (line.Substring(1,1));
						
						// The group is copied before DialogLists is cleared and reused for the
						// next group. Without the copy, every stored group would be the same
						// emptied list.
						List<string> TestLists = new List<string>(DialogLists);
						switch(TypeID)
						{
						case 0:
							DialogDates_Normal.Add(TestLists);
							break;
						case 1:
							DialogDates_Tips.Add(TestLists);
							break;
						case 2:
							DialogDates_Rank.Add(TestLists);
							break;
						case 3:
							DialogDates_Scene.Add(TestLists);
							break;
						default:
							DialogDates_Normal.Add(TestLists);
							break;
						}
						DialogLists.Clear();
					}
				}
				else	//如果沒有"#"字串
				{
					DialogLists.Add(line);
				}
			}
		}
	}
	
	/// <summary>
	/// Same grouping as LoadRandomDialogDates2, but every block goes to BottleDialogDates and the
	/// text after '#' is ignored.
	/// </summary>
	static void LoadBottleDialogDates2()
	{
		string myPath = Application.streamingAssetsPath + "/" + "BottleDialogDate.txt";
		StreamReader reader = GetStreamReader(myPath);
		
		if(reader != null)//如果檔案不為空執行以下
		{
			try{
				reader = File.OpenText(myPath); //開啟檔案
				string line; //一列的名稱
				
				List<string> DialogLists = new List<string>();
				
				bool DecBool = false;
				while((line = reader.ReadLine()) != null)
				{
					if(line.Substring(0,1) == "#") //當第一個字元是#時
					{
						if(!DecBool)
						{
							DecBool = true;
						}
						else
						{
							List<string> TestLists = new List<string>(DialogLists);
							BottleDialogDates.Add(TestLists);
							DialogLists.Clear();
						}
					}
					else	//如果沒有"#"字串
					{
						DialogLists.Add(line);
					}
				}
			}
			catch(Exception e){
				Debug.Log ("路徑錯誤或資料錯誤:"+e.Message);
				return;
			}
		}
		else
		{
			Debug.Log ("DialogDate2.csv檔案是空的");
		}
	}
	
	static void LoadBottleDialogDates()
	{
		string TextPath = "Data/BottleDialogDate";
		TextAsset t = (TextAsset)Resources.Load(TextPath);
		if(t && t.text.Length > 0)
		{
			LoadBottleDialogDates(t.text.Split(new char[] {'\n'}));
		}		
		else
		{
			Debug.Log ("無資料");
		}
	}
	
	/// <summary>
	/// Same block grouping as LoadRandomDialogDates without the type digit. Text after the '#'
	/// header and before the next '#' becomes one block, and trailing text after the last '#' is
	/// discarded.
	/// </summary>
	public static void LoadBottleDialogDates(string[] SLib)
	{
		string line; //一列的名稱
		
		List<string> DialogLists = new List<string>();
		
		bool DecBool = false;

		for(int i = 0; i < SLib.Length; i++)
		{
			line = SLib[i];
			if(SLib[i].Length > 0)
			{
				if(line.Substring(0,1) == "#") //當第一個字元是#時
				{
					if(!DecBool)
					{
						DecBool = true;
					}
					else
					{
						List<string> TestLists = new List<string>(DialogLists);
						BottleDialogDates.Add(TestLists);
						DialogLists.Clear();
					}
				}
				else	//如果沒有"#"字串
				{
					DialogLists.Add(line);
				}
			}
		}
	}

	/// <summary>
	/// Restores the chapter story flags and role progress from PlayerPrefs before parsing the file,
	/// so calling it also resets those statics to their saved values.
	/// </summary>
	static void LoadRoleDialogDates2()
	{ 
		//讀檔:最後的進度
		if(PlayerPrefs.GetInt("Chapter1_StartStory",1) == 1)
		{
			Chapter1_StartStory = true;
		}
		else
		{
			Chapter1_StartStory = false;
		}
		if(PlayerPrefs.GetInt("Chapter1_EndStory",1) == 1)
		{
			Chapter1_EndStory = true;
		}
		else
		{
			Chapter1_EndStory = false;
		}
		if(PlayerPrefs.GetInt("Chapter2_StartStory",1) == 1)
		{
			Chapter2_StartStory = true;
		}
		else
		{
			Chapter2_StartStory = false;
		}
		if(PlayerPrefs.GetInt("Chapter2_EndStory",1) == 1)
		{
			Chapter2_EndStory = true;
		}
		else
		{
			Chapter2_EndStory = false;
		}
		if(PlayerPrefs.GetInt("Chapter3_StartStory",1) == 1)
		{
			Chapter3_StartStory = true;
		}
		else
		{
			Chapter3_StartStory = false;
		}
		if(PlayerPrefs.GetInt("Chapter3_EndStory",1) == 1)
		{
			Chapter3_EndStory = true;
		}
		else
		{
			Chapter3_EndStory = false;
		}

		RoleDialog_Progress1 = PlayerPrefs.GetInt("RoleDialog_Progress1",0);
		RoleDialog_Progress2 = PlayerPrefs.GetInt("RoleDialog_Progress2",0);
		RoleDialog_Progress3 = PlayerPrefs.GetInt("RoleDialog_Progress3",0);

		string myPath = Application.streamingAssetsPath + "/" + "RoleDialogDate.txt";
		// Unlike the other methods ending in 2, this one keeps the reader from GetStreamReader. On
		// Android it therefore reads the bytes that WWW fetched.
		StreamReader reader = GetStreamReader(myPath);
		
		if(reader != null)//如果檔案不為空執行以下
		{
			try{
				string line; //一列的名稱

				List<string> DialogLists = new List<string>();

				bool DecBool = false;
				while((line = reader.ReadLine()) != null)
				{
					if(line.Substring(0,1) == "#") //當第一個字元是#時
					{
						if(!DecBool)
						{
							DecBool = true;
						}
						else
						{
							List<string> TestLists = new List<string>(DialogLists);
							RoleDialogDates_C1.Add(TestLists);
							DialogLists.Clear();
						}
					}
					else	//如果沒有"#"字串
					{
						DialogLists.Add(line);
					}
				}
			}
			catch(Exception e){
				Debug.Log ("路徑錯誤或資料錯誤:"+e.Message);
				return;
			}
		}
		else
		{
			Debug.Log ("RoleDialogDate.csv檔案是空的");
		}
	}
	
	static void LoadRoleDialogDates()
	{
		string TextPath = "Data/RoleDialogDate";
		TextAsset t = (TextAsset)Resources.Load(TextPath);
		if(t && t.text.Length > 0)
		{
			LoadRoleDialogDates(t.text.Split(new char[] {'\n'}));
		}		
		else
		{
			Debug.Log ("無資料");
		}
	}
	
	/// <summary>
	/// Reloads the saved flags and progress exactly as LoadRoleDialogDates2 does, then groups
	/// blocks into RoleDialogDates_C1 the same way as the bottle parser.
	/// </summary>
	public static void LoadRoleDialogDates(string[] SLib)
	{ 
		//讀檔:最後的進度
		if(PlayerPrefs.GetInt("Chapter1_StartStory",1) == 1)
		{
			Chapter1_StartStory = true;
		}
		else
		{
			Chapter1_StartStory = false;
		}
		if(PlayerPrefs.GetInt("Chapter1_EndStory",1) == 1)
		{
			Chapter1_EndStory = true;
		}
		else
		{
			Chapter1_EndStory = false;
		}
		if(PlayerPrefs.GetInt("Chapter2_StartStory",1) == 1)
		{
			Chapter2_StartStory = true;
		}
		else
		{
			Chapter2_StartStory = false;
		}
		if(PlayerPrefs.GetInt("Chapter2_EndStory",1) == 1)
		{
			Chapter2_EndStory = true;
		}
		else
		{
			Chapter2_EndStory = false;
		}
		if(PlayerPrefs.GetInt("Chapter3_StartStory",1) == 1)
		{
			Chapter3_StartStory = true;
		}
		else
		{
			Chapter3_StartStory = false;
		}
		if(PlayerPrefs.GetInt("Chapter3_EndStory",1) == 1)
		{
			Chapter3_EndStory = true;
		}
		else
		{
			Chapter3_EndStory = false;
		}
		
		// A missing progress key defaults to 0.
		RoleDialog_Progress1 = PlayerPrefs.GetInt("RoleDialog_Progress1",0);
		RoleDialog_Progress2 = PlayerPrefs.GetInt("RoleDialog_Progress2",0);
		RoleDialog_Progress3 = PlayerPrefs.GetInt("RoleDialog_Progress3",0);

		string line; //一列的名稱
		
		List<string> DialogLists = new List<string>();
		
		bool DecBool = false;

		for(int i = 0; i < SLib.Length; i++)
		{
			line = SLib[i];
			if(SLib[i].Length > 0)
			{
				if(line.Substring(0,1) == "#") //當第一個字元是#時
				{
					if(!DecBool)
					{
						DecBool = true;
					}
					else
					{
						List<string> TestLists = new List<string>(DialogLists);
						RoleDialogDates_C1.Add(TestLists);
						DialogLists.Clear();
					}
				}
				else	//如果沒有"#"字串
				{
					DialogLists.Add(line);
				}
			}
		}
	}
	
	static void LoadBottleDescriptions2()
	{
		string myPath = Application.streamingAssetsPath + "/" + "BottleDescriptions.txt";
		StreamReader reader = GetStreamReader(myPath);
		
		if(reader != null)//如果檔案不為空執行以下
		{
			try{
				reader = File.OpenText(myPath); //開啟檔案
				string line; //一列的名稱

				// These flags mark the same three '#' sections as the chapter parser, but only
				// lines in the first section are kept.
				bool CleanDescBool = false;
				bool BugDescBool = false;
				bool MaxSkillDescBool = false;
				while((line = reader.ReadLine()) != null)
				{
					if(line.Substring(0,1) == "#") //當第一個字元是#時
					{
						if(!CleanDescBool)
						{
							CleanDescBool = true;
						}
						else if(!BugDescBool)
						{
							BugDescBool = true;
						}
						else if(!MaxSkillDescBool)
						{
							MaxSkillDescBool = true;
						}
					}
					else	//如果沒有"#"字串
					{
						if(MaxSkillDescBool)
						{
							continue;
						}
						else if(BugDescBool)
						{
							continue;
						}
						else if(CleanDescBool)
						{
							BottleDescription.Add(line);
						}
					}
				}
			}
			catch(Exception e){
				Debug.Log ("路徑錯誤或資料錯誤:"+e.Message);
				return;
			}
		}
		else
		{
			Debug.Log ("BottleDescriptions.txt檔案是空的");
		}
	}
	
	static void LoadBottleDescriptions()
	{
		string TextPath = "Data/BottleDescriptions";
		TextAsset t = (TextAsset)Resources.Load(TextPath);
		if(t && t.text.Length > 0)
		{
			LoadBottleDescriptions(t.text.Split(new char[] {'\n'}));
		}		
		else
		{
			Debug.Log ("無資料");
		}
	}
	
	/// <summary>
	/// Keeps only the text lines between the first and second '#' lines, in order, so
	/// BottleDescription[n] is the nth line of that section. Lines in the second and third sections
	/// hit continue and are dropped.
	/// </summary>
	public static void LoadBottleDescriptions(string[] SLib)
	{
		string line; //一列的名稱

		bool CleanDescBool = false;
		bool BugDescBool = false;
		bool MaxSkillDescBool = false;

		for(int i = 0; i < SLib.Length; i++)
		{
			line = SLib[i];
			if(SLib[i].Length > 0)
			{
				if(line.Substring(0,1) == "#") //當第一個字元是#時
				{
					if(!CleanDescBool)
					{
						CleanDescBool = true;
					}
					else if(!BugDescBool)
					{
						BugDescBool = true;
					}
					else if(!MaxSkillDescBool)
					{
						MaxSkillDescBool = true;
					}
				}
				else	//如果沒有"#"字串
				{
					// The later sections are tested first because the earlier flags stay true,
					// just as in the chapter parser.
					if(MaxSkillDescBool)
					{
						continue;
					}
					else if(BugDescBool)
					{
						continue;
					}
					else if(CleanDescBool)
					{
						BottleDescription.Add(line);
					}
				}
			}
		}
	}
	
	static void LoadProcessDates2()
	{
		string myPath = Application.streamingAssetsPath + "/" + "ProcessDates.txt";
		StreamReader reader = GetStreamReader(myPath);
		
		if(reader != null)//如果檔案不為空執行以下
		{
			try{
				reader = File.OpenText(myPath); //開啟檔案
				string line; //一列的名稱

				List<string> DialogLists = new List<string>();

				bool DecBool = false;
				while((line = reader.ReadLine()) != null)
				{
					if(line.Substring(0,1) == "#") //當第一個字元是#時
					{
						if(!DecBool)
						{
							DecBool = true;
						}
						else
						{
							List<string> TestLists = new List<string>(DialogLists);
							ProcessDates.Add(TestLists);
							DialogLists.Clear();
						}
					}
					else	//如果沒有"#"字串
					{
						DialogLists.Add(line);
					}
				}
			}
			catch(Exception e){
				Debug.Log ("路徑錯誤或資料錯誤:"+e.Message);
				return;
			}
		}
		else
		{
			Debug.Log ("ProcessDates.txt檔案是空的");
		}
	}
	
	static void LoadProcessDates()
	{
		string TextPath = "Data/ProcessDates";
		TextAsset t = (TextAsset)Resources.Load(TextPath);
		if(t && t.text.Length > 0)
		{
			LoadProcessDates(t.text.Split(new char[] {'\n'}));
		}		
		else
		{
			Debug.Log ("無資料");
		}
	}
	
	/// <summary>
	/// Same block grouping as the bottle parser. ProcessDates[p] holds the text lines of the pth
	/// block, which GetProcessDates indexes by InfoID.
	/// </summary>
	public static void LoadProcessDates(string[] SLib)
	{
		string line; //一列的名稱
		
		List<string> DialogLists = new List<string>();
		
		bool DecBool = false;

		for(int i = 0; i < SLib.Length; i++)
		{
			line = SLib[i];
			if(SLib[i].Length > 0)
			{
				if(line.Substring(0,1) == "#") //當第一個字元是#時
				{
					if(!DecBool)
					{
						DecBool = true;
					}
					else
					{
						List<string> TestLists = new List<string>(DialogLists);
						ProcessDates.Add(TestLists);
						DialogLists.Clear();
					}
				}
				else	//如果沒有"#"字串
				{
					DialogLists.Add(line);
				}
			}
		}
	}

	/// <summary>
	/// Android keeps streaming assets inside the APK, so they cannot be opened as files. There they
	/// are fetched with WWW and wrapped in a MemoryStream; other platforms open the path directly.
	/// </summary>
	static StreamReader GetStreamReader(string myPath)
	{
		StreamReader TestReader = null;
		
		if (Application.platform == RuntimePlatform.Android) 
		{
			WWW www = new WWW (myPath);

			// This loop spins until the request finishes, which blocks the calling thread for the
			// whole read.
			while (!www.isDone)
			{

			}

			// On a WWW error the message is logged and null is returned, which the callers report
			// as an empty file.
			if (www.error == null)
			{
				byte[] bytes = www.bytes;
				System.IO.Stream stream = new System.IO.MemoryStream(bytes);
				TestReader = new System.IO.StreamReader(stream);
			}
			else
			{
				Debug.Log(www.error);
			}

		}
		else
		{
			// File.OpenText throws if the file is missing instead of returning null.
			TestReader = File.OpenText(myPath);
		}
		
		return TestReader;
	}


	/// <summary>
	/// Writes the progress for the chapter in GameDate.chapter to both the static field and
	/// PlayerPrefs. Any chapter other than 1 to 3 stores nothing, but PlayerPrefs.Save still runs.
	/// </summary>
	public static void SaveRoleDialog_Progress(int vProgress)
	{
		switch(GameDate.chapter)
		{
		case 1:
			RoleDialog_Progress1 = vProgress;
			PlayerPrefs.SetInt("RoleDialog_Progress1",vProgress);
			break;
		case 2:
			RoleDialog_Progress2 = vProgress;
			PlayerPrefs.SetInt("RoleDialog_Progress2",vProgress);
			break;
		case 3:
			RoleDialog_Progress3 = vProgress;
			PlayerPrefs.SetInt("RoleDialog_Progress3",vProgress);
			break;
		}

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Uses its parameter to choose the chapter, while SaveEndStory uses GameDate.chapter. The
	/// value 0 is stored so the role loaders read the flag back as false.
	/// </summary>
	public static void SaveStartStory(int chapter)
	{
		switch(chapter)
		{
		case 1:
			Chapter1_StartStory = false;
			PlayerPrefs.SetInt("Chapter1_StartStory",0);
			break;
		case 2:
			Chapter2_StartStory = false;
			PlayerPrefs.SetInt("Chapter2_StartStory",0);
			break;
		case 3:
			Chapter3_StartStory = false;
			PlayerPrefs.SetInt("Chapter3_StartStory",0);
			break;
		}

		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Clears the end-story flag for the current GameDate.chapter and persists it as 0.
	/// </summary>
	public static void SaveEndStory()
	{
		switch(GameDate.chapter)
		{
		case 1:
			Chapter1_EndStory = false;
			PlayerPrefs.SetInt("Chapter1_EndStory",0);
			break;
		case 2:
			Chapter2_EndStory = false;
			PlayerPrefs.SetInt("Chapter2_EndStory",0);
			break;
		case 3:
			Chapter3_EndStory = false;
			PlayerPrefs.SetInt("Chapter3_EndStory",0);
			break;
		}
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Puts every flag and progress value back to the defaults the role loaders use for missing
	/// keys, which are 1 (true) and 0, and saves.
	/// </summary>
	public static void ReRoleDialog_Progress()
	{
		Chapter1_StartStory = true;
		Chapter1_EndStory = true;
		Chapter2_StartStory = true;
		Chapter2_EndStory = true;
		Chapter3_StartStory = true;
		Chapter3_EndStory = true;
		
		PlayerPrefs.SetInt("Chapter1_StartStory",1);
		PlayerPrefs.SetInt("Chapter1_EndStory",1);
		PlayerPrefs.SetInt("Chapter2_StartStory",1);
		PlayerPrefs.SetInt("Chapter2_EndStory",1);
		PlayerPrefs.SetInt("Chapter3_StartStory",1);
		PlayerPrefs.SetInt("Chapter3_EndStory",1);
		
		RoleDialog_Progress1 = 0;
		RoleDialog_Progress2 = 0;
		RoleDialog_Progress3 = 0;
		PlayerPrefs.SetInt("RoleDialog_Progress1",0);
		PlayerPrefs.SetInt("RoleDialog_Progress2",0);
		PlayerPrefs.SetInt("RoleDialog_Progress3",0);
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Splits a line on tab characters and turns each backslash into a newline. For example, "a\tb"
	/// gives [a, b], "\ta" gives ["", a] and "a\t\tb" gives [a, "", b]. A trailing tab adds no
	/// empty last field, and an empty input returns an empty list.
	/// </summary>
	private static List<string> ParsingStrings(string InputStr)
	{
		List<string> DialogLists = new List<string>();
		if(InputStr.Length > 0)
		{
			
			string CheckStr = InputStr;
			
			// Each pass of the outer loop reads one field and removes at least one character from
			// CheckStr, so InputStr.Length passes are always enough.
			for(int i = 0;i < InputStr.Length;i++)
			{
				if(CheckStr.Length > 0)
				{
					string OneWord = string.Empty;
					for(int j = 0;j < InputStr.Length;j++)
					{ 
						if(CheckStr.Length > 0)
						{
							// Reads the string one character at a time, taking the first character
							// and removing it.
							string Test = CheckStr.Substring(0,1);
							CheckStr = CheckStr.Remove(0,1);
							if(Test != "\t")
							{
								if(Test == @"\")
								{
									OneWord += "\n";
								}
								else
								{
									OneWord += Test;
								}
							}
							else
							{
								if(OneWord.Length > 0)
								{
									DialogLists.Add(OneWord);
								}
								else
								{
									DialogLists.Add(string.Empty);
								}
								break;
							}
						}
						else
						{
							// Reaching the end of the string closes the last field, the same way a
							// tab does.
							if(OneWord.Length > 0)
							{
								DialogLists.Add(OneWord);
							}
							else
							{
								DialogLists.Add(string.Empty);
							}
							break;
						}
					}
				}
				else
				{
					break;
				}
			}
		}
		
		return DialogLists;
	}

	/// <summary>
	/// Returns [column 0, column 1, text column], or null if DialogID or Round is too large. Type
	/// picks the list, and values outside 0 to 3 use Normal. A negative DialogID or Round passes
	/// these checks and then throws on the list indexer.
	/// </summary>
	public static List<string> GetRandomDialogDates(int DialogID,int Round,int Type)
	{
		List<List<string>> LoadDialogDate = null;

		switch(Type)
		{
		case 0:
			if (DialogID < DialogDates_Normal.Count)
			{
				LoadDialogDate = DialogDates_Normal;
			}
			else
			{
				return null;
			}
			break;
		case 1:
			if (DialogID < DialogDates_Tips.Count)
			{
				LoadDialogDate = DialogDates_Tips;
			}
			else
			{
				return null;
			}
			break;
		case 2:
			if (DialogID < DialogDates_Rank.Count)
			{
				LoadDialogDate = DialogDates_Rank;
			}
			else
			{
				return null;
			}
			break;
		case 3:
			if (DialogID < DialogDates_Scene.Count)
			{
				LoadDialogDate = DialogDates_Scene;
			}
			else
			{
				return null;
			}
			break;
		default:
			if (DialogID < DialogDates_Normal.Count)
			{
				LoadDialogDate = DialogDates_Normal;
			}
			else
			{
				return null;
			}
			break;			
		}

		// Round selects one line within the block, so successive rounds step through the block's
		// lines in file order.
		List<string> RetunDialogStr = LoadDialogDate[DialogID];

		if(Round < RetunDialogStr.Count)
		{
			List<string> DialogListStrings = ParsingStrings(RetunDialogStr[Round]);
			
			List<string> ListStrings = new List<string>();
			ListStrings.Add(DialogListStrings[0]);
			ListStrings.Add(DialogListStrings[1]);
			// Chooses the text column by language: 4 for Simplified or generic Chinese, 5 for
			// Traditional, 7 for Korean and 6 for all others. A line needs at least 8 fields, or
			// the Korean lookup throws.
			switch(GameDate.Language)
			{ 
			default:
				ListStrings.Add(DialogListStrings[6]);
				break;
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.Chinese:
				ListStrings.Add(DialogListStrings[4]);
				break;
			case SystemLanguage.ChineseTraditional:
				ListStrings.Add(DialogListStrings[5]);
				break;
			case SystemLanguage.Korean:
				ListStrings.Add(DialogListStrings[7]);
				break;
			}
			return ListStrings;
		}
		else
		{
			return null;
		}
		
	}

	/// <summary>
	/// Rebuilds UseDialogID with the indexes, within the list chosen by Type, of the blocks whose
	/// first line matches. Column 2 and column 3 of that line set the condition. For example,
	/// columns 2 = "10" and 3 = "30" with Progress 25 qualify, because 10 ≤ 25 ≤ 30.
	/// </summary>
	public static void CheckUseDialogID(float Progress, int Type)
	{
		UseDialogID.Clear ();

		List<List<string>> LoadDialogDate = null;
		
		switch(Type)
		{
		case 0:
			LoadDialogDate = DialogDates_Normal;
			break;
		case 1:
			LoadDialogDate = DialogDates_Tips;
			break;
		case 2:
			LoadDialogDate = DialogDates_Rank;
			break;
		case 3:
			LoadDialogDate = DialogDates_Scene;
			break;
		default:
			LoadDialogDate = DialogDates_Normal;
			break;			
		}


		for(int i = 0;i < LoadDialogDate.Count;i++)
		{
			// Only the first line of each block is read for the condition, so an empty block
			// throws here.
			List<string> DialogListStrings = ParsingStrings(LoadDialogDate[i][0]);
			// Column 2 is parsed as an int before it is compared as a float, so a value like "0.5"
			// throws FormatException.
			if(int.Parse (DialogListStrings[2]) >= 0)
			{
				if(Progress >= float.Parse (DialogListStrings[2]) && Progress <= float.Parse (DialogListStrings[3]))
				{
					UseDialogID.Add(i);
				}
			}
			else if(int.Parse (DialogListStrings[2]) == -1)//Rank
			{
				if(GameDate.PreviousRank >= int.Parse (DialogListStrings[3]) && GameDate.PreviousRank < 9)
				{
					UseDialogID.Add(i);
				}
			}
			else //Rank
			{
				if(GameDate.PreviousRank <= int.Parse (DialogListStrings[3]) && GameDate.PreviousRank < 9)
				{
					UseDialogID.Add(i);
				}
			}
		}
	}

	/// <summary>
	/// Detects the step in which Progress first enters a scene block's range. The previous value,
	/// Progress - Move, must be below the start, while Progress is within [start, end]. For
	/// example, start 50, end 60, Progress 52 and Move 5 give 47 &lt; 50, so it matches. Only the
	/// first match is stored before returning true, and blocks with a negative column 2 are never
	/// matched.
	/// </summary>
	public static bool CheckDialogDates_Scene(float Progress, float Move)
	{
		UseDialogID.Clear ();
		
		List<List<string>> LoadDialogDate = DialogDates_Scene;

		for(int i = 0;i < LoadDialogDate.Count;i++)
		{
			List<string> DialogListStrings = ParsingStrings(LoadDialogDate[i][0]);
			if(int.Parse (DialogListStrings[2]) >= 0)
			{
				if((Progress - Move < float.Parse (DialogListStrings[2])) && Progress >= float.Parse (DialogListStrings[2]) && Progress <= float.Parse (DialogListStrings[3]))
				{
					UseDialogID.Add(i);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns [column 0, text column] for one line of a bottle block, or null if DialogID or Round
	/// is too large. The text column is 1 for Simplified or generic Chinese, 2 for Traditional, 4
	/// for Korean and 3 for all others.
	/// </summary>
	public static List<string> GetBottleDialogDates(int DialogID,int Round)
	{
		if(DialogID < BottleDialogDates.Count)
		{
			List<string> ReturnDialogDates = BottleDialogDates[DialogID];
			if(Round < ReturnDialogDates.Count)
			{
				List<string> DialogListStrings = ParsingStrings(ReturnDialogDates[Round]);
				List<string> ListStrings = new List<string>();
				ListStrings.Add(DialogListStrings[0]);
				switch(GameDate.Language)
				{ 
				default:
					ListStrings.Add(DialogListStrings[3]);
					break;
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.Chinese:
					ListStrings.Add(DialogListStrings[1]);
					break;
				case SystemLanguage.ChineseTraditional:
					ListStrings.Add(DialogListStrings[2]);
					break;
				case SystemLanguage.Korean:
					ListStrings.Add(DialogListStrings[4]);
					break;
				}
				return ListStrings;
			}
			else
			{
				return null;
			}
			
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Works the same way and uses the same column layout as GetBottleDialogDates, but reads
	/// RoleDialogDates_C1.
	/// </summary>
	public static List<string> GetRoleDialogDates(int DialogID,int Round)
	{
		if(DialogID < RoleDialogDates_C1.Count)
		{
			List<string> ReturnDialogDates = RoleDialogDates_C1[DialogID];
			if(Round < ReturnDialogDates.Count)
			{
				List<string> DialogListStrings = ParsingStrings(ReturnDialogDates[Round]);
				List<string> ListStrings = new List<string>();
				ListStrings.Add(DialogListStrings[0]);
				switch(GameDate.Language)
				{ 
				default:
					ListStrings.Add(DialogListStrings[3]);
					break;
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.Chinese:
					ListStrings.Add(DialogListStrings[1]);
					break;
				case SystemLanguage.ChineseTraditional:
					ListStrings.Add(DialogListStrings[2]);
					break;
				case SystemLanguage.Korean:
					ListStrings.Add(DialogListStrings[4]);
					break;
				}
				return ListStrings;
			}
			else
			{
				return null;
			}
			
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Does no bounds check, so a BottleID outside BottleDescription throws. The columns are 0 for
	/// Simplified or generic Chinese, 1 for Traditional, 2 for the default and 3 for Korean.
	/// </summary>
	public static string GetBottleDescription(int BottleID)
	{
		List<string> DescriptionListStrings = ParsingStrings(BottleDescription[BottleID]);
		switch(GameDate.Language)
		{ 
		default:
			return (DescriptionListStrings[2]);
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.Chinese:
			return (DescriptionListStrings[0]);
		case SystemLanguage.ChineseTraditional:
			return (DescriptionListStrings[1]);
		case SystemLanguage.Korean:
			return (DescriptionListStrings[3]);
		}
	}

	/// <summary>
	/// Uses the same four-column language layout as GetBottleDescription, applied to one line of
	/// the Start section with no bounds check.
	/// </summary>
	public static string GetChapterDialog_Start(int DialogID)
	{
		List<string> DescriptionListStrings = ParsingStrings(Chapter1Start[DialogID]);
		switch(GameDate.Language)
		{ 
		default:
			return (DescriptionListStrings[2]);
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.Chinese:
			return (DescriptionListStrings[0]);
		case SystemLanguage.ChineseTraditional:
			return (DescriptionListStrings[1]);
		case SystemLanguage.Korean:
			return (DescriptionListStrings[3]);
		}
	}

	/// <summary>
	/// Same lookup as GetChapterDialog_Start, applied to the Boss section.
	/// </summary>
	public static string GetChapterDialog_Boss(int DialogID)
	{
		List<string> DescriptionListStrings = ParsingStrings(Chapter1Boss[DialogID]);
		switch(GameDate.Language)
		{ 
		default:
			return (DescriptionListStrings[2]);
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.Chinese:
			return (DescriptionListStrings[0]);
		case SystemLanguage.ChineseTraditional:
			return (DescriptionListStrings[1]);
		case SystemLanguage.Korean:
			return (DescriptionListStrings[3]);
		}
	}

	/// <summary>
	/// Same lookup as GetChapterDialog_Start, applied to the End section.
	/// </summary>
	public static string GetChapterDialog_End(int DialogID)
	{
		List<string> DescriptionListStrings = ParsingStrings(Chapter1End[DialogID]);
		switch(GameDate.Language)
		{ 
		default:
			return (DescriptionListStrings[2]);
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.Chinese:
			return (DescriptionListStrings[0]);
		case SystemLanguage.ChineseTraditional:
			return (DescriptionListStrings[1]);
		case SystemLanguage.Korean:
			return (DescriptionListStrings[3]);
		}
	}

	/// <summary>
	/// Uses the enum's integer value as the block index into ProcessDates.
	/// </summary>
	public static string GetProcessDates(SF_DateClass.ClassID ProcessID, int InfoID)
	{
		return GetProcessDates((int)ProcessID, InfoID);
	}

	/// <summary>
	/// ProcessID picks the block and InfoID picks the line within it, and neither is
	/// bounds-checked. The language columns match GetBottleDescription.
	/// </summary>
	public static string GetProcessDates(int ProcessID, int InfoID)
	{
		List<string> DescriptionListStrings = ParsingStrings(ProcessDates[ProcessID][InfoID]);
		switch(GameDate.Language)
		{ 
		default:
			return (DescriptionListStrings[2]);
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.Chinese:
			return (DescriptionListStrings[0]);
		case SystemLanguage.ChineseTraditional:
			return (DescriptionListStrings[1]);
		case SystemLanguage.Korean:
			return (DescriptionListStrings[3]);
		}
	}
	
	/// <summary>
	/// These default to true, matching the missing-key value the role loaders read. Only
	/// SaveStartStory and SaveEndStory set them to false.
	/// </summary>
	public static bool Chapter1_StartStory = true;
	public static bool Chapter1_EndStory = true;
	public static bool Chapter2_StartStory = true;
	public static bool Chapter2_EndStory = true;
	public static bool Chapter3_StartStory = true;
	public static bool Chapter3_EndStory = true;
	/// <summary>
	/// Filled by the random-dialog parser according to each block's type digit. In every list, each
	/// element is one block of raw tab-separated lines, indexed by DialogID and then Round.
	/// </summary>
	public static List<List<string>> DialogDates_Normal = new List<List<string>>();
	public static List<List<string>> DialogDates_Tips = new List<List<string>>();
	public static List<List<string>> DialogDates_Rank = new List<List<string>>();
	public static List<List<string>> DialogDates_Scene = new List<List<string>>();

	/// <summary>
	/// Raw lines of the three chapter sections. The shown code only appends to these lists and
	/// never clears them.
	/// </summary>
	public static List<string> Chapter1Start = new List<string>();
	public static List<string> Chapter1Boss = new List<string>();
	public static List<string> Chapter1End = new List<string>();
	
	public static List<string> BottleDescription = new List<string>();

	/// <summary>
	/// Holds indexes into whichever list the last CheckUseDialogID or CheckDialogDates_Scene call
	/// scanned. Both methods clear it first, so an empty list means no block matched.
	/// </summary>
	public static List<int> UseDialogID = new List<int>();
	public static List<List<string>> BottleDialogDates = new List<List<string>>();
	public static List<List<string>> RoleDialogDates_C1 = new List<List<string>>();
	
	/// <summary>
	/// One saved role dialog progress value per chapter, loaded by the role parsers and written by
	/// SaveRoleDialog_Progress.
	/// </summary>
	public static int RoleDialog_Progress1 = 0;
	public static int RoleDialog_Progress2 = 0;
	public static int RoleDialog_Progress3 = 0;

	/// <summary>
	/// Each element is one '#'-delimited block of the process table, indexed by GetProcessDates.
	/// </summary>
	public static List<List<string>> ProcessDates = new List<List<string>>();
}
