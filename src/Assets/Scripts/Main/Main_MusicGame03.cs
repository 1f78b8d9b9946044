/*
 * Runs one chapter-3 rhythm stage from audio loading to the result scene. Awake configures the
 * note generator from stage and density tables. Start and AudioInitial pick a playback path,
 * either Unity AudioSources or native iOS players, load the song, and hand off to UI_In or
 * UI_In_IOS. Those start a preview scan and the note track before the audible track. Each frame,
 * Update advances PhaseTimer, swaps the generator's movement pattern and lets GamePhase turn the
 * shared GameDate.StageStatu into end effects and a ToResult transition. Pause, resume, retry and
 * quit are coroutines gated by UI_wait, and most state is shared through the static GameDate and
 * StageData.
 */
#define RELEASE
using UnityEngine;
using System;
using System.Collections;


/// <summary>
/// Awake dereferences the CheckArea_Bnt3 and CreationNotes_Grid found in the scene straight away,
/// so each must exist there. UICombo and EndFX are only used later, from combo events and end
/// handling.
/// </summary>
public class Main_MusicGame03 : MonoBehaviour {
	public AudioSource AudioBG;
	public AudioSource NoteAudioBG;
	public AudioSource Preview;
	/// <summary>
	/// Native counterparts of the three AudioSources. Awake gives them player IDs -1, 0 and 1,
	/// which IOSFinishPlaying matches as strings.
	/// </summary>
	public IOSSpectrum IOSAudioBG;
	public IOSSpectrum IOSNoteAudioBG;
	public IOSSpectrum IOSPreviewBG;


	/// <summary>
	/// Starts true and is only ever cleared. Once false, every branch below uses the Unity
	/// AudioSources instead of the native players.
	/// </summary>
	bool UseIOSMode = true;


	/// <summary>
	/// Latches for time mode, so each stop or fade happens once. End1 covers the preview, End2 the
	/// note track and End3 the main track fade.
	/// </summary>
	bool TimeModeEnd1 = false;
	bool TimeModeEnd2 = false;
	bool TimeModeEnd3 = false;
	/// <summary>
	/// Replaced in Awake by the Puzzle value from GameDate. It is also the extra wait before the
	/// audible track starts in UI_In, UI_In_IOS and Retry.
	/// </summary>
	float NoteDelayTime = 2.5f;
	/// <summary>
	/// Seconds of unpaused play on this controller's own clock, advanced in Update and reset to 0
	/// by Retry.
	/// </summary>
	float PhaseTimer = 0f;
	/// <summary>
	/// Slack added to the song length before a Playing stage counts as finished. Event stages add
	/// 4.5 to it, and Retry sets it to 2 before that.
	/// </summary>
	float PhaseTimerEarlyTime = 6f;

	CreationNotes_Grid StageCreationNotes;
	CheckArea_Bnt3 Check_Bnt;
	/// <summary>
	/// Counts pattern switches. GameAI fires whenever Time.time reaches AICount * AICheckTime, so
	/// with 15 the switches happen at 0, 15, 30 seconds and so on.
	/// </summary>
	int AICount = 0;
	public float AICheckTime = 15f;
	public GameObject BGFrame;
	public GameObject PicBg;
	UICombo UI_Combo;
	public GameObject MainCamera;
	/// <summary>
	/// AIMode and DragMode are indexed by the same random number. DragMode may be shorter, in which
	/// case the drag type is left unchanged for the higher indexes.
	/// </summary>
	public CreationNotes_Grid.AIType[] AIMode;
	public CreationNotes_Grid.DragType[] DragMode;
	/// <summary>
	/// The PhaseTimer value at which end handling takes over. It comes from the preview scan, from
	/// cached song data, or from SongLength - 3.
	/// </summary>
	float ReadyEndTime = 0f;
	/// <summary>
	/// Used by ToResult to size the fade-out wait. It comes from the scan, from the cache, or from
	/// the song length in time mode.
	/// </summary>
	float QuietTime = 0f;
	/// <summary>
	/// End handling starts this many seconds before ReadyEndTime. The same value is passed to
	/// ListAddEnemy when final notes are forced.
	/// </summary>
	int EndCalLength = 10;
	EndFX EndFX;
	public AudioClip EndSE1;
	public AudioClip EndSE2;
	public AudioClip FailSE;
	public GameObject UI_Ready;
	public Tool_iTweenSet UI_ReadyFrame;
	public AudioClip SE_Click;
	/// <summary>
	/// True while a Pause or Resume transition runs, so pause toggles and background pauses are
	/// ignored during it.
	/// </summary>
	bool UI_wait = false;
	bool BugMessage = false;
	/// <summary>
	/// Set when GamePhase forces extra notes at the end of the song.
	/// </summary>
	bool EndNote = false;

	/// <summary>
	/// The events are static, so every handler added here has a matching removal in OnDisable.
	/// Without it, the static events would keep calling this component after the scene unloads.
	/// </summary>
	void OnEnable() {
		GameDate.MidiMode = false;
		IOSAudioPlayerManager.OnFinishPlaying += IOSFinishPlaying;
		StageData.ComboClear += ComboClear;
		StageData._ComboSet += ComboSet;
		// The singleton's methods are added directly. OnDisable removes them through the same
		// singleton so the delegates match.
		StageData.HitNoteSE += UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE;
		StageData.HitNoteSE_Drag += UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE_Drag;
		StageData.RetryEvent += RetryEvent;
	}

	void OnDisable() {
		IOSAudioPlayerManager.OnFinishPlaying -= IOSFinishPlaying;
		StageData.ComboClear -= ComboClear;
		StageData._ComboSet -= ComboSet;
		StageData.HitNoteSE -= UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE;
		StageData.HitNoteSE_Drag -= UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE_Drag;
		StageData.RetryEvent -= RetryEvent;
	}

