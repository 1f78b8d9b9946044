/*
 * Runs a two-state slide switch: SlideObj sits at -ButtonWidth when on and at +ButtonWidth when
 * off. Awake snaps it to the inspector value of isOn without animation, while clicks and
 * ButtonSwitch tween it there in 0.1 seconds. UIOff blocks clicks and dims SlideObj; UIOn enables
 * clicks again and sets a brighter colour.
 */
using System;
using UnityEngine;

public class UISwitchBtn : MonoBehaviour
{
	public enum Status
	{
		Normal,
		Close
	}

	public delegate void OnBtnEvent(int index, UISwitchBtn switchBtn);

	public enum RendererType
	{
		MeshRenderer,
		Image,
		Sprite,
		None
	}

	public UISwitchBtn.Status MyStatus;

	public int Index;

	public GameObject SwitchButton;

	public GameObject SlideObj;

	public float ButtonWidth = 10f;

	public bool isOn;

	public bool ButtonSwitchAuto;

	public UISwitchBtn.RendererType BtnRendererType;

	public string MaterialType = "_TintColor";

	/// <summary>
	/// Invoked only when a handler is set and the status is Normal; with no handler, a click does
	/// nothing, not even the auto toggle.
	/// </summary>
	public UISwitchBtn.OnBtnEvent OnMouseDownEvent;

	private void Awake()
	{
		this.ButtonSwitchInit(this.isOn);
	}

	public void ButtonSwitch()
	{
		this.ButtonSet(!this.isOn);
	}

	public void ButtonSwitchInit(bool ison)
	{
		this.isOn = ison;
		if (this.isOn)
		{
			this.SlideObj.transform.localPosition = new Vector3(-this.ButtonWidth, this.SlideObj.transform.localPosition.y, this.SlideObj.transform.localPosition.z);
		}
		else
		{
			this.SlideObj.transform.localPosition = new Vector3(this.ButtonWidth, this.SlideObj.transform.localPosition.y, this.SlideObj.transform.localPosition.z);
		}
	}

	/// <summary>
	/// isOn changes at once while the slide is still animating, so reading it mid-tween gives the
	/// new state.
	/// </summary>
	private void ButtonSet(bool ison)
	{
		iTween.Stop(base.gameObject);
		this.isOn = ison;
		if (this.isOn)
		{
			iTween.MoveTo(this.SlideObj, iTween.Hash(new object[]
			{
				"name",
				"Move",
				"x",
				-this.ButtonWidth,
				"easetype",
				iTween.EaseType.easeInOutSine,
				"time",
				0.1f,
				"islocal",
				true
			}));
		}
		else
		{
			iTween.MoveTo(this.SlideObj, iTween.Hash(new object[]
			{
				"name",
				"Move",
				"x",
				this.ButtonWidth,
				"easetype",
				iTween.EaseType.easeInOutSine,
				"time",
				0.1f,
				"islocal",
				true
			}));
		}
	}

	/// <summary>
	/// Unity calls this for clicks on the object's collider. With ButtonSwitchAuto the state flips
	/// first, so the handler already sees the new isOn.
	/// </summary>
	private void OnMouseDown()
	{
		if (this.OnMouseDownEvent != null && this.MyStatus == UISwitchBtn.Status.Normal)
		{
			if (this.ButtonSwitchAuto)
			{
				this.ButtonSwitch();
			}
			this.OnMouseDownEvent(this.Index, this);
		}
	}

	/// <summary>
	/// The type None leaves the colour unchanged; MeshRenderer sets the material colour property
	/// named by MaterialType.
	/// </summary>
	public void UIOff()
	{
		this.MyStatus = UISwitchBtn.Status.Close;
		switch (this.BtnRendererType)
		{
		case UISwitchBtn.RendererType.MeshRenderer:
			this.SlideObj.GetComponent<Renderer>().material.SetColor(this.MaterialType, new Color(0.25f, 0.25f, 0.25f, 0.25f));
			break;
		case UISwitchBtn.RendererType.Image:
			this.SlideObj.GetComponent<UnityEngine.UI.Image>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			break;
		case UISwitchBtn.RendererType.Sprite:
			this.SlideObj.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			break;
		}
	}

	public void UIOn()
	{
		this.MyStatus = UISwitchBtn.Status.Normal;
		switch (this.BtnRendererType)
		{
		case UISwitchBtn.RendererType.MeshRenderer:
			this.SlideObj.GetComponent<Renderer>().material.SetColor(this.MaterialType, new Color(0.5f, 0.5f, 0.5f, 0.5f));
			break;
		case UISwitchBtn.RendererType.Image:
			this.SlideObj.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
			break;
		case UISwitchBtn.RendererType.Sprite:
			this.SlideObj.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
			break;
		}
	}
}
