/*
 * Shifts a border object along x to follow chapter progress, starting from an offset picked once
 * by screen aspect ratio.
 */
using UnityEngine;

public class ChapterBorder : MonoBehaviour {
	float ScreenRatio;

	float StartBorder;


	public bool BorderOn = true;

	// Use this for initialization
	void Start () {
		ScreenRatio = (float)Screen.width / (float)Screen.height;
		if (ScreenRatio > 1.7f)
		{
			//iPad = 1.33
			//16:9 = 1.77
			StartBorder = 0;
		}
		else if (ScreenRatio > 1.55f)
		{
			//IOS_N5 = 1.60
			StartBorder = -5;
		}
		else if (ScreenRatio > 1.4f)
		{
			//Kindle fire = 1.50
			StartBorder = -10;
		}
		else
		{
			//1.33
			StartBorder = -10;
		}
	}

	/// <summary>
	/// Only x changes: at ratio 1.6 the offset is -5, so progress 20 puts x at 15; Start must run
	/// first.
	/// </summary>
	public void UI_BorderCal(float vChapterProgress)
	{
		if (BorderOn)
			transform.position = new Vector3(StartBorder+vChapterProgress,transform.position.y,transform.position.z);
	}
}
