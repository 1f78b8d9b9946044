/*
 * Performs the same Bezier motion as BezierMoveV2 but in full 3D: the object's whole position,
 * including z, follows the curve, and the random offset scales all three components of
 * MiddleSPoint. ChangeSpeed is applied once per frame, so its effect depends on frame rate. With
 * 0.1, Speed grows by a factor of 1.1 each frame, about 2.59 times after ten frames.
 */
using UnityEngine;

public class BezierMoveV3 : MonoBehaviour {
	//起始点、中间点、终止点
	public Vector3 StartPoint;
	public Vector3 MiddleSPoint ;	//开始->结束的控制点
	/// <summary>
	/// This point is used only when TwoMiddlePoint is true and is never randomised. The random
	/// scaling of MiddleSPoint is multiplicative, so any zero component stays zero whatever
	/// RandomRange is.
	/// </summary>
	public Vector3 MiddleEPoint ;	//调转方向的控制点
	public Vector3 EndPoint;
	//点是否随机偏移
	public bool RandomPath;
	//两个控制点
	public bool TwoMiddlePoint;
	//速度变化量( 1 = 100% ,  -0.1 = -10% )
	public float ChangeSpeed;
	//随机范围
	public Vector3 RandomRange = new Vector3(0.1f,0.1f,0.1f);
	//当前运动到的点的坐标
	private Vector3 CurrentPoint;
	//速度
	public float Speed = 1;
	//运动的速度（点的路径由0到1进行标记，为了配合上速度所以在这里将值进行转换，让0.x秒运行完整段贝塞尔曲线）
	private float BezierTime = 0;

	// Use this for initialization
	void Start () {
		CurrentPoint = transform.position;

		//是否为随机轨迹
		if (RandomPath) {
			//控制点进行随机偏移
			MiddleSPoint = new Vector3(
				MiddleSPoint.x * Random.Range(1-RandomRange.x,1+RandomRange.x),
				MiddleSPoint.y * Random.Range(1-RandomRange.y,1+RandomRange.y),
				MiddleSPoint.z * Random.Range(1-RandomRange.z,1+RandomRange.z)
			);
		}
	}
	//贝塞尔曲线运动
	void Update () {
		//改变速度
		Speed = Speed * ( 1 + ChangeSpeed);
		//贝塞尔运动时间
		BezierTime += Time.deltaTime * Speed;

		//贝塞尔运动(检查是否到达终点)
		if (BezierTime < 1) {
			//检测是几点的贝塞尔曲线
			if (TwoMiddlePoint) {
				//获得当前直线运动到的点
				//运动点 = Bezier3(开始点，控制点1，控制点2，终点，当前运动时间) 
				CurrentPoint = Bezier3(StartPoint, MiddleSPoint, MiddleEPoint, EndPoint, BezierTime);
			} else {
				//运动点 = Bezier3(开始点，控制点，终点，当前运动时间)
				CurrentPoint = Bezier3(StartPoint, MiddleSPoint, EndPoint, BezierTime);
			}

			//设置物体的位置
			transform.position = CurrentPoint;
		} else {
			//设置物体的位置
			CurrentPoint = EndPoint;
			// The last frame usually pushes the parameter past 1, so the position snaps exactly to
			// EndPoint instead of evaluating the curve beyond its end. Destroy(this) then removes
			// only this component, leaving the GameObject in place.
			transform.position = CurrentPoint;
			//删除脚本
			Destroy(this);
		}
	}
	//贝塞尔曲线的数学公式(首位都是定点，通过中间点来控制曲线形状)
	Vector3 Bezier3(Vector3 vStartPoint , Vector3 vMiddleSPoint , Vector3 vEndPoint , float t)
	{
		//             二次方贝塞尔的数学表达式
		return (1 - t) * (1 - t) * vStartPoint + 2 * t * (1 - t) * vMiddleSPoint + t * t * vEndPoint;
	}
	//贝塞尔曲线的数学公式(首位都是定点，通过中间点来控制曲线形状)
	Vector3 Bezier3(Vector3 vStartPoint , Vector3 vMiddleSPoint , Vector3 vMiddleEPoint , Vector3 vEndPoint , float t)
	{
		//            三次方贝塞尔的数学表达式
		return (((-vStartPoint+3*(vMiddleSPoint - vMiddleEPoint)+vEndPoint)*t + (3*(vStartPoint+vMiddleEPoint) - 6*vMiddleSPoint))*t + 3*(vMiddleSPoint-vStartPoint))*t + vStartPoint;
	}

}
