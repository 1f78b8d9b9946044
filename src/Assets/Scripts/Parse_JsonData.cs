/*
 * Loads a JSON array file from StreamingAssets, splits it line by line into one text block per
 * top-level object, and writes those blocks back out as numbered array files. Parse_JsonDataSet
 * fills JsonDatas asynchronously through the DataLoad coroutine, and OutData consumes that list.
 * Dataname is shared by loading, the output file names and the raw character cut done by
 * GetStreamingAsset_CutFile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class Parse_JsonData : MonoBehaviour
{

		private string Dataname = string.Empty;

		/// <summary>
		/// JsonDatas is cleared even when the file is missing, so a failed load leaves no records
		/// from an earlier load.
		/// </summary>
		public void Parse_JsonDataSet(string dataname)
		{
			
				Dataname = dataname;

				string _path = "Parse_JsonData/"+Dataname+".json";

				string data = GetStreamingAssetText (_path);
				Dataname = dataname;

				JsonDatas.Clear ();

				if (data == null) {
						return;
				}

				StartCoroutine(DataLoad(data));

		}


		/// <summary>
		/// Each entry is one top-level object's source lines joined with '\n', including any
		/// trailing comma on its closing line.
		/// </summary>
		List<string> JsonDatas = new List<string>();

		/// <summary>
		/// Skips the first and last lines, which are assumed to hold the array brackets. A line
		/// containing '{' opens a record. Inside a record, a '{' line without '}' raises depth c, a
		/// '}' line lowers it, and a '}' at depth 0 closes the record. For example, after "{" the
		/// lines "\"a\": {", "\"b\":1", "}," and "}" give c = 1, 1, 0, and then the record closes.
		/// </summary>
		private IEnumerator DataLoad (string data)
		{
				string[] datas = data.Split ('\n');
				Debug.Log ("_datas:" + datas.Length);
				int c = 0;
				string data2  = string.Empty;
				bool datastart = false;
				for (int i = 1; i < datas.Length-1; i++) {
					
						if (!datastart) {

								if (datas [i].Trim ().IndexOf ('{') != -1) {
										datastart = true;
										data2 = datas [i];
					
										if (c != 0) {
												Debug.Log ("格式錯誤" + c);
										}	
					
										c = 0;
								}
					
						} else {
				if (datas [i].Trim ().IndexOf ('{') != -1) {
										if (datas [i].Trim ().IndexOf ('}') == -1) {
												c += 1;
										}
										data2 += "\n" + datas [i];
					
								} else if (datas [i].Trim ().IndexOf ('}') != -1) {
										if (c == 0) {
												data2 += "\n" + datas [i];
												JsonDatas.Add (data2);
												datastart = false;

												// Yields 0.02 s after the 5th, 15th and 25th record
												// and so on, spreading the parsing across frames.
												if(JsonDatas.Count%10==5)
												{

														yield return new WaitForSeconds(0.02f);
														Debug.Log("P:"+ i +"/"+datas.Length);
												}

							
										} else {
												if (c < 0) {
														Debug.Log ("格式錯誤" + c);
												}
												c -= 1;
												data2 += "\n" + datas [i];
										}
					
								} else {	
										data2 += "\n" + datas [i];
								}
					
						}
				}
			
				Debug.Log ("DataCount:" + JsonDatas.Count);

				if (JsonDatas.Count == 0) {

						Debug.Log("data:"+data+"_datas:"+datas.Length);
				}
		}



		/// <summary>
		/// Splits records into files of Count / FileCount each, with any remainder going into one
		/// extra file. With 25 records and a FileCount of 3: 8 per file gives files 01–03, and the
		/// last record goes into file 04. With 24 records, _checkT ends at 0 and _outCount is
		/// decremented to 3 before logging.
		/// </summary>
		public void OutData(int FileCount)
		{

				if(JsonDatas.Count>0)
				{

						int DataCount = JsonDatas.Count/FileCount;

						int _outCount = 1;

						// When one file would hold at most one record, or FileCount is 1,
						// everything is written to a single file 01.
						if(DataCount <= 1 || DataCount == JsonDatas.Count)
						{
								string data = "[\n";

								
								for (int i = 0; i < JsonDatas.Count; i++) {
										
										
										data += JsonDatas [i] + "\n";
										
								}
								// Trims trailing whitespace and then the last record's comma so
								// the array closes cleanly; the commas between records come from
								// the source lines.
								data = data.TrimEnd().TrimEnd(',') + "\n]";
								
								OutDataToStreamingAsset (_outCount, data);

								Debug.Log("OutCount: "+_outCount);
								

						}else
						{

								string data = "[\n";

								int _checkT = 0;

								for (int i = 0; i < JsonDatas.Count; i++) {
										_checkT++;
										if(_checkT >= DataCount)
										{
												data = data + (JsonDatas [i] + "\n");
												data = data.TrimEnd().TrimEnd(',') + "\n]";
												_checkT = 0;
												OutDataToStreamingAsset(_outCount,data);

												_outCount+=1;

												data = "[\n";
										}else
										{

												data = data + (JsonDatas [i] + "\n");

										}
								}


						
								if(_checkT!=0)
								{
										data = data.TrimEnd().TrimEnd(',') + "\n]";

										OutDataToStreamingAsset(_outCount,data);
								}else
								{
										_outCount-=1;
								}


								Debug.Log("OutCount: "+_outCount);
						}
						
				}else
				{
						Debug.Log("OutCount: 0");
				}

		}


		void OutDataToStreamingAsset(int id,string data)
		{
				{
						// The id is padded to two digits, so OutData writes <name>01.json and
						// onward.
						string _path = Application.streamingAssetsPath + "/Parse_JsonData/"+Dataname+ id.ToString("00") +".json";
						
						FileInfo FI = new FileInfo(_path);
						
						// Any existing file is deleted first, so the CreateText branch runs and
						// the file is overwritten rather than appended to.
						if(FI.Exists)
						{
								FI.Delete();
						}
						
						StreamWriter sw;
						
						FileInfo t = new FileInfo(_path);
						
						if(!t.Exists)
						{  
								sw = t.CreateText();  
						}else  
						{  
								sw = t.AppendText();  
						} 

						sw.Write(data);

       
						sw.Close();
						sw.Dispose();
						
				}
		}


		/// <summary>
		/// Returns null, after logging, when the file is missing or cannot be opened.
		/// </summary>
		string GetStreamingAssetText(string path)
		{
				{
						path = Application.streamingAssetsPath + "/" + path ;
						

						
						if (File.Exists (path)) {
								StreamReader w = null;
								try {
										
										w = File.OpenText (path);
								} catch (System.Exception) {
										Debug.Log ("檔案格式錯誤");
										return null;
								}
								string data = w.ReadToEnd ();
								w.Close ();
								w.Dispose ();
								return data;
						} else {
								Debug.Log ("無資料");
								return null;
						}
				}
		}



		/// <summary>
		/// Cuts by character count. With a length of 10 and a FileCount of 3, cutCount is 3, so the
		/// pieces at offsets 0, 3 and 6 hold 3, 3 and 4 characters; the last piece takes the
		/// remainder. Files are numbered from 00 here, unlike OutData, which starts at 01.
		/// </summary>
		public void GetStreamingAsset_CutFile(string dataname,int FileCount)
		{
			
				Dataname = dataname;
				
				string _path = "Parse_JsonData/"+Dataname+".json";
				
				string data = GetStreamingAssetText (_path);

				if (data == null) {
						return;
				}
				
				int cutCount = data.Length / FileCount;

				int lastCount = data.Length;
				for (int i=0; i<FileCount; i++) 
				{
					
						if(i<FileCount-1)
						{
								lastCount -= cutCount;

								OutDataToStreamingAsset(i, data.Substring(i*cutCount, cutCount));
						}else
						{	
								OutDataToStreamingAsset(i, data.Substring(i*cutCount, lastCount));
						}
				}
		}
}
