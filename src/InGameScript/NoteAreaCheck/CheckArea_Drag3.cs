using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Same judgement as CheckArea_Drag2, with wider windows, measured from the shared NoteDelayTime.
/// </summary>
public class CheckArea_Drag3 : MonoBehaviour {
	/// <summary>
	/// Subtracted from every note's HitTime. It stays 0 unless set in the inspector or by other
	/// code.
	/// </summary>
	public float NoteDelayTime;//Note延遲音樂時間（用於遊玩譜面的時候）
	float GoodEarlyTime = 0.3f;//Good判定時間

	float PerfectS_Time = 0.05f;//判定Perfect+時間
	float PerfectTime = 0.125f;//判定Perfect時間
	float GoodTime = 0.3f;//判定Good時間
	float BadTime = 0.35f;//判定Bad時間
	
	void HitNote(Note HitObj) {
		// Example: HitTime 1.10 with NoteDelayTime 1.00 gives 0.10, which is Perfect (0.05 ≤ 0.10
		// < 0.125).
		float HitTime = HitObj.HitTime - NoteDelayTime;//Note觸發延遲
		// At or below -0.3 the note stays Normal and is retried by OnTriggerStay.
		if(!(HitTime > -GoodEarlyTime)) return;//如果GoodEarly時間不在範圍內，則跳過
		
		// An early hit only changes status so the triggers skip it. No score or sound is given
		// here.
		if (HitTime < 0 && HitTime > -GoodEarlyTime) {//如果ノートのタブが速すぎる場合で、elによるGoodEarlyが範囲内の場合
			HitObj.MyStatus = Note.Status.DelayDeath;//Note觸發が早い時に備えて、Tapしたところでタップしたことを表す
			
		} else {
			
			if (GameDate.MidiMode) {//Midi Mode的時候
				StageData.HitMidiSE_Drag(HitObj);//Midiの演奏
			} else {
				StageData.HitNoteSE_Drag(HitObj.ID);//Note SEを演奏
			}
			
			// The >= 0 and > -GoodEarlyTime bounds always hold here, because negative offsets took
			// the branch above.
			if(HitTime < PerfectS_Time && HitTime >= 0){//如果觸發時間小於PerfectS_Time，Perfect+ SE將演奏
				GameDate.Perfect_P++;//Perfect+的數量增加
				GameDate.Combo++;//Comboの數
				StageData.HitNoteFX_Drag(3,HitObj);//触発Notefxを演奏
				HitObj.DelNote(3);//処理Note
				StageData.ComboSet(4);//設定Combo的顏色
				
			}else if(HitTime < PerfectTime && HitTime >= 0){//如果觸發時間小於PerfectTime，Perfect SE將演奏
				GameDate.Perfect++;//Perfectの数增加
				GameDate.Combo++;//Combo的數量増加
				StageData.HitNoteFX_Drag(2,HitObj);//触発Notefxを演奏
				HitObj.DelNote(2);//処理Note
				StageData.ComboSet(3);//設定Combo的顏色
				
			}else if(HitTime < GoodTime && HitTime > -GoodEarlyTime){//觸發時間小於Good時間，Good SE演奏
				GameDate.Good++;//Good數量増加
				GameDate.Combo++;//Combo的數量増加
				StageData.HitNoteFX_Drag(1,HitObj);//触発Notefxを演奏
				HitObj.DelNote(1);//処理Note
				StageData.ComboSet(2);//設定Combo的顏色
				
			}else{//其他情況下是Bad，Bad SE演奏
				// Only offsets from 0.3 up to BadTime 0.35 land here. Larger ones never reach
				// HitNote.
				GameDate.Bad++;//Bad数増加
				GameDate.Combo = 0;//Combo的數量將被重置
				
				StageData.HitNoteFX_Drag(0,HitObj);//触発Notefxを演奏
				HitObj.DelNote(0);//処理Note
				StageData.ComboSet(1);//Combo設定
			}
			
			if(GameDate.ReadyEnd > 1){
				GameDate.CheckEndGame() ;//確認遊戲結束
			}
		}
	}
	

	/// <summary>
	/// DelayDeath is set before waiting so the triggers skip the note. The result is always
	/// Perfect+.
	/// </summary>
	IEnumerator DelayHit(Note HitObj,float DelayTime){//Dragトラック用オートトリガー
		
		HitObj.MyStatus = Note.Status.DelayDeath;//Note觸發設置在帧时避免重复触发
		yield return new WaitForSeconds(DelayTime);//在指定的DelayTime秒後運行下一行（フレーム時避免Note多段時破綻的情況）
		
		GameDate.Perfect_P++;//Perfect+的數量增加
		GameDate.Combo++;//Combo的數量増加
		
		if(GameDate.MidiMode){//Midi Mode時
			StageData.HitMidiSE_Drag(HitObj);//Midi演奏
		}else{
			StageData.HitNoteSE_Drag(HitObj.ID);//演奏Note SE
		}
		StageData.HitNoteFX_Drag(3,HitObj);//触発Notefxを演奏
		HitObj.DelNote(3);//処理Note
		StageData.ComboSet(4);//設定Combo的顏色
		if(GameDate.ReadyEnd > 1){
			GameDate.CheckEndGame() ;//確認遊戲結束
		}
		
	}
	
	void OnTriggerEnter(Collider c){//進入碰撞範圍觸發函數
		if(GameDate.Pause == true)	return;//如果遊戲暫停則返回
		if(c.CompareTag("Note")){//如果是Note
			Note n = c.GetComponent<Note>();//獲取Note的脚本
			if(n.MyStatus == Note.Status.Normal && n.MyNoteType == NoteDate.NoteType.DragNote){//如果Note狀態為未觸發，且Note是Drag Note
				if(n.HitTime - NoteDelayTime < BadTime){	//如果在Bad時間內，檢查NoteがCheckArea內
					HitNote(n); //Note觸發
				}
			}
		}
	}
	
	/// <summary>
	/// Repeats each physics step while overlapping, so notes that were too early or paused get
	/// retried.
	/// </summary>
	void OnTriggerStay(Collider c){//進入碰撞範圍後的觸發功能
		if(GameDate.Pause == true)	return;//如果遊戲暫停則返回
		if(c.CompareTag("Note")){//如果是Note
			Note n = c.GetComponent<Note>();//獲取Note的脚本
			
			if(n.MyStatus == Note.Status.Normal && n.MyNoteType == NoteDate.NoteType.DragNote){//如果是Drag Note，狀態為未觸發
				if(n.HitTime - NoteDelayTime < BadTime){	//如果在Bad時間內，檢查Noteがcheckarea內
					HitNote(n); //Note觸發
				}
			}
		}
	}
}
