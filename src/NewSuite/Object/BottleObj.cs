/*
 * Drives one bottle button: once unlocked, a click on its UIBtn is passed on through
 * OnBottleMouseChick with the index and this bottle. ActiveBottle shows the point effect at once,
 * while UnlockBottle plays a short timed light effect. With UseBottle false, every action does
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BottleObj : MonoBehaviour {

	public int ID;
	public bool Unlock;
	public GameObject BottlePic;
	public GameObject PointFX;
	public UIBtn BottleBnt;
	public GameObject LightFX;
	public int LV;
	public string BottleDescription;

	//本氣泡所對應的謎題音符部分
	public int[] ArrowNote;
	//氣泡圖示
	public Texture2D[] BottleIconTexture;

	//是否使用藥水(Default True, Disable 成 False)
	public bool UseBottle = true;
	
	//目前能升級的最大數量
	public int MaxLV = 2;	

	public delegate void OnBottleEvent(int index, BottleObj obj);
	public OnBottleEvent OnBottleMouseChick;

	// Use this for initialization
	void Start () {
		// Subscribes in Start, so clicks reach this object only after Start has run.
		BottleBnt.OnBntMouseChick += OnBntMouseChick;
		BottleDescription = DialogDate.GetBottleDescription(ID);
	}

	public void ActiveBottle(){
		if(!UseBottle) return;

		Unlock = true;
		PointFX.SetActive(true);
	}

	public void UnlockBottle(){
		if(!UseBottle) return;

		Unlock = true;
		StartCoroutine(UnlockFX());
	}

	void OnBntMouseChick(int index, GameObject bnt){
		if(OnBottleMouseChick != null && Unlock && UseBottle){
			OnBottleMouseChick(index, this);
		}
	}

	IEnumerator UnlockFX(){
		if(!UseBottle){

		}else{
			LightFX.SetActive(true);
			// The light shows 0.2 s before the point effect and is hidden 1 s after it appeared.
			yield return new WaitForSeconds(0.2f);
			PointFX.SetActive(true);
			yield return new WaitForSeconds(0.8f);
			LightFX.SetActive(false);
		}
	}
}
