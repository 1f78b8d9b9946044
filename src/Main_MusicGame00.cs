#define RELEASE
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement; 


public class Main_MusicGame00: MonoBehaviour {

	new public  AudioSource    AudioBG;
	public 		AudioSource    NoteAudioBG;
	public 		AudioSource    Preview;

	public IOSSpectrum IOSAudioBG;
	public IOSSpectrum IOSNoteAudioBG;
	public IOSSpectrum IOSPreviewBG;

    public float NoteDelayTime = 0.998f;
	bool UseIOSMode = true;

	public GameObject Origin;
	public GameObject PicBg;

	UICombo         UI_Combo;
	
	public 	  GameObject    MainCamera;	
	public 	  Transform[]   CameraPath;

	bool       TimeModeEnd1,TimeModeEnd2,TimeModeEnd3;
	float      ReadyEndTime,QuietTime;
	float     PhaseTimerEarlyTime = 6;
	float      PhaseTimer;
	int        EndCalLength = 10;

	CreationNotes StageCreationNotes;

	public GameObject EndFX1,EndFX2,Gem,FailFX;
	public AudioClip  EndSE,FailSE;

	public GameObject UI_Ready;

	public AudioClip SE_Click;

	bool UI_wait;
	bool BugMessage;

	int AICount;

	/// <summary>
	/// 遊戲開始前初始化
	/// </summary>
	void Awake () {

		//連線初始
		GameDate.chapter = 0;
		GameDate.NowScene = GameDate.SceneType.Game;
		FindObject();

		//材料準備
		if(GameDate.SEClip1 == null)
		{
			GameDate.SEClip1 = (AudioClip)Resources.Load("Audio/SE_Tambourine_01");
			GameDate.SEClip2 = (AudioClip)Resources.Load("Audio/SE_Tambourine_01");
		}

		//清除上次遊玩紀錄
		StageData.Reset();

		UnitySingletonG<SEPlayerSystem>.Instance.AudioClipSet(false);

		//Note初始
		UnitySingletonG<StageData>.Instance.initial();


		UI_GameTop.Instance.TimePointReset();

		IOSAudioBG.PlayerID = -1;
		IOSNoteAudioBG.PlayerID = 0;
		IOSPreviewBG.PlayerID = 1;
	}
	void OnEnable () {


		GameDate.MidiMode = false;

		IOSAudioPlayerManager.OnFinishPlaying += IOSFinishPlaying;

		StageData.ComboClear                 += ComboClear;
		StageData._ComboSet                  += ComboSet;

		StageData.HitNoteSE                  += UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE;
		StageData.HitNoteSE_Drag             += UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE_Drag;
		StageData.RetryEvent += RetryEvent;
	}
	void OnDisable () {
		
		IOSAudioPlayerManager.OnFinishPlaying -= IOSFinishPlaying;
		
		StageData.ComboClear                 -= ComboClear;
		StageData._ComboSet                  -= ComboSet;
		
		StageData.HitNoteSE                  -= UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE;
		StageData.HitNoteSE_Drag             -= UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE_Drag;
		StageData.RetryEvent -= RetryEvent;
	}
	
	//遊戲暫停自動化
	void OnApplicationPause( bool pauseStatus ){	
		if(pauseStatus && !GameDate.Pause && GameDate.StageStatu == GameDate.StageStatus.Playing && !UI_wait)
		{
			GameDate.Pause = true;
			
			StartCoroutine(Pause());
		}
	}
	
	void FindObject(){

		UI_Combo     = FindObjectOfType<UICombo>();

		StageCreationNotes = FindObjectOfType<CreationNotes>();
	}
	
	// Use this for initialization
	void Start () {

		PauseOption.Instance.Bnt_Resume.OnBntMouseDown += OnBntMouseDown_Resume;		
		PauseOption.Instance.Bnt_Retry.OnBntMouseDown  += OnBntMouseDown_Retry;
		PauseOption.Instance.Bnt_Quit.OnBntMouseDown   += OnBntMouseDown_Quit;	

		iTween.ValueTo(this.gameObject,iTween.Hash("from",PicBg.GetComponent<Renderer>().material.GetColor("_TintColor"),
		                                           "to",new Color(0.8f,0.8f,0.8f,1),
		                                           "time",1,
		                                           "looptype",iTween.LoopType.pingPong,
		                                           "easetype",iTween.EaseType.easeInOutSine,
		                                           "onupdate","ColorSetUpdate"));	
		
		UI_GameTop.Instance.TimeIconSet();

		//連續節奏創製模式檢查
		StageCreationNotes.CreationModeCheck();
		AudioInitial();
	}
	
	// Update is called once per frame
	void Update () {

		//暫停
		if(Input.GetMouseButtonDown(0)){
			if(Input.mousePosition.y > Screen.height * 5/6 && GameDate.StageStatu == GameDate.StageStatus.Playing && !UI_wait)
			{
				if(!GameDate.Pause){
					StartCoroutine(Pause());
				}
				else if(Input.mousePosition.x >  Screen.width * 2/3)
				{
					BugMessage = !BugMessage;
				}
				else{
					StartCoroutine(Resume());
				}
			}
		}

		switch(StageCreationNotes.creationMode)
		{
		default : break;
		case CreationNotes.CreationMode.PreviewList:GamePhase_Advance();break;
		case CreationNotes.CreationMode.List:break;
		}

		//遊戲進行
		if(!GameDate.Pause){

			PhaseTimer += Time.deltaTime;
			
			switch(StageCreationNotes.creationMode)
			{
			default : break;
			case CreationNotes.CreationMode.PreviewList:
				GameAI();
				GamePhase();
			break;
			case CreationNotes.CreationMode.List:
				GamePhase_List();
			break;
			}
		}
	}

