/*
 * Animates the role picture and background in the game scene, and keeps those animations in step
 * with the stage's pause, resume and retry events. When background animation is off, Start
 * destroys the animated objects and shows the simplified ones. Otherwise the handlers pause and
 * resume legacy Animation clips and iTween tweens. AnimationToSlowPlay and AnimationToFastPlay
 * tween the speed of ChangeAnimation, with iTween calling ChangeAnimationSet by name on each
 * update. Event handlers are subscribed only while the object is enabled, and only when background
 * animation is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class RolePicEvent : MonoBehaviour {

	public GameObject RolePic;
	private GameObject BottleObj;
	public GameObject[] BGAnimationObjs;
	public GameObject[] SimplifyObjs;
	public Animation[] RoleAnimation;
	public Tool_iTweenSet[] RoleiTweenSet;
	public Animation[] ChangeAnimation;
	
	public bool RoleMode = true;
	public float SlowPlaySpeed = 0.5f;
	public float FastPlaySpeed = 1f;

	/// <summary>
	/// Subscribes only when background animation is on, and OnDisable unsubscribes under the same
	/// check, so the two stay paired as long as GameDate.ShowBGAnimation does not change while the
	/// object is enabled.
	/// </summary>
	void OnEnable(){
		if(GameDate.ShowBGAnimation){
			StageData.PauseEvent += OnPauseEvent;
			StageData.ResumeEvent += OnResumeEvent;
			StageData.RetryEvent += OnRetryEvent;
		}
	}

	void OnDisable(){
		if(GameDate.ShowBGAnimation){
			StageData.PauseEvent -= OnPauseEvent;
			StageData.ResumeEvent -= OnResumeEvent;
			StageData.RetryEvent -= OnRetryEvent;
		}
	}

	// Use this for initialization
	void Start () {
		if(GameDate.NowScene == GameDate.SceneType.Game && !GameDate.ShowBGAnimation){
			if(BGAnimationObjs != null && BGAnimationObjs.Length > 0){
				foreach(GameObject BGAnimationObj in BGAnimationObjs){
					Destroy(BGAnimationObj);
				}
				// An empty array replaces the destroyed references, so the scaling loop below runs
				// zero times.
				BGAnimationObjs = new GameObject[0];
			}
			if(SimplifyObjs != null && SimplifyObjs.Length > 0){
				foreach(GameObject SimplifyObj in SimplifyObjs){
					SimplifyObj.SetActive(true);
				}
			}
		}
		if(ChangeAnimation != null && ChangeAnimation.Length > 0){
			ChangeAnimationSet(SlowPlaySpeed);
		}

		if(RoleMode && GameDate.NowScene == GameDate.SceneType.Game){
			if (RolePic != null){
				float now_w = Screen.width;
				float now_h = Screen.height;
				float ChangeRatio = now_w / now_h;
				// Scales linearly with the screen's aspect ratio: 4:3 (1.333) gives 0.75 and 16:9
				// (1.778) gives 0.75 + 0.25 * (0.444 / 0.444) = 1.0. Wider screens go above 1.
				RolePic.transform.localScale *= 0.75f + 0.25f * ((ChangeRatio - 4f/3f)/(4f/9f));

				foreach(GameObject BGAnimationObj in BGAnimationObjs){
					BGAnimationObj.transform.localScale *= 0.75f + 0.25f * ((ChangeRatio - 4f/3f)/(4f/9f));
				}
			}
		}
	}
	
	void OnPauseEvent(){
		if(GameDate.ShowBGAnimation){
			if(RoleAnimation != null){
				float nowTime = 0;
				// Reads each clip's time before Stop and writes it back afterwards, so the state
				// keeps its paused position for the Play in OnResumeEvent.
				foreach(Animation ani in RoleAnimation){
					nowTime = ani[ani.clip.name].time;
					ani.Stop();
					ani[ani.clip.name].time = nowTime;
				}
			}
			if(RoleiTweenSet != null){
				foreach(Tool_iTweenSet iTweenAni in RoleiTweenSet){
					iTween.Pause(iTweenAni.gameObject);
				}
			}
			// Pauses tweens on this object as well, including a speed tween started by
			// AnimationToSlowPlay or AnimationToFastPlay.
			iTween.Pause(gameObject);
		}
	}
	
	void OnResumeEvent(){
		if(GameDate.ShowBGAnimation){
			if(RoleAnimation != null){
				foreach(Animation ani in RoleAnimation){
					ani.Play();
				}
			}
			if(RoleiTweenSet != null){
				foreach(Tool_iTweenSet iTweenAni in RoleiTweenSet){
					iTween.Resume(iTweenAni.gameObject);
				}
			}
			iTween.Resume(gameObject);
		}
	}
	
	void OnRetryEvent(){
		if(GameDate.ShowBGAnimation){
			if(RoleAnimation != null){
				foreach(Animation ani in RoleAnimation){ani.Play();}
			}
			if(RoleiTweenSet != null){
				foreach(Tool_iTweenSet iTweenAni in RoleiTweenSet){
					// Retry resets the tween sets instead of resuming them, and the block below
					// puts the clip speed back to SlowPlaySpeed.
					iTweenAni.Reset();
				}
			}
			if(ChangeAnimation != null && ChangeAnimation.Length > 0){
				ChangeAnimationSet(SlowPlaySpeed);
			}
		}
	}

	public void AnimationToSlowPlay(float EaseTime){
		if(GameDate.ShowBGAnimation){
			// The tween starts from the first clip's current speed and ends at SlowPlaySpeed. The
			// "onupdate" string must keep matching ChangeAnimationSet's name, because iTween calls
			// it on this GameObject with the interpolated float.
			if(ChangeAnimation != null && ChangeAnimation.Length > 0)
				iTween.ValueTo(gameObject, 
					iTween.Hash("from", ChangeAnimation[0][ChangeAnimation[0].clip.name].speed, 
						"to", SlowPlaySpeed, "easetype", iTween.EaseType.linear, "time", EaseTime, "onupdate", "ChangeAnimationSet"));
		}
	}

	public void AnimationToFastPlay(float EaseTime){
		if(GameDate.ShowBGAnimation){
			if(ChangeAnimation != null && ChangeAnimation.Length > 0)
				iTween.ValueTo(gameObject, 
					iTween.Hash("from", ChangeAnimation[0][ChangeAnimation[0].clip.name].speed, 
						"to", FastPlaySpeed, "easetype", iTween.EaseType.linear, "time", EaseTime, "onupdate", "ChangeAnimationSet"));
		}
	}

	/// <summary>
	/// Applies one speed to every ChangeAnimation clip. It is called directly, and by iTween
	/// through its name.
	/// </summary>
	void ChangeAnimationSet(float TagSpeed){
		foreach(Animation ani in ChangeAnimation){
			ani[ani.clip.name].speed = TagSpeed;
		}
	}
}
