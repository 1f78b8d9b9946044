/*
 * Shows a scrollable list of note patterns described by PatternInfo, lets the player select one,
 * and fetches the selected pattern's data through Tool_Parse. OpenBox builds or refreshes one row
 * object per entry, and each row reports its index to OnMouseDown_patternObj, which keeps a single
 * selection in NowPatternID. GetNowPatternData fetches the chosen pattern according to the chapter
 * and caches it in NowPatternData. The GetNote* methods then turn that object's arrays into typed
 * lists.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Parse;

public class UIPatternList_Download : MonoBehaviour {
	public GameObject MessageBox;

	public Text Title;
	public Text SongTitle;
	public Text NoteCountTitle;
	public Text LengthTitle;
	public Text DownloadTitle;
	public Text StarTitle;
	public Text RatingsTitle;
	public Text ProviderTitle;

	public GameObject Items;
	public GameObject Item;

	public List<PatternObj_Download> ItemList = new List<PatternObj_Download>();
	public int NowPatternID = -1;

	/// <summary>
	/// Row i sits at ItemStartPos plus i times ItemSize, so row 3 is at y = -40 - 210 = -250.
	/// </summary>
	private Vector3 ItemStartPos = new Vector3 (741.0f, -40.0f, 0f);
	private Vector3 ItemSize = new Vector3 (0f, -70f, 0f);





	public List<Parse_PatternInfo> PatternInfo = new List<Parse_PatternInfo>();

	public ParseObject NowPatternData;



	void Start () {
		LanguageSet ();
	}

	private void LanguageSet()
	{
		Title.text = DialogDate.GetProcessDates (7, 7);
		SongTitle.text = DialogDate.GetProcessDates (7, 8);
		NoteCountTitle.text = DialogDate.GetProcessDates (7, 9);
		LengthTitle.text = DialogDate.GetProcessDates (7, 10);
		DownloadTitle.text = DialogDate.GetProcessDates (7, 11); 
		StarTitle.text = DialogDate.GetProcessDates (7, 12);
		RatingsTitle.text = DialogDate.GetProcessDates (7, 13);
		ProviderTitle.text = DialogDate.GetProcessDates (7, 14);
	}





	/// <summary>
	/// Creates one row per pattern on the first open. The content height is rows × 70 + 50, with a
	/// floor of 600: 5 rows give 400, raised to 600, and 10 rows give 750.
	/// </summary>
	private void initItemList()
	{
		for (int i = 0; i < PatternInfo.Count; i++) {
			GameObject trans = GameObject.Instantiate (Item) as GameObject;
			trans.transform.SetParent (Items.transform);
			trans.transform.localScale = new Vector3 (1f, 1f, 1f);
			trans.transform.localPosition = ItemStartPos + ItemSize * i;


			PatternObj_Download jp = trans.GetComponent<PatternObj_Download>();
			jp.SetObj (i, PatternInfo [i]);

			jp.OnBtnMouseDown += new PatternObj_Download.OnBtnEvent(OnMouseDown_patternObj);

			ItemList.Add (jp);
		}


		float itemY = (ItemList.Count * (70) + 50);
		if (itemY < 600)
			itemY = 600;

		Items.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, itemY);
	}

	/// <summary>
	/// Reuses existing rows and creates any extra ones it needs. It hides leftover rows instead of
	/// destroying them, and sizes the content by the active count p.
	/// </summary>
	private void SetList()
	{
		int i = 0;

		for (; i < PatternInfo.Count; i++) {
			if (i < ItemList.Count) {
				ItemList [i].gameObject.SetActive (true);
				ItemList [i].SetObj (i, PatternInfo [i]);
			} else {
				GameObject trans = GameObject.Instantiate (Item) as GameObject;
				trans.transform.SetParent (Items.transform);
				trans.transform.localScale = new Vector3 (1f, 1f, 1f);
				trans.transform.localPosition = ItemStartPos + ItemSize * i;


				PatternObj_Download jp = trans.GetComponent<PatternObj_Download>();
				jp.SetObj (i, PatternInfo [i]);

				jp.OnBtnMouseDown += new PatternObj_Download.OnBtnEvent(OnMouseDown_patternObj);

				ItemList.Add (jp);
			}
		}

		int p = i;
		for (; i < ItemList.Count; i++) {
			ItemList [i].gameObject.SetActive (false);
		}

		float itemY = (p * (70) + 50);
		if (itemY < 600)
			itemY = 600;

		Items.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, itemY);
	}


	/// <summary>
	/// The callback gets null when there is no valid selection or the chapter is not 1 or 2.
	/// Otherwise it runs when Tool_Parse finishes, after the result is cached in NowPatternData.
	/// </summary>
	public void GetNowPatternData(Action<ParseObject> callback)
	{
		if (NowPatternID >= 0 && NowPatternID < PatternInfo.Count) {
			if (GameDate.chapter == 1) {
				UnitySingletonG<Tool_Parse>.Instance.getNotePattern (PatternInfo [NowPatternID].ObjectId, (p) => {
					NowPatternData = p;

					callback (p);
				});
			} else if (GameDate.chapter == 2) {
				UnitySingletonG<Tool_Parse>.Instance.getNotePattern2 (PatternInfo [NowPatternID].ObjectId, (p) => {
					NowPatternData = p;
					callback (p);
				});
			} else
				callback (null);
		}
		else
			callback(null);
	}




	public List<float> GetNoteTime()
	{
		List<float> temp = new List<float> ();
		if (NowPatternData != null) {
			List<object> rawData = NowPatternData.Get<List<object>> ("NoteTime");
			foreach (var n in rawData)
				temp.Add ((float)Convert.ToDouble (n));
		}

		return temp;
	}

	public List<float> GetNotePos()
	{
		List<float> temp = new List<float> ();
		if (NowPatternData != null) {
			List<object> rawData = NowPatternData.Get<List<object>> ("NotePos");
			foreach (var n in rawData)
				temp.Add ((float)Convert.ToDouble (n));
		}

		return temp;
	}

	public List<int> GetNoteType()
	{
		List<int> temp = new List<int> ();
		if (NowPatternData != null) {
			List<object> rawData = NowPatternData.Get<List<object>> ("NoteType");
			foreach (var n in rawData)
				temp.Add (Convert.ToInt32 (n));
		}

		return temp;
	}

	public List<float> GetNoteValue()
	{
		List<float> temp = new List<float> ();
		if (NowPatternData != null) {
			List<object> rawData = NowPatternData.Get<List<object>> ("NoteValue");
			foreach (var n in rawData)
				temp.Add ((float)Convert.ToDouble (n));
		}

		return temp;
	}

	public void OpenBox()
	{
		// Clears the selection index, then builds rows on the first call or refreshes them on
		// later calls.
		NowPatternID = -1;

		if (ItemList.Count == 0) {
			initItemList ();
		} else {
			SetList ();
		}

		// Cancels a pending close so it can't hide MessageBox right after this reopen.
		StopCoroutine ("_CloseBox");
		MessageBox.SetActive (true);

	
		iTween.Stop (this.gameObject);	                                                                                                
		iTween.ScaleTo (this.gameObject, new Vector3 (1f, 1f, 1f), 0.5f);
	}

	public void CloseBox()
	{
		StartCoroutine ("_CloseBox");
	}

	IEnumerator _CloseBox()
	{		
		iTween.Stop (this.gameObject);                                                                                                
		// Collapses the panel to zero height, and MessageBox is deactivated once the 0.4 s tween
		// ends.
		iTween.ScaleTo (this.gameObject, new Vector3 (1f, 0f, 1f), 0.4f);

		yield return new WaitForSeconds (0.4f);
		MessageBox.SetActive (false);
	}



	/// <summary>
	/// Clicking the selected row deselects it. Clicking another row turns off the previous one
	/// first, so at most one row is on.
	/// </summary>
	private void OnMouseDown_patternObj(int id)
	{
		if (id == NowPatternID) {
			ItemList [NowPatternID].isOn = false;
			NowPatternID = -1;
		} else {
			if (NowPatternID >= 0 && id != NowPatternID)
				ItemList [NowPatternID].isOn = false;

			ItemList [id].isOn = true;
			NowPatternID = id;
		}
	}
}
