/*
 * Fills a set of UI Text labels from one Parse_PatternData record, or blanks every label when
 * given null. Numeric fields are turned into text, and the four note lists are shown only by how
 * many entries they hold.
 */
using UnityEngine;
using UnityEngine.UI;
using Parse;

public class EditParseInfoObj : MonoBehaviour{
	public Text ObjectId;
	public Text SongName;
	public Text SongLength;
	public Text NoteCount;
	public Text Stars;
	public Text Ratings;
	public Text downloadCount;
	public Text Provider;
	public Text founderId;
	public Text NoteTime;
	public Text NotePos;
	public Text NoteType;
	public Text NoteValue;
	public Text UpdatedAt;

	//===SetUIInfo
	public void SetUIInfo(Parse_PatternData data){
		// A null record clears all labels, so values from an earlier record never stay on screen.
		if(data != null){
			ObjectId.text = data.ObjectId;
			SongName.text = data.SongName;
			// The "0.0" format keeps one decimal place, so 3.14 shows as "3.1".
			SongLength.text = data.SongLength.ToString("0.0");
			NoteCount.text = data.NoteCount.ToString();
			Stars.text = data.Stars.ToString("0.0");
			Ratings.text = data.Ratings.ToString("0.0");
			downloadCount.text = data.downloadCount.ToString();
			Provider.text = data.Provider;
			founderId.text = data.founderId;

			// Only list sizes are shown, not their contents; each list must be non-null here or
			// this throws.
			NoteTime.text = data.NoteTime.Count.ToString();
			NotePos.text = data.NotePos.Count.ToString();
			NoteType.text = data.NoteType.Count.ToString();
			NoteValue.text = data.NoteValue.Count.ToString();

			UpdatedAt.text = data.UpdatedAt;
		}else{
			ObjectId.text = string.Empty;
			SongName.text = string.Empty;
			SongLength.text = string.Empty;
			NoteCount.text = string.Empty;
			Stars.text = string.Empty;
			Ratings.text = string.Empty;
			downloadCount.text = string.Empty;
			Provider.text = string.Empty;
			founderId.text = string.Empty;

			NoteTime.text = string.Empty;
			NotePos.text = string.Empty;
			NoteType.text = string.Empty;
			NoteValue.text = string.Empty;

			UpdatedAt.text = string.Empty;
		}
	}
}
