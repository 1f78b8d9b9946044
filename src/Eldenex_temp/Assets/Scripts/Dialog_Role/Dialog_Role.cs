/*
 * Runs a two-portrait dialog box: each Show/Switch method fills the message text, highlights the
 * speaker's portrait and cancels any pending close, and OffMessage fades everything out. Positive
 * role IDs are drawn on the right portrait (RoleB) and zero or negative IDs on the left (RoleA);
 * the ID is also the index into RoleTexture. Clicks on UI_BlackFrame reach messageSkip, which
 * accepts them only after a short delay and only while show is set. It then either closes the box
 * or, for chained story lines, leaves it open and reports EventID through MessageSkip.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class Dialog_Role : MonoBehaviour {
	public delegate void MessageEnd(int eventID);

	public GameObject MessageBG;
	public GameObject RoleMessageBox;
	public Text RoleMessage;

	public GameObject RoleA;

	/// <summary>
	/// True while the left portrait is the highlighted speaker; RoleSet, RoleSwitchSet and
	/// OffMessage keep at most one of RoleAShow and RoleBShow true.
	/// </summary>
	bool RoleAShow = false;

	public GameObject RoleB;

	bool RoleBShow = false;

	public Texture2D[] RoleTexture;

	[HideInInspector]
	public Color BGColorForm = new Color(0.06f, 0.06f, 0.06f, 0f);

	[HideInInspector]
	public int RoleID = 0;

	/// <summary>
	/// RoleTexture index last shown on each side; OffMessage resets both to -1 so the next ID shown
	/// there is treated as a change.
	/// </summary>
	[HideInInspector]
	public int RoleAID = -1;
	[HideInInspector]
	public int RoleBID = -1;

	public UIBtn UI_BlackFrame;
	public int EventID = -1;
	/// <summary>
	/// Invoked from messageSkip with the current EventID when a click is accepted, so the caller
	/// can react or show the next line.
	/// </summary>
	public MessageEnd MessageSkip;

	/// <summary>
	/// SkipTimer is reset to 0 when a message becomes skippable and grows in Update; messageSkip
	/// ignores clicks until it reaches SkipTime, so the click that triggered a message cannot also
	/// dismiss it.
	/// </summary>
	float SkipTime = 0.5f;
	float SkipTimer = 0f;
	bool show = false;
	/// <summary>
	/// When true, an accepted click does not start OffMessage, leaving the box up for the next line
	/// in a chain.
	/// </summary>
	bool ComboMessage = false;
	/// <summary>
	/// Bumped by every show method; ShowMessage_AutoClose compares its captured value after waiting
	/// so that only the latest message closes the box.
	/// </summary>
	int MessageSerial = 0;

	public GameObject SkipTipIcon;

	/// <summary>
	/// Tint and scale for the portrait that is not speaking, so the speaker stands out.
	/// </summary>
	Color OffColor = new Color(0.25f, 0.25f, 0.25f, 0.50f);

	Vector3 OffScale = new Vector3(0.9f, 0.9f, 0.9f);

	// Use this for initialization
	void Start () {
		RoleMessage.text = string.Empty;

		// Clicks on the black frame are routed to messageSkip; this must be wired before any
		// skippable message appears.
		UI_BlackFrame.OnBntMouseDown += messageSkip;

		float ScreenRatio = (float)Screen.width / (float)Screen.height;
		
		// Example: 1920x1080 gives 1.78 and scale 1.3, 1280x800 gives 1.6 and scale 1.2, 1024x768
		// gives 1.33 and scale 1.0.
		if(ScreenRatio > 1.7f)
			RoleMessageBox.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		else if(ScreenRatio > 1.55f)
			RoleMessageBox.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		else if(ScreenRatio > 1.4f)
			RoleMessageBox.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		else
			RoleMessageBox.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	/// <summary>
	/// Moves the portraits outward as the screen gets wider: x of ±50 at ratio 1.58 or more, ±45
	/// from 1.48, otherwise ±40.
	/// </summary>
	void UIInitial()
	{
		float ScreenRatio = (float)Screen.width / (float)Screen.height;
		
		if(ScreenRatio >= 1.7577778f)
		{
			RoleA.transform.localPosition = new Vector3(-50, 10, 2);
			RoleB.transform.localPosition = new Vector3(50, 8, 2);
		}else if(ScreenRatio >= 1.58f)
		{
			RoleA.transform.localPosition = new Vector3(-50, 10, 2);
			RoleB.transform.localPosition = new Vector3(50, 8, 2);
		}else if(ScreenRatio >= 1.48f)
		{
			RoleA.transform.localPosition = new Vector3(-45, 10, 2);
			RoleB.transform.localPosition = new Vector3(45, 8, 2);
		}else
		{
			RoleA.transform.localPosition = new Vector3(-40, 10, 2);
			RoleB.transform.localPosition = new Vector3(40, 8, 2);
		}
	}

	void Update () {
		// Stops at SkipTime, so the timer stays small however long a message is shown.
		if(SkipTimer < SkipTime)
			SkipTimer += Time.deltaTime;
	}

	#region Show message function
	/// <summary>
	/// Shows a line that becomes skippable at once; with ComboMessage false, an accepted click
	/// closes the box and also fires MessageSkip.
	/// </summary>
	public void ShowMessage_ClickClose(int eventID, int vRoleID, string message)
	{
		MessageSerial++;
		show = true;

		SkipTimer = 0f;
		
		// OffMessage is started by name, so it can be stopped by name; without this, a close
		// already fading would hide the box 0.7 s into the new message.
		StopCoroutine("OffMessage");

		ComboMessage = false;

		this.EventID = eventID;
		
		RoleMessageBox.SetActive(true);

		iTween.ScaleTo(this.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
		
		RoleID = vRoleID;

		RoleSet(vRoleID);

		RoleMessage.gameObject.SetActive(true);
		RoleMessage.text = message;
		RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 1f), 0.5f);

		iTween.Stop(MessageBG);

		MessageBG.GetComponent<Tool_iTweenSet>().ColorSet();
	}

	/// <summary>
	/// Shows a line and closes it after ShowTime seconds. It does not set show, so a click skips it
	/// only if show is still true from an earlier message.
	/// </summary>
	public IEnumerator ShowMessage_AutoClose(int vRoleID, string message, float ShowTime)
	{
		int serial = ++MessageSerial;
		ComboMessage = false;

		StopCoroutine("OffMessage");
		
		RoleMessageBox.SetActive(true);

		iTween.ScaleTo(this.gameObject, new Vector3(1f, 1f, 1f), 0.5f);

		RoleID = vRoleID;

		RoleSet(vRoleID);

		RoleMessage.gameObject.SetActive(true);
		RoleMessage.text = message;
		RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 1f), 0.5f);

		iTween.Stop(MessageBG);

		MessageBG.GetComponent<Tool_iTweenSet>().ColorSet();
		
		yield return new WaitForSeconds(ShowTime);
		
		// Any show call made during the wait changes MessageSerial, so this older message leaves
		// the newer one open.
		if(serial == MessageSerial)
			StartCoroutine("OffMessage");
	}

	/// <summary>
	/// Same display steps as ShowMessage_AutoClose but with no timed close and no change to show;
	/// the box stays until something else closes it.
	/// </summary>
	public void ShowStoryMessage(int vRoleID, string message)
	{
		MessageSerial++;
		ComboMessage = false;

		StopCoroutine("OffMessage");

		RoleMessageBox.SetActive(true);

		iTween.ScaleTo(this.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
		
		RoleID = vRoleID;
		
		RoleSet(vRoleID);
		
		RoleMessage.gameObject.SetActive(true);
		RoleMessage.text = message;
		RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 1f), 0.5f);
		
		iTween.Stop(MessageBG);
		
		MessageBG.GetComponent<Tool_iTweenSet>().ColorSet();
	}

	/// <summary>
	/// Changes speaker with animated portrait swaps instead of setting the portrait at once. The
	/// text is replaced only after the 0.2 s wait, while RoleSwitchSet fades the old text out.
	/// </summary>
	public IEnumerator SwitchStoryMessage(int vRoleID, string message)
	{
		MessageSerial++;
		ComboMessage = false;

		StopCoroutine("OffMessage");
		
		RoleMessageBox.SetActive(true);
		
		iTween.ScaleTo(this.gameObject, new Vector3(1f, 1f, 1f), 0.5f);

		iTween.Stop(MessageBG);

		MessageBG.GetComponent<Tool_iTweenSet>().ColorTo(MessageBG.GetComponent<Tool_iTweenSet>().To_Color, 0.3f);

		StartCoroutine(RoleSwitchSet(vRoleID));

		yield return new WaitForSeconds(0.2f);
		
		RoleMessage.gameObject.SetActive(true);

		RoleMessage.text = message;
		RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 1f), 0.3f);
	}

	/// <summary>
	/// Chained story line: the text appears at once, but clicks are accepted only after ShowTime.
	/// Because SkipTimer restarts at that point and SkipTime is 0.5, the skip icon that appears 0.5
	/// s later matches the moment a click first counts.
	/// </summary>
	public IEnumerator ShowStoryMessage_ClickClose(int eventID, int vRoleID, string message, float ShowTime)
	{
		MessageSerial++;
		ComboMessage = true;

		EventID = eventID;
		
		StopCoroutine("OffMessage");
		
		RoleMessageBox.SetActive(true);
		
		iTween.ScaleTo(this.gameObject, new Vector3(1f, 1f, 1f), 0.5f);

		iTween.Stop(MessageBG);
		
		MessageBG.GetComponent<Tool_iTweenSet>().ColorTo(MessageBG.GetComponent<Tool_iTweenSet>().To_Color, 0.3f);

		RoleID = vRoleID;
		
		RoleSet(vRoleID);

		RoleMessage.gameObject.SetActive(true);
		RoleMessage.text = message;
		RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 1f), 0.5f);
		
		iTween.Stop(MessageBG);
		
		MessageBG.GetComponent<Tool_iTweenSet>().ColorSet();

		yield return new WaitForSeconds(ShowTime);

		show = true;

		SkipTimer = 0f;

		yield return new WaitForSeconds(0.5f);

		SkipTipIcon.SetActive(true);
	}

	/// <summary>
	/// Like ShowStoryMessage_ClickClose, but with an animated portrait swap. The 0.3 s wait matches
	/// the longest text fade-out in RoleSwitchSet before the new text is set.
	/// </summary>
	public IEnumerator SwitchStoryMessage_ClickClose(int eventID, int vRoleID, string message, float ShowTime)
	{
		MessageSerial++;
		ComboMessage = true;

		this.EventID = eventID;

		StopCoroutine("OffMessage");
		
		RoleMessageBox.SetActive(true);
		
		iTween.ScaleTo(this.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
		
		iTween.Stop(MessageBG);
		
		MessageBG.GetComponent<Tool_iTweenSet>().ColorTo(MessageBG.GetComponent<Tool_iTweenSet>().To_Color, 0.3f);

		StartCoroutine(RoleSwitchSet(vRoleID));

		yield return new WaitForSeconds(0.3f);
		
		RoleMessage.gameObject.SetActive(true);
		
		RoleMessage.text = message;
		RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 1f), 0.5f);

		yield return new WaitForSeconds(ShowTime);

		show = true;
		
		SkipTimer = 0f;
		
		yield return new WaitForSeconds(0.5f);
		
		SkipTipIcon.SetActive(true);
	}

	/// <summary>
	/// Clears the speaker state at once, so later show calls start fresh, then fades portraits,
	/// text and background.
	/// </summary>
	public IEnumerator OffMessage()
	{
		show = false;

		if(RoleA.activeSelf)
			RoleA.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0f), 0.3f);

		if(RoleB.activeSelf)
			RoleB.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0f), 0.3f);

		RoleAShow = false;
		RoleBShow = false;

		RoleAID = -1;
		RoleBID = -1;

		RoleID = 0;

		RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 0f), 0.5f);
		
		MessageBG.GetComponent<Tool_iTweenSet>().ColorTo(BGColorForm, 0.5f);

		// Waits 0.7 s, a little longer than the 0.5 s fades, before deactivating the objects so
		// the fade can be seen.
		yield return new WaitForSeconds(0.7f);
		
		RoleMessageBox.SetActive(false);
		
		RoleA.SetActive(false);
		RoleB.SetActive(false);
	}

	/// <summary>
	/// Acts only when both gates pass; show is cleared first, so a second click cannot trigger this
	/// again for the same message.
	/// </summary>
	void messageSkip(int index, GameObject bnt)
	{
		if(SkipTimer >= SkipTime && show == true)
		{
			show = false;
			SkipTipIcon.SetActive(false);
			
			if(!ComboMessage)
				StartCoroutine("OffMessage");
			
			if(MessageSkip != null)
				MessageSkip(EventID);
		}
	}

	/// <summary>
	/// Switches the speaker at once with no fade: the chosen side gets its texture and ColorSet,
	/// and the other side is tinted OffColor only if it was highlighted.
	/// </summary>
	void RoleSet(int vRoleID)
	{
		if(vRoleID > 0)
		{
			RoleBID = vRoleID;

			RoleBShow = true;

			RoleB.SetActive(true);
			
			// vRoleID must be a valid RoleTexture index. On the left branch, vRoleID is at most 0,
			// so only 0 is in range there.
			RoleB.GetComponent<Renderer>().material.mainTexture = RoleTexture[vRoleID];

			RoleB.GetComponent<Tool_iTweenSet>().ColorSet();
			
			if(RoleAShow)
			{
				RoleAShow = false;

				RoleA.GetComponent<Tool_iTweenSet>().ColorTo(OffColor, 0.2f);
			}
		}else
		{
			RoleAID = vRoleID;

			RoleAShow = true;
			
			RoleA.SetActive(true);
			
			RoleA.GetComponent<Renderer>().material.mainTexture = RoleTexture[vRoleID];
			
			RoleA.GetComponent<Tool_iTweenSet>().ColorSet();

			if(RoleBShow)
			{
				RoleBShow = false;
				
				RoleB.GetComponent<Tool_iTweenSet>().ColorTo(OffColor, 0.2f);
			}
		}
	}

	/// <summary>
	/// Animated speaker change. The other side is dimmed and shrunk to OffScale. If the speaking
	/// side changes character, it fades to transparent with the text, swaps the texture after 0.3 s
	/// and scales back to 1. If the same character continues, only the text fades out for 0.2 s.
	/// </summary>
	IEnumerator RoleSwitchSet(int vRoleID)
	{
		if(vRoleID > 0)
		{
			if(RoleAShow)
			{
				RoleAShow = false;
				
				RoleA.GetComponent<Tool_iTweenSet>().ColorTo(OffColor, 0.2f);
				RoleA.GetComponent<Tool_iTweenSet>().ScaleTo(false, OffScale, 0.2f);
			}
			
			if(!RoleBShow)
			{
				// A different ID on a visible portrait needs the fade-out-and-swap. A same ID or a
				// hidden portrait gets the new texture at once, with a 0.2 s fade in.
				if(vRoleID != RoleBID && RoleB.activeSelf)
				{
					RoleBID = vRoleID;
					
					RoleBShow = true;

					RoleB.SetActive(true);

					RoleB.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0f), 0.3f);
					RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 0f), 0.3f);
					
					yield return new WaitForSeconds(0.3f);

					RoleB.GetComponent<Renderer>().material.mainTexture = RoleTexture[vRoleID];

					RoleB.GetComponent<Tool_iTweenSet>().ColorSet();
					
					RoleB.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);
				}else
				{
					RoleBID = vRoleID;
					
					RoleBShow = true;
					
					RoleB.SetActive(true);
					
					RoleB.GetComponent<Renderer>().material.mainTexture = RoleTexture[vRoleID];
					
					RoleB.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0.5f), 0.2f);
					RoleB.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.2f);
					
					RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 0f), 0.2f);
					
					yield return new WaitForSeconds(0.2f);
				}
			}else
			{
				if(vRoleID != RoleBID)
				{
					RoleBID = vRoleID;
					
					RoleBShow = true;
					
					RoleB.SetActive(true);

					RoleB.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0f), 0.3f);
					RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 0f), 0.3f);
					
					yield return new WaitForSeconds(0.3f);

					RoleB.GetComponent<Renderer>().material.mainTexture = RoleTexture[vRoleID];

					RoleB.GetComponent<Tool_iTweenSet>().ColorSet();

					RoleB.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);
				}else
				{
					RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 0f), 0.2f);
					
					yield return new WaitForSeconds(0.2f);
				}
			}
		}else
		{
			// Mirror of the right-side branch for zero or negative IDs on RoleA.
			if(RoleBShow)
			{
				RoleBShow = false;
				
				RoleB.GetComponent<Tool_iTweenSet>().ColorTo(OffColor, 0.2f);
				RoleB.GetComponent<Tool_iTweenSet>().ScaleTo(false, OffScale, 0.2f);
			}
			
			if(!RoleAShow)
			{
				if(vRoleID != RoleAID && RoleA.activeSelf)
				{
					RoleAID = vRoleID;
					
					RoleAShow = true;

					RoleA.SetActive(true);
					
					RoleA.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0f), 0.3f);
					RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 0f), 0.3f);

					yield return new WaitForSeconds(0.3f);

					RoleA.GetComponent<Renderer>().material.mainTexture = RoleTexture[vRoleID];

					RoleA.GetComponent<Tool_iTweenSet>().ColorSet();

					RoleA.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);
				}else
				{
					RoleAID = vRoleID;
					
					RoleAShow = true;
					
					RoleA.SetActive(true);
					
					RoleA.GetComponent<Renderer>().material.mainTexture = RoleTexture[vRoleID];
					
					RoleA.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0.5f), 0.2f);
					RoleA.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.2f);
					
					iTween.ColorTo(RoleMessage.gameObject, new Color(1f, 1f, 1f, 0f), 0.2f);
					RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 0f), 0.2f);
					
					yield return new WaitForSeconds(0.2f);
				}
			}else
			{
				if(vRoleID != RoleAID)
				{
					RoleAID = vRoleID;
					
					RoleAShow = true;
					
					RoleA.SetActive(true);

					RoleA.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0f), 0.3f);
					RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 0f), 0.3f);
					
					yield return new WaitForSeconds(0.3f);

					RoleA.GetComponent<Renderer>().material.mainTexture = RoleTexture[vRoleID];

					RoleA.GetComponent<Tool_iTweenSet>().ColorSet();

					RoleA.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);
				}else
				{
					RoleMessage.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 0f), 0.2f);
					
					yield return new WaitForSeconds(0.2f);
				}
			}
		}
		
		// Set only after the waits above, so RoleID keeps the previous speaker until the swap
		// finishes.
		RoleID = vRoleID;
	}
	#endregion
}