	/// <summary>
	/// Pauses on backgrounding only while Playing, not already paused and not mid-transition.
	/// Setting GameDate.Pause before the coroutine starts also stops a second trigger from starting
	/// another Pause.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus && !GameDate.Pause &&
			GameDate.StageStatu == GameDate.StageStatus.Playing &&
			!UI_wait) {
			GameDate.Pause = true;
			StartCoroutine(Pause());
		}
	}

	/// <summary>
	/// FindObjectOfType returns the first active match, or null if there is none.
	/// </summary>
	void FindObject() {
		Check_Bnt = GameObject.FindObjectOfType<CheckArea_Bnt3>();
		UI_Combo = GameObject.FindObjectOfType<UICombo>();
		StageCreationNotes = GameObject.FindObjectOfType<CreationNotes_Grid>();
		EndFX = GameObject.FindObjectOfType<EndFX>();
	}

	/// <summary>
	/// Order matters: the references are found before use, and NoteDelayTime is computed before
	/// being copied to the check area. StageData is reset before the generator settings and
	/// singletons are initialised.
	/// </summary>
	void Awake() {
		GameDate.chapter = 3;
		GameDate.NowScene = GameDate.SceneType.Game;
		FindObject();
		NoteDelayTime = GameDate.NoteDelayTime(Note.MoveType.Puzzle);
		Check_Bnt.NoteDelayTime = NoteDelayTime;
		StageData.Reset();
		CreationNotes_LvSet();
		if (GameDate.SEClip1 == null) {
			// Loaded only when not already held in GameDate, so re-entering the scene reuses the
			// clips. Both slots get the same clip.
			GameDate.SEClip1 = (AudioClip)Resources.Load("Audio/SE_Tambourine_01");
			GameDate.SEClip2 = (AudioClip)Resources.Load("Audio/SE_Tambourine_01");
		}
		UnitySingletonG<SEPlayerSystem>.Instance.AudioClipSet();
		UnitySingletonG<StageData>.Instance.initial();
		UI_GameTop.Instance.TimePointReset();

		// These IDs are the strings that IOSFinishPlaying switches on.
		IOSAudioBG.PlayerID = -1;
		IOSNoteAudioBG.PlayerID = 0;
		IOSPreviewBG.PlayerID = 1;

		if (!UseIOSMode) {
			IOSAudioOff();
		}
	}

	/// <summary>
	/// Each table has a row per stage and a column per density level. Stages past the last row fall
	/// back to row 0. For example, Stage 2 with DensityLv 1 gives EventInterval 0.165,
	/// DoubleInterval 0.35 and DoubleAdjust 1. DensityLv has to be 0 to 2 to index a column.
	/// </summary>
	void CreationNotes_LvSet() {
		StageCreationNotes.DragInterval = 0.083f;
		StageCreationNotes.DragNoteMaxInterval = 0.14f;

		//設定出產音符密度等級
		float[,] NoteInterval = new float[,] {
			{0.2f, 0.165f, 0.13f}
			,{0.2f, 0.165f, 0.13f}
			,{0.2f, 0.165f, 0.13f}
			,{0.2f, 0.165f, 0.13f}
			,{0.2f, 0.165f, 0.13f}
			,{0.2f, 0.165f, 0.13f}
		};
		// GetUpperBound(0) is 5 for these six-row tables, so Stage 0 to 5 uses its own row.
		if (GameDate.Stage <= NoteInterval.GetUpperBound(0)) {
			StageCreationNotes.EventInterval = NoteInterval[GameDate.Stage, GameDate.DensityLv];
		} else {
			StageCreationNotes.EventInterval = NoteInterval[0, GameDate.DensityLv];
		}

		//設定雙按音符最小間隔
		float[,] DoubleInterval = new float[,] {
			{0.35f, 0.2f, 0.166f}
			,{0.35f, 0.2f, 0.166f}
			,{0.35f, 0.35f, 0.35f}
			,{0.35f, 0.2f, 0.166f}
			,{0.35f, 0.2f, 0.166f}
			,{0.35f, 0.2f, 0.166f}
		};
		if (GameDate.Stage <= DoubleInterval.GetUpperBound(0)) {
			StageCreationNotes.DoubleInterval = DoubleInterval[GameDate.Stage, GameDate.DensityLv];
		} else {
			StageCreationNotes.DoubleInterval = DoubleInterval[0, GameDate.DensityLv];
		}

		//設定雙按音符調整值(大於1可以增加雙按音符密度，小於1則會減少)
		float[,] DoubleAdjust = new float[,] {
			{1f, 1f, 0.8f}
			,{1f, 1f, 0.8f}
			,{1f, 1f, 0.8f}
			,{1f, 1f, 0.8f}
			,{1f, 1f, 0.8f}
			,{1f, 1f, 0.8f}
		};
		if (GameDate.Stage <= DoubleInterval.GetUpperBound(0)) {
			StageCreationNotes.DoubleAdjust = DoubleAdjust[GameDate.Stage, GameDate.DensityLv];
		} else {
			StageCreationNotes.DoubleAdjust = DoubleAdjust[0, GameDate.DensityLv];
		}

		StageCreationNotes.UseDragNote = GameDate.UseSlideNote;
		StageCreationNotes.UseArrowNote = GameDate.UseArrowNote;
		StageCreationNotes.UseDoubleNote = GameDate.UseDoubleNote;
		// Maps difficulty to the arrow note level: 0 to 2 and any unlisted value give 1, 3 gives
		// 2, and 4 or 5 give 3.
		switch (GameDate.Difficulty) {
			case 0:
			case 1:
			case 2:
			default:
				GameDate.ArrowNoteLv = 1;
				break;
			case 3:
				GameDate.ArrowNoteLv = 2;
				break;
			case 4:
			case 5:
				GameDate.ArrowNoteLv = 3;
				break;
		}
	}

	/// <summary>
	/// Registers the pause menu buttons. If the inspector leaves AIMode empty, it fills in two
	/// patterns so that GameAI's random index has an entry to read. SuiteMode stages skip audio
	/// setup here.
	/// </summary>
	void Start () {
		PauseOption.Instance.Bnt_Resume.OnBntMouseDown += OnBntMouseDown_Resume;
		PauseOption.Instance.Bnt_Retry.OnBntMouseDown += OnBntMouseDown_Retry;
		PauseOption.Instance.Bnt_Quit.OnBntMouseDown += OnBntMouseDown_Quit;
		if (AIMode.Length == 0) {
			AIMode = new CreationNotes_Grid.AIType[2];
			AIMode[0] = CreationNotes_Grid.AIType.LoopLineMove;
			AIMode[1] = CreationNotes_Grid.AIType.LoopSinMove;
		}
		if (GameDate.stageType != GameDate.StageType.SuiteMode) {
			UI_GameTop.Instance.TimeIconSet();
			GameDate.NoteCreationMode = CreationNotes.CreationMode.PreviewList;
			AudioInitial();
		}
	}
	
	/// <summary>
	/// GamePhase_Advance runs even while paused, so the preview and note-track limits are still
	/// checked. GameAI, GamePhase and the PhaseTimer only advance when unpaused.
	/// </summary>
	void Update () {
		if (GameDate.Pause && GameDate.StageStatu == GameDate.StageStatus.Playing) {
			if (Input.GetMouseButtonDown(0)) {
				// Integer arithmetic picks out the top-right corner. On 1920x1080 a press must be
				// above y 900 and right of x 1280 to toggle BugMessage.
				if (Input.mousePosition.y > Screen.height * 5 / 6) {
					if (Input.mousePosition.x > Screen.width * 2 / 3) {
						BugMessage = !BugMessage;
					}
				}
			}
		}
		GamePhase_Advance();
		if (!GameDate.Pause) {
			PhaseTimer += Time.deltaTime;
			GameAI();
			GamePhase();
		}
	}

	/// <summary>
	/// Each switch picks a random index, applies the matching drag and AI type, and resets
	/// NoteDirection to -1 and Round_AI to 0 so the new pattern starts fresh.
	/// </summary>
	void GameAI() {	//遊戲AI，自動定時產生不同難度的曲線
		if (Time.time >= AICount * AICheckTime) {
			AICount++;
			// The int overload excludes the upper bound, so the index is always within AIMode.
			int AIRandom = UnityEngine.Random.Range(0, AIMode.Length);
			if (AIRandom < DragMode.Length) {
				StageCreationNotes.MyDragType = DragMode[AIRandom];
			}
			StageCreationNotes.MyAIType = AIMode[AIRandom];
			StageCreationNotes.NoteDirection = -1;
			StageCreationNotes.Round_AI = 0;
		}
	}

	/// <summary>
	/// First, in time mode, it fades the main track once it passes TimeModeLength and every note is
	/// counted. Then, from EndCalLength seconds before ReadyEndTime, it acts on StageStatu. Setting
	/// End before each transition means no case matches on later frames.
	/// </summary>
	void GamePhase() {
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			if (GameDate.TimeMode && IOSAudioBG.CurrentTime >= GameDate.TimeModeLength && !TimeModeEnd3 && GameDate.AllHitNote == GameDate.NoteTotal) {
				StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0f, 2f));
				TimeModeEnd3 = true;
			}
		} else {
			if (GameDate.TimeMode && AudioBG.time >= GameDate.TimeModeLength && !TimeModeEnd3 && GameDate.AllHitNote == GameDate.NoteTotal) {
				iTween.AudioTo(AudioBG.gameObject, 0f, 1f, 2f);
				TimeModeEnd3 = true;
			}
		}
		// With ReadyEndTime 180 and EndCalLength 10, this block is active from PhaseTimer 170.
		if (PhaseTimer >= ReadyEndTime - EndCalLength) {
			switch (GameDate.StageStatu) {
				case GameDate.StageStatus.Playing:
					// The natural finish needs PhaseTimer past SongLength + NoteDelayTime +
					// PhaseTimerEarlyTime + 1 (180 + 2.5 + 6 + 1 = 189.5) and AllHitNote equal to
					// NoteTotal. It then ends with the normal-clear code.
					if (PhaseTimer >= GameDate.SongLength + NoteDelayTime + PhaseTimerEarlyTime + 1f) {
						if (GameDate.AllHitNote == GameDate.NoteTotal) {
							GameDate.StageStatu = GameDate.StageStatus.End;
							EndFX.PlayEndFX();
							StartCoroutine(ToResult(-2));
						}
					} else {
						// ReadyEnd runs 0 (no end time), 1 (end time known), 2 (inside the end
						// window) and 3 (final notes handled). Here it moves to 2 on the first
						// frame in the window, then to 3 once PhaseTimer reaches ReadyEndTime.
						if (GameDate.ReadyEnd == 1 || GameDate.ReadyEnd == 0) {
							GameDate.ReadyEnd = 2;
						} else if (GameDate.ReadyEnd == 2 && PhaseTimer >= ReadyEndTime) {
							// If the last scheduled note is at or before ReadyEndTime -
							// EndCalLength + 1 (171 for 180 and 10), extra notes are requested at
							// the main track's current time plus NoteDelayTime. Otherwise the
							// window closes with no additions.
							if (GameDate.NoteList[GameDate.NoteList.Count - 1] <= ReadyEndTime - EndCalLength + 1f) {
								if (UseIOSMode && Application.platform == RuntimePlatform.IPhonePlayer) {
									StageCreationNotes.ListAddEnemy(2, EndCalLength, (IOSAudioBG.CurrentTime + NoteDelayTime));
								} else {
									StageCreationNotes.ListAddEnemy(2, EndCalLength, (AudioBG.time + NoteDelayTime));
								}
								Debug.Log("強制加游標");
								EndNote = true;
								GameDate.ReadyEnd = 3;
							} else {
								GameDate.ReadyEnd = 3;
							}
						}
					}
					break;
				// Full combo and perfect share the path, differing only in the FullComboEndFX
				// argument (0 or 1). ToResult reads -3 as the full-combo wait, -2 as a normal
				// clear and -1 as a fail.
				case GameDate.StageStatus.FullComboClear:
				case GameDate.StageStatus.PerfectClear:
					if (GameDate.StageStatu == GameDate.StageStatus.FullComboClear) {
						EndFX.FullComboEndFX(0);
					} else {
						EndFX.FullComboEndFX(1);
					}
					GameDate.StageStatu = GameDate.StageStatus.End;
					ComboEnd();
					StartCoroutine(ToResult(-3));
					break;
				case GameDate.StageStatus.Fail:
					GameDate.StageStatu = GameDate.StageStatus.End;
					EndFX.FailEndFX();
					StartCoroutine(ToResult(-1));
					break;
				case GameDate.StageStatus.GoodClear:
					GameDate.StageStatu = GameDate.StageStatus.End;
					EndFX.PlayEndFX();
					StartCoroutine(ToResult(-2));
					break;
			}
		}
		//顯示目前經過時間
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			if (IOSAudioBG.Playing) {
				UI_GameTop.Instance.TimePointUpdate(false);
			}
		} else {
			if (AudioBG.clip != null && AudioBG.isPlaying) {
				UI_GameTop.Instance.TimePointUpdate(false);
			}
		}
	}

	/// <summary>
	/// In time mode it stops the note track, then the preview, once each passes TimeModeLength. The
	/// else-if means at most one of them is handled per frame. Stopping the preview also fixes
	/// ReadyEndTime from its scan. Outside time mode, the scan result is taken once the preview has
	/// stopped and is written back to the song data.
	/// </summary>
	void GamePhase_Advance() {
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			if (GameDate.TimeMode) {
				if (IOSNoteAudioBG.CurrentTime >= GameDate.TimeModeLength && !TimeModeEnd2) {
					TimeModeEnd2 = true;
					IOSNoteAudioBG.Stop();
				} else if (IOSPreviewBG.CurrentTime >= GameDate.TimeModeLength && !TimeModeEnd1) {
					TimeModeEnd1 = true;
					ReadyEndTime = IOSPreviewBG.CalEndTime();
					StageCreationNotes.ReadyEndTime = ReadyEndTime;
					GameDate.ReadyEnd = 1;
					IOSPreviewBG.Stop();
				}
			} else {
				if (!IOSPreviewBG.Playing && PhaseTimer > 20f && GameDate.ReadyEnd == 0) {
					ReadyEndTime = IOSPreviewBG.CalEndTime();
					QuietTime = IOSPreviewBG.QuietTime;
					StageCreationNotes.ReadyEndTime = ReadyEndTime;
					GameDate.ReadyEnd = 1;
					if (GameDate.UseBasicSong) {
						// Only empty (zero or negative) cache entries are filled. On the next
						// load, AudioInitial finds both values positive and skips the preview
						// scan.
						if(GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0 ) GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime = ReadyEndTime;
						if(GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0.0 )GameDate.BasicSongDates[GameDate.SongID].QuietTime = IOSPreviewBG.QuietTime;
					} else {
						if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0) GameDate.SongDates[GameDate.SongID].ReadyEndTime = ReadyEndTime;
						if (GameDate.SongDates[GameDate.SongID].QuietTime <= 0.0) GameDate.SongDates[GameDate.SongID].QuietTime = IOSPreviewBG.QuietTime;
					}
				}
			}
		} else {
			if (GameDate.TimeMode) {
				if (NoteAudioBG.time >= GameDate.TimeModeLength && !TimeModeEnd2) {
					TimeModeEnd2 = true;
					NoteAudioBG.Stop();
				} else if (Preview.time >= GameDate.TimeModeLength && !TimeModeEnd1) {
					TimeModeEnd1 = true;
					ReadyEndTime = Preview.GetComponent<SpectrumPreview>().CalEndTime();
					StageCreationNotes.ReadyEndTime = ReadyEndTime;
					GameDate.ReadyEnd = 1;
					Preview.Stop();
				}
			} else {
				// Needs PhaseTimer above 20 and ReadyEnd still 0. A preview that is not playing is
				// ignored for the first 20 unpaused seconds, and ReadyEnd at 1 from the cache
				// stops this branch entirely.
				if (!Preview.isPlaying && PhaseTimer > 20f && GameDate.ReadyEnd == 0) {
					ReadyEndTime = Preview.GetComponent<SpectrumPreview>().CalEndTime();
					QuietTime = Preview.GetComponent<SpectrumPreview>().QuietTime;
					StageCreationNotes.ReadyEndTime = ReadyEndTime;
					GameDate.ReadyEnd = 1;
					if (GameDate.UseBasicSong) {
						if (GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0) GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime = ReadyEndTime;
						if (GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0.0) GameDate.BasicSongDates[GameDate.SongID].QuietTime = Preview.GetComponent<SpectrumPreview>().QuietTime;
					} else {
						if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0) GameDate.SongDates[GameDate.SongID].ReadyEndTime = ReadyEndTime;
						if (GameDate.SongDates[GameDate.SongID].QuietTime <= 0.0) GameDate.SongDates[GameDate.SongID].QuietTime = Preview.GetComponent<SpectrumPreview>().QuietTime;
					}
				}
			}
		}
	}

	/// <summary>
	/// Chooses where the song comes from. The editor and desktop use the clip already in GameDate.
	/// Android and iOS use that clip for basic songs, and otherwise load a file through a
	/// coroutine. Every path sets UseIOSMode on the generator and calls DiffInit before an intro
	/// coroutine runs. If no clip is set, UI_In quits the stage.
	/// </summary>
	void AudioInitial() {
		AudioBG.volume = GameDate.BGVolume;
		switch (Application.platform) {
			//在編譯器上不使用iOS的音效播放模式
			default :
				if (GameDate.AudioBGClip != null) {
					AudioBG.clip = GameDate.AudioBGClip;
					NoteAudioBG.clip = GameDate.AudioBGClip;
					if (GameDate.UseBasicSong) {
						// When both cached values are positive, the scan is skipped: the preview
						// gets no clip and ReadyEnd starts at 1. Otherwise the preview is given
						// the song so it can be scanned.
						if (GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0.0 || GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0.0) {
							Preview.clip = GameDate.AudioBGClip;
						} else {
							ReadyEndTime = GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime;
							QuietTime = GameDate.BasicSongDates[GameDate.SongID].QuietTime;
							StageCreationNotes.ReadyEndTime = ReadyEndTime;
							GameDate.ReadyEnd = 1;
							Preview.clip = null;
						}
					} else {
						if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0.0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0.0) {
							Preview.clip = GameDate.AudioBGClip;
						} else {
							ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
							QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
							StageCreationNotes.ReadyEndTime = ReadyEndTime;
							GameDate.ReadyEnd = 1;
							Preview.clip = null;
						}
					}
				}
				UseIOSMode = false;
				StageCreationNotes.UseIOSMode = false;
				StageCreationNotes.DiffInit();
				StartCoroutine(UI_In());
				break;
			//編譯Android
			case RuntimePlatform.Android :
				if (GameDate.UseBasicSong) {
					if (GameDate.AudioBGClip != null) {
						AudioBG.clip = GameDate.AudioBGClip;
						NoteAudioBG.clip = GameDate.AudioBGClip;
						if (GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0.0 || GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0.0) {
							Preview.clip = GameDate.AudioBGClip;
						} else {
							ReadyEndTime = GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime;
							QuietTime = GameDate.BasicSongDates[GameDate.SongID].QuietTime;
							StageCreationNotes.ReadyEndTime = ReadyEndTime;
							GameDate.ReadyEnd = 1;
							Preview.clip = null;
						}
					}
					UseIOSMode = false;
					StageCreationNotes.UseIOSMode = false;
					StageCreationNotes.DiffInit();
					StartCoroutine(UI_In());
				} else {
					// A missing file goes straight to UI_In with no clip assigned, which sends
					// UI_In down its quit path.
					if (!System.IO.File.Exists(GameDate.AudioPath)) {
						UseIOSMode = false;
						StageCreationNotes.UseIOSMode = false;
						StageCreationNotes.DiffInit();
						StartCoroutine(UI_In());
						Debug.Log("擋案不存在");
					} else {
						StartCoroutine(LoadAudio_Android());
					}
				}
				break;
			//編譯iOS
			case RuntimePlatform.IPhonePlayer :
				if (GameDate.UseBasicSong) {
					if (GameDate.AudioBGClip != null) {
						AudioBG.clip = GameDate.AudioBGClip;
						NoteAudioBG.clip = GameDate.AudioBGClip;
						if (GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0.0 || GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0.0) {
							Preview.clip = GameDate.AudioBGClip;
						} else {
							ReadyEndTime = GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime;
							QuietTime = GameDate.BasicSongDates[GameDate.SongID].QuietTime;
							StageCreationNotes.ReadyEndTime = ReadyEndTime;
							GameDate.ReadyEnd = 1;
							Preview.clip = null;
						}
					}
					UseIOSMode = false;
					StageCreationNotes.UseIOSMode = false;
					StageCreationNotes.DiffInit();
					StartCoroutine(UI_In());
				} else {
					// Custom songs are looked up as a zero-padded wav in persistent data, so
					// SongID 7 becomes Song007.wav.
					if (!System.IO.File.Exists(Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav")) {
						StartCoroutine(UI_In());
						UseIOSMode = false;
						StageCreationNotes.UseIOSMode = false;
						StageCreationNotes.DiffInit();
						Debug.Log("UseIOSMode:false");
					} else {
						StartCoroutine(LoadAudio_IOS());
					}
				}
				break;
		}
	}

	//讀取音檔(iOS)
	IEnumerator LoadAudio_IOS() {
		// On iPhone with native mode, this loads the file into three native players: the default
		// player at BGVolume, and players 0 and 1 muted. Player 1 is only loaded when the end
		// times still need scanning. Otherwise the file is read through WWW and the clips are
		// assigned to the Unity sources.
		string vSongPath = Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav";
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			if (!System.IO.File.Exists(vSongPath)) {
				UseIOSMode = false;
				Debug.Log("UseIOSMode:false");
			} else {
				IOSAudioPlayerManager._InputSongPath(vSongPath);
				IOSAudioPlayerManager._SetVolume(GameDate.BGVolume);
				IOSAudioPlayerManager._InputSongPath(vSongPath, 0);
				IOSAudioPlayerManager._SetVolume(0, 0);
				
				if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0.0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0.0) {
					IOSAudioPlayerManager._InputSongPath(vSongPath, 1);
					IOSAudioPlayerManager._SetVolume(0, 1);
					// Following the same (value, player) order as _SetVolume, this gives the muted
					// preview player 1 a rate of 2.
					IOSAudioPlayerManager._SetRate(2, 1);
				} else {
					ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
					QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
					StageCreationNotes.ReadyEndTime = ReadyEndTime;
					GameDate.ReadyEnd = 1;
				}
				Debug.Log("UseIOSMode:true");
			}
		} else {
			Debug.Log("Usewww");
			WWW IOSwww = new WWW("file://" + vSongPath);
			yield return IOSwww;
			// A request error or zero bytes only logs, leaving the clips unset, so UI_In later
			// quits the stage.
			if (!string.IsNullOrEmpty(IOSwww.error) || IOSwww.bytesDownloaded <= 0){
				Debug.Log(IOSwww.error);
			} else if (IOSwww.GetAudioClip(false, true) != null) {
				AudioClip vClip2 = IOSwww.GetAudioClip(false, true);
				AudioBG.clip = vClip2;
				yield return vClip2;
				vClip2 = IOSwww.GetAudioClip(false, true);
				NoteAudioBG.clip = vClip2;
				yield return vClip2;
				if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0.0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0.0) {
					vClip2 = IOSwww.GetAudioClip(false, true);
					Preview.clip = vClip2;
					yield return vClip2;
				} else {
					ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
					QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
					StageCreationNotes.ReadyEndTime = ReadyEndTime;
					GameDate.ReadyEnd = 1;
					Preview.clip = null;
				}
			} else {
				Debug.Log("Loading error");
			}
		}
		// Both load paths end here: the generator is told which mode won, re-initialised, and the
		// matching intro is started.
		StageCreationNotes.UseIOSMode = UseIOSMode;
		StageCreationNotes.DiffInit();
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			StartCoroutine(UI_In_IOS());
		} else {
			StartCoroutine(UI_In());
		}
	}

	//讀取音檔(Android)
	IEnumerator LoadAudio_Android() {
		// Reads the same file through three WWW requests, one each for the main, note and preview
		// sources, with 0.2 s pauses between them. The preview request is skipped when cached end
		// times exist. A failed first request leaves AudioBG.clip unset, so UI_In quits.
		WWW Androidwww = new WWW("file://" + GameDate.AudioPath);
		yield return Androidwww;
		if (!string.IsNullOrEmpty(Androidwww.error) || Androidwww.bytesDownloaded <= 0) {
			Debug.Log(Androidwww.error);
		} else if (Androidwww.GetAudioClip(false, true) != null) {
			AudioClip vClip2 = Androidwww.GetAudioClip(false, true);
			AudioBG.clip = vClip2; 
			yield return vClip2;

			// Keeps a decoded clip in GameDate so it can be reached outside this scene.
			GameDate.AudioBGClip = Androidwww.GetAudioClip(false, true);

			WWW Androidwww2 = new WWW("file://" + GameDate.AudioPath);
			yield return Androidwww2;
			yield return new WaitForSeconds(0.2f);
			vClip2 = Androidwww2.GetAudioClip(false, true);
			NoteAudioBG.clip = vClip2;
			yield return vClip2;

			if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0.0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0.0) {
				WWW Androidwww3 = new WWW("file://" + GameDate.AudioPath);
				yield return Androidwww3;
				yield return new WaitForSeconds(0.2f);
				vClip2 = Androidwww3.GetAudioClip(false, true);
				Preview.clip = vClip2;
				yield return vClip2;
			} else {
				ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
				QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
				StageCreationNotes.ReadyEndTime = ReadyEndTime;
				GameDate.ReadyEnd = 1;
				Preview.clip = null;
			}
			yield return new WaitForSeconds(0.2f);
		} else {
			Debug.Log("Loading error");
		}
		// Android always finishes in Unity playback mode.
		UseIOSMode = false;
		StageCreationNotes.UseIOSMode = false;
		StageCreationNotes.DiffInit();
		StartCoroutine(UI_In());
	}

	/// <summary>
	/// Loads the background picture for the stage, then sets camera size and frame height from the
	/// aspect ratio. 16:9 (1.78) gives 50 and 27, 16:10 (1.6) gives 54 and 30, 3:2 (1.5) gives 56
	/// and 33, and 4:3 (1.33) gives 60 and 36.
	/// </summary>
	void UIInitial() {
		PicBg.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load ("Texture/Role/Pic_Sce_RolePic" + GameDate.Stage);
		//修改主相機Orthographic Size(正交大小)
		float ScreenShape = (float)Screen.width / Screen.height;
		if (ScreenShape > 1.7f) {
			MainCamera.GetComponent<Camera>().orthographicSize = 50;
			BGFrame.transform.localPosition = new Vector3(0f, 27f, 99f);
		} else if (ScreenShape > 1.55f) {
			MainCamera.GetComponent<Camera>().orthographicSize = 54f;
			BGFrame.transform.localPosition = new Vector3(0f, 30f, 99f);
		} else if (ScreenShape > 1.4f) {
			MainCamera.GetComponent<Camera>().orthographicSize = 56f;
			BGFrame.transform.localPosition = new Vector3(0f, 33f, 99f);
		} else {
			MainCamera.GetComponent<Camera>().orthographicSize = 60f;
			BGFrame.transform.localPosition = new Vector3(0f, 36f, 99f);
		}
		if (GameDate.AudioName != null) {
			//显示歌曲名
			UI_GameTop.Instance.SongSet();
		}
		UI_GameTop.Instance.ShowInitialSet();
		// Assignment, not +=, so this replaces any earlier pause handler.
		UI_GameTop.Instance.PauseEvent = OnPauseEvent;

		// Event and Suite stages cannot be retried from the pause menu.
		if (GameDate.stageType == GameDate.StageType.Event || GameDate.stageType == GameDate.StageType.SuiteMode) {
			PauseOption.Instance.RetryClose();
		}
	}

	/// <summary>
	/// A null main clip means loading failed, and the stage quits at once. Otherwise the note track
	/// starts right away and the audible track follows after 2 + 1 + 0.9 + 2 + NoteDelayTime
	/// seconds (8.4 with 2.5), plus 4.5 on Event stages. The Event branch adds that same 4.5 to
	/// PhaseTimerEarlyTime.
	/// </summary>
	IEnumerator UI_In () {
		if (AudioBG.clip == null) {
			OnBntMouseDown_Quit(0, null);
			yield break;
		}
		IOSAudioOff();
		UIInitial();
		if (GameDate.ReadyEnd == 0) {
			Preview.Play();
		}
		// Time mode uses TimeModeLength as the song length, with ReadyEndTime 3 s before its end
		// and QuietTime at the end. Otherwise a 200 s clip gives ReadyEndTime 197, unless a
		// scanned or cached value is already in place.
		if (GameDate.TimeMode) {
			GameDate.SongLength = GameDate.TimeModeLength;
			ReadyEndTime = GameDate.SongLength - 3;
			QuietTime = GameDate.SongLength;
			StageCreationNotes.ReadyEndTime = ReadyEndTime;
		} else {
			GameDate.SongLength = AudioBG.clip.length;
			if (GameDate.ReadyEnd == 0) {
				ReadyEndTime = GameDate.SongLength - 3;
				StageCreationNotes.ReadyEndTime = ReadyEndTime;
			}
		}
		GameDate.Pause = false;
		NoteAudioBG.Play();
		yield return new WaitForSeconds(2f);
		UILoadPage.Instance.CloseLoadPage(1.3f);
		yield return new WaitForSeconds(1f);
		yield return new WaitForSeconds(0.9f);
		UI_GameTop.Instance.Show();
		//挑戰模式目標顯示
		switch (GameDate.stageType){
			case GameDate.StageType.Event :
				UI_GameTop.Instance.ChallengeTargetShow();
				yield return new WaitForSeconds(4.5f);
				PhaseTimerEarlyTime += 4.5f;
				break;
		}
		StartCoroutine(ShowReady());
		yield return new WaitForSeconds(2f);
		yield return new WaitForSeconds(NoteDelayTime);
		UI_GameTop.Instance.TimePointStart(0);
		AudioBG.Play();
		// Playing is set last, so the status switch, pause toggles and background pausing stay
		// inactive through the intro.
		GameDate.StageStatu = GameDate.StageStatus.Playing;
	}

	/// <summary>
	/// Mirrors UI_In for the native players. It disables the Unity sources and their spectrum
	/// components, and takes the song length from the native manager's duration.
	/// </summary>
	IEnumerator UI_In_IOS () {
		UnityAudioOff();
		UIInitial();
		if (GameDate.ReadyEnd == 0) {
			IOSPreviewBG.Play();
		}
		if (GameDate.TimeMode) {
			GameDate.SongLength = GameDate.TimeModeLength;
			ReadyEndTime = GameDate.SongLength - 3;
			QuietTime = GameDate.SongLength;
			StageCreationNotes.ReadyEndTime = ReadyEndTime;
		} else {
			GameDate.SongLength = IOSAudioPlayerManager._duration();
			if (GameDate.ReadyEnd == 0) {
				ReadyEndTime = GameDate.SongLength - 3;
				StageCreationNotes.ReadyEndTime = ReadyEndTime;
			}
		}
		GameDate.Pause = false;
		IOSNoteAudioBG.Play();
		yield return new WaitForSeconds(2f);
		UILoadPage.Instance.CloseLoadPage(1.3f);
		yield return new WaitForSeconds(1f);
		yield return new WaitForSeconds(0.9f);
		UI_GameTop.Instance.Show();
		//挑戰模式目標顯示
		switch (GameDate.stageType){
			case GameDate.StageType.Event :
				UI_GameTop.Instance.ChallengeTargetShow();
				yield return new WaitForSeconds(4.5f);
				PhaseTimerEarlyTime += 4.5f;
				break;
		}
		StartCoroutine(ShowReady());
		yield return new WaitForSeconds(2f);
		yield return new WaitForSeconds(NoteDelayTime);
		UI_GameTop.Instance.TimePointStart(0);
		IOSAudioBG.Play();
		GameDate.StageStatu = GameDate.StageStatus.Playing;
	}

	/// <summary>
	/// UI_wait stays true for 0.7 s, so the pause cannot be toggled back during the transition.
	/// AnimationStop freezes note animations at their current times.
	/// </summary>
	IEnumerator Pause() {
		UI_GameTop.Instance.PlayPause();
		GameDate.Pause = true;
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			IOSAudioBG.Pause();
		} else {
			AudioBG.Pause();
		}
		PauseOption.Instance.Show();
		AnimationStop();
		UI_wait = true;
		yield return new WaitForSeconds(0.7f);
		UI_wait = false;
	}

	/// <summary>
	/// Shows the Ready banner 0.5 s after closing the menu, then unpauses and resumes the main
	/// track 2.2 s later, after the banner's 1.95 s run. UI_wait covers the full 2.7 s.
	/// </summary>
	IEnumerator Resume() {
		UI_wait = true;
		UI_GameTop.Instance.PlayResume();
		PauseOption.Instance.Close();
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(ShowReady());
		yield return new WaitForSeconds(2.2f);
		UI_wait = false;
		GameDate.Pause = false;
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			IOSAudioBG.Play();
		} else {
			AudioBG.Play();
		}
		AnimationPlay();
	}

	/// <summary>
	/// Rewinds the main track and pauses the note track only if it has moved. On iOS, a note track
	/// that is not playing is rewound instead. It then clears the notes and resets the timers, AI
	/// counter, GameDate and generator under a black fade before replaying the intro.
	/// </summary>
	IEnumerator Retry() {
		UI_GameTop.Instance.TimePointOut();
		UI_GameTop.Instance.PlayResume();
		PauseOption.Instance.Close();
		yield return new WaitForSeconds(0.6f);
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			IOSAudioBG.Stop();
			if (IOSNoteAudioBG.isPlaying()) {
				IOSNoteAudioBG.Pause();
			} else {
				IOSNoteAudioBG.CurrentTime = 0f;
			}
		} else {
			AudioBG.Pause();
			AudioBG.time = 0f;
			if (NoteAudioBG.time > 0) {
				NoteAudioBG.Pause();
			}
		}
		UILoadPage.Instance.BlackPageFadeIn(0.5f);
		yield return new WaitForSeconds(0.6f);
		// Removes from index 0 until the list is empty, so each DelNote call has to take its note
		// out of ActiveNoteList for the loop to end.
		while (UnitySingletonG<StageData>.Instance.ActiveNoteList.Count > 0) {
			UnitySingletonG<StageData>.Instance.ActiveNoteList[0].DelNote();
		}
		PhaseTimer = 0f;
		AICount = 0;
		GameDate.StageRetry();
		StageCreationNotes._Reset();
		UILoadPage.Instance.BlackPageFadeOut(0.5f);
		StageData.OnRetryEvent();
		yield return new WaitForSeconds(1f);
		UI_GameTop.Instance.TimePointReset();
		GameDate.Pause = false;
		// The pause stays on until this point, so PhaseTimer only runs for the 2 + NoteDelayTime
		// seconds before playback restarts. The early time is therefore 2 here rather than the 6
		// used for the first intro.
		PhaseTimerEarlyTime = 2f;
		Debug.Log("NoteList:" + GameDate.NoteList.Count);
		//挑戰模式目標顯示
		switch (GameDate.stageType){
			case GameDate.StageType.Event :
				UI_GameTop.Instance.ChallengeTargetShow();
				yield return new WaitForSeconds(4.5f);
				PhaseTimerEarlyTime += 4.5f;
				break;
		}
		StartCoroutine(ShowReady());
		yield return new WaitForSeconds(2f);
		yield return new WaitForSeconds(NoteDelayTime);
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			// The note track only resumes if it had advanced. The main track always restarts from
			// 0.
			if (IOSNoteAudioBG.CurrentTime > 0) {
				IOSNoteAudioBG.Play();
			}
			IOSAudioBG.Play();
		} else {
			if (NoteAudioBG.time > 0) {
				NoteAudioBG.Play();
			}
			AudioBG.Play();
		}
		GameDate.StageStatu = GameDate.StageStatus.Playing;
	}

	/// <summary>
	/// Stops note generation, fades the main track over 1 s behind the load page, then resets
	/// GameDate, closes the native players if used and loads the song select scene.
	/// </summary>
	IEnumerator ToSelectSongs() {
		StageCreationNotes.enabled = false;
		PauseOption.Instance.Close();
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			StartCoroutine(IOSAudioPlayerManager.VolumeTo(0f, 1f));
		} else {
			iTween.AudioTo(AudioBG.gameObject, 0f, 1f, 1f);
		}
		UILoadPage.Instance.ShowLoadPage(1f);
		UI_GameTop.Instance.Close();
		yield return new WaitForSeconds(1f);
		GameDate.StageReset();
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			IOSAudioPlayerManager._CloseAllAudioPlayer();
		}
		UnityEngine.SceneManagement.SceneManager.LoadScene("SelectSong");
	}

	/// <summary>
	/// Same sequence as ToSelectSongs, but returns through GameDate.ToChapter for Event and Suite
	/// stages.
	/// </summary>
	IEnumerator ToSelectStage() {
		StageCreationNotes.enabled = false;
		PauseOption.Instance.Close();
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			StartCoroutine(IOSAudioPlayerManager.VolumeTo(0f, 1f));
		} else {
			iTween.AudioTo(AudioBG.gameObject, 0f, 1f, 1f);
		}
		UILoadPage.Instance.ShowLoadPage(1f);
		UI_GameTop.Instance.Close();
		yield return new WaitForSeconds(1f);
		GameDate.StageReset();
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			IOSAudioPlayerManager._CloseAllAudioPlayer();
		}
		GameDate.ToChapter();
	}

	/// <summary>
	/// Negative codes pick a wait sized from the remaining quiet time. AudioTime is the main track
	/// position, or its full length if it has stopped. Non-negative waits are clamped to 0 to 10 s.
	/// The fade runs WaitTime + 1 seconds, so it is still going when the black page starts.
	/// </summary>
	IEnumerator ToResult(float WaitTime) {
		UI_GameTop.Instance.TimePointOut();
		StageCreationNotes.enabled = false;
		float AudioTime = 0f;
		float TimeMax = 0f;
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			if (IOSAudioBG.isPlaying()) {
				AudioTime = IOSAudioBG.CurrentTime;
			} else {
				AudioTime = IOSAudioPlayerManager._duration();
			}
			TimeMax = IOSAudioPlayerManager._duration();
		} else {
			if (AudioBG.isPlaying) {
				AudioTime = AudioBG.time;
			} else {
				AudioTime = AudioBG.clip.length;;
			}
			TimeMax = AudioBG.clip.length;
		}
		//等待秒數判定
		if (WaitTime == -3) {//全連
			GetComponent<AudioSource>().PlayOneShot(EndSE1);
			yield return new WaitForSeconds(1f);
			GetComponent<AudioSource>().PlayOneShot(EndSE2);
			// With QuietTime 185, TimeMax 190 and AudioTime 181, the wait is 186 - 181 = 5 s,
			// inside the 2 to 7 range. This comes after the extra 1 s between the two end sounds.
			WaitTime = Mathf.Clamp(QuietTime + 1f, 0, TimeMax) - AudioTime;
			WaitTime = Mathf.Clamp(WaitTime, 2f, 7f);
		} else if (WaitTime == -2) {//一般通關
			WaitTime = Mathf.Clamp(QuietTime, 0, TimeMax) - AudioTime;
			WaitTime = Mathf.Clamp(WaitTime, 1f, 7f);
		} else if (WaitTime == -1) {//失敗
			GetComponent<AudioSource>().PlayOneShot(FailSE);
			WaitTime = Mathf.Clamp(QuietTime, 0, TimeMax) - AudioTime;
			WaitTime = Mathf.Clamp(WaitTime, 1f, 7f);
		} else {
			WaitTime = Mathf.Clamp(WaitTime, 0, 10f);
		}
		if (GameDate.TimeMode) {
			// With the upper bound equal to the value itself, this only raises waits below 2 s up
			// to 2.
			WaitTime = Mathf.Clamp(WaitTime, 2f, WaitTime);
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			//IOS淡出
			StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0f, WaitTime + 1));
		} else {
			//淡出
			iTween.AudioTo(AudioBG.gameObject, 0f, 1f, WaitTime + 1);
		}

		yield return new WaitForSeconds(WaitTime);

		//頁面黑底淡入
		UILoadPage.Instance.BlackPageFadeIn(1f);
		UI_GameTop.Instance.Close();
		yield return new WaitForSeconds(1f);
		if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode) {
			IOSAudioPlayerManager._Stop();
			IOSAudioPlayerManager._CloseAllAudioPlayer();
		}
		UnityEngine.SceneManagement.SceneManager.LoadScene("Result");
	}

	/// <summary>
	/// Shows the banner for 1.5 s, then runs the color and scale tweens, fades the frame and hides
	/// the banner at 1.95 s. The 2 s and 2.2 s waits after each ShowReady call let it finish before
	/// playback starts.
	/// </summary>
	IEnumerator ShowReady() {
		UI_Ready.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		UI_Ready.GetComponent<Tool_iTweenSet>().ColorSet(Tool_iTweenSet.Style.To, new Color(1f,1f,1f,0f), new Color(0.5f,0.5f,0.5f,0.5f), 0.3f, iTween.LoopType.none, iTween.EaseType.easeOutSine);
		yield return new WaitForSeconds(0.15f);
		UI_Ready.GetComponent<Tool_iTweenSet>().ScaleSet(Tool_iTweenSet.Style.To, new Vector3(2.5f, 0.2f, 1f), new Vector3(1f,1f,1f), 0.3f, iTween.LoopType.none, iTween.EaseType.easeOutSine);
		UI_ReadyFrame.ColorTo(new Color(0.04f,0.04f,0.04f,0f), 0.2f);
		yield return new WaitForSeconds(0.3f);
		UI_Ready.SetActive(false);
	}

	#region EventListen PauseButton
	/// <summary>
	/// Pause toggle for the top bar. It is ignored unless Playing and no transition is running.
	/// </summary>
	void OnPauseEvent() {
		if (GameDate.StageStatu == GameDate.StageStatus.Playing && !UI_wait) {
			if (!GameDate.Pause) {
				StartCoroutine(Pause());
			} else {
				StartCoroutine(Resume());
			}
		}
	}

	void OnBntMouseDown_Pause(int index, GameObject bnt) {
		if (GameDate.StageStatu == GameDate.StageStatus.Playing && !UI_wait) {
			if (!GameDate.Pause) {
				StartCoroutine(Pause());
			} else {
				StartCoroutine(Resume());
			}
		}
	}
	
	/// <summary>
	/// The pause menu resume starts Resume without checking UI_wait.
	/// </summary>
	void OnBntMouseDown_Resume(int index, GameObject bnt) {
		StartCoroutine(Resume());
	}

	void OnBntMouseDown_Retry(int index, GameObject bnt) {
		StartCoroutine(Retry());
	}
	
	/// <summary>
	/// Sets End first, so GamePhase and the pause handlers stop acting. Event and Suite stages
	/// return to stage selection and the rest to song selection. UI_In also calls this when no clip
	/// was loaded.
	/// </summary>
	void OnBntMouseDown_Quit(int index, GameObject bnt) {
		if (GameDate.stageType == GameDate.StageType.Event || GameDate.stageType == GameDate.StageType.SuiteMode) {
			GameDate.StageStatu = GameDate.StageStatus.End;
			StartCoroutine(ToSelectStage());
		} else {
			GameDate.StageStatu = GameDate.StageStatus.End;
			StartCoroutine(ToSelectSongs());
		}
	}
	#endregion

	//遊戲暫停後動畫播放狀態
	void AnimationPlay() {
		//播放動畫
		foreach (Note note in UnitySingletonG<StageData>.Instance.ActiveNoteList) {
			// Restarts the renderer, frame and arrow animations and tweens, plus the camera
			// tweens. It uses the same note-type conditions as AnimationStop, so the frame is
			// skipped for drag notes and the arrow is only handled for arrow notes.
			note.NoteRenderer.gameObject.GetComponent<Animation>().Play();
			iTween.Resume(note.NoteRenderer.gameObject);
			if (note.MyNoteType != NoteDate.NoteType.DragNote) {
				note.NoteFrame.gameObject.GetComponent<Animation>().Play();
				iTween.Resume(note.NoteFrame.gameObject);
			}
			if (note.MyNoteType == NoteDate.NoteType.ArrowNote) {
				note.Arrow.gameObject.GetComponent<Animation>().Play();
				iTween.Resume(note.Arrow.gameObject);
			}
		}
		iTween.Resume(MainCamera);
	}

	//遊戲暫停後動畫停止狀態
	void AnimationStop() {
		//目前的播放時間
		foreach (Note note in UnitySingletonG<StageData>.Instance.ActiveNoteList) {
			// Animation.Stop rewinds the clip, so the time is read first and written back after
			// stopping. AnimationPlay then resumes from where the note was.
			float NowNoteTime = note.NoteRenderer.gameObject.GetComponent<Animation>()[note.NoteRenderer.gameObject.GetComponent<Animation>().clip.name].time;
			note.NoteRenderer.gameObject.GetComponent<Animation>().Stop();
			note.NoteRenderer.gameObject.GetComponent<Animation>()[note.NoteRenderer.gameObject.GetComponent<Animation>().clip.name].time = NowNoteTime;
			iTween.Pause(note.NoteRenderer.gameObject);
			if (note.MyNoteType == NoteDate.NoteType.ArrowNote) {
				float NowArrowTime = note.Arrow.gameObject.GetComponent<Animation>()[note.Arrow.gameObject.GetComponent<Animation>().clip.name].time;
				note.Arrow.gameObject.GetComponent<Animation>().Stop();
				note.Arrow.gameObject.GetComponent<Animation>()[note.Arrow.gameObject.GetComponent<Animation>().clip.name].time = NowArrowTime;
				iTween.Pause(note.Arrow.gameObject);
			}
			if (note.MyNoteType != NoteDate.NoteType.DragNote) {
				float NowFrameTime = note.NoteFrame.gameObject.GetComponent<Animation>()[note.NoteFrame.gameObject.GetComponent<Animation>().clip.name].time;
				note.NoteFrame.gameObject.GetComponent<Animation>().Stop();
				note.NoteFrame.gameObject.GetComponent<Animation>()[note.NoteFrame.gameObject.GetComponent<Animation>().clip.name].time = NowFrameTime;
				iTween.Pause(note.NoteFrame.gameObject);
			}
		}
		iTween.Pause(MainCamera);
	}

	#region 分數事件
	/// <summary>
	/// Combo events reach UICombo only when GameDate.ComboShow is on. Otherwise they are dropped.
	/// </summary>
	void ComboClear() {
		if (GameDate.ComboShow) {
			UI_Combo.ComboClear();
		} else {
		}
	}

	void ComboEnd() {
		if (GameDate.ComboShow) {
			UI_Combo.ComboEnd();
		} else {
		}
	}

	void ComboSet(int HitGrade) {
		if (GameDate.ComboShow) {
			UI_Combo.ComboSet(HitGrade);
		} else {
		}
	}
	#endregion

	/// <summary>
	/// Raised by StageData.OnRetryEvent inside Retry, so StageData is reset for the new attempt.
	/// </summary>
	void RetryEvent() {
		StageData.Reset();
	}

	/// <summary>
	/// Routes native end-of-playback callbacks by the string ID set in Awake. Unknown IDs are
	/// ignored.
	/// </summary>
	void IOSFinishPlaying(string PlayerID) {
		switch (PlayerID) {
			case "-1":
				IOSAudioBG.CompletePlay();
				break;
			case "0":
				IOSNoteAudioBG.CompletePlay();
				break;
			case "1":
				IOSPreviewBG.CompletePlay();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Called when the Unity AudioSources carry playback, so that the native wrappers stay idle.
	/// </summary>
	void IOSAudioOff() {
		IOSAudioBG.enabled = false;
		IOSNoteAudioBG.enabled = false;
		IOSPreviewBG.enabled = false;
	}

	/// <summary>
	/// The opposite of IOSAudioOff: on the native path, the Unity sources and their spectrum
	/// analysers are switched off.
	/// </summary>
	void UnityAudioOff() {
		AudioBG.enabled = false;
		NoteAudioBG.GetComponent<Spectrum>().enabled = false;
		NoteAudioBG.enabled = false;
		Preview.GetComponent<SpectrumPreview>().enabled = false;
		Preview.enabled = false;
	}
}
