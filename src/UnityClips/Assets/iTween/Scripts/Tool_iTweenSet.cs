/*
 * Drives iTween animations of this GameObject's position, rotation, scale and color from inspector
 * settings, each channel turned on by its own flag. Awake records the starting scale, color and
 * pose. Start, or the iTweenSet coroutine after DelayTime, then calls MoveSet, RotationSet,
 * ScaleSet and ColorSet, and each picks an iTween call from its channel's Style and loop type.
 * Reset stops all tweens, the coroutine and repeating invokes, restores the starting values and
 * replays the set. Non-GUI color tweens go through iTween.ValueTo and are written in
 * ColorValueSet. Completion callbacks can count ping-pong halves and deactivate the object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Tool_iTweenSet : MonoBehaviour
{
	/// <summary>
	/// Selects which component the color channel reads and writes: the Renderer material property
	/// named by MaterialType, a UI Image or Text, a SpriteRenderer, iTween's own ColorTo/ColorFrom
	/// for GUI, or nothing for None.
	/// </summary>
	public enum RendererMode
	{
		Mesh, Image, NewText, GUI, None, Sprite
	}

	/// <summary>
	/// When true, each OnEnable after the first replays the animations through Reset. The first
	/// enable is left to Start.
	/// </summary>
	public bool UseOnEnable = false;
	/// <summary>
	/// Seconds to wait before the tweens start. At zero or below, Start runs them in the same
	/// frame, and a replay through the coroutine waits only until the end of the frame.
	/// </summary>
	public float DelayTime = 0.0f;
	
	/// <summary>
	/// Chooses what Reset writes back before replaying. None leaves the current values,
	/// OriginalValue restores what Awake recorded, and iTweenSet jumps to the Form_ starting
	/// values.
	/// </summary>
	public enum RestStart
	{
		None, OriginalValue, iTweenSet
	}
	/// <summary>
	/// Covers color, scale and rotation. Position has its own setting in RestStartValue_Move, so
	/// the two can be restored independently.
	/// </summary>
	public RestStart RestStartValue = RestStart.None;
	public RestStart RestStartValue_Move = RestStart.None;

	/// <summary>
	/// When true, Scaleoncomplete and Coloroncomplete deactivate the GameObject after a non-looping
	/// tween ends, or after one counted ping-pong round trip.
	/// </summary>
	public bool CompleteColse = false;
	public RendererMode MyRendererMode = RendererMode.Mesh;
	/// <summary>
	/// Tween kind for each channel. Not every channel handles every value: ColorSet has no case for
	/// Shake or SlowShake, so those start no color tween.
	/// </summary>
	public enum Style
	{
		Addition, To, Form, FormTo, Shake, By, SlowShake
	}

	/// <summary>
	/// Marks the first OnEnable, which Unity calls before Start. Skipping that call leaves the
	/// first run to Start alone.
	/// </summary>
	private bool InitialEnable = true;

	// Move Value
	public bool MoveFlag = false;
	public Style MoveMode;
	public bool islocal_Move = true;
	/// <summary>
	/// Rewritten from islocal_Move each time MoveSet or MoveAdd runs, then passed to iTween as the
	/// space for MoveAdd and MoveBy.
	/// </summary>
	private Space MySpace = Space.Self;
	public float MoveTime = 0.5f;
	public iTween.EaseType MoveEaseType = iTween.EaseType.easeInOutSine;
	public iTween.LoopType MoveLooptype = iTween.LoopType.none;
	/// <summary>
	/// Start point that FormTo snaps to, that Style.Form passes to MoveFrom, and that Reset jumps
	/// to under RestStart.iTweenSet.
	/// </summary>
	public Vector3 Form_Move = new Vector3(0, 0, 0);
	public Vector3 To_Move = new Vector3(10, 10, 10);
	/// <summary>
	/// Offset for Addition and By, strength for Shake, and per-axis reach of the random target for
	/// SlowShake.
	/// </summary>
	public Vector3 MoveValue;
	/// <summary>
	/// Center of the SlowShake wander. It is captured once when MoveSet starts the shake, so each
	/// new random target stays around it instead of drifting.
	/// </summary>
	private Vector3 ShakeOriginaPos = Vector3.zero;
	/// <summary>
	/// Position read in Awake, local or world according to islocal_Move. Reset writes it back under
	/// RestStart.OriginalValue.
	/// </summary>
	private Vector3 OriginalPos = Vector3.zero;

	// Rotation Value
	public bool RotationFlag = false;
	public Style RotationMode;
	public bool islocal_Rotation = true;
	public float RotationTime = 0.5f;
	public iTween.EaseType RotateEaseType = iTween.EaseType.easeInOutSine;
	public iTween.LoopType RotateLooptype = iTween.LoopType.none;
	public Vector3 Form_Rotation = new Vector3(0, 0, 0);
	public Vector3 To_Rotation = new Vector3(45, 45, 45);
	/// <summary>
	/// Angle offset for Addition and By, strength for Shake, and per-axis reach in degrees for
	/// SlowShake.
	/// </summary>
	public Vector3 RotationValue;
	private Vector3 ShakeOriginaRotate = Vector3.zero;
	/// <summary>
	/// Euler angles read in Awake in the space chosen by islocal_Rotation. Reset restores them
	/// under RestStart.OriginalValue.
	/// </summary>
	private Vector3 OriginalRotate = Vector3.zero;

	// Scale Value
	public bool ScaleFlag = false;
	/// <summary>
	/// When true, scale targets are absolute localScale values. When false, To_Scale, Form_Scale
	/// and the shake amount are multiplied per axis by OriginalScale.
	/// </summary>
	public bool Scale_isValue = false;
	/// <summary>
	/// With pingPong looping, ends the scale tween after one round trip. The trip is counted in
	/// Scaleoncomplete.
	/// </summary>
	public bool PingPongOne_Scale = false;
	public Style ScaleMode;
	public float ScaleTime = 0.5f;
	public iTween.EaseType ScaleEaseType = iTween.EaseType.easeInOutSine;
	public iTween.LoopType ScaleLooptype = iTween.LoopType.none;
	/// <summary>
	/// Used unscaled by Addition and By in both scale branches. Shake uses it as the amount,
	/// multiplied by OriginalScale when Scale_isValue is false.
	/// </summary>
	public Vector3 ScaleValue = new Vector3(1, 1, 1);
	public Vector3 Form_Scale = new Vector3(1, 1, 1);
	public Vector3 To_Scale = new Vector3(1.5f, 1.5f, 1.5f);
	/// <summary>
	/// Local scale captured in Awake. It is the base that relative scale targets are multiplied by.
	/// </summary>
	private Vector3 _OriginalScale = new Vector3(0, 0, 0);

	/// <summary>
	/// Number of completion callbacks seen in the current ping-pong. It returns to zero at the
	/// second callback.
	/// </summary>
	private int ScaleCount = 0;

	/// <summary>
	/// Public access to the recorded base scale. Changing it changes what later relative scale
	/// tweens and Reset measure against.
	/// </summary>
	public Vector3 OriginalScale
	{
		get
		{
			return _OriginalScale;
		}
		set
		{
			_OriginalScale = value;
		}
	}

	//===================Color Value======================
	public bool ColorFlag = false;
	public bool PingPongOne_Color = false;
	public float ColorTime = 0.5f;
	public Style ColorMode = Style.To;
	public iTween.EaseType ColorEaseType = iTween.EaseType.easeInOutSine;
	public iTween.LoopType ColorLooptype = iTween.LoopType.none;
	/// <summary>
	/// Start color for Form and FormTo. Reset also jumps to it under RestStart.iTweenSet.
	/// </summary>
	public Color Form_Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	public Color To_Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	/// <summary>
	/// Color read in Awake from the chosen component. To, Addition and By tweens start from it, and
	/// Form tweens end on it.
	/// </summary>
	private Color OriginalColor;
	private int ColorCount = 0;

	/// <summary>
	/// Shader color property read and written in Mesh mode.
	/// </summary>
	public string MaterialType = "_TintColor";
	//===================Color Value======================
	private Transform Mytransform;

	/// <summary>
	/// Records the baseline that the other methods measure against: the cached transform, local
	/// scale, color and pose. Unity runs Awake before OnEnable and Start on this object.
	/// </summary>
	void Awake()
	{
		Mytransform = transform;
		OriginalScale = Mytransform.localScale;
		switch (MyRendererMode)
		{
			case RendererMode.Mesh:
				// Reads sharedMaterial, so capturing the color does not instantiate a material.
				// Later writes go through material, which gives this renderer its own copy.
				if (GetComponent<Renderer>())
				{
					OriginalColor = GetComponent<Renderer>().sharedMaterial.GetColor(MaterialType);
				}
				else
				{
					// Without a Renderer, the color channel falls back to None, which ColorSet,
					// Reset and ColorValueSet all skip.
					MyRendererMode = RendererMode.None;
				}
				break;
			// Image, Text and Sprite modes expect that component on this GameObject. GUI and None
			// record no color.
			case RendererMode.Image:
				OriginalColor = this.GetComponent<Image>().color;
				break;
			case RendererMode.NewText:
				OriginalColor = this.GetComponent<Text>().color;
				break;
			case RendererMode.Sprite:
				OriginalColor = this.GetComponent<SpriteRenderer>().color;
				break;
		}
		// Position and rotation are stored in the same space the tweens use, so Reset can write
		// them back unchanged.
		if (islocal_Move)
		{
			OriginalPos = Mytransform.localPosition;
		}
		else
		{
			OriginalPos = Mytransform.position;
		}
		if (islocal_Rotation)
		{
			OriginalRotate = Mytransform.localRotation.eulerAngles;
		}
		else
		{
			OriginalRotate = Mytransform.rotation.eulerAngles;
		}
	}
	void OnEnable()
	{
		if (InitialEnable)
		{
			InitialEnable = false;
		}
		else if (UseOnEnable)
		{
			Reset();
		}
	}
	/// <summary>
	/// Without a delay, the flagged channels start directly in this frame, in the order move,
	/// rotation, scale, color. With a delay, the coroutine waits first.
	/// </summary>
	void Start()
	{
		if (DelayTime > 0.0f)
		{
			// Started by name, so Reset's StopCoroutine with the same string can cancel a pending
			// delayed start.
			this.StartCoroutine("iTweenSet");
		}
		else
		{
			if (MoveFlag)
			{
				MoveSet();
			}
			if (RotationFlag)
			{
				RotationSet();
			}
			if (ScaleFlag)
			{
				ScaleSet();
			}
			if (ColorFlag)
			{
				ColorSet();
			}
		}
	}
	/// <summary>
	/// First stops everything in flight: a pending delayed start, the InvokeRepeating loops used by
	/// Addition and By with loop type loop, and every iTween on this object. It then writes the
	/// chosen starting state and replays the set through the coroutine, so DelayTime applies again
	/// on each replay.
	/// </summary>
	public void Reset()
	{
		this.StopCoroutine("iTweenSet");
		this.CancelInvoke();
		iTween.Stop(this.gameObject);
		switch (RestStartValue)
		{
			case RestStart.OriginalValue:
				if (ColorFlag)
				{
					switch (MyRendererMode)
					{
						case RendererMode.None:
							break;
						// Mesh writes through material rather than sharedMaterial, so only this
						// renderer's copy changes.
						case RendererMode.Mesh:
						default:
							GetComponent<Renderer>().material.SetColor(MaterialType, OriginalColor);
							break;
						case RendererMode.Image:
							GetComponent<Image>().color = OriginalColor;
							break;
						case RendererMode.NewText:
							GetComponent<Text>().color = OriginalColor;
							break;
						case RendererMode.Sprite:
							this.GetComponent<SpriteRenderer>().color = OriginalColor;
							break;
					}
				}
				if (ScaleFlag)
				{
					Mytransform.localScale = OriginalScale;
				}
				if (RotationFlag)
				{
					if (islocal_Rotation)
					{
						Mytransform.localRotation = Quaternion.Euler(OriginalRotate);
					}
					else
					{
						Mytransform.rotation = Quaternion.Euler(OriginalRotate);
					}
				}
				break;
			// Jumps to the same Form_ values that Style.FormTo snaps to before it tweens.
			case RestStart.iTweenSet:
				if (ColorFlag)
				{
					switch (MyRendererMode)
					{
						case RendererMode.None:
							break;
						case RendererMode.Mesh:
						default:
							GetComponent<Renderer>().material.SetColor(MaterialType, Form_Color);
							break;
						case RendererMode.Image:
							GetComponent<Image>().color = Form_Color;
							break;
						case RendererMode.NewText:
							GetComponent<Text>().color = Form_Color;
							break;
						case RendererMode.Sprite:
							this.GetComponent<SpriteRenderer>().color = Form_Color;
							break;
					}
				}
				if (ScaleFlag)
				{
					// In the relative case, Form_Scale (0.5, 0.5, 1) with OriginalScale (2, 2, 2)
					// gives a localScale of (1, 1, 2).
					if (Scale_isValue)
					{
						Mytransform.localScale = Form_Scale;
					}
					else
					{
						Mytransform.localScale = new Vector3(Form_Scale.x * OriginalScale.x, Form_Scale.y * OriginalScale.y, Form_Scale.z * OriginalScale.z);
					}
				}
				if (RotationFlag)
				{
					if (islocal_Rotation)
					{
						Mytransform.localRotation = Quaternion.Euler(Form_Rotation);
					}
					else
					{
						Mytransform.rotation = Quaternion.Euler(Form_Rotation);
					}
				}
				break;
		}
		// Position has its own setting, so color, scale and rotation can be restored while the
		// object keeps its place, or the other way round.
		switch (RestStartValue_Move)
		{
			case RestStart.OriginalValue:
				if (MoveFlag)
				{
					if (islocal_Move)
					{
						Mytransform.localPosition = OriginalPos;
					}
					else
					{
						Mytransform.position = OriginalPos;
					}
				}
				break;
			case RestStart.iTweenSet:
				if (MoveFlag)
				{
					if (islocal_Move)
					{
						Mytransform.localPosition = Form_Move;
					}
					else
					{
						Mytransform.position = Form_Move;
					}
				}
				break;
		}
		// Replaying through the coroutine, rather than calling the Set methods directly, lets the
		// DelayTime or end-of-frame wait pass before the new tweens start.
		this.StartCoroutine("iTweenSet");
	}
	/// <summary>
	/// Waits DelayTime, or until the end of the current frame when there is no delay, then starts
	/// each flagged channel.
	/// </summary>
	IEnumerator iTweenSet()
	{
		if (DelayTime > 0.0f)
		{
			yield return new WaitForSeconds(DelayTime);
		}
		else
		{
			yield return new WaitForEndOfFrame();
		}
		if (MoveFlag)
		{
			MoveSet();
		}
		if (RotationFlag)
		{
			RotationSet();
		}
		if (ScaleFlag)
		{
			ScaleSet();
		}
		if (ColorFlag)
		{
			ColorSet();
		}
	}
	//move value
	public void MoveSet()
	{
		if (islocal_Move)
		{
			MySpace = Space.Self;
		}
		else
		{
			MySpace = Space.World;
		}
		switch (MoveMode)
		{
			case Style.Addition:
				// For none and pingPong, iTween loops the offset itself. For loop, InvokeRepeating
				// starts a new single-pass MoveAdd every MoveTime seconds, so the displacement
				// accumulates: MoveValue (1, 0, 0) with MoveTime 0.5 has travelled about 4 units
				// after 2 seconds. CancelInvoke in Reset stops it.
				switch (MoveLooptype)
				{
					case iTween.LoopType.none:
					case iTween.LoopType.pingPong:
						iTween.MoveAdd(this.gameObject, iTween.Hash("name", "Move", "amount", MoveValue, "looptype", MoveLooptype, "easetype", MoveEaseType, "time", MoveTime, "space", MySpace));
						break;
					case iTween.LoopType.loop:
						this.InvokeRepeating("MoveAdd", 0.0f, MoveTime);
						break;
				}
				break;
			case Style.By:
				switch (MoveLooptype)
				{
					case iTween.LoopType.none:
					case iTween.LoopType.pingPong:
						iTween.MoveBy(this.gameObject, iTween.Hash("name", "Move", "amount", MoveValue, "looptype", MoveLooptype, "easetype", MoveEaseType, "time", MoveTime, "space", MySpace));
						break;
					case iTween.LoopType.loop:
						this.InvokeRepeating("MoveBy", 0.0f, MoveTime);
						break;
				}
				break;
			case Style.Form:
				// iTween.MoveFrom places the object at Form_Move and tweens back to the position
				// it held when this was called.
				iTween.MoveFrom(this.gameObject, iTween.Hash("name", "Move", "position", Form_Move, "looptype", MoveLooptype, "easetype", MoveEaseType, "time", MoveTime, "islocal", islocal_Move));
				break;
			case Style.FormTo:
				// Snapping to Form_Move first makes the MoveTo start there, whatever the current
				// position.
				if (islocal_Move)
				{
					Mytransform.localPosition = Form_Move;
				}
				else
				{
					Mytransform.position = Form_Move;
				}
				iTween.MoveTo(this.gameObject, iTween.Hash("name", "Move", "position", To_Move, "looptype", MoveLooptype, "easetype", MoveEaseType, "time", MoveTime, "islocal", islocal_Move));
				break;
			case Style.To:
				iTween.MoveTo(this.gameObject, iTween.Hash("name", "Move", "position", To_Move, "looptype", MoveLooptype, "easetype", MoveEaseType, "time", MoveTime, "islocal", islocal_Move));
				break;
			case Style.Shake:
				iTween.ShakePosition(this.gameObject, iTween.Hash("name", "Shake", "amount", MoveValue, "looptype", MoveLooptype, "time", MoveTime, "islocal", islocal_Move));
				break;
			case Style.SlowShake:
				// Captures the center once. SlowShakeMove then keeps choosing targets around it.
				if (islocal_Move)
				{
					ShakeOriginaPos = Mytransform.localPosition;
				}
				else
				{
					ShakeOriginaPos = Mytransform.position;
				}
				SlowShakeMove();
				break;
		}
	}
	/// <summary>
	/// Repeating target for Addition with loop type loop. It passes no looptype, so each call is
	/// one pass.
	/// </summary>
	void MoveAdd()
	{
		if (islocal_Move)
		{
			MySpace = Space.Self;
		}
		else
		{
			MySpace = Space.World;
		}
		iTween.MoveAdd(this.gameObject, iTween.Hash("name", "Move", "amount", MoveValue, "easetype", MoveEaseType, "time", MoveTime, "space", MySpace));
	}
	/// <summary>
	/// Repeating target for Style.By. It passes no looptype and no space value.
	/// </summary>
	void MoveBy()
	{
		iTween.MoveBy(this.gameObject, iTween.Hash("name", "Move", "amount", MoveValue, "easetype", MoveEaseType, "time", MoveTime));
	}
	/// <summary>
	/// Picks a random point inside the unit sphere, scales it per axis by MoveValue and tweens to
	/// the shake center plus that offset. For example, MoveValue (2, 1, 0) with random (0.5, -0.4,
	/// 0.3) gives offset (1, -0.4, 0), so z never moves. With any loop type other than none,
	/// oncomplete calls this method again, which keeps a random wander going. With none it moves
	/// once.
	/// </summary>
	void SlowShakeMove()
	{
		Vector3 RandomValue = UnityEngine.Random.insideUnitSphere;
		Vector3 HashValue = ShakeOriginaPos + new Vector3(MoveValue.x * RandomValue.x, MoveValue.y * RandomValue.y, MoveValue.z * RandomValue.z);
		if (MoveLooptype == iTween.LoopType.none)
		{
			iTween.MoveTo(this.gameObject, iTween.Hash("name", "Move", "position", HashValue, "easetype", MoveEaseType, "time", MoveTime, "islocal", islocal_Move));
		}
		else
		{
			iTween.MoveTo(this.gameObject, iTween.Hash("name", "Move", "position", HashValue, "easetype", MoveEaseType, "time", MoveTime, "islocal", islocal_Move, "oncomplete", "SlowShakeMove"));
		}
	}
	/// <summary>
	/// The parameters shadow the fields of the same names. The tween uses the given point and time
	/// and leaves the MoveTime and To_Move fields unchanged.
	/// </summary>
	public void MoveTo(Vector3 To_Move, float MoveTime)
	{
		iTween.MoveTo(this.gameObject, iTween.Hash("name", "Move", "position", To_Move, "easetype", MoveEaseType, "time", MoveTime, "islocal", islocal_Move));
	}

	//Rotation Value
	public void RotationSet()
	{
		switch (RotationMode)
		{
			case Style.Addition:
				switch (RotateLooptype)
				{
					case iTween.LoopType.none:
					case iTween.LoopType.pingPong:
						iTween.RotateAdd(this.gameObject, iTween.Hash("name", "Rotate", "amount", RotationValue, "looptype", RotateLooptype, "easetype", RotateEaseType, "time", RotationTime));
						break;
					// As with position, loop starts a new RotateAdd every RotationTime seconds, so
					// the angle keeps growing until Reset cancels the invoke.
					case iTween.LoopType.loop:
						this.InvokeRepeating("RotateAdd", 0.0f, RotationTime);
						break;
				}
				break;
			case Style.By:
				switch (RotateLooptype)
				{
					case iTween.LoopType.none:
					case iTween.LoopType.pingPong:
						iTween.RotateBy(this.gameObject, iTween.Hash("name", "Rotate", "amount", RotationValue, "looptype", RotateLooptype, "easetype", RotateEaseType, "time", RotationTime));
						break;
					case iTween.LoopType.loop:
						this.InvokeRepeating("RotateBy", 0.0f, RotationTime);
						break;
				}
				break;
			case Style.Form:
				// RotateFrom places the object at Form_Rotation and tweens back to the rotation it
				// held when this was called.
				iTween.RotateFrom(this.gameObject, iTween.Hash("name", "Rotate", "rotation", Form_Rotation, "looptype", RotateLooptype, "easetype", RotateEaseType, "time", RotationTime, "islocal", islocal_Rotation));
				break;
			case Style.FormTo:
				if (islocal_Rotation)
				{
					Mytransform.localRotation = Quaternion.Euler(Form_Rotation);
				}
				else
				{
					Mytransform.rotation = Quaternion.Euler(Form_Rotation);
				}
				iTween.RotateTo(this.gameObject, iTween.Hash("name", "Rotate", "rotation", To_Rotation, "looptype", RotateLooptype, "easetype", RotateEaseType, "time", RotationTime, "islocal", islocal_Rotation));
				break;
			case Style.To:
				iTween.RotateTo(this.gameObject, iTween.Hash("name", "Rotate", "rotation", To_Rotation, "looptype", RotateLooptype, "easetype", RotateEaseType, "time", RotationTime, "islocal", islocal_Rotation));
				break;
			case Style.Shake:
				iTween.ShakeRotation(this.gameObject, iTween.Hash("name", "Shake", "amount", RotationValue, "looptype", RotateLooptype, "time", RotationTime));
				break;
			case Style.SlowShake:
				// Captures the center angles once. SlowShakeRotate then chooses targets around
				// them.
				if (islocal_Rotation)
				{
					ShakeOriginaRotate = Mytransform.localRotation.eulerAngles;
				}
				else
				{
					ShakeOriginaRotate = Mytransform.rotation.eulerAngles;
				}
				SlowShakeRotate();
				break;
		}
	}
	void RotateAdd()
	{
		iTween.RotateAdd(this.gameObject, iTween.Hash("name", "Rotate", "amount", RotationValue, "easetype", RotateEaseType, "time", RotationTime));
	}
	void RotateBy()
	{
		iTween.RotateBy(this.gameObject, iTween.Hash("name", "Rotate", "amount", RotationValue, "easetype", RotateEaseType, "time", RotationTime));
	}
	/// <summary>
	/// Parameters shadow the fields, so this one-off rotation leaves To_Rotation and RotationTime
	/// as they are.
	/// </summary>
	public void RotateTo(Vector3 To_Rotation, float RotationTime)
	{
		iTween.RotateTo(this.gameObject, iTween.Hash("name", "Rotate", "rotation", To_Rotation, "easetype", RotateEaseType, "time", RotationTime, "islocal", islocal_Rotation));
	}
	/// <summary>
	/// Random target around ShakeOriginaRotate, scaled per axis by RotationValue. When looping,
	/// each leg lasts a random 0.5 to 1.0 times RotationTime (0.3 to 0.6 seconds for RotationTime
	/// 0.6), which gives an uneven rhythm. Position shaking keeps a fixed time.
	/// </summary>
	void SlowShakeRotate()
	{
		Vector3 RandomValue = UnityEngine.Random.insideUnitSphere;
		Vector3 HashValue = ShakeOriginaRotate + new Vector3(RotationValue.x * RandomValue.x, RotationValue.y * RandomValue.y, RotationValue.z * RandomValue.z);
		if (RotateLooptype == iTween.LoopType.none)
		{
			iTween.RotateTo(this.gameObject, iTween.Hash("name", "Rotate", "rotation", HashValue, "easetype", RotateEaseType, "time", RotationTime, "islocal", islocal_Rotation));
		}
		else
		{
			iTween.RotateTo(this.gameObject, iTween.Hash("name", "Rotate", "rotation", HashValue, "easetype", RotateEaseType, "time", RotationTime * UnityEngine.Random.Range(0.5f, 1.0f), "islocal", islocal_Rotation, "oncomplete", "SlowShakeRotate"));
		}
	}

	//Scale value
	public void ScaleSet()
	{
		if (Scale_isValue)
		{
			switch (ScaleMode)
			{
				case Style.Addition:
					iTween.ScaleAdd(this.gameObject, iTween.Hash("name", "Scale", "amount", ScaleValue, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.By:
					iTween.ScaleBy(this.gameObject, iTween.Hash("name", "Scale", "amount", ScaleValue, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.Form:
					// iTween.ScaleFrom starts at Form_Scale and returns to the scale the object
					// held when this was called.
					iTween.ScaleFrom(this.gameObject, iTween.Hash("name", "Scale", "scale", Form_Scale, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.FormTo:
					Mytransform.localScale = Form_Scale;
					iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Scale", "scale", To_Scale, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.To:
					iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Scale", "scale", To_Scale, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.Shake:
				case Style.SlowShake:
					iTween.ShakeScale(this.gameObject, iTween.Hash("name", "Shake", "amount", ScaleValue, "looptype", ScaleLooptype, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
			}
		}
		else
		{
			// Relative mode. HashValue1 is the shake amount, HashValue2 the To target and
			// HashValue3 the Form start, each multiplied per axis by OriginalScale. For example,
			// To_Scale (1.5, 1.5, 1.5) on OriginalScale (2, 2, 1) gives (3, 3, 1.5).
			Vector3 HashValue1 = new Vector3(ScaleValue.x * OriginalScale.x, ScaleValue.y * OriginalScale.y, ScaleValue.z * OriginalScale.z);
			Vector3 HashValue2 = new Vector3(To_Scale.x * OriginalScale.x, To_Scale.y * OriginalScale.y, To_Scale.z * OriginalScale.z);
			Vector3 HashValue3 = new Vector3(Form_Scale.x * OriginalScale.x, Form_Scale.y * OriginalScale.y, Form_Scale.z * OriginalScale.z);
			switch (ScaleMode)
			{
				case Style.Addition:
					iTween.ScaleAdd(this.gameObject, iTween.Hash("name", "Scale", "amount", ScaleValue, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.By:
					iTween.ScaleBy(this.gameObject, iTween.Hash("name", "Scale", "amount", ScaleValue, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.Form:
					iTween.ScaleFrom(this.gameObject, iTween.Hash("name", "Scale", "scale", HashValue3, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.FormTo:
					Mytransform.localScale = HashValue3;
					iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Scale", "scale", HashValue2, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.To:
					iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Scale", "scale", HashValue2, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.Shake:
				case Style.SlowShake:
					iTween.ShakeScale(this.gameObject, iTween.Hash("name", "Shake", "amount", HashValue1, "looptype", ScaleLooptype, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
			}
		}
	}
	/// <summary>
	/// Mode, targets, time, loop and ease come from the arguments, which shadow the fields.
	/// ScaleValue, Scale_isValue and OriginalScale still come from the fields. It stops the tween
	/// named "Scale" before starting a new one. Style.SlowShake has no case here, so it starts
	/// nothing.
	/// </summary>
	public void ScaleSet(Style ScaleMode, Vector3 To_Scale, Vector3 Form_Scale, float ScaleTime, iTween.LoopType ScaleLooptype, iTween.EaseType ScaleEaseType)
	{
		iTween.StopByName(this.gameObject, "Scale");
		if (Scale_isValue)
		{
			switch (ScaleMode)
			{
				case Style.Addition:
					iTween.ScaleAdd(this.gameObject, iTween.Hash("name", "Scale", "amount", ScaleValue, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.By:
					iTween.ScaleBy(this.gameObject, iTween.Hash("name", "Scale", "amount", ScaleValue, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.Form:
					iTween.ScaleFrom(this.gameObject, iTween.Hash("name", "Scale", "scale", Form_Scale, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.FormTo:
					Mytransform.localScale = Form_Scale;
					iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Scale", "scale", To_Scale, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.To:
					iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Scale", "scale", To_Scale, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.Shake:
					iTween.ShakeScale(this.gameObject, iTween.Hash("name", "Shake", "amount", ScaleValue, "looptype", ScaleLooptype, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
			}
		}
		else
		{
			Vector3 HashValue1 = new Vector3(ScaleValue.x * OriginalScale.x, ScaleValue.y * OriginalScale.y, ScaleValue.z * OriginalScale.z);
			Vector3 HashValue2 = new Vector3(To_Scale.x * OriginalScale.x, To_Scale.y * OriginalScale.y, To_Scale.z * OriginalScale.z);
			Vector3 HashValue3 = new Vector3(Form_Scale.x * OriginalScale.x, Form_Scale.y * OriginalScale.y, Form_Scale.z * OriginalScale.z);
			switch (ScaleMode)
			{
				case Style.Addition:
					iTween.ScaleAdd(this.gameObject, iTween.Hash("name", "Scale", "amount", ScaleValue, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.By:
					iTween.ScaleBy(this.gameObject, iTween.Hash("name", "Scale", "amount", ScaleValue, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.Form:
					iTween.ScaleFrom(this.gameObject, iTween.Hash("name", "Scale", "scale", HashValue3, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.FormTo:
					Mytransform.localScale = HashValue3;
					iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Scale", "scale", HashValue2, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.To:
					iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Scale", "scale", HashValue2, "looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
				case Style.Shake:
					iTween.ShakeScale(this.gameObject, iTween.Hash("name", "Shake", "amount", HashValue1, "looptype", ScaleLooptype, "time", ScaleTime, "oncomplete", "Scaleoncomplete"));
					break;
			}
		}
	}
	/// <summary>
	/// Replaces any tween named "Scale" with a single pass. The Scale_isValue argument shadows the
	/// field, so each call chooses absolute or relative scaling, using the field ScaleEaseType.
	/// </summary>
	public void ScaleTo(bool Scale_isValue, Vector3 To_Scale, float ScaleTime)
	{
		iTween.StopByName(this.gameObject, "Scale");
		if (Scale_isValue)
		{
			iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Scale", "scale", To_Scale, "easetype", ScaleEaseType, "time", ScaleTime));
		}
		else
		{
			Vector3 HashValue = new Vector3(To_Scale.x * OriginalScale.x, To_Scale.y * OriginalScale.y, To_Scale.z * OriginalScale.z);
			iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Scale", "scale", HashValue, "easetype", ScaleEaseType, "time", ScaleTime));
		}
	}
	/// <summary>
	/// With PingPongOne_Scale and pingPong looping, counts callbacks. At the second it resets the
	/// count, stops the scale tween and, if CompleteColse is set, deactivates the object. Otherwise
	/// it deactivates only after a tween with loop type none.
	/// </summary>
	void Scaleoncomplete()
	{
		if (PingPongOne_Scale && ScaleLooptype == iTween.LoopType.pingPong)
		{
			ScaleCount++;
			if (ScaleCount == 2)
			{
				ScaleCount = 0;
				iTween.StopByName(this.gameObject, "Scale");
				if (CompleteColse)
				{
					this.gameObject.SetActive(false);
				}
			}
		}
		else if (CompleteColse && ScaleLooptype == iTween.LoopType.none)
		{
			this.gameObject.SetActive(false);
		}
	}
	//Color Value
	public void ColorSet()
	{
		switch (MyRendererMode)
		{
			case RendererMode.None:
				break;
			case RendererMode.Mesh:
			default:
				switch (ColorMode)
				{
					// Addition and By act like To from OriginalColor, but always run a single pass
					// and ignore ColorLooptype.
					case Style.Addition:
					case Style.By:
						// Setting the color first makes the read on the next line return
						// OriginalColor, so the tween starts there even if an earlier run left a
						// different color.
						GetComponent<Renderer>().material.SetColor(MaterialType, OriginalColor);
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Renderer>().material.GetColor(MaterialType), "to", To_Color, "looptype", iTween.LoopType.none, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
					case Style.To:
						GetComponent<Renderer>().material.SetColor(MaterialType, OriginalColor);
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Renderer>().material.GetColor(MaterialType), "to", To_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
					// Form runs from Form_Color back to OriginalColor.
					case Style.Form:
						GetComponent<Renderer>().material.SetColor(MaterialType, Form_Color);
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", Form_Color, "to", OriginalColor, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
					case Style.FormTo:
						GetComponent<Renderer>().material.SetColor(MaterialType, Form_Color);
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", Form_Color, "to", To_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
				}
				break;
			case RendererMode.Image:
				switch (ColorMode)
				{
					case Style.Addition:
					case Style.By:
						GetComponent<Image>().color = OriginalColor;
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Image>().color, "to", To_Color, "looptype", iTween.LoopType.none, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
					case Style.To:
						GetComponent<Image>().color = OriginalColor;
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Image>().color, "to", To_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
					case Style.Form:
						GetComponent<Image>().color = Form_Color;
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", Form_Color, "to", OriginalColor, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
					case Style.FormTo:
						GetComponent<Image>().color = Form_Color;
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", Form_Color, "to", To_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
				}
				break;
			case RendererMode.NewText:
				switch (ColorMode)
				{
					case Style.Addition:
					case Style.By:
						GetComponent<Text>().color = OriginalColor;
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Text>().color, "to", To_Color, "looptype", iTween.LoopType.none, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
					case Style.To:
						GetComponent<Text>().color = OriginalColor;
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Text>().color, "to", To_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
					case Style.Form:
						GetComponent<Text>().color = Form_Color;
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", Form_Color, "to", OriginalColor, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
					case Style.FormTo:
						GetComponent<Text>().color = Form_Color;
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", Form_Color, "to", To_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
				}
				break;
			case RendererMode.Sprite:
				switch (ColorMode)
				{
					case Style.Addition:
					case Style.By:
						this.GetComponent<SpriteRenderer>().color = OriginalColor;
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", this.GetComponent<SpriteRenderer>().color, "to", To_Color, "looptype", iTween.LoopType.none, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
					case Style.To:
						this.GetComponent<SpriteRenderer>().color = OriginalColor;
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", this.GetComponent<SpriteRenderer>().color, "to", To_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
					case Style.Form:
						this.GetComponent<SpriteRenderer>().color = Form_Color;
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", Form_Color, "to", OriginalColor, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
					case Style.FormTo:
						this.GetComponent<SpriteRenderer>().color = Form_Color;
						iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", Form_Color, "to", To_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
						break;
				}
				break;
			// GUI has no separate start color, so FormTo behaves like To here.
			case RendererMode.GUI:
				switch (ColorMode)
				{
					case Style.Addition:
					case Style.By:
						iTween.ColorTo(this.gameObject, iTween.Hash("name", "Color", "color", To_Color, "looptype", iTween.LoopType.none, "easetype", ColorEaseType, "time", ColorTime, "oncomplete", "Coloroncomplete"));
						break;
					case Style.To:
					case Style.FormTo:
						iTween.ColorTo(this.gameObject, iTween.Hash("name", "Color", "color", To_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "oncomplete", "Coloroncomplete"));
						break;
					case Style.Form:
						iTween.ColorFrom(this.gameObject, iTween.Hash("name", "Color", "color", Form_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "oncomplete", "Coloroncomplete"));
						break;
				}
				break;
		}
	}
	/// <summary>
	/// Starts from the component's current color rather than OriginalColor, so calls chain on from
	/// wherever the last color tween stopped. Form ends at that current color. The arguments shadow
	/// the fields.
	/// </summary>
	public void ColorSet(Style ColorMode, Color To_Color, Color Form_Color, float ColorTime, iTween.LoopType ColorLooptype, iTween.EaseType ColorEaseType)
	{
		iTween.StopByName(this.gameObject, "Color");
		if (MyRendererMode != RendererMode.GUI)
		{
			// This placeholder stays only for None, whose updates ColorValueSet ignores.
			Color TempColor = new Color(0.5f, 0.5f, 0.5f, 0.5f); ;
			switch (MyRendererMode)
			{
				case RendererMode.Mesh:
					TempColor = GetComponent<Renderer>().material.GetColor(MaterialType);
					break;
				case RendererMode.Image:
					TempColor = GetComponent<Image>().color;
					break;
				case RendererMode.NewText:
					TempColor = GetComponent<Text>().color;
					break;
				case RendererMode.Sprite:
					TempColor = this.GetComponent<SpriteRenderer>().color;
					break;
			}
			switch (ColorMode)
			{
				case Style.Addition:
				case Style.By:
					iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", TempColor, "to", To_Color, "looptype", iTween.LoopType.none, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
					break;
				case Style.To:
					iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", TempColor, "to", To_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
					break;
				case Style.Form:
					iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", Form_Color, "to", TempColor, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
					break;
				case Style.FormTo:
					iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", Form_Color, "to", To_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
					break;
			}
		}
		else
		{
			switch (ColorMode)
			{
				case Style.Addition:
				case Style.By:
					iTween.ColorTo(this.gameObject, iTween.Hash("name", "Color", "color", To_Color, "looptype", iTween.LoopType.none, "easetype", ColorEaseType, "time", ColorTime, "oncomplete", "Coloroncomplete"));
					break;
				case Style.To:
				case Style.FormTo:
					iTween.ColorTo(this.gameObject, iTween.Hash("name", "Color", "color", To_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "oncomplete", "Coloroncomplete"));
					break;
				case Style.Form:
					iTween.ColorFrom(this.gameObject, iTween.Hash("name", "Color", "color", Form_Color, "looptype", ColorLooptype, "easetype", ColorEaseType, "time", ColorTime, "oncomplete", "Coloroncomplete"));
					break;
			}
		}
	}
	/// <summary>
	/// Linear tween from the current color of the given mode's component. The argument decides
	/// where the start color is read and whether GUI ColorTo is used, but ColorValueSet writes each
	/// step according to MyRendererMode. None starts nothing after stopping the running color
	/// tween.
	/// </summary>
	public void ColorTo(RendererMode rendererMode, Color To_Color, float ColorTime)
	{
		iTween.StopByName(this.gameObject, "Color");
		switch (rendererMode)
		{
			case RendererMode.GUI:
				iTween.ColorTo(this.gameObject, iTween.Hash("name", "Color", "color", To_Color, "easetype", iTween.EaseType.linear, "time", ColorTime, "oncomplete", "Coloroncomplete"));
				break;
			case RendererMode.Mesh:
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Renderer>().material.GetColor(MaterialType), "to", To_Color, "easetype", iTween.EaseType.linear, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
				break;
			case RendererMode.Image:
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Image>().color, "to", To_Color, "easetype", iTween.EaseType.linear, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
				break;
			case RendererMode.NewText:
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Text>().color, "to", To_Color, "easetype", iTween.EaseType.linear, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
				break;
			case RendererMode.Sprite:
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", this.GetComponent<SpriteRenderer>().color, "to", To_Color, "easetype", iTween.EaseType.linear, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
				break;
		}
	}
	/// <summary>
	/// Same as the overload above, using MyRendererMode.
	/// </summary>
	public void ColorTo(Color To_Color, float ColorTime)
	{
		iTween.StopByName(this.gameObject, "Color");
		switch (MyRendererMode)
		{
			case RendererMode.GUI:
				iTween.ColorTo(this.gameObject, iTween.Hash("name", "Color", "color", To_Color, "easetype", iTween.EaseType.linear, "time", ColorTime, "oncomplete", "Coloroncomplete"));
				break;
			case RendererMode.Mesh:
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Renderer>().material.GetColor(MaterialType), "to", To_Color, "easetype", iTween.EaseType.linear, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
				break;
			case RendererMode.Image:
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Image>().color, "to", To_Color, "easetype", iTween.EaseType.linear, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
				break;
			case RendererMode.NewText:
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Text>().color, "to", To_Color, "easetype", iTween.EaseType.linear, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
				break;
			case RendererMode.Sprite:
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", this.GetComponent<SpriteRenderer>().color, "to", To_Color, "easetype", iTween.EaseType.linear, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "Coloroncomplete"));
				break;
		}
	}
	/// <summary>
	/// Same rule as Scaleoncomplete, applied with ColorCount to the tween named "Color".
	/// </summary>
	void Coloroncomplete()
	{
		if (PingPongOne_Color && ColorLooptype == iTween.LoopType.pingPong)
		{
			ColorCount++;
			if (ColorCount == 2)
			{
				ColorCount = 0;
				iTween.StopByName(this.gameObject, "Color");
				if (CompleteColse)
				{
					this.gameObject.SetActive(false);
				}
			}
		}
		else if (CompleteColse && ColorLooptype == iTween.LoopType.none)
		{
			this.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Duration of the return leg that _ColorPingPong starts.
	/// </summary>
	private float PingPongTime = 0;
	/// <summary>
	/// Color the return leg ends on: OriginalColor, or the From_Color passed in.
	/// </summary>
	private Color PingPongColor;
	/// <summary>
	/// Tweens from the current color to To_Color, then _ColorPingPong returns to PingPongColor over
	/// the same time. The return leg has no oncomplete, so this makes one round trip with iTween's
	/// default ease. GUI and None do nothing beyond stopping the color tween.
	/// </summary>
	public void ColorPingPong(Color To_Color, float ColorTime)
	{
		iTween.StopByName(this.gameObject, "Color");
		PingPongTime = ColorTime;
		switch (MyRendererMode)
		{
			case RendererMode.Mesh:
				PingPongColor = OriginalColor;
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Renderer>().material.GetColor(MaterialType), "to", To_Color, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "_ColorPingPong"));
				break;
			case RendererMode.Image:
				PingPongColor = OriginalColor;
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Image>().color, "to", To_Color, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "_ColorPingPong"));
				break;
			case RendererMode.NewText:
				PingPongColor = OriginalColor;
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Text>().color, "to", To_Color, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "_ColorPingPong"));
				break;
			case RendererMode.Sprite:
				PingPongColor = OriginalColor;
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", this.GetComponent<SpriteRenderer>().color, "to", To_Color, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "_ColorPingPong"));
				break;
		}
	}
	/// <summary>
	/// From_Color is only the return target. The first leg still starts at the current color.
	/// </summary>
	public void ColorPingPong(Color From_Color, Color To_Color, float ColorTime)
	{
		iTween.StopByName(this.gameObject, "Color");
		PingPongTime = ColorTime;
		switch (MyRendererMode)
		{
			case RendererMode.Mesh:
				PingPongColor = From_Color;
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Renderer>().material.GetColor(MaterialType), "to", To_Color, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "_ColorPingPong"));
				break;
			case RendererMode.Image:
				PingPongColor = From_Color;
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Image>().color, "to", To_Color, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "_ColorPingPong"));
				break;
			case RendererMode.NewText:
				PingPongColor = From_Color;
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Text>().color, "to", To_Color, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "_ColorPingPong"));
				break;
			case RendererMode.Sprite:
				PingPongColor = From_Color;
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", this.GetComponent<SpriteRenderer>().color, "to", To_Color, "time", ColorTime, "onupdate", "ColorValueSet", "oncomplete", "_ColorPingPong"));
				break;
		}
	}
	/// <summary>
	/// Its tween is also named "Color", so a later StopByName, ColorTo or ColorSet call interrupts
	/// the return leg.
	/// </summary>
	private void _ColorPingPong()
	{
		switch (MyRendererMode)
		{
			case RendererMode.Mesh:
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Renderer>().material.GetColor(MaterialType), "to", PingPongColor, "time", PingPongTime, "onupdate", "ColorValueSet"));
				break;
			case RendererMode.Image:
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Image>().color, "to", PingPongColor, "time", PingPongTime, "onupdate", "ColorValueSet"));
				break;
			case RendererMode.NewText:
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", GetComponent<Text>().color, "to", PingPongColor, "time", PingPongTime, "onupdate", "ColorValueSet"));
				break;
			case RendererMode.Sprite:
				iTween.ValueTo(this.gameObject, iTween.Hash("name", "Color", "from", this.GetComponent<SpriteRenderer>().color, "to", PingPongColor, "time", PingPongTime, "onupdate", "ColorValueSet"));
				break;
		}
	}
	/// <summary>
	/// onupdate target for every ValueTo color tween. It writes each interpolated color to the
	/// component chosen by MyRendererMode, ignoring GUI and None. In Mesh mode it writes to this
	/// renderer's material instance.
	/// </summary>
	private void ColorValueSet(Color ColorValue)
	{
		switch (MyRendererMode)
		{
			case RendererMode.Mesh:
				GetComponent<Renderer>().material.SetColor(MaterialType, ColorValue);
				break;
			case RendererMode.Image:
				GetComponent<Image>().color = ColorValue;
				break;
			case RendererMode.NewText:
				GetComponent<Text>().color = ColorValue;
				break;
			case RendererMode.Sprite:
				this.GetComponent<SpriteRenderer>().color = ColorValue;
				break;
		}
	}
}
