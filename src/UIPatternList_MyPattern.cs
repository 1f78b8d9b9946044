/*
 * Shows the player's uploaded charts from PatternInfo as rows in a scrolling box. Rows are made on
 * the first open and reused on later opens; spare rows are hidden. The selected row's full chart
 * is fetched through Tool_Parse, using chapter 1 or 2 to pick the query, and kept in
 * NowPatternData. The GetNote methods turn its fields into typed lists. Deleting takes two steps:
 * the row's delete button stores DelID and raises OnDelPattern, then DelPattern removes the entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Parse;
using System;

public class UIPatternList_MyPattern : MonoBehaviour {

	public GameObject MessageBox;
	public Text Title;
	public Text SongTitle;
	public Text NoteCountTitle;
	public Text LengthTitle;
	public Text DownloadTitle;
	public Text StarTitle;
	public Text RatingsTitle;

	public GameObject Items;
	public GameObject Item;

	public delegate void OnBtnEvent();
	public OnBtnEvent OnDelPattern;

	public List<PatternObj_MyPattern> ItemList = new List<PatternObj_MyPattern>();
	public int NowPatternID = -1;
	/// <summary>
	/// Row i is placed at y = −40 − 70i. Row 0 is at −40 and row 2 at −180.
	/// </summary>
	Vector3 ItemStartPos = new Vector3 (741f, -40f, 0f);
	Vector3 ItemSize = new Vector3 (0f, -70f, 0f);


	public List<Parse_PatternInfo> PatternInfo = new List<Parse_PatternInfo>();
	public ParseObject NowPatternData;

	void Start () {
		LanguageSet ();
	}

	void LanguageSet() {
		Title.text = DialogDate.GetProcessDates (7, 7);
		SongTitle.text = DialogDate.GetProcessDates (7, 8);
		NoteCountTitle.text = DialogDate.GetProcessDates (7, 9);
		LengthTitle.text = DialogDate.GetProcessDates (7, 10);
		DownloadTitle.text = DialogDate.GetProcessDates (7, 11);
		StarTitle.text = DialogDate.GetProcessDates (7, 12);
		RatingsTitle.text = DialogDate.GetProcessDates (7, 13);
	}
	void initItemList() {
		for (int i = 0; i < PatternInfo.Count; i++) {
			GameObject newItem = GameObject.Instantiate (Item);
			newItem.transform.SetParent (Items.transform);
			newItem.transform.localScale = new Vector3 (1, 1, 1);
			newItem.transform.localPosition = ItemStartPos + ItemSize * i;

			PatternObj_MyPattern obj = newItem.GetComponent<PatternObj_MyPattern> ();
			obj.SetObj (i, PatternInfo [i]);
			obj.OnBtnMouseDown += OnMouseDown_patternObj;
			obj.OnBtnMouseDownDel += OnMouseDown_DelpatternObj;

			ItemList.Add (obj);
		}

		// Each row adds 70 and there is a 50 margin, with a floor of 600. Five rows give 400,
		// raised to 600; ten rows give 750.
		float ListSize = ItemList.Count * 70 + 50;
		if (ListSize < 600) {
			ListSize = 600;
		}

		Items.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0f, ListSize);
	}

	/// <summary>
	/// Rebinds rows to the current PatternInfo, so each row's index matches its PatternInfo index
	/// after a delete. It makes rows only when there are more entries than rows and hides the rest.
	/// </summary>
	void SetList() {

		int nowCount = 0;
		for (; nowCount < PatternInfo.Count; nowCount++) {
			if (nowCount < ItemList.Count) {
				ItemList [nowCount].gameObject.SetActive (true);
				ItemList [nowCount].SetObj (nowCount, PatternInfo [nowCount]);
			} else {

				GameObject newItem = GameObject.Instantiate (Item);
				newItem.transform.SetParent (Items.transform);
				newItem.transform.localScale = new Vector3 (1, 1, 1);
				newItem.transform.localPosition = ItemStartPos + ItemSize * nowCount;

				PatternObj_MyPattern obj = newItem.GetComponent<PatternObj_MyPattern> ();
				obj.SetObj (nowCount, PatternInfo [nowCount]);
				obj.OnBtnMouseDown += OnMouseDown_patternObj;
				obj.OnBtnMouseDownDel += OnMouseDown_DelpatternObj;

				ItemList.Add (obj);
			}
		}

		int useCount = nowCount;

		for (; nowCount < ItemList.Count; nowCount++) {
			ItemList [nowCount].gameObject.SetActive (false);
		}

		float ListSize = useCount * 70 + 50;
		if (ListSize < 600) {
			ListSize = 600;
		}

		Items.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0f, ListSize);
	}

	/// <summary>
	/// Stores the fetched object before calling the callback, so the GetNote methods work inside
	/// it. The callback gets null when nothing is selected or the chapter is not 1 or 2.
	/// </summary>
	public void GetNowPatternData(Action<ParseObject> callback) {
		if (NowPatternID >= 0 && NowPatternID < PatternInfo.Count) {
			if (GameDate.chapter == 1) {
				UnitySingletonG<Tool_Parse>.Instance.getNotePattern(PatternInfo[NowPatternID].ObjectId,delegate(ParseObject p){
					NowPatternData = p;
					callback(p);
				});
			} else if (GameDate.chapter == 2) {
				UnitySingletonG<Tool_Parse>.Instance.getNotePattern2(PatternInfo[NowPatternID].ObjectId,delegate(ParseObject p){
					NowPatternData = p;
					callback(p);
				});
			} else {
				callback (null);
			}
		} else {
			callback (null);			
		}
	}

	/// <summary>
	/// Returns an empty list when no chart has been fetched.
	/// </summary>
	public List<float> GetNoteTime() {
		List<float> value = new List<float>();

		if (NowPatternData != null) {
			// Convert turns each boxed number into a float, whatever numeric type it was stored
			// as.
			List<object> temp = NowPatternData.Get<List<object>>("NoteTime");

			foreach (var item in temp) {
				value.Add ((float)Convert.ToDouble (item));
			}
		}

		return value;
	}

	public List<float> GetNotePos() {
		List<float> value = new List<float>();

		if (NowPatternData != null) {
			List<object> temp = NowPatternData.Get<List<object>>("NotePos");

			foreach (var item in temp) {
				value.Add ((float)Convert.ToDouble (item));
			}
		}

		return value;
	}

	public List<int> GetNoteType() {
		List<int> value = new List<int>();

		if (NowPatternData != null) {
			List<object> temp = NowPatternData.Get<List<object>>("NoteType");

			foreach (var item in temp) {
				value.Add (Convert.ToInt32(item));
			}
		}

		return value;
	}

	public List<float> GetNoteValue() {
		List<float> value = new List<float>();

		if (NowPatternData != null) {
			List<object> temp = NowPatternData.Get<List<object>>("NoteValue");

			foreach (var item in temp) {
				value.Add ((float)Convert.ToDouble (item));
			}
		}

		return value;
	}

	public void OpenBox() {
		NowPatternID = -1;
		// Rows are built only the first time, and later opens refresh the existing rows.
		if (ItemList.Count == 0) {
			initItemList ();
		} else {
			SetList ();
		}

		StopCoroutine ("_CloseBox");
		MessageBox.SetActive (true);

		iTween.Stop (gameObject);
		iTween.ScaleTo (gameObject, new Vector3 (1f, 1f, 1f), 0.5f);
	}

	public void CloseBox() {
		StartCoroutine ("_CloseBox");
	}

	IEnumerator _CloseBox() {
		iTween.Stop (gameObject);
		iTween.ScaleTo (gameObject, new Vector3 (1f, 0f, 1f), 0.4f);

		yield return new WaitForSeconds (0.4f);

		MessageBox.SetActive (false);
	}

	void OnMouseDown_patternObj(int id) {
		if (id == NowPatternID) {
			ItemList [NowPatternID].isOn = false;
			NowPatternID = -1;
		} else {
			if (NowPatternID >= 0 && (id != NowPatternID)) {
				ItemList [NowPatternID].isOn = false;
			}
			ItemList [id].isOn = true;
			NowPatternID = id;
		}
	}

	public int DelID = -1;

	/// <summary>
	/// Ignored while a delete is pending. Otherwise it records the row, selects it and raises
	/// OnDelPattern.
	/// </summary>
	void OnMouseDown_DelpatternObj(int id) {
		if (DelID == -1) {
			//顯示詢問。
			if (OnDelPattern != null) {
				OnDelPattern ();
			}

			DelID = id;

			if (id != NowPatternID) {
				if (NowPatternID >= 0 && (id != NowPatternID)) {
					ItemList [NowPatternID].isOn = false;
				}
				ItemList [id].isOn = true;
				NowPatternID = id;
			}
		}
	}

	/// <summary>
	/// The remote object is deleted only after its fetch completes, but the local entry is removed
	/// and the list rebuilt at once. Both selection and the pending delete are cleared afterwards.
	/// </summary>
	public void DelPattern() {

		if (DelID >= 0 && DelID < PatternInfo.Count) {
			if (GameDate.chapter == 1) {
				UnitySingletonG<Tool_Parse>.Instance.getNotePattern(PatternInfo[DelID].ObjectId, delegate(ParseObject p) {
					p.DeleteAsync();
				});
			} else if (GameDate.chapter == 2) {
				UnitySingletonG<Tool_Parse>.Instance.getNotePattern2(PatternInfo[DelID].ObjectId, delegate(ParseObject p) {
					p.DeleteAsync();
				});
			}

			PatternInfo.RemoveAt (DelID);
			SetList ();
		}

		NowPatternID = -1;
		DelID = -1;
	}
}
