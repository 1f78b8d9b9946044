/*
 * Holds a search form with a song-name field and a provider field, each turned on by its own
 * toggle. SearchType returns the search to run, or −1 when nothing valid is entered. OpenBox fills
 * in the current song name, clears the provider, grows the box and sets each field's editability
 * from its toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UISearchPattern : MonoBehaviour {

	public GameObject MessageBox;
	public Text Title;
	public Text NameTitle;
	public InputField SongNameField;
	public Toggle SongToggle;
	public Text ProviderTitle;
	public InputField ProviderField;
	public Toggle ProviderToggle;

	/// <summary>
	/// 1:song 2:provider
	/// </summary>
	/// <returns>The type.</returns>
	public int SearchType() {
		// Returns −1 when nothing is usable, 3 when both fields are usable, and 1 or 2 when only
		// one is. A song name needs at least 2 characters and a provider at least 1. If both
		// toggles are on but one field is too short, the other field's type is returned.
		if (!SongToggle.isOn && !ProviderToggle.isOn) {
			return -1;
		}

		if (SongToggle.isOn && !ProviderToggle.isOn) {
			if (SongNameField.text.Length >= 2) {
				return 1;
			} else {
				return -1;
			}
		} else if (!SongToggle.isOn && ProviderToggle.isOn) {
			if (ProviderField.text.Length >= 1) {
				return 2;
			} else {
				return -1;
			}
		} else {
			if (SongNameField.text.Length >= 2 && ProviderField.text.Length >= 1) {
				return 3;
			}else if (SongNameField.text.Length >= 2) {
				return 1;
			} else if (ProviderField.text.Length >= 1) {
				return 2;
			} else {
				return -1;
			}
		}
	}

	void Start () {
		LanguageSet ();
	}

	void LanguageSet() {
		Title.text = DialogDate.GetProcessDates (6, 26);
		NameTitle.text = DialogDate.GetProcessDates (6, 27);
		ProviderTitle.text = DialogDate.GetProcessDates (7, 14);
	}

	public void OpenBox() {
		SongNameField.text = GameDate.AudioName;
		ProviderField.text = string.Empty;

		StopCoroutine ("_CloseBox");
		MessageBox.SetActive (true);

		iTween.Stop (gameObject);
		iTween.ScaleTo (gameObject, new Vector3 (1f, 1f, 1f), 0.5f);

		// Run after opening so the fields' editability matches the toggles.
		ProviderToggleSet ();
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

	public void ProviderToggleSet () {
		ProviderField.interactable = ProviderToggle.isOn;
	}

	public void SongToggleSet () {
		SongNameField.interactable = SongToggle.isOn;
	}
}