	void GameAI(){

		if(Time.time >= AICount * 20)
		{
			AICount ++;

			int seed = Random.Range(0,5);

			float s_dg = StageCreationNotes.DatumAngle + Random.Range(-60,60);
			s_dg = Mathf.Clamp(s_dg,120,240);

			switch(seed)
			{
			case 0:
				if(Random.Range(0.0f,1.0f) >= 0.5f)
					StageCreationNotes.MyAIType = CreationNotes.AIType.Add;
				else
					StageCreationNotes.MyAIType = CreationNotes.AIType.Min;

				StageCreationNotes.DatumAngle = s_dg;
			break;
			case 1:
				StageCreationNotes.MyAIType = CreationNotes.AIType.Random_3Line;
				StageCreationNotes.DatumAngle = s_dg;
			break;
			case 2:
				StageCreationNotes.MyAIType = CreationNotes.AIType.Sin;	

				StageCreationNotes.DatumAngle = s_dg;
			break;
			case 3:
				StageCreationNotes.MyAIType = CreationNotes.AIType.Random;
				StageCreationNotes.DatumAngle = s_dg;
			break;
			case 4:
				StageCreationNotes.MyAIType = CreationNotes.AIType.Sin;	
				
				StageCreationNotes.DatumAngle = s_dg;
			break;
			}
		}
	}

