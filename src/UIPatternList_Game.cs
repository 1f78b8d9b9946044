/*
 * Lists the charts of the current song and lets the player pick one. It shows one entry per stage
 * 0–5 that has a chart at difficulty 5, each with a star value. The star value is read from the
 * save, or worked out from the chart and saved when none is stored. The showMessageBox setter
 * opens or closes the panel only when its value changes; the panel grows and shrinks on its
 * vertical scale through iTween. While the panel is shown, Update scrolls the list by drag, with
 * inertia and a spring back to the ends. One entry at a time can be selected, and OK passes that
 * entry's stage and difficulty to MessageResultOK.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPatternList_Game : MonoBehaviour {

	private bool ShowUI;
	/// <summary>
	/// Only a change of value opens or closes the panel, so setting the same value twice does not
	/// restart the animation.
	/// </summary>
	protected bool showMessageBox {
		get { return ShowUI; }
		set {
			if (value == true && ShowUI == false) {
				OpenMessageBox ();
			} else if (value == false && ShowUI == true) {
				CloseMessageBox ();
			}			

			ShowUI = value;
		}
	}
	public GameObject MessageBox;

	public Text Title;
	public Text StageTitle;
	public Text DiffTitle;
	public Text StarTitle;

	public GameObject Items;
	public GameObject Item;

	public List<PatternObj> ItemList = new List<PatternObj>();
	public int NowPatternID = -1;
	public float ItemHight = 10f;

	public UIBtn UIBnt_OK;
	public UIBtn UIBnt_Cancel;
	public CreationNotes_Edit creationNotes_Edit;

	public Sprite[] DiffSprite;
	public Sprite[] StageSprite;

	public delegate void MessageResult(int stage,int diff);
	public MessageResult MessageResultOK;
	public MessageResult MessageResultCancel;

	public delegate void OnItemEvent(int ItemID);
	public OnItemEvent OnItemMouseChick;

	public Vector3 StartPos;

	/// <summary>
	/// Holds the drag's start y for the last three frames, oldest in slot 2, so the release speed
	/// covers about three frames of movement.
	/// </summary>
	float[] SlidePoint = new float[3];					//撥動偵測
	float ListHeight;									//清單長度
	float StartPoint;									//起始點
	float ScrollSpeed = 0.2f;							//滾動速度
	float MoveEasing = 0.1f;							//移動緩衝
	float inertiaSpeed = 4f;							//慣性滑動速度
	float inertiaOnLimit = 12f;							//慣性滑動啟動最低速度
	bool inertia;										//慣性滑動啟動
	float ScrollTargetPos;								//慣性滑動結果目標				
	/// <summary>
	/// Inertia stops once the list passes an end by more than this many units, and the spring back
	/// then takes over.
	/// </summary>
	float ScrollTargetLimit = 1f;						//慣性滑動啟動最低門檻

	/// <summary>
	/// Index in ItemList of the entry that matches GameDate.Stage and GameDate.Difficulty, or -1 if
	/// there is none.
	/// </summary>
	public int nowStageId = -1;

	void Awake() {
		
	}

	void Start() {
		UIBnt_OK.OnBntMouseDown += OnMouseDown_ResultOK;
		UIBnt_Cancel.OnBntMouseDown += OnMouseDown_ResultCancel;

		// For 16:9 the ratio is 1.78, above 1.7, so the scale is 1; for 4:3 it is 1.33, so the
		// scale is 1.3. Narrower screens get a larger box.
		float dis = (float)Screen.width / (float)Screen.height;

		if (dis > 1.7f) {
			MessageBox.transform.localScale = new Vector3 (1f, 1f, 1f);
		} else if (dis > 1.55f) {
			MessageBox.transform.localScale = new Vector3 (1.1f, 1.1f, 1.1f);
		} else if (dis > 1.4f) {
			MessageBox.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		} else {
			MessageBox.transform.localScale = new Vector3 (1.3f, 1.3f, 1.3f);
		}

		LanguageSet ();
		initItemList ();

		// Squashes the panel almost flat, so it stays hidden until OpenMessageBox scales it to
		// full height.
		transform.localScale = new Vector3 (1, 0.0001f, 1);		
	}

	void LanguageSet() {
		// Loads the dialog table first if it is still empty, so the lookups below have data.
		if (DialogDate.ProcessDates.Count == 0) {
			DialogDate.LoadAllDates ();
		}

		StageTitle.text = DialogDate.GetProcessDates (4, 12);
		DiffTitle.text = DialogDate.GetProcessDates (4, 13);
		StarTitle.text = DialogDate.GetProcessDates (4, 14);
		Title.text = DialogDate.GetProcessDates (4, 15);
	}

	void Update() {
		if (ShowUI == true) {
			if (Input.GetMouseButtonDown (0)) {
				//一開始按住
				inertia = false;
				StartPoint = Input.mousePosition.y;

				// All three samples start at the press point, so a release right after the press
				// gives a speed near zero.
				SlidePoint [0] = StartPoint;
				SlidePoint [1] = SlidePoint [0];
				SlidePoint [2] = SlidePoint [1];
			} else if (Input.GetMouseButtonUp (0)) {
				//放開後偵測慣性
				float nowSpeed = Input.mousePosition.y - SlidePoint [2];
				if (Mathf.Abs (nowSpeed) > inertiaOnLimit) {
					ScrollTargetPos = Items.transform.localPosition.y + nowSpeed * ScrollSpeed * inertiaSpeed;
				} else {
					ScrollTargetPos = Items.transform.localPosition.y;
				}

				inertia = true;
			} else if (Input.GetMouseButton (0)) {
				//按著時移動
				Items.transform.Translate (new Vector3 (0, (Input.mousePosition.y - StartPoint) * ScrollSpeed, 0));

				SlidePoint [2] = SlidePoint [1];
				SlidePoint [1] = SlidePoint [0];
				SlidePoint [0] = StartPoint;

				StartPoint = Input.mousePosition.y;
			} else if (inertia) {
				// Eases 10% of the remaining distance toward the target each frame.
				Items.transform.localPosition = new Vector3 (Items.transform.localPosition.x, Mathf.Lerp (Items.transform.localPosition.y, ScrollTargetPos, MoveEasing), Items.transform.localPosition.z);
				if (Items.transform.localPosition.y < StartPos.y - ScrollTargetLimit) {
					inertia = false;
				} else if (Items.transform.localPosition.y > ListHeight + ScrollTargetLimit) {
					inertia = false;
				}
			} else {
				//放開後確認是否界線
				if (Items.transform.localPosition.y < StartPos.y) {
					Items.transform.localPosition = new Vector3 (Items.transform.localPosition.x, Mathf.Lerp (Items.transform.localPosition.y, StartPos.y - 0.5f, MoveEasing), Items.transform.localPosition.z);
				} else if (Items.transform.localPosition.y > ListHeight) {
					Items.transform.localPosition = new Vector3 (Items.transform.localPosition.x, Mathf.Lerp (Items.transform.localPosition.y, ListHeight + 0.5f, MoveEasing), Items.transform.localPosition.z);
				}
			}

		}
	}

	void initItemList() {
		int count = 0;

		if (GameDate.UseBasicSong == true) {
			// Only difficulty 5 is checked for each stage. If GameDate.Difficulty is not 5,
			// nowStageId stays -1 here.
			for (int i = 0; i < 6; i++) {
				int j = 5;
				if (BasicSongDate.CheckNoteList (GameDate.chapter, GameDate.SongID, i, j) == true) {

					if (i == GameDate.Stage && j == GameDate.Difficulty) {
						nowStageId = count;
					}

					float starV = 0;

					// A stored value above 0 is used as is; otherwise the star value is worked out
					// from the chart.
					starV = BasicSongDate.BasicStarLoad (GameDate.chapter, i, GameDate.SongID, j);

					if (starV > 0) {
						initItem (count, i, j, starV);
					} else {
						ArrayList pattern = BasicSongDate.GetPattern (GameDate.chapter, GameDate.SongID, i, j);

						// Needs at least four parts; part 0 holds the float list and part 2 the
						// int list passed to StarValueCal. Shorter charts keep a value of 0 and
						// show as unknown.
						if (pattern.Count >= 4) {
							starV = creationNotes_Edit.StarValueCal ((List<float>)pattern [0], (List<int>)pattern [2]);
						}

						if (starV > 0) {
							BasicSongDate.BasicStarSave (GameDate.chapter, i, GameDate.SongID, j, starV);
						}

						initItem (count, i, j, starV);
					}

					count++;
				}
			}
		} else {
			for (int i = 0; i < 6; i++) {
				int j = 5;
				if (SongDate.CheckNoteList (GameDate.chapter, GameDate.SongID, i, j) == 1) {

					if (i == GameDate.Stage && j == GameDate.Difficulty) {
						nowStageId = count;
					}

					float starV = 0;

					starV = SongDate.BasicStarLoad (GameDate.chapter, i, GameDate.SongID, j);

					if (starV > 0) {
						initItem (count, i, j, starV);
					} else {
						ArrayList pattern = SongDate.GetPattern (GameDate.chapter, GameDate.SongID, i, j);

						if (pattern.Count >= 4) {
							starV = creationNotes_Edit.StarValueCal ((List<float>)pattern [0], (List<int>)pattern [2]);
						}

						if (starV > 0) {
							SongDate.BasicStarSave (GameDate.chapter, i, GameDate.SongID, j, starV);
						}

						Debug.Log ("starV:" + starV);

						initItem (count, i, j, starV);
					}

					count++;
				}
			}
		}

		// Entries sit 10 units apart. With 3 entries the height is StartPos.y + 20 − 40 =
		// StartPos.y − 20, so the clamp raises it to StartPos.y and the list cannot scroll.
		ListHeight = (count - 1) * 10 + StartPos.y - 40;

		if (ListHeight < StartPos.y) {
			ListHeight = StartPos.y;
		}
	}

	/// <summary>
	/// The id becomes the row's place and click index. Callers pass the current ItemList.Count, so
	/// it matches the entry's index in ItemList.
	/// </summary>
	void initItem(int id,int stage,int diff,float starV) {
		GameObject newItem = GameObject.Instantiate (Item);
		newItem.transform.SetParent (Items.transform);
		newItem.transform.localPosition = new Vector3 (0, -10 * id, 0);
		newItem.transform.localScale = new Vector3 (1, 1, 1);

		PatternObj obj = newItem.GetComponent<PatternObj> ();

		obj.stage = stage;
		obj.diff = diff;


		obj.StageIcon.sprite = StageSprite [stage];
		// Difficulty counts from 1, so difficulty 5 uses DiffSprite[4].
		obj.DiffIcon.sprite = DiffSprite [diff-1];

		if (starV > 0) {
			obj.StarSet.ShowStar (starV, true);
		} else {
			obj.StarSet.UnknownStarShow ();
		}

		obj.BtnFrame.Index = id;
		obj.BtnFrame.OnBntMouseChick += _OnItemMouseChick;


		ItemList.Add (obj);
	}

	/// <summary>
	/// Refreshes the star of the current chart, which may have changed since the list was built. If
	/// the chart has no entry yet but now has a positive star value, a new entry is added at the
	/// end.
	/// </summary>
	void ResetNowItem() {
		float starV = 0;

		if (nowStageId < ItemList.Count && nowStageId >= 0) {
			starV = GetstarValue(GameDate.Stage, GameDate.Difficulty);

			if (starV > 0) {
				ItemList[nowStageId].StarSet.ShowStar(starV, true);
			}
		} else {
			starV = GetstarValue(GameDate.Stage, GameDate.Difficulty);

			if (starV > 0) {
				nowStageId = ItemList.Count;

				initItem(nowStageId, GameDate.Stage, GameDate.Difficulty, starV);
			}
		}

		// Uses the same height formula as initItemList, so an added entry becomes reachable by
		// scrolling.
		ListHeight = (ItemList.Count - 1) * 10 + StartPos.y - 40;

		if (ListHeight < StartPos.y) {
			ListHeight = StartPos.y;
		}
	}

	/// <summary>
	/// Always works the value out from the chart and ignores any stored value. It saves positive
	/// results and returns 0 when the chart is missing or too short.
	/// </summary>
	float GetstarValue(int stage, int diff) {
		float starV = 0;

		if (GameDate.UseBasicSong == true) {
			if (BasicSongDate.CheckNoteList (GameDate.chapter, GameDate.SongID, stage, diff) == true) {

				ArrayList pattern = BasicSongDate.GetPattern (GameDate.chapter, GameDate.SongID, stage, diff);

				if (pattern.Count >= 4) {
					starV = creationNotes_Edit.StarValueCal ((List<float>)pattern [0], (List<int>)pattern [2]);
				}

				if (starV > 0) {
					BasicSongDate.BasicStarSave (GameDate.chapter, stage, GameDate.SongID, diff, starV);
				}
			}
		} else {
			if (SongDate.CheckNoteList (GameDate.chapter, GameDate.SongID, stage, diff) == 1) {

				ArrayList pattern = SongDate.GetPattern (GameDate.chapter, GameDate.SongID, stage, diff);

				if (pattern.Count >= 4) {
					starV = creationNotes_Edit.StarValueCal ((List<float>)pattern [0], (List<int>)pattern [2]);
				}

				if (starV > 0) {
					SongDate.BasicStarSave (GameDate.chapter, stage, GameDate.SongID, diff, starV);
				}
			}
		}

		return starV;
	}

	void OpenMessageBox() {
		NowPatternID = -1;
		// Runs before the scroll reset so the refreshed list, with any added entry, is shown from
		// the top.
		ResetNowItem ();
		Items.transform.localPosition = StartPos;
		for (int i = 0; i < ItemList.Count; i++) {
			ItemList [i].isOn = false;
		}


		// Stops a close that is still running, which would otherwise hide the box after it has
		// reopened.
		StopCoroutine ("CloseMessageBox_Base");
		MessageBox.SetActive (true);

		iTween.Stop (gameObject);
		iTween.ScaleTo (gameObject, new Vector3 (1f, 1f, 1f), 0.5f);
	}

	void CloseMessageBox() {
		StartCoroutine ("CloseMessageBox_Base");
	}

	IEnumerator CloseMessageBox_Base() {
		iTween.Stop (gameObject);
		iTween.ScaleTo (gameObject, new Vector3 (1f, 0.001f, 1f), 0.4f);

		// Waits as long as the shrink animation before hiding the box.
		yield return new WaitForSeconds (0.4f);

		MessageBox.SetActive (false);
	}

	public void ShowMessageBox() {
		showMessageBox = true;
	}

	/// <summary>
	/// Clicking a new entry moves the selection there, and clicking the selected entry clears it.
	/// Listeners get the new selection, or -1 once it is cleared.
	/// </summary>
	void _OnItemMouseChick(int index,GameObject bnt) {
		if (NowPatternID == -1) {
			//無前一個被選擇者
			NowPatternID = index;
			ItemList [index].isOn = true;
		} else if (NowPatternID != index) {
			//有前一個被選擇者且不同。

			ItemList [NowPatternID].isOn = false;
			ItemList [index].isOn = true;

			NowPatternID = index;
		} else {
			//有前一個被選擇者且相同，取消存在。
			ItemList [NowPatternID].isOn = false;

			NowPatternID = -1;
		}

		if (OnItemMouseChick != null) {
			OnItemMouseChick (NowPatternID);
		}
	}


	/// <summary>
	/// Hides the panel first. With a valid selection it reports that entry. With none it calls the
	/// cancel callback with -1, but only if an OK callback is set.
	/// </summary>
	void OnMouseDown_ResultOK(int index,GameObject bnt) {
		showMessageBox = false;

		if (MessageResultOK != null) {
			if (NowPatternID >= 0 && NowPatternID < ItemList.Count) {
				Debug.Log ("stage:" + ItemList [NowPatternID].stage);
				Debug.Log ("diff:" + ItemList [NowPatternID].diff);

				MessageResultOK (ItemList [NowPatternID].stage, ItemList [NowPatternID].diff);
			} else {
				if (MessageResultCancel != null) {
					MessageResultCancel (-1,-1);
				}
			}
		}
	}

	void OnMouseDown_ResultCancel(int index, GameObject bnt) {
		showMessageBox = false;

		if (MessageResultCancel != null) {
			MessageResultCancel (-1,-1);
		}
	}
}
