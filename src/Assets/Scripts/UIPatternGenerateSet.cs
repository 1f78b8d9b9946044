/*
 * Lets the player choose how note patterns are generated for the current chapter and stage: a
 * density level, a scene mode level, and on/off switches for double, slide, arrow and hold notes
 * plus a spin setting. GenerateInitSet loads these values from PlayerPrefs into the shared static
 * GameDate fields. It uses per-stage defaults and then forces off any note type the stage does not
 * allow. The panel's button callbacks edit GameDate directly. Opening the panel snapshots the
 * current values so Recovery can restore them, while SaveDefault writes them back under keys built
 * from chapter and stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPatternGenerateSet : MonoBehaviour {
	/// <summary>
	/// Records whether the panel is meant to be open, so showMessageBox can tell a real open or
	/// close transition from a repeated set.
	/// </summary>
	private bool ShowUI = false;

	public GameObject MessageBox;

	public UIBtn UIBnt_Close;
	public UIBtn UI_BlackFrame;
	public UIBtn UIBnt_OK;
	public UIBtn UIBnt_Back;

	public Text TitleText;
	public Text DensityText;
	public Text DensityLv;
	public UIBtn UIBnt_Density;
	/// <summary>
	/// The Org* fields hold the snapshot taken in OpenMessageBox, and Recovery copies them back
	/// into GameDate.
	/// </summary>
	private int OrgDensityLv = 0;

	public Text DoubleNoteText;
	public UISwitchBtn UIBnt_DoubleNote;
	private bool OrgDoubleNote = true;

	public Text SlideNoteText;
	public UISwitchBtn UIBnt_SlideNote;
	private bool OrgSlideNote = true;

	public Text ArrowNoteText;
	public UISwitchBtn UIBnt_ArrowNote;
	private bool OrgArrowNote = true;

	public Text HoldNoteText;
	public UISwitchBtn UIBnt_HoldNote;
	private bool OrgHoldNote = true;

	public Text SceneModeText;
	public Text SceneModeLv;
	public UIBtn UIBnt_SceneModeLv;
	private int OrgSceneModeLv = 0;

	public Text SpinSetText;
	public UISwitchBtn UIBnt_SpinSet;
	private bool OrgSpinSet = true;

	private float ItemHight = 70f / 10f;

	public bool showMessageBox
	{
		get { return ShowUI; }
		// Only a change of state runs an animation. Setting true while already open just stores
		// the value. ShowUI is updated after the call.
		set { 
			if (value == true && ShowUI == false)
				OpenMessageBox ();
			else if (value == false && ShowUI == true)
				CloseMessageBox ();
				
			ShowUI = value; 
		}
	}

	AudioSource SEPlayer;
	public AudioClip SE_Click;

	void Start () {
		SEPlayer = this.GetComponent<AudioSource> ();
		// Collapses the panel to almost zero height so the first OpenMessageBox can scale it up.
		// MessageBox stays hidden until then.
		this.transform.localScale = new Vector3 (1f, 0.0001f, 1f);
		MessageBox.SetActive (false);

		LanguageSet ();
		// ItemInitSet runs GenerateInitSet, so GameDate holds the stored settings before any
		// handler below can change them.
		ItemInitSet ();


		UIBnt_Density.OnBntMouseDown += OnBntMouseDown_Density;
		UIBnt_DoubleNote.OnMouseDownEvent += OnBntMouseDown_DoubleNote;
		UIBnt_SlideNote.OnMouseDownEvent += OnBntMouseDown_SlideNote;
		UIBnt_ArrowNote.OnMouseDownEvent += OnBntMouseDown_ArrowNote;
		UIBnt_HoldNote.OnMouseDownEvent += OnBntMouseDown_HoldNote;
		UIBnt_SpinSet.OnMouseDownEvent += OnBntMouseDown_SpinSet;
		UIBnt_SceneModeLv.OnBntMouseDown += OnBntMouseDown_SceneModeLv;
	}

	private void LanguageSet()
	{
		// Loads the dialog text table on first use, when nothing has been loaded yet.
		if (DialogDate.ProcessDates.Count == 0)
			DialogDate.LoadAllDates ();

		TitleText.text = DialogDate.GetProcessDates (0, 32);
		DensityText.text = DialogDate.GetProcessDates (0, 33);
		DoubleNoteText.text = DialogDate.GetProcessDates (0, 34);
		SlideNoteText.text = DialogDate.GetProcessDates (0, 35);
		ArrowNoteText.text = DialogDate.GetProcessDates (0, 36);
		HoldNoteText.text = DialogDate.GetProcessDates (0, 37);
		SpinSetText.text = DialogDate.GetProcessDates(0, 60);


		// The scene mode label is only set and shown for chapter 1, stages 2 and 3. Other cases
		// leave it untouched.
		switch(GameDate.chapter)
		{
		case 1:
			switch(GameDate.Stage)
			{
			case 2:
				SceneModeText.text = DialogDate.GetProcessDates (0, 38);
				SceneModeText.gameObject.SetActive (true);
				break;

			case 3:
				SceneModeText.text = DialogDate.GetProcessDates (0, 39);
				SceneModeText.gameObject.SetActive (true);
				break;
			}
			break;
		
		case 2:

			break;

		case 3:
			
			break;
		}
	}

	/// <summary>
	/// Static, so it can fill GameDate without a panel instance. These levels act only as
	/// PlayerPrefs fallbacks when no key is stored for the stage.
	/// </summary>
	public static void GenerateInitSet()
	{
		int DoubleNoteLv = 1;
		int SlideNoteLv = 1;
		int ArrowNoteLv = 1;
		int HoldNoteLv = 1;

		// Case 1 shares the default branch, so any chapter other than 2, including 3, gets chapter
		// 1's per-stage defaults. For example, chapter 3 stage 2 defaults double notes to 0.
		switch(GameDate.chapter)
		{
		case 1:
		default:
			switch (GameDate.Stage) {
			case 0:
			default:
				SlideNoteLv = 0;
				ArrowNoteLv = 0;
				HoldNoteLv = 0;
				break;

			case 1:
				SlideNoteLv = 1;
				ArrowNoteLv = 0;
				HoldNoteLv = 1;
				break;

			case 2:
				DoubleNoteLv = 0;
				SlideNoteLv = 0;
				ArrowNoteLv = 0;
				HoldNoteLv = 0;
				break;

			case 3:
				SlideNoteLv = 0;
				ArrowNoteLv = 0;
				HoldNoteLv = 0;
				break;

			case 4:
				SlideNoteLv = 1;
				ArrowNoteLv = 1;
				HoldNoteLv = 0;
				break;

			case 5:
				SlideNoteLv = 1;
				ArrowNoteLv = 0;
				HoldNoteLv = 0;
				break;
			}
			break;
		case 2:
			ArrowNoteLv = 0;
			break;
		}


		// Keys are the name, the chapter, "_ST" and the stage, so chapter 1 stage 4 reads
		// "DensityLv1_ST4". Density defaults to 1 and scene mode to 0.
		GameDate.DensityLv = PlayerPrefs.GetInt ("DensityLv"  + GameDate.chapter + "_ST" + GameDate.Stage, 1);
		GameDate.SceneModeLv = PlayerPrefs.GetInt ("SceneModeLv"  + GameDate.chapter + "_ST" + GameDate.Stage, 0);

		// Only a stored value of exactly 1 counts as on. Any other number turns the option off.
		if (PlayerPrefs.GetInt ("UseDoubleNote"  + GameDate.chapter + "_ST" + GameDate.Stage, DoubleNoteLv) == 1)
			GameDate.UseDoubleNote = true;
		else
			GameDate.UseDoubleNote = false;
		
		if (PlayerPrefs.GetInt ("UseSlideNote"  + GameDate.chapter + "_ST" + GameDate.Stage, SlideNoteLv) == 1)
			GameDate.UseSlideNote = true;
		else
			GameDate.UseSlideNote = false;

		if (PlayerPrefs.GetInt ("UseArrowNote"  + GameDate.chapter + "_ST" + GameDate.Stage, ArrowNoteLv) == 1)
			GameDate.UseArrowNote = true;
		else
			GameDate.UseArrowNote = false;

		if (PlayerPrefs.GetInt ("UseHoldNote"  + GameDate.chapter + "_ST" + GameDate.Stage, HoldNoteLv) == 1)
			GameDate.UseHoldNote = true;
		else
			GameDate.UseHoldNote = false;

		if (PlayerPrefs.GetInt ("SpinDoubleLine"  + GameDate.chapter + "_ST" + GameDate.Stage, 1) == 1)
			GameDate.SpinDoubleLine = true;
		else
			GameDate.SpinDoubleLine = false;

		// Overrides whatever was loaded, so a saved 1 cannot enable a note type the stage forbids.
		// For example, chapter 3 always turns off slide, arrow and hold. Chapters outside 1 to 3
		// keep their loaded values.
		switch (GameDate.chapter) {
		case 1:
			switch (GameDate.Stage) {
			case 0:
			default:
				GameDate.UseArrowNote = false;
				GameDate.UseHoldNote = false;
				break;

			case 1:
				GameDate.UseArrowNote = false;
				break;

			case 2:
				GameDate.UseDoubleNote = false;
				GameDate.UseSlideNote = false;
				GameDate.UseArrowNote = false;
				GameDate.UseHoldNote = false;
				break;

			case 3:
				GameDate.UseArrowNote = false;
				GameDate.UseHoldNote = false;
				break;

			case 4:
				GameDate.UseHoldNote = false;
				break;

			case 5:
				GameDate.UseHoldNote = false;
				break;	
			}
			break;

		case 2:
			switch (GameDate.Stage) {
			case 1:
			default:
				GameDate.UseHoldNote = false;
				break;
			}
			break;

		case 3:
			GameDate.UseSlideNote = false;
			GameDate.UseArrowNote = false;
			GameDate.UseHoldNote = false;
			break;
		}
	}

	/// <summary>
	/// Greys out the note types the stage forbids and hides rows that do not apply: the spin row in
	/// chapters 1 and 3, and the scene mode row in most stages. These stage lists match the
	/// overrides in GenerateInitSet. If the two drift apart, a switch could look usable for a type
	/// that is always forced off.
	/// </summary>
	private void ItemInitSet()
	{		
		GenerateInitSet ();

		bool doubleNote = true;
		bool slideNote = true;
		bool arrowNote = true;
		bool holdNote = true;
		bool spinset = true;

		switch (GameDate.chapter) {
		case 1:
			UIBnt_SpinSet.transform.parent.gameObject.SetActive (false);

			switch (GameDate.Stage) {
			case 0:
			default:
				UIBnt_SceneModeLv.transform.parent.gameObject.SetActive (false);
				arrowNote = false;
				holdNote = false;
				break;

			case 1:
				UIBnt_SceneModeLv.transform.parent.gameObject.SetActive (false);
				arrowNote = false;
				break;

			case 2:
				doubleNote = false;
				slideNote = false;
				arrowNote = false;
				holdNote = false;
				break;

			case 3:
				arrowNote = false;
				holdNote = false;
				break;

			case 4:
				UIBnt_SceneModeLv.transform.parent.gameObject.SetActive (false);
				holdNote = false;
				break;

			case 5:
				UIBnt_SceneModeLv.transform.parent.gameObject.SetActive (false);
				holdNote = false;
				break;
			}
			break;

		case 2:
			UIBnt_SpinSet.transform.parent.gameObject.SetActive (true);

			// Both branches do the same thing, so every chapter 2 stage hides scene mode and
			// disables hold notes.
			switch (GameDate.Stage) {
			case 1:
				UIBnt_SceneModeLv.transform.parent.gameObject.SetActive (false);
				holdNote = false;
				break;

			default:
				UIBnt_SceneModeLv.transform.parent.gameObject.SetActive (false);
				holdNote = false;
				break;
			}
			break;

		case 3:
			UIBnt_SpinSet.transform.parent.gameObject.SetActive (false);

			slideNote = false;
			arrowNote = false;
			holdNote = false;
			break;

		default:
			break;
		}
		
		if (!doubleNote) {
			// A 0.4 grey at full alpha marks an option the stage does not allow.
			DoubleNoteText.color = new Color (0.4f, 0.4f, 0.4f, 1f);
			UIBnt_DoubleNote.UIOff ();
		}
		if (!slideNote) {
			SlideNoteText.color = new Color (0.4f, 0.4f, 0.4f, 1f);
			UIBnt_SlideNote.UIOff ();
		}
		if (!arrowNote) {
			ArrowNoteText.color = new Color (0.4f, 0.4f, 0.4f, 1f);
			UIBnt_ArrowNote.UIOff ();
		}
		if (!holdNote) {
			HoldNoteText.color = new Color (0.4f, 0.4f, 0.4f, 1f);
			UIBnt_HoldNote.UIOff ();
		}
		if (!spinset) {
			SpinSetText.color = new Color (0.4f, 0.4f, 0.4f, 1f);
			UIBnt_SpinSet.UIOff ();
		}
	}


	/// <summary>
	/// Stopping the close coroutine keeps an in-progress close from deactivating MessageBox after
	/// this reopen.
	/// </summary>
	private void OpenMessageBox()
	{
		
		StopCoroutine ("CloseMessageBox_Base");
		MessageBox.SetActive (true);
                    
		// Levels are stored from 0 but shown from 1, so DensityLv 0 displays as "LV1".
		DensityLv.text = "LV" + (GameDate.DensityLv + 1);
		UIBnt_DoubleNote.ButtonSwitchInit (GameDate.UseDoubleNote);
		UIBnt_SlideNote.ButtonSwitchInit (GameDate.UseSlideNote);
		UIBnt_ArrowNote.ButtonSwitchInit (GameDate.UseArrowNote);
		UIBnt_HoldNote.ButtonSwitchInit (GameDate.UseHoldNote);
		UIBnt_SpinSet.ButtonSwitchInit (GameDate.SpinDoubleLine);

		SceneModeLv.text = "LV" + (GameDate.SceneModeLv + 1);
		// Snapshot used by Recovery to undo changes made while the panel is open.
		OrgDensityLv = GameDate.DensityLv;
		OrgSceneModeLv = GameDate.SceneModeLv;
		OrgDoubleNote = GameDate.UseDoubleNote;
		OrgSlideNote = GameDate.UseSlideNote;
		OrgArrowNote = GameDate.UseArrowNote;
		OrgHoldNote = GameDate.UseHoldNote;
		OrgSpinSet = GameDate.SpinDoubleLine;

		// Cancels any running scale tween so the two animations don't fight.
		iTween.Stop (this.gameObject);                                                                                                
		iTween.ScaleTo (this.gameObject, new Vector3 (1f, 1f, 1f), 0.5f);
	}

	private void CloseMessageBox()
	{
		// Started by name so OpenMessageBox can cancel it with StopCoroutine using the same
		// string.
		StartCoroutine ("CloseMessageBox_Base");
	}

	IEnumerator CloseMessageBox_Base()
	{		
		iTween.Stop (this.gameObject);                                                                                                
		iTween.ScaleTo (this.gameObject, new Vector3 (1f, 0.001f, 1f), 0.4f);

		// The wait matches the 0.4 s tween, so MessageBox is deactivated only after the collapse
		// finishes.
		yield return new WaitForSeconds (0.4f);
		MessageBox.SetActive (false);
	}


	void OnBntMouseDown_Density(int index, GameObject Btn)
	{
		// Cycles 0, 1, 2 and back to 0, shown as LV1 to LV3. For example, 2 goes to 3, which wraps
		// to 0 and shows "LV1".
		GameDate.DensityLv++;
		if (GameDate.DensityLv > 2)
			GameDate.DensityLv = 0;

		DensityLv.text = "LV" + (GameDate.DensityLv + 1); 
		SEPlayOneShot (SE_Click);
	}

	void OnBntMouseDown_DoubleNote(int index, UISwitchBtn switchBtn)
	{
		// Copies the switch's isOn into the shared setting, and GenerateInitSet's overrides no
		// longer apply. The other switch handlers work the same way.
		GameDate.UseDoubleNote = switchBtn.isOn;
		SEPlayOneShot (SE_Click);
	}

	void OnBntMouseDown_SlideNote(int index, UISwitchBtn switchBtn)
	{
		GameDate.UseSlideNote = switchBtn.isOn;
		SEPlayOneShot (SE_Click);
	}

	void OnBntMouseDown_ArrowNote(int index, UISwitchBtn switchBtn)
	{
		GameDate.UseArrowNote = switchBtn.isOn;
		SEPlayOneShot (SE_Click);
	}

	void OnBntMouseDown_HoldNote(int index, UISwitchBtn switchBtn)
	{
		GameDate.UseHoldNote = switchBtn.isOn;
		SEPlayOneShot (SE_Click);
	}

	void OnBntMouseDown_SpinSet(int index, UISwitchBtn switchBtn)
	{
		GameDate.SpinDoubleLine = switchBtn.isOn;
		SEPlayOneShot (SE_Click);
	}

	void OnBntMouseDown_SceneModeLv(int index, GameObject Btn)
	{
		// Cycles 0 to 3 and back to 0, shown as LV1 to LV4.
		GameDate.SceneModeLv++;
		if (GameDate.SceneModeLv > 3)
			GameDate.SceneModeLv = 0;

		SceneModeLv.text = "LV" + (GameDate.SceneModeLv + 1);
		SEPlayOneShot (SE_Click);
	}



	/// <summary>
	/// Writes the current GameDate values under the same keys GenerateInitSet reads, with booleans
	/// as 1 or 0, then flushes them with PlayerPrefs.Save.
	/// </summary>
	public void SaveDefault()
	{
		if (GameDate.UseDoubleNote)
			PlayerPrefs.SetInt ("UseDoubleNote"  + GameDate.chapter + "_ST" + GameDate.Stage, 1);
		else
			PlayerPrefs.SetInt ("UseDoubleNote"  + GameDate.chapter + "_ST" + GameDate.Stage, 0);

		if (GameDate.UseSlideNote)
			PlayerPrefs.SetInt ("UseSlideNote"  + GameDate.chapter + "_ST" + GameDate.Stage, 1);
		else
			PlayerPrefs.SetInt ("UseSlideNote"  + GameDate.chapter + "_ST" + GameDate.Stage, 0);

		if (GameDate.UseArrowNote)
			PlayerPrefs.SetInt ("UseArrowNote"  + GameDate.chapter + "_ST" + GameDate.Stage, 1);
		else
			PlayerPrefs.SetInt ("UseArrowNote"  + GameDate.chapter + "_ST" + GameDate.Stage, 0);

		if (GameDate.UseHoldNote)
			PlayerPrefs.SetInt ("UseHoldNote"  + GameDate.chapter + "_ST" + GameDate.Stage, 1);
		else
			PlayerPrefs.SetInt ("UseHoldNote"  + GameDate.chapter + "_ST" + GameDate.Stage, 0);

		if (GameDate.SpinDoubleLine)
			PlayerPrefs.SetInt ("SpinDoubleLine"  + GameDate.chapter + "_ST" + GameDate.Stage, 1);
		else
			PlayerPrefs.SetInt ("SpinDoubleLine"  + GameDate.chapter + "_ST" + GameDate.Stage, 0);

		PlayerPrefs.SetInt ("DensityLv"  + GameDate.chapter + "_ST" + GameDate.Stage, GameDate.DensityLv);

		PlayerPrefs.SetInt ("SceneModeLv"  + GameDate.chapter + "_ST" + GameDate.Stage, GameDate.SceneModeLv);

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Restores the snapshot from the last OpenMessageBox. Before any open, the Org fields still
	/// hold their initial 0 and true values.
	/// </summary>
	public void Recovery()
	{
		GameDate.DensityLv = OrgDensityLv;
		GameDate.SceneModeLv = OrgSceneModeLv;
		GameDate.UseDoubleNote = OrgDoubleNote;
		GameDate.UseSlideNote = OrgSlideNote;
		GameDate.UseArrowNote = OrgArrowNote;
		GameDate.UseHoldNote = OrgHoldNote;
		GameDate.SpinDoubleLine = OrgSpinSet;
	}


	/// <summary>
	/// Assigning the clip and calling Play restarts the sound on each click instead of layering
	/// copies.
	/// </summary>
	private void SEPlayOneShot(AudioClip SEClip)
	{
		SEPlayer.clip = SEClip;
		SEPlayer.Play ();
	}
}
