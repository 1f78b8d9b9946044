/*
 * Places one beat line of the chart grid and labels it as bar and beat, with four beats to a bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Gridlines : MonoBehaviour {
	public int ID;

	public GameObject Gridlines;
	public Text Beat;

	/// <summary>
	/// One beat's height is seconds per beat times the fall speed. With BPM 120 and speed 10 that
	/// is 5 units, so ID 3 sits at 3.5 × 5 = 17.5, minus BgDelay × 10. A BPM of 30 or less uses 2/3
	/// second per beat.
	/// </summary>
	public void GridlinesSet(int id) {	
		ID = id;
		float Size;
		if (GameDate.BPM > 30) {
			Size = 60f / GameDate.BPM * GameDate.AudioGame_DownSpeed;
		} else {
			Size = 2f/ 3f * GameDate.AudioGame_DownSpeed;
		}

		gameObject.transform.localPosition = new Vector3 (0,((float)ID + 0.5f) * Size - GameDate.BgDelay  * GameDate.AudioGame_DownSpeed, 0);
		gameObject.transform.localRotation = new Quaternion (0, 0, 0, 0);
		Gridlines.transform.localScale = new Vector3 (Gridlines.transform.localScale.x, Size,Gridlines.transform.localScale.z);
		Beat.rectTransform.localPosition = new Vector3 (Beat.rectTransform.localPosition.x, -Size / 2 + 5, 0);

		// ID 5 reads "2 : 2". The first beat of each bar is drawn in yellow.
		Beat.text = (ID / 4 + 1).ToString ("0")+ " : " + (ID % 4 + 1).ToString ("0");
		if ((ID % 4) == 0) {
			Beat.color = new Color (1, 1, 0,0.9f);
		} else {
			Beat.color = new Color (1, 1, 1,0.8f);
		}
	}

	/// <summary>
	/// Works like the overload above, but adds Offset times the fall speed in place of subtracting
	/// BgDelay.
	/// </summary>
	public void GridlinesSet(int id,float Offset) {	
		ID = id;
		float Size;
		if (GameDate.BPM > 30) {
			Size = 60f / GameDate.BPM * GameDate.AudioGame_DownSpeed  ;
		} else {
			Size =2f/ 3f * GameDate.AudioGame_DownSpeed;	
		}

		gameObject.transform.localPosition = new Vector3 (0, ((float)ID + 0.5f) * Size +Offset* GameDate.AudioGame_DownSpeed, 0);
		gameObject.transform.localRotation = new Quaternion (0, 0, 0, 0);
		Gridlines.transform.localScale = new Vector3 (Gridlines.transform.localScale.x, Size,Gridlines.transform.localScale.z);
		Beat.rectTransform.localPosition = new Vector3 (Beat.rectTransform.localPosition.x, -Size / 2 + 5, 0);

		Beat.text = (ID / 4 + 1).ToString ("0")+ " : " + (ID % 4 + 1).ToString ("0");
		if ((ID % 4) == 0) {
			Beat.color = new Color (1, 1, 0,0.9f);
		} else {
			Beat.color = new Color (1, 1, 1,0.8f);
		}
	}
}
