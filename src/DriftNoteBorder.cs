/*
 * Places a side border according to the screen's aspect ratio and changes the drift state of notes
 * that enter its trigger. Awake reads the ratio. Start places non-mini Left and Right borders with
 * UIInitial or UIInitial_3D and widens their tween by 20 units for scene levels 0 to 2.
 * OnTriggerEnter passes tagged notes to HitNote, which bounces them or raises their drift level.
 * Rest repeats the placement while the object is briefly inactive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DriftNoteBorder : MonoBehaviour
{
	public enum BorderDirection
	{
		Right,
		Left,
		Middle,
		Light
	}

	public BorderDirection MyDirection;

	public GameObject Border;

	public bool isMiniBorder;

	/// <summary>
	/// Width divided by height, read once in Awake: 1920x1080 gives 1.78, 1920x1200 gives 1.6 and
	/// 2048x1536 gives 1.33.
	/// </summary>
	private float ScreenRatio;

	public bool Scene2D = true;

	private void Awake()
	{
		ScreenRatio = (float)Screen.width / (float)Screen.height;
	}

	private void Start()
	{
		// Mini borders keep their scene placement and tween values; they only react to notes and
		// play Border's animation on a hit.
		if (isMiniBorder)
		{
			return;
		}
		if (MyDirection == BorderDirection.Left || MyDirection == BorderDirection.Right)
		{
			if (Scene2D)
			{
				UIInitial();
			}
			else
			{
				UIInitial_3D();
			}
			// Levels 0 to 2 push MoveValue 20 units further outward on x, positive for the right
			// border and negative for the left; level 3 and other values leave it unchanged.
			switch (GameDate.SceneModeLv)
			{
			case 0:
				if (MyDirection == BorderDirection.Right)
				{
					GetComponent<Tool_iTweenSet>().MoveValue += new Vector3(20f, 0f, 0f);
				}
				else
				{
					GetComponent<Tool_iTweenSet>().MoveValue -= new Vector3(20f, 0f, 0f);
				}
				break;
			case 1:
				if (MyDirection == BorderDirection.Right)
				{
					GetComponent<Tool_iTweenSet>().MoveValue += new Vector3(20f, 0f, 0f);
				}
				else
				{
					GetComponent<Tool_iTweenSet>().MoveValue -= new Vector3(20f, 0f, 0f);
				}
				break;
			case 2:
				if (MyDirection == BorderDirection.Right)
				{
					GetComponent<Tool_iTweenSet>().MoveValue += new Vector3(20f, 0f, 0f);
				}
				else
				{
					GetComponent<Tool_iTweenSet>().MoveValue -= new Vector3(20f, 0f, 0f);
				}
				break;
			case 3:
				break;
			}
		}
	}

	/// <summary>
	/// The widest band is tested first, so each ratio lands in exactly one band: 1.78 takes the
	/// first branch, 1.6 the second, 1.5 the third and 1.33 the last. Narrower screens bring the
	/// border to z -25 and stretch Border's height from 45.24 to 62, while x stays at plus or minus
	/// 175.
	/// </summary>
	private void UIInitial()
	{
		if (ScreenRatio > 1.7f)
		{
			switch (MyDirection)
			{
			case BorderDirection.Right:
				base.transform.position = new Vector3(175f, 0f, -44f);
				Border.transform.localScale = new Vector3(62.4f, 45.24f, 1f);
				break;
			case BorderDirection.Left:
				base.transform.position = new Vector3(-175f, 0f, -44f);
				Border.transform.localScale = new Vector3(62.4f, 45.24f, 1f);
				break;
			}
		}
		else if (ScreenRatio > 1.55f)
		{
			switch (MyDirection)
			{
			case BorderDirection.Right:
				base.transform.position = new Vector3(175f, 0f, -39f);
				Border.transform.localScale = new Vector3(62.4f, 50f, 1f);
				break;
			case BorderDirection.Left:
				base.transform.position = new Vector3(-175f, 0f, -39f);
				Border.transform.localScale = new Vector3(62.4f, 50f, 1f);
				break;
			}
		}
		else if (ScreenRatio > 1.4f)
		{
			switch (MyDirection)
			{
			case BorderDirection.Right:
				base.transform.position = new Vector3(175f, 0f, -31f);
				Border.transform.localScale = new Vector3(62.4f, 55f, 1f);
				break;
			case BorderDirection.Left:
				base.transform.position = new Vector3(-175f, 0f, -31f);
				Border.transform.localScale = new Vector3(62.4f, 55f, 1f);
				break;
			}
		}
		else
		{
			switch (MyDirection)
			{
			case BorderDirection.Right:
				base.transform.position = new Vector3(175f, 0f, -25f);
				Border.transform.localScale = new Vector3(62.4f, 62f, 1f);
				break;
			case BorderDirection.Left:
				base.transform.position = new Vector3(-175f, 0f, -25f);
				Border.transform.localScale = new Vector3(62.4f, 62f, 1f);
				break;
			}
		}
	}

	/// <summary>
	/// Uses the same bands as UIInitial, with x at plus or minus 280 and smaller z offsets. Only
	/// Border's y scale is set, rising from 180 to 195 as the screen narrows; its x and z keep
	/// their current values.
	/// </summary>
	private void UIInitial_3D()
	{
		if (ScreenRatio > 1.7f)
		{
			switch (MyDirection)
			{
			case BorderDirection.Right:
				base.transform.position = new Vector3(280f, 0f, -15f);
				break;
			case BorderDirection.Left:
				base.transform.position = new Vector3(-280f, 0f, -15f);
				break;
			}
			Border.transform.localScale = new Vector3(Border.transform.localScale.x, 180f, Border.transform.localScale.z);
		}
		else if (ScreenRatio > 1.55f)
		{
			switch (MyDirection)
			{
			case BorderDirection.Right:
				base.transform.localPosition = new Vector3(280f, 0f, -13f);
				break;
			case BorderDirection.Left:
				base.transform.localPosition = new Vector3(-280f, 0f, -13f);
				break;
			}
			Border.transform.localScale = new Vector3(Border.transform.localScale.x, 185f, Border.transform.localScale.z);
		}
		else if (ScreenRatio > 1.4f)
		{
			switch (MyDirection)
			{
			case BorderDirection.Right:
				base.transform.position = new Vector3(280f, 0f, -11f);
				break;
			case BorderDirection.Left:
				base.transform.position = new Vector3(-280f, 0f, -11f);
				break;
			}
			Border.transform.localScale = new Vector3(Border.transform.localScale.x, 190f, Border.transform.localScale.z);
		}
		else
		{
			switch (MyDirection)
			{
			case BorderDirection.Right:
				base.transform.position = new Vector3(280f, 0f, -9f);
				break;
			case BorderDirection.Left:
				base.transform.position = new Vector3(-280f, 0f, -9f);
				break;
			}
			Border.transform.localScale = new Vector3(Border.transform.localScale.x, 195f, Border.transform.localScale.z);
		}
	}

	private void OnTriggerEnter(Collider c)
	{
		// Notes that enter during a pause are ignored, so their drift state stays as it was.
		if (!GameDate.Pause)
		{
			switch (c.tag)
			{
			case "Note":
				HitNote(c.GetComponent<Note>());
				break;
			}
		}
	}

	/// <summary>
	/// Only drift notes that move down are affected. A Right or Left border acts only on a note
	/// heading toward it: it flips Drift_Right so the note turns back and lowers DriftMoveLv by
	/// one, stopping at 0. A Light border raises DriftMoveLv by one up to 3, so 2 becomes 3 and 3
	/// stays 3, in either direction.
	/// </summary>
	private void HitNote(Note n)
	{
		if (!n.isDrift || n.MyMoveType != Note.MoveType.Down)
		{
			return;
		}
		if (MyDirection == BorderDirection.Right)
		{
			if (n.Drift_Right)
			{
				if (n.DriftMoveLv > 0)
				{
					n.DriftMoveLv--;
				}
				n.Drift_Right = false;
				if (isMiniBorder)
				{
					Border.GetComponent<Animation>().Play();
				}
			}
		}
		else if (MyDirection == BorderDirection.Left)
		{
			if (!n.Drift_Right)
			{
				if (n.DriftMoveLv > 0)
				{
					n.DriftMoveLv--;
				}
				n.Drift_Right = true;
				if (isMiniBorder)
				{
					Border.GetComponent<Animation>().Play();
				}
			}
		}
		else if (MyDirection == BorderDirection.Light)
		{
			if (n.DriftMoveLv < 3)
			{
				n.DriftMoveLv = Mathf.Clamp(n.DriftMoveLv + 1, 0, 3);
			}
			if (isMiniBorder)
			{
				Border.GetComponent<Animation>().Play();
			}
		}
	}

	/// <summary>
	/// For non-mini borders other than Middle, this turns the object off, reruns the placement for
	/// the current scene type, and turns the object on after the frame ends. A Light border is only
	/// toggled, because the placement methods move only Right and Left.
	/// </summary>
	public IEnumerator Rest()
	{
		if (!isMiniBorder && MyDirection != BorderDirection.Middle)
		{
			base.gameObject.SetActive(value: false);
			if (Scene2D)
			{
				UIInitial();
			}
			else
			{
				UIInitial_3D();
			}
			yield return new WaitForEndOfFrame();
			base.gameObject.SetActive(value: true);
		}
	}
}
