/*
 * Holds a song-name search form for the player's own charts. SearchType returns 1 when the toggle
 * is on and the name has at least one character, and 0 otherwise, not −1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UISearchPattern_MyPattern : MonoBehaviour {

	public GameObject MessageBox;
	public InputField SongNameField;
	public Toggle SongToggle;

	/// <summary>
	/// 1:song
	/// </summary>
	/// <returns>The type.</returns>
	public int SearchType() {
		if (SongToggle.isOn) {
			if (SongNameField.text.Length >= 1) {
				return 1;
			} else {
				return 0;
			}
		} else {
			return 0;
		}
	}

	void Start () {
		
	}

	/// <summary>
	/// Fills in the current song name and sets whether the field can be edited from the toggle.
	/// </summary>
	public void OpenBox() {
		SongNameField.text = GameDate.AudioName;

		StopCoroutine ("_CloseBox");
		MessageBox.SetActive (true);

		iTween.Stop (gameObject);
		iTween.ScaleTo (gameObject, new Vector3 (1f, 1f, 1f), 0.5f);

		SongToggleSet ();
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

	public void SongToggleSet () {
		SongNameField.interactable = SongToggle.isOn;
	}
}
