/*
 * Moves, rotates and scales the object's cached transform each frame by fixed amounts. Each kind
 * of change has its own on/off flag and mode. The derived class runs the same three steps but
 * skips them while GameDate.Pause is set.
 */
using UnityEngine;

/// <summary>
/// Tool transform.
/// </summary>
public class Tool_transform : Tool_transform_Base {
	/// <summary>
	/// Same per-frame order as the base (move, then rotate, then scale), but nothing changes while
	/// GameDate.Pause is true.
	/// </summary>
	void Update(){
		if(!GameDate.Pause){
			if(MoveFlag)MoveSet();
			if(RotationFlag)RotationSet();
			if(ScaleFlag)ScaleSet();
		}
	}
}

/// <summary>
/// Tool transform base.
/// RealTime :関数側のDelta用
/// </summary>
public class Tool_transform_Base : MonoBehaviour {
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}
	/// <summary>
	/// Addition is the only mode with a case in MoveSet, RotationSet and ScaleSet; with any other
	/// mode those methods leave the transform as it is.
	/// </summary>
	public enum Style
	{
		Addition,
		Once,
		Loop,
		PingPong,
	}
	/// <summary>
	/// When true, each value is multiplied by Time.deltaTime, so it becomes a rate per second:
	/// MoveValue (0,3,0) at 60 fps adds 0.05 per frame instead of 3.
	/// </summary>
	public bool RealTime;

	public bool MoveFlag;
	public Style MoveMode = Style.Addition;
	public Vector3 MoveValue;

	public bool RotationFlag;
	public Style RotationMode = Style.Addition;
	public Vector3 RotationValue;

	public bool ScaleFlag;
	public Style ScaleMode = Style.Addition;
	public Vector3 ScaleValue;

	private Transform Mytransform;

	void Start () {
		Mytransform = transform;
	}

	// Update is called once per frame
	void Update () {
		if(MoveFlag)MoveSet();
		if(RotationFlag)RotationSet();
		if(ScaleFlag)ScaleSet();
	}

	#region Wrap
	public void MoveSet(){
		switch(MoveMode){
		case Style.Addition:
			if(RealTime)Mytransform.position += MoveValue*Time.deltaTime;
			else Mytransform.position += MoveValue;
			break;
		}
	}

	public void RotationSet(){
		switch(RotationMode){
		case Style.Addition:
			//Rotation は Vector3型
			//Quaternionを使用する場合はQuatanion型で計算したものをEulerで代入する
			if(RealTime)Mytransform.Rotate(RotationValue*Time.deltaTime);
			else Mytransform.Rotate(RotationValue);
			break;
		}
	}

	public void ScaleSet(){
		switch(ScaleMode){
		case Style.Addition:
			if(RealTime)Mytransform.localScale += ScaleValue*Time.deltaTime;
			else Mytransform.localScale += ScaleValue;
			break;
		}
	}
	#endregion
}