	void GamePhase(){

		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
		{
			if(GameDate.TimeMode && IOSAudioBG.CurrentTime >= GameDate.TimeModeLength && !TimeModeEnd3 && GameDate.AllHitNote == GameDate.NoteTotal)
			{	
				StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0,2));
				TimeModeEnd3 = true;
			}
		}
		else if(GameDate.TimeMode && AudioBG.time >= GameDate.TimeModeLength && !TimeModeEnd3 && GameDate.AllHitNote == GameDate.NoteTotal)
		{	
			iTween.AudioTo(AudioBG.gameObject,0,1,2);
			TimeModeEnd3 = true;
		}
		
		
		if(PhaseTimer >= ReadyEndTime - EndCalLength)
		{
			switch(GameDate.StageStatu)
			{
			default : break;
			case GameDate.StageStatus.Playing :

				if(PhaseTimer >= GameDate.SongLength + NoteDelayTime + PhaseTimerEarlyTime + 1)
				{
					if(GameDate.AllHitNote == GameDate.NoteTotal)
					{
						Debug.Log(PhaseTimer.ToString() + ":"+ GameDate.SongLength);
						Debug.Log ("強制結束");
						GameDate.StageStatu = GameDate.StageStatus.End;
						StageData.OnGameEndEvent(1);
						StartCoroutine(ToResult(-2));
					}
				}
				else if(GameDate.ReadyEnd == 1 || GameDate.ReadyEnd == 0)
					GameDate.ReadyEnd = 2;
				else if(GameDate.ReadyEnd == 2 && PhaseTimer >= ReadyEndTime)
				{
					if(GameDate.NoteList[GameDate.NoteList.Count-1] <= ReadyEndTime-EndCalLength+1)
					{
						if(UseIOSMode && Application.platform == RuntimePlatform.IPhonePlayer)
							StageCreationNotes.ListAddEnemy(2,EndCalLength,IOSAudioBG.CurrentTime + NoteDelayTime);
						else
							StageCreationNotes.ListAddEnemy(2,EndCalLength,AudioBG.time + NoteDelayTime);
						Debug.Log ("強制加游標");
					}
					GameDate.ReadyEnd = 3;
				}
			break;
			case GameDate.StageStatus.FullComboClear :
			case GameDate.StageStatus.PerfectClear :
				GameDate.StageStatu = GameDate.StageStatus.End;
				Debug.Log ("PerfectEND");

				StartCoroutine(PlayEndFX());
				StageData.OnGameEndEvent(2);

				ComboEnd();
				StartCoroutine(ToResult(-3));
			break;
			case GameDate.StageStatus.Fail :
				GameDate.StageStatu = GameDate.StageStatus.End;
				Debug.Log ("FailEND");
                FailFX.SetActive(true);
				StageData.OnGameEndEvent(0);

				StartCoroutine(ToResult(-1));
			break;
			case GameDate.StageStatus.GoodClear :
				GameDate.StageStatu = GameDate.StageStatus.End;
				Debug.Log ("GoodEND");
				StageData.OnGameEndEvent(1);

				StartCoroutine(ToResult(-2));
			break;
			}


		}

		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
		{
			if(IOSAudioBG.Playing)
				UI_GameTop.Instance.TimePointUpdate(false);
		}
		else if(AudioBG.clip != null && AudioBG.isPlaying)
			UI_GameTop.Instance.TimePointUpdate(false);
	}
	
	void GamePhase_List(){
		
		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
		{
			if(GameDate.TimeMode && IOSAudioBG.CurrentTime >= GameDate.TimeModeLength && !TimeModeEnd3 && GameDate.AllHitNote == GameDate.NoteTotal)
			{	
				StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0,2));
				TimeModeEnd3 = true;
			}
		}
		else if(GameDate.TimeMode && AudioBG.time >= GameDate.TimeModeLength && !TimeModeEnd3 && GameDate.AllHitNote == GameDate.NoteTotal)
		{	
			iTween.AudioTo(AudioBG.gameObject,0,1,2);
			TimeModeEnd3 = true;
		}
		
		switch(GameDate.StageStatu)
		{
		default : break;
		case GameDate.StageStatus.Playing :
			if(PhaseTimer >= ReadyEndTime - EndCalLength && GameDate.ReadyEnd < 2)
				GameDate.ReadyEnd = 2;
			break;
		case GameDate.StageStatus.FullComboClear :
		case GameDate.StageStatus.PerfectClear :
			GameDate.StageStatu = GameDate.StageStatus.End;
			Debug.Log ("PerfectEND");
			
			StartCoroutine(PlayEndFX());
			
			ComboEnd();

			StageData.OnGameEndEvent(2);

			StartCoroutine(ToResult(-3));
			break;
		case GameDate.StageStatus.Fail :
			GameDate.StageStatu = GameDate.StageStatus.End;
			Debug.Log ("FailEND");
			FailFX.SetActive(true);
			StageData.OnGameEndEvent(0);

			StartCoroutine(ToResult(-1));
			break;
		case GameDate.StageStatus.GoodClear :
			GameDate.StageStatu = GameDate.StageStatus.End;
			Debug.Log ("GoodEND");
			StageData.OnGameEndEvent(1);

			StartCoroutine(ToResult(-2));
			break;
		}

		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
		{
			if(IOSAudioBG.Playing)
				UI_GameTop.Instance.TimePointUpdate(false);
		}
		else if(AudioBG.clip != null && AudioBG.isPlaying)
			UI_GameTop.Instance.TimePointUpdate(false);
	}

	void GamePhase_Advance(){

		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
		{
			if(GameDate.TimeMode)
			{
				if(IOSNoteAudioBG.CurrentTime >= GameDate.TimeModeLength && !TimeModeEnd2)
				{	
					TimeModeEnd2 = true;
					
					IOSNoteAudioBG.Stop();
				}
				else if(IOSPreviewBG.CurrentTime  >= GameDate.TimeModeLength && !TimeModeEnd1)
				{
					TimeModeEnd1 = true;

					ReadyEndTime = IOSPreviewBG.CalEndTime();
					StageCreationNotes.ReadyEndTime = ReadyEndTime;
					GameDate.ReadyEnd = 1;
					IOSPreviewBG.Stop();
				}
			}
			else if(!IOSPreviewBG.Playing && PhaseTimer > 20 && GameDate.ReadyEnd == 0)
			{
				ReadyEndTime = IOSPreviewBG.CalEndTime();
				QuietTime = IOSPreviewBG.QuietTime;
				StageCreationNotes.ReadyEndTime = ReadyEndTime;
				GameDate.ReadyEnd = 1;
				
				if(GameDate.UseBasicSong)
				{
					if(GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0)
						GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime = ReadyEndTime;
					if(GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0)
						GameDate.BasicSongDates[GameDate.SongID].QuietTime = IOSPreviewBG.QuietTime;
				}
				else
				{
					if(GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0)
						GameDate.SongDates[GameDate.SongID].ReadyEndTime = ReadyEndTime;
					if(GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
						GameDate.SongDates[GameDate.SongID].QuietTime = IOSPreviewBG.QuietTime;
				}
			}
		}
		else if(GameDate.TimeMode)
		{
			if(NoteAudioBG.time >= GameDate.TimeModeLength && !TimeModeEnd2)
			{	
				TimeModeEnd2 = true;
				
				NoteAudioBG.Stop();
			}
			else if(Preview.time  >= GameDate.TimeModeLength && !TimeModeEnd1)
			{
				TimeModeEnd1 = true;
			
				ReadyEndTime = Preview.GetComponent<SpectrumPreview>().CalEndTime();
				StageCreationNotes.ReadyEndTime = ReadyEndTime;
				GameDate.ReadyEnd = 1;
				Preview.Stop();
			}
		}
		else if(!Preview.isPlaying && PhaseTimer > 20 && GameDate.ReadyEnd == 0) 
		{
			ReadyEndTime = Preview.GetComponent<SpectrumPreview>().CalEndTime();
			QuietTime = Preview.GetComponent<SpectrumPreview>().QuietTime;
			StageCreationNotes.ReadyEndTime = ReadyEndTime;
			GameDate.ReadyEnd = 1;

			if(GameDate.UseBasicSong)
			{
				if(GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0)
					GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime = ReadyEndTime;
				if(GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0)
					GameDate.BasicSongDates[GameDate.SongID].QuietTime = Preview.GetComponent<SpectrumPreview>().QuietTime;
			}
			else
			{
				if(GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0)
					GameDate.SongDates[GameDate.SongID].ReadyEndTime = ReadyEndTime;
				if(GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
					GameDate.SongDates[GameDate.SongID].QuietTime = Preview.GetComponent<SpectrumPreview>().QuietTime;
			}
		}
	}
    #region 聲音相關

	//取得音效
	void AudioInitial(){
		
        AudioBG.volume = GameDate.BGVolume;

		switch(Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:

			if(GameDate.UseBasicSong)
			{
				if(GameDate.AudioBGClip != null)
				{
					AudioBG.clip = GameDate.AudioBGClip;
					
					switch(StageCreationNotes.creationMode)
					{
						case CreationNotes.CreationMode.PreviewList:
							NoteAudioBG.clip = GameDate.AudioBGClip;
							
							if(GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0)
							{
								Preview.clip =  GameDate.AudioBGClip;
							}
							else
							{
								ReadyEndTime = GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime;
								QuietTime = GameDate.BasicSongDates[GameDate.SongID].QuietTime;
								StageCreationNotes.ReadyEndTime = ReadyEndTime;
								GameDate.ReadyEnd = 1;
								Preview.clip = null;
							}
							
						break;
						default:
							NoteAudioBG.clip = null;
							Preview.clip = null;
						break;
					}
				}
				
				UseIOSMode = false;
				StageCreationNotes.UseIOSMode = this.UseIOSMode;
				StageCreationNotes.DiffInit();
				StartCoroutine(UI_In());
			}
			else if(!System.IO.File.Exists(Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000")+ ".wav"))
			{
				StartCoroutine(UI_In());
				UseIOSMode = false;
				StageCreationNotes.UseIOSMode = this.UseIOSMode;
				StageCreationNotes.DiffInit();
				Debug.Log("UseIOSMode:false");
			}
			else StartCoroutine(LoadAudio_IOS());
			break;
		default:
			if(GameDate.AudioBGClip != null)
			{
				AudioBG.clip = GameDate.AudioBGClip;
				
				switch(StageCreationNotes.creationMode)
				{
					case CreationNotes.CreationMode.PreviewList:
						NoteAudioBG.clip = GameDate.AudioBGClip;
						if(GameDate.UseBasicSong)
						{
							if(GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0)
							{
								Preview.clip =  GameDate.AudioBGClip;
							}
							else
							{
								ReadyEndTime = GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime;
								QuietTime = GameDate.BasicSongDates[GameDate.SongID].QuietTime;
								StageCreationNotes.ReadyEndTime = ReadyEndTime;
								GameDate.ReadyEnd = 1;
								Preview.clip = null;
							}
						}
						else if(GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
						{
							Preview.clip =  GameDate.AudioBGClip;
						}
						else
						{
							ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
							QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
							StageCreationNotes.ReadyEndTime = ReadyEndTime;
							GameDate.ReadyEnd = 1;
							Preview.clip = null;
						}
						
						break;
					default:
						NoteAudioBG.clip = null;
						Preview.clip = null;
						break;
				}
			}

			UseIOSMode = false;
			StageCreationNotes.UseIOSMode = false;
			StageCreationNotes.DiffInit();
			StartCoroutine(UI_In());
			break;
		case RuntimePlatform.Android:
			if(GameDate.UseBasicSong)
			{
				if(GameDate.AudioBGClip != null)
				{
					AudioBG.clip = GameDate.AudioBGClip;
					
					switch(StageCreationNotes.creationMode)
					{
						case CreationNotes.CreationMode.PreviewList:
							NoteAudioBG.clip = GameDate.AudioBGClip;
							
							if(GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0)
							{
								Preview.clip =  GameDate.AudioBGClip;
							}
							else
							{
								ReadyEndTime = GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime;
								QuietTime = GameDate.BasicSongDates[GameDate.SongID].QuietTime;
								StageCreationNotes.ReadyEndTime = ReadyEndTime;
								GameDate.ReadyEnd = 1;
								Preview.clip = null;
							}
							
							break;
						default:
							NoteAudioBG.clip = null;
							Preview.clip = null;
							break;
					}
				}
				
				UseIOSMode = false;
				StageCreationNotes.UseIOSMode = false;
				StageCreationNotes.DiffInit();
				StartCoroutine(UI_In());
			}
			else if(!System.IO.File.Exists(GameDate.AudioPath))
			{
				UseIOSMode = false;
				StageCreationNotes.UseIOSMode = false;
				StageCreationNotes.DiffInit();
				StartCoroutine(UI_In());
				Debug.Log("擋案不存在");
			}
			else StartCoroutine(LoadAudio_Android());
			break;
		}
	}
	
	IEnumerator LoadAudio_IOS()
	{	
		string vSongPath  = Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000")+ ".wav";

		
		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
		{
			if(!System.IO.File.Exists(vSongPath))
			{
				UseIOSMode = false;
				Debug.Log("UseIOSMode:false");
			}
			else
			{
				IOSAudioPlayerManager._InputSongPath(vSongPath);
				
				IOSAudioPlayerManager._SetVolume(GameDate.BGVolume);
				
				switch(StageCreationNotes.creationMode)
				{
					case CreationNotes.CreationMode.PreviewList:
						IOSAudioPlayerManager._InputSongPath(vSongPath,0);
						IOSAudioPlayerManager._SetVolume(0,0);
						
						if(GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
						{
							IOSAudioPlayerManager._InputSongPath(vSongPath,1);
							
							IOSAudioPlayerManager._SetVolume(0,1);
							IOSAudioPlayerManager._SetRate(2,1);
						}
						else
						{
							ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
							QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
							StageCreationNotes.ReadyEndTime = ReadyEndTime;
							GameDate.ReadyEnd = 1;
						}
						
						break;
					default:
						
						break;
				}
				
				Debug.Log("UseIOSMode:true");
			}
		}
		else
		{
			Debug.Log("Usewww");
			WWW IOSwww = new WWW("file://" + vSongPath);
			yield return IOSwww;
			
			if(!string.IsNullOrEmpty(IOSwww.error) || IOSwww.bytesDownloaded <= 0)
				Debug.Log(IOSwww.error);
			else if(IOSwww.GetAudioClip(false,true) !=  null)
			{
				AudioClip vAudioClip = IOSwww.GetAudioClip(false,true);
				AudioBG.clip = vAudioClip;
				yield return vAudioClip;
				
				switch(StageCreationNotes.creationMode)
				{
					case CreationNotes.CreationMode.PreviewList:
						vAudioClip = IOSwww.GetAudioClip(false,true);
						NoteAudioBG.clip = vAudioClip;
						yield return vAudioClip;
						
						if(GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
						{
							vAudioClip = IOSwww.GetAudioClip(false,true);
							Preview.clip = vAudioClip;
							yield return vAudioClip;
						}
						else
						{
							ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
							QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
							StageCreationNotes.ReadyEndTime = ReadyEndTime;
							GameDate.ReadyEnd = 1;
							Preview.clip = null;
						}
						
						break;
					default:
						NoteAudioBG.clip = null;
						Preview.clip = null;
						break;
				}
			}
			else Debug.Log ("Loading error");
		}
		
		StageCreationNotes.UseIOSMode = this.UseIOSMode;
		StageCreationNotes.DiffInit();

		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
			StartCoroutine(UI_In_IOS());
		else StartCoroutine(UI_In());
	}
	
	IEnumerator LoadAudio_Android()
	{
		WWW Androidwww = new WWW("file://" + GameDate.AudioPath);
		yield return Androidwww;
		
		if(!string.IsNullOrEmpty(Androidwww.error) || Androidwww.bytesDownloaded <= 0)
			Debug.Log(Androidwww.error);

		else if(Androidwww.GetAudioClip(false,true) !=  null)
		{
			AudioClip vAudioClip = Androidwww.GetAudioClip(false,true);
			AudioBG.clip = vAudioClip;
			yield return vAudioClip;

			GameDate.AudioBGClip = Androidwww.GetAudioClip(false,true);

			switch(StageCreationNotes.creationMode)
			{
				case CreationNotes.CreationMode.PreviewList:
					vAudioClip = Androidwww.GetAudioClip(false,true);
					NoteAudioBG.clip = vAudioClip;
					yield return vAudioClip;
					
					if(GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
					{
						Androidwww = new WWW("file://" + GameDate.AudioPath);
						yield return Androidwww;
						yield return new WaitForSeconds(0.2f);

						vAudioClip = Androidwww.GetAudioClip(false,true);
						Preview.clip = vAudioClip;
						yield return vAudioClip;
					}
					else
					{
						ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
						QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
						StageCreationNotes.ReadyEndTime = ReadyEndTime;
						GameDate.ReadyEnd = 1;
						Preview.clip = null;
					}
					yield return new WaitForSeconds(0.2f);

				break;
				default:
					NoteAudioBG.clip = null;
					Preview.clip = null;
					break;
			}
		}
		else Debug.Log ("Loading error");

		UseIOSMode = false;
		StageCreationNotes.UseIOSMode = this.UseIOSMode;
		StageCreationNotes.DiffInit();
		StartCoroutine(UI_In());
	}
   #endregion


	void CameraIn(){

		MainCamera.transform.position = CameraPath[0].transform.position;		
		MainCamera.transform.rotation = CameraPath[0].transform.rotation;			
		
		float screenScale = (float)Screen.width / (float)Screen.height;
		
		if(screenScale > 1.7f)
		{
			iTween.MoveTo(MainCamera,iTween.Hash("position",CameraPath[1].transform,
			                                     "time",1.2f,
			                                     "easetype",iTween.EaseType.easeInSine));
			
			iTween.RotateTo(MainCamera,iTween.Hash("rotation",CameraPath[1].transform,
			                                       "time",1.2f,
			                                       "easetype",iTween.EaseType.easeInSine));	
		}
		else if(screenScale > 1.55f)
		{
			iTween.MoveTo(MainCamera,iTween.Hash("position",CameraPath[2].transform,
			                                     "time",1.2f,
			                                     "easetype",iTween.EaseType.easeInSine));
			
			iTween.RotateTo(MainCamera,iTween.Hash("rotation",CameraPath[2].transform,
			                                       "time",1.2f,
			                                       "easetype",iTween.EaseType.easeInSine));		
		}
		else if(screenScale > 1.4f)
		{
			iTween.MoveTo(MainCamera,iTween.Hash("position",CameraPath[3].transform,
			                                     "time",1.2f,
			                                     "easetype",iTween.EaseType.easeInSine));
			
			iTween.RotateTo(MainCamera,iTween.Hash("rotation",CameraPath[3].transform,
			                                       "time",1.2f,
			                                       "easetype",iTween.EaseType.easeInSine));		
		}
		else
		{
			iTween.MoveTo(MainCamera,iTween.Hash("position",CameraPath[4].transform,
			                                     "time",1.2f,
			                                     "easetype",iTween.EaseType.easeInSine));
			
			iTween.RotateTo(MainCamera,iTween.Hash("rotation",CameraPath[4].transform,
			                                       "time",1.2f,
			                                       "easetype",iTween.EaseType.easeInSine));		
		}
	}

	void UIInitial(){
		
		#if RELEASE
		PicBg.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load("Texture/Role/Pic_Sce2_RolePicB"+ GameDate.Stage);
		#endif

        if (GameDate.AudioName != null)
        {
            UI_GameTop.Instance.SongSet();
        }
		UI_GameTop.Instance.ShowInitialSet();

		UI_GameTop.Instance.PauseEvent = OnPauseEvent;   // 暫停按鈕設定

		//遊戲內
		if(GameDate.stageType == GameDate.StageType.Event || GameDate.stageType == GameDate.StageType.SuiteMode)
			PauseOption.Instance.RetryClose();
	}

	IEnumerator UI_In(){
	
		if(AudioBG.clip == null)
		{
			OnBntMouseDown_Quit(0, null);
			yield break;
		}
		IOSAudioOff();

		UIInitial();

		if(StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
		{
			if(GameDate.ReadyEnd == 0)
				Preview.Play();
			
			if(GameDate.TimeMode){
				
				GameDate.SongLength  = GameDate.TimeModeLength;
				ReadyEndTime         = GameDate.SongLength - 3;
				StageCreationNotes.ReadyEndTime = this.ReadyEndTime;
				QuietTime            = GameDate.SongLength;
			}
			else 
			{
				GameDate.SongLength  = AudioBG.clip.length;
				
				if(GameDate.ReadyEnd == 0)
				{
					ReadyEndTime     = GameDate.SongLength - 3;
					StageCreationNotes.ReadyEndTime     = this.ReadyEndTime;
				}
			}
		}
		else if(GameDate.TimeMode)
		{
			GameDate.SongLength  = GameDate.TimeModeLength;
			ReadyEndTime         = GameDate.SongLength - 3;
			StageCreationNotes.ReadyEndTime = this.ReadyEndTime;
			QuietTime            = GameDate.SongLength;
		}
		else 
		{
			if(GameDate.AudioBGClip != null)
				GameDate.SongLength  = GameDate.AudioBGClip.length;
			else	GameDate.SongLength  = AudioBG.clip.length;

			ReadyEndTime         = GameDate.NoteList[GameDate.NoteList.Count-1] - 3;
			StageCreationNotes.ReadyEndTime     = this.ReadyEndTime;
			QuietTime            = GameDate.NoteList[GameDate.NoteList.Count-1] + 1;
		}
					
		GameDate.Pause = false;
		
		float RTime1 = Time.realtimeSinceStartup;
			float EarlyLength; //不分平台延遲
			if(GameDate.stageType == GameDate.StageType.Event)
			{
				EarlyLength = 10.4f + NoteDelayTime;
				StageCreationNotes.PhaseTimer = -(EarlyLength);
			}
			else
			{
				EarlyLength = 5.9f + NoteDelayTime;
				StageCreationNotes.PhaseTimer =  -(EarlyLength);
			}
			
			if(StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
				NoteAudioBG.Play();
			
			yield return new WaitForSeconds(2);
			
			UILoadPage.Instance.CloseLoadPage(1.3f);
			
			CameraIn();
			yield return new WaitForSeconds(1);
			
			yield return new WaitForSeconds(0.9f);
			UI_GameTop.Instance.Show();
			StartCoroutine(ShowReady());
			
			yield return new WaitForSeconds(2);
			
			//不知道為啥PhaseTimer和NoteDelayTime要一起扣
			yield return new WaitForSeconds(NoteDelayTime);

            UI_GameTop.Instance.TimePointStart(0);
			AudioBG.Play ();
		
			GameDate.StageStatu = GameDate.StageStatus.Playing;
			StageCreationNotes.PhaseTimer -= (Time.realtimeSinceStartup - RTime1 - EarlyLength);
	}

	/// <summary>
	/// ios主入口
	/// </summary>
	/// <returns>The in.</returns>
	IEnumerator UI_In_IOS(){

		UnityAudioOff();

		UIInitial();
		
		if(StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
		{
			if(GameDate.ReadyEnd == 0)
				IOSPreviewBG.Play();
			
			if(GameDate.TimeMode){
				
				GameDate.SongLength  = GameDate.TimeModeLength;
				ReadyEndTime         = GameDate.SongLength - 3;
				StageCreationNotes.ReadyEndTime = this.ReadyEndTime;
				QuietTime            = GameDate.SongLength;
			}
			else 
			{
				GameDate.SongLength  = IOSAudioPlayerManager._duration();
				
				if(GameDate.ReadyEnd == 0)
				{
					ReadyEndTime     = GameDate.SongLength - 3;
					StageCreationNotes.ReadyEndTime     = this.ReadyEndTime;
				}
			}
		}
		else if(GameDate.TimeMode)
		{
			GameDate.SongLength  = GameDate.TimeModeLength;
			ReadyEndTime         = GameDate.SongLength - 3;
			StageCreationNotes.ReadyEndTime = this.ReadyEndTime;
			QuietTime            = GameDate.SongLength;
		}
		else 
		{
			GameDate.SongLength  = IOSAudioPlayerManager._duration();
			ReadyEndTime         = GameDate.NoteList[GameDate.NoteList.Count-1] - 3;
			StageCreationNotes.ReadyEndTime     = this.ReadyEndTime;
			QuietTime            = GameDate.NoteList[GameDate.NoteList.Count-1] + 1;
		}
		
		GameDate.Pause = false;

		float RTime1 = Time.realtimeSinceStartup;
		float EarlyLength; //不分平台延遲
		if(GameDate.stageType == GameDate.StageType.Event)
		{
			EarlyLength = 10.4f + NoteDelayTime;
			StageCreationNotes.PhaseTimer = -(EarlyLength);
		}
		else
		{
			EarlyLength = 5.9f + NoteDelayTime;
			StageCreationNotes.PhaseTimer =  -(EarlyLength);
		}
			
		if(StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
			IOSNoteAudioBG.Play();
		
		yield return new WaitForSeconds(2);
		
		UILoadPage.Instance.CloseLoadPage(1.3f);
		
		CameraIn();
		yield return new WaitForSeconds(1);
		
		yield return new WaitForSeconds(0.9f);
		UI_GameTop.Instance.Show();
		StartCoroutine(ShowReady());
		
		yield return new WaitForSeconds(2);
		
		//不知道為啥PhaseTimer和NoteDelayTime要一起扣
		yield return new WaitForSeconds(NoteDelayTime);

        UI_GameTop.Instance.TimePointStart(0);
        IOSAudioBG.Play();
		
		GameDate.StageStatu = GameDate.StageStatus.Playing;
		StageCreationNotes.PhaseTimer -= (Time.realtimeSinceStartup - RTime1 - EarlyLength);
	}
	IEnumerator Pause(){

		UI_GameTop.Instance.PlayPause();
		
		GameDate.Pause = true;
		
		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
			IOSAudioBG.Pause();
		else AudioBG.Pause();
		
		PauseOption.Instance.Show();
		
		UI_wait = true;
		yield return new WaitForSeconds(0.7f);
		UI_wait = false;
	}
	
	IEnumerator Resume(){

		UI_wait = true;
		UI_GameTop.Instance.PlayResume();
		
		PauseOption.Instance.Close();
		
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(ShowReady());
		yield return new WaitForSeconds(2);
		
		UI_wait = false;
		
		GameDate.Pause = false;

		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
		{
			IOSAudioBG.Play();
		}
		else AudioBG.Play();
	}
	
	IEnumerator Retry(){

		UI_GameTop.Instance.TimePointOut();
		UI_GameTop.Instance.PlayResume();
		
		PauseOption.Instance.Close();
		
		yield return new WaitForSeconds(0.6f);
		
		if(StageCreationNotes.UseLockPos)
			StageCreationNotes.CloseAllLockStartFXClose();

		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
		{
			IOSAudioBG.Stop();

			switch(StageCreationNotes.creationMode)
			{
			case CreationNotes.CreationMode.PreviewList:
				if(IOSNoteAudioBG.isPlaying())
					IOSNoteAudioBG.Pause();
				else IOSNoteAudioBG.CurrentTime = 0;
				break;
			}
		}
		else
		{
			AudioBG.Pause();
			AudioBG.time = 0;

			switch(StageCreationNotes.creationMode)
			{
			case CreationNotes.CreationMode.PreviewList:
				if(NoteAudioBG.time > 0)
				{
					NoteAudioBG.Pause();
				}
				break;
			}
		}


		UILoadPage.Instance.BlackPageFadeIn(0.5f);
		
		yield return new WaitForSeconds(0.6f);

		while(UnitySingletonG<StageData>.Instance.ActiveNoteList.Count > 0)
		{
			UnitySingletonG<StageData>.Instance.ActiveNoteList[0].DelNote(-1);
		}

		PhaseTimer = 0;

		AICount = 0;
		
		GameDate.StageRetry();
		StageCreationNotes._Reset();
		
		UILoadPage.Instance.BlackPageFadeOut(0.5f);
		
		StageData.OnRetryEvent();
		
		yield return new WaitForSeconds(1);
		
		UI_GameTop.Instance.TimePointReset();
		
		GameDate.Pause = false;
		
		float RTime1 = Time.realtimeSinceStartup;
		PhaseTimerEarlyTime = 2f;
		float EarlyLength = 2 + NoteDelayTime;
		
		StartCoroutine(ShowReady());
		yield return new WaitForSeconds(2);
		
		yield return new WaitForSeconds(NoteDelayTime);
		
		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
		{
			switch(StageCreationNotes.creationMode)
			{
			case CreationNotes.CreationMode.PreviewList:
				if(IOSNoteAudioBG.CurrentTime > 0)
					IOSNoteAudioBG.Play();
				break;
			}

			IOSAudioBG.Play();
		}
		else
		{
			switch(StageCreationNotes.creationMode)
			{
			case CreationNotes.CreationMode.PreviewList:
				if(NoteAudioBG.time > 0)
					NoteAudioBG.Play();
				break;
			}

			AudioBG.Play();
		}

		
		GameDate.StageStatu = GameDate.StageStatus.Playing;
		StageCreationNotes.PhaseTimer -= (Time.realtimeSinceStartup - RTime1 - EarlyLength);
	}
	
	IEnumerator ToSelectSongs(){

		StageCreationNotes.enabled = false;

		PauseOption.Instance.Close();

		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
			StartCoroutine(IOSAudioPlayerManager.VolumeTo(0,1,0));
		else iTween.AudioTo(AudioBG.gameObject,0,1,1);
		
		UILoadPage.Instance.ShowLoadPage(1);
		
		UI_GameTop.Instance.Close();
		
		yield return new WaitForSeconds(1);
		
		GameDate.StageReset();

		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
			IOSAudioPlayerManager._CloseAllAudioPlayer();

		SceneManager.LoadScene("SelectSong");
	}

	IEnumerator ToSelectStage(){

		StageCreationNotes.enabled = false;

		PauseOption.Instance.Close();
		
		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
			StartCoroutine(IOSAudioPlayerManager.VolumeTo(0,1,0));
		else iTween.AudioTo(AudioBG.gameObject,0,1,1);
		
		UILoadPage.Instance.ShowLoadPage(1);
		
		UI_GameTop.Instance.Close();
		
		yield return new WaitForSeconds(1);
		
		GameDate.StageReset();
		
		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
			IOSAudioPlayerManager._CloseAllAudioPlayer();
		
		GameDate.ToChapter();
	}

	IEnumerator ToResult(float WaitTime){

		UI_GameTop.Instance.TimePointOut();

		StageCreationNotes.enabled = false;

		if(StageCreationNotes.UseLockPos)
			StageCreationNotes.CloseAllLockStartFXClose();

		float AudioTime = 0;
		float TimeMax = 0;

		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
		{
			if(IOSAudioBG.isPlaying())
				AudioTime = IOSAudioBG.CurrentTime;
			else AudioTime = IOSAudioPlayerManager._duration();

			TimeMax = IOSAudioPlayerManager._duration();
		}
		else
		{
			if(AudioBG.isPlaying)
				AudioTime = AudioBG.time;
			else AudioTime = AudioBG.clip.length;
			
			TimeMax = AudioBG.clip.length;
		}

		if(WaitTime == -3)          //全留要等
		{
			WaitTime = Mathf.Clamp(QuietTime + 1,0,TimeMax) - AudioTime;
			WaitTime = Mathf.Clamp(WaitTime,2,7);
		}
		else if(WaitTime == -2)
		{
			WaitTime = Mathf.Clamp(QuietTime,0,TimeMax) - AudioTime;
			WaitTime = Mathf.Clamp(WaitTime,1,7);
		}
		else if(WaitTime == -1)
		{
			GetComponent<AudioSource>().PlayOneShot(FailSE);
			WaitTime = Mathf.Clamp(QuietTime,0,TimeMax) - AudioTime;
			WaitTime = Mathf.Clamp(WaitTime,1,7);
		}
		else WaitTime = Mathf.Clamp(WaitTime,0,10);

		if(GameDate.TimeMode)
			WaitTime = Mathf.Clamp(WaitTime,2,WaitTime);

		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
			StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0,WaitTime + 1));
		else  iTween.AudioTo(AudioBG.gameObject,0,1,WaitTime + 1);

		yield return new WaitForSeconds(WaitTime);
		
		UILoadPage.Instance.BlackPageFadeIn(1);
		
		UI_GameTop.Instance.Close();
		
		yield return new WaitForSeconds(1);
		
		if(Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)//重複(後台關閉有問題)
		{
			IOSAudioPlayerManager._Stop();
			IOSAudioPlayerManager._CloseAllAudioPlayer();
		}
		
		SceneManager.LoadScene("Result");	
	}
	
	IEnumerator ShowReady(){

		UI_Ready.SetActive(true);

		yield return new WaitForSeconds(1.5f);
		
		UI_Ready.GetComponent<Tool_iTweenSet>().ScaleSet(Tool_iTweenSet.Style.To,new Vector3(2.5f,0.2f,1),new Vector3(1,1,1),0.3f,iTween.LoopType.none,iTween.EaseType.easeOutSine);
		
		UI_Ready.GetComponent<Tool_iTweenSet>().ColorSet(Tool_iTweenSet.Style.To,new Color(1,1,1,0),new Color(0.5f,0.5f,0.5f,0.5f),0.3f,iTween.LoopType.none,iTween.EaseType.easeOutSine);
		
		yield return new WaitForSeconds(0.3f);
		
		UI_Ready.SetActive(false);
	}
	
	void OnPauseEvent(){

		if(GameDate.StageStatu == GameDate.StageStatus.Playing && !UI_wait)
		{
			if(!GameDate.Pause){
				StartCoroutine(Pause());
			}
			else{
				StartCoroutine(Resume());
			}
		}
	}
	
	void OnBntMouseDown_Resume(int index, GameObject bnt){
		
		StartCoroutine(Resume());
	}
	
	void OnBntMouseDown_Retry(int index, GameObject bnt){
		
		StartCoroutine(Retry());
	}
	
	void OnBntMouseDown_Quit(int index, GameObject bnt){
		
		if(GameDate.stageType == GameDate.StageType.Event || GameDate.stageType == GameDate.StageType.SuiteMode)
		{
			GameDate.StageStatu = GameDate.StageStatus.End;
			StartCoroutine(ToSelectStage());
		}
		else
		{
			GameDate.StageStatu = GameDate.StageStatus.End;
			StartCoroutine(ToSelectSongs());
		}
	}
	
	void ColorSetUpdate(Color NewColor){
		Origin.GetComponent<Renderer>().material.SetColor("_TintColor",NewColor);
	}
	
	void ComboClear(){

		if(GameDate.ComboShow)
		{
			UI_Combo.ComboClear();
		}else {
		}
	}
	
	void ComboEnd(){

		if(GameDate.ComboShow)
		{
			UI_Combo.ComboEnd();
		}else {
		}
	}
	
	void ComboSet(int HitGrade){

		if(GameDate.ComboShow)
		{
			UI_Combo.ComboSet(HitGrade);
		}else {
		}
	}
	
	void RetryEvent(){
		StageData.Reset();
	}

	void IOSFinishPlaying(string PlayerID){
		switch(PlayerID)
		{
		case "-1":
			IOSAudioBG.CompletePlay();
			break;
		case "0":
			IOSNoteAudioBG.CompletePlay();
			break;
		case "1":
			IOSPreviewBG.CompletePlay();
			break;
		}
	}

	void IOSAudioOff(){
		IOSAudioBG.enabled = false;
		IOSNoteAudioBG.enabled = false;
		IOSPreviewBG.enabled = false;
	}

	void UnityAudioOff(){
		AudioBG.enabled = false;
		NoteAudioBG.GetComponent<Spectrum>().enabled = false;
		NoteAudioBG.enabled = false;
		Preview.GetComponent<SpectrumPreview>().enabled = false;
		Preview.enabled = false;
	}
	
	IEnumerator PlayEndFX(){

		EndFX1.SetActive(true);

		yield return new WaitForSeconds(0.5f);
		
		ComboClear();

		EndFX2.SetActive(true);

		yield return new WaitForSeconds(0.2f);

		Gem.SetActive(true);
	}
}
