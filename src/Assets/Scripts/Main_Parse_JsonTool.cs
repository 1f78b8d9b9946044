/*
 * Drives the Parse JSON tooling and Parse server queries, logging each result to the Unity
 * console. DataName and OutFileCount are shared by the three file methods. They forward to
 * Parse_JsonData, whose loaded records must exist before OutJsonData can export anything. The
 * query methods hand a name, the Provider field or the info2 field to the Tool_Parse singleton and
 * log what its callback returns. In the search callbacks a null list means the request failed and
 * an empty list means nothing matched.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Parse;

public class Main_Parse_JsonTool : MonoBehaviour
{
		/// <summary>
		/// Target of the three file operations; OutJsonData and GetStreamingAsset_CutFile do
		/// nothing when it is unset.
		/// </summary>
		public Parse_JsonData JsonData;

		/// <summary>
		/// Base file name without extension; Parse_JsonData reads
		/// StreamingAssets/Parse_JsonData/&lt;DataName&gt;.json and prefixes its output files with
		/// it.
		/// </summary>
		public string DataName = string.Empty;
		/// <summary>
		/// Passed to OutData as the divisor for records per file, and to GetStreamingAsset_CutFile
		/// as the number of pieces; zero makes both divide by zero.
		/// </summary>
		public int OutFileCount = 1;
		/// <summary>
		/// An empty name skips loading. Otherwise records are parsed in a coroutine that yields
		/// between batches, so an OutJsonData call made right after this one can export only part
		/// of the data.
		/// </summary>
		public void NewJsonData()
		{
				if (DataName.Length > 0) {
						JsonData.Parse_JsonDataSet (DataName); 

				}
		}

		/// <summary>
		/// OutData writes synchronously, so "OutEnd" is logged only after every file has been
		/// written.
		/// </summary>
		public void OutJsonData()
		{
				if (JsonData != null) {
						JsonData.OutData (OutFileCount);
						Debug.Log ("OutEnd");
				}
		}

		/// <summary>
		/// Cuts the raw file text by character count rather than by record, so pieces can split a
		/// JSON object.
		/// </summary>
		public void GetStreamingAsset_CutFile()
		{
				if (JsonData != null) {
						JsonData.GetStreamingAsset_CutFile (DataName, OutFileCount);
						Debug.Log ("GetStreamingAsset_CutFileOK");
				}
		}

		//==============================================

		public void Callfunction(string functionName)
		{
				// Calls the named function without parameters and logs the string the callback
				// receives.
				UnitySingletonG<Tool_Parse>.Instance.callfunction (functionName, delegate(string t) {
						Debug.Log (t);
				});
		}

		/// <summary>
		/// Value sent as the "songName" parameter by Callfunction_songName.
		/// </summary>
		public string info2;
		public void Callfunction_songName(string functionName)
		{
				Dictionary<string, object> param = new Dictionary<string, object> ();
				param.Add ("songName", info2);

				UnitySingletonG<Tool_Parse>.Instance.callfunction (functionName, param, delegate(string t) {
						Debug.Log (t);
				});
		}

		/// <summary>
		/// Returns at once; the fetch and logging happen later in the coroutine.
		/// </summary>
		public void getNotePattern(string ObjectId)
		{
				StartCoroutine (_getNotePattern(ObjectId));
		}
		IEnumerator _getNotePattern(string ObjectId)
		{
				var query = ParseObject.GetQuery("NotePattern");

				var task = query.GetAsync(ObjectId); 
				// Polls every 0.3 s so the main thread keeps running while the request is in
				// flight.
				while (!task.IsCompleted)
				{		
						yield return new WaitForSeconds (0.3f);
				}

				//若失敗則會拋出Exception
				if (task.IsCanceled || task.IsFaulted)
				{
						Debug.Log ("IsFaulted");
						Debug.Log (task.Exception);
				}
				else
				{
						// Result is read only on the success branch, after cancel and fault have
						// been ruled out.
						ParseObject po = task.Result;

						Debug.Log (po.ClassName);

						Debug.Log (po.Get<string>("songName"));

						Debug.Log (po.Get<int>("NoteCount").ToString());

						Debug.Log (po.Get<float>("SongLength"));

						Debug.Log (po.Get<float>("Stars"));
						Debug.Log (po.Get<float>("Ratings"));
						Debug.Log (po.Get<int>("downloadCount").ToString());

						Debug.Log (po.Get<string>("Provider"));

				}
		}

		/// <summary>
		/// Same fields as _getNotePattern, fetched through Tool_Parse.getNotePattern; a null object
		/// is logged as "NULL" instead of being read.
		/// </summary>
		public void getNotePattern1(string ObjectId)
		{
				UnitySingletonG<Tool_Parse>.Instance.getNotePattern (ObjectId, delegate(ParseObject p) {

						if (p == null) {
								Debug.Log ("NULL");
						} else {


								Debug.Log (p.ClassName);

								Debug.Log (p.Get<string> ("songName"));

								Debug.Log (p.Get<int> ("NoteCount").ToString ());

								Debug.Log (p.Get<float> ("SongLength"));

								Debug.Log (p.Get<float> ("Stars"));
								Debug.Log (p.Get<float> ("Ratings"));
								Debug.Log (p.Get<int> ("downloadCount").ToString ());

								Debug.Log (p.Get<string> ("Provider"));
						}
				});




		}

		/// <summary>
		/// Same as getNotePattern1, but fetched through Tool_Parse.getNotePattern2.
		/// </summary>
		public void getNotePattern2(string ObjectId)
		{
				UnitySingletonG<Tool_Parse>.Instance.getNotePattern2 (ObjectId, delegate(ParseObject p) {

						if (p == null) {
								Debug.Log ("NULL");
						} else {


								Debug.Log (p.ClassName);

								Debug.Log (p.Get<string> ("songName"));

								Debug.Log (p.Get<int> ("NoteCount").ToString ());

								Debug.Log (p.Get<float> ("SongLength"));

								Debug.Log (p.Get<float> ("Stars"));
								Debug.Log (p.Get<float> ("Ratings"));
								Debug.Log (p.Get<int> ("downloadCount").ToString ());

								Debug.Log (p.Get<string> ("Provider"));
						}
				});




		}

		public void SearchPattern1_songName(string _name)
		{
				// The copy into _patternList keeps the same element references, and its count is
				// what gets logged. For example, three results log a success message ending in
				// ":3".
				UnitySingletonG<Tool_Parse>.Instance.SearchPattern1 (_name, delegate(List<Parse_PatternInfo> t) {

						if (t == null) {
								Debug.Log ("網路連線異常，請稍候再試!");

								return;
						}

						List<Parse_PatternInfo> _patternList = new List<Parse_PatternInfo> ();

						for (int i = 0; i < t.Count; i++) {

								_patternList.Add (t [i]);
						}

						if (_patternList.Count > 0) {
								Debug.Log ("Parse-搜尋成功:" + _patternList.Count);
						} else {

								Debug.Log ("無樂譜資料");

						}
				});

		}

		public void SearchPattern1_Provider(string _name)
		{
				// Same handling as SearchPattern1_songName, but searched through
				// SearchPattern1_Provider.
				UnitySingletonG<Tool_Parse>.Instance.SearchPattern1_Provider (_name, delegate(List<Parse_PatternInfo> t) {

						if (t == null) {
								Debug.Log ("網路連線異常，請稍候再試!");

								return;
						}

						List<Parse_PatternInfo> _patternList = new List<Parse_PatternInfo> ();

						for (int i = 0; i < t.Count; i++) {

								_patternList.Add (t [i]);
						}

						if (_patternList.Count > 0) {
								Debug.Log ("Parse-搜尋成功:" + _patternList.Count);
						} else {

								Debug.Log ("無樂譜資料");

						}
				});

		}

		public void SearchPattern2_songName(string _name)
		{
				// Same handling as SearchPattern1_songName, but through SearchPattern2.
				UnitySingletonG<Tool_Parse>.Instance.SearchPattern2 (_name, delegate(List<Parse_PatternInfo> t) {

						if (t == null) {
								Debug.Log ("網路連線異常，請稍候再試!");

								return;
						}

						List<Parse_PatternInfo> _patternList = new List<Parse_PatternInfo> ();

						for (int i = 0; i < t.Count; i++) {

								_patternList.Add (t [i]);
						}

						if (_patternList.Count > 0) {
								Debug.Log ("Parse-搜尋成功:" + _patternList.Count);
						} else {

								Debug.Log ("無樂譜資料");

						}
				});

		}

		public void SearchPattern2_Provider(string _name)
		{
				// Same handling as SearchPattern1_songName, but through SearchPattern2_Provider.
				UnitySingletonG<Tool_Parse>.Instance.SearchPattern2_Provider (_name, delegate(List<Parse_PatternInfo> t) {

						if (t == null) {
								Debug.Log ("網路連線異常，請稍候再試!");

								return;
						}

						List<Parse_PatternInfo> _patternList = new List<Parse_PatternInfo> ();

						for (int i = 0; i < t.Count; i++) {

								_patternList.Add (t [i]);
						}

						if (_patternList.Count > 0) {
								Debug.Log ("Parse-搜尋成功:" + _patternList.Count);
						} else {

								Debug.Log ("無樂譜資料");

						}
				});

		}


		/// <summary>
		/// Sent together with the name argument by the two _SP searches.
		/// </summary>
		public string Provider;

		public void SearchPattern1_SP(string _name)
		{
				// Passes both the name and the Provider field; the result handling matches the
				// other searches.
				UnitySingletonG<Tool_Parse>.Instance.SearchPattern1_SP (_name,Provider, delegate(List<Parse_PatternInfo> t) {

						if (t == null) {
								Debug.Log ("網路連線異常，請稍候再試!");

								return;
						}

						List<Parse_PatternInfo> _patternList = new List<Parse_PatternInfo> ();

						for (int i = 0; i < t.Count; i++) {

								_patternList.Add (t [i]);
						}

						if (_patternList.Count > 0) {
								Debug.Log ("Parse-搜尋成功:" + _patternList.Count);
						} else {

								Debug.Log ("無樂譜資料");

						}
				});

		}

		public void SearchPattern2_SP(string _name)
		{
				// Passes both the name and the Provider field to SearchPattern2_SP.
				UnitySingletonG<Tool_Parse>.Instance.SearchPattern2_SP (_name,Provider ,delegate(List<Parse_PatternInfo> t) {

						if (t == null) {
								Debug.Log ("網路連線異常，請稍候再試!");

								return;
						}

						List<Parse_PatternInfo> _patternList = new List<Parse_PatternInfo> ();

						for (int i = 0; i < t.Count; i++) {

								_patternList.Add (t [i]);
						}

						if (_patternList.Count > 0) {
								Debug.Log ("Parse-搜尋成功:" + _patternList.Count);
						} else {

								Debug.Log ("無樂譜資料");

						}
				});

		}

		public void GetMyPattern1_Search(string _name)
		{
				// The same null, empty and count handling as the pattern searches.
				UnitySingletonG<Tool_Parse>.Instance.GetMyPattern1_Search(_name, delegate(List<Parse_PatternInfo> t) {

						if(t==null)
						{
								Debug.Log("網路連線異常，請稍候再試!");

								return ;
						}

						List<Parse_PatternInfo> _patternList = new List<Parse_PatternInfo>();

						for(int i=0;i<t.Count;i++)
						{

								_patternList.Add(t[i]);
						}

						if(_patternList.Count > 0)
						{
								Debug.Log("Parse-搜尋成功:"+ _patternList.Count);
						}
						else
						{

								Debug.Log("無樂譜資料");
						
						}
				});

		}

		public void GetMyPattern2_Search(string _name)
		{
				// Same as GetMyPattern1_Search, but through GetMyPattern2_Search.
				UnitySingletonG<Tool_Parse>.Instance.GetMyPattern2_Search(_name, delegate(List<Parse_PatternInfo> t) {

						if(t==null)
						{
								Debug.Log("網路連線異常，請稍候再試!");

								return ;
						}

						List<Parse_PatternInfo> _patternList = new List<Parse_PatternInfo>();

						for(int i=0;i<t.Count;i++)
						{

								_patternList.Add(t[i]);
						}

						if(_patternList.Count > 0)
						{
								Debug.Log("Parse-搜尋成功:"+ _patternList.Count);
						}
						else
						{

								Debug.Log("無樂譜資料");

						}
				});

		}

}
