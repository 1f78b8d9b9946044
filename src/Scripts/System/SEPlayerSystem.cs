/*
 * Plays hit sounds and MIDI piano notes through a pool of eight AudioSources made by Creation.
 * Sources are taken in round-robin order, so each new sound reuses the next source in turn. Plain
 * hits use clips copied from GameDate by AudioClipSet. Piano clips load from Resources on first
 * use and are cached, failed loads included. Delayed notes wait in MidiSEs, and Update plays them
 * against MidiTimer, which advances by frame time times StageData.BPMRate and halts while paused.
 * ComboSEStop clears pending notes and stops all sources.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 遊戲中打擊音效播放 (跨場景)
/// </summary>
public class SEPlayerSystem : UnitySingletonG<SEPlayerSystem>
{
    //同時發聲數
    const int SourceCount = 8;
    List<AudioSource> SEPlayers = new List<AudioSource>();
    int SEPlayerID = 0;

    //打擊音效 (一般 / 滑動)
    AudioClip HitClip;
    AudioClip DragClip;

    /// <summary>
    /// 建立音效播放器
    /// </summary>
    public override void Creation()
    {
        // Runs only once, so every play path can call it without adding sources.
        if (SEPlayers.Count > 0)
            return;
        for (int i = 0; i < SourceCount; i++)
        {
            GameObject go = new GameObject("SEPlayer" + i.ToString("00"));
            go.transform.SetParent(transform);
            AudioSource source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            SEPlayers.Add(source);
        }
    }

    #region 打擊音效
    /// <summary>
    /// 設定打擊音效 (遊戲場景開始時)
    /// </summary>
    /// <param name="MidiMode">動感模式 (音效由Midi決定)</param>
    public void AudioClipSet(bool MidiMode = false)
    {
        Creation();
        HitClip = GameDate.SEClip1;
        // Drag hits fall back to the plain hit clip when no second clip is set.
        DragClip = GameDate.SEClip2 != null ? GameDate.SEClip2 : GameDate.SEClip1;
        for (int i = 0; i < SEPlayers.Count; i++)
        {
            SEPlayers[i].volume = GameDate.HitSEVolume;
        }
    }

    //一般音符打擊音效
    public void HitNoteSE(int SEID)
    {
        PlaySE(HitClip);
    }

    //滑動音符打擊音效
    public void HitNoteSE_Drag(int SEID)
    {
        PlaySE(DragClip);
    }

    void PlaySE(AudioClip clip)
    {
        // With HitSEShow off or no clip, nothing plays.
        if (!GameDate.HitSEShow || clip == null)
            return;
        Creation();
        AudioSource source = SEPlayers[SEPlayerID];
        // Wraps from 7 to 0, so a ninth overlapping sound cuts off the first source if it is still
        // playing.
        SEPlayerID = (SEPlayerID + 1) % SEPlayers.Count;
        source.clip = clip;
        source.Play();
    }
    #endregion

    #region 動感模式音效 (Midi)
    //鋼琴音色 (Resources/Audio/Piano/音名, 音名由 MidiTrack.SEIdToFileName)
    const string PianoPath = "Audio/Piano/";
    Dictionary<int, AudioClip> MidiClips = new Dictionary<int, AudioClip>();

    //等待中的音 (連擊SE: 依SETime延後播放)
    class MidiSE
    {
        public int SEID;
        public float Time;
        public bool BG;
    }
    List<MidiSE> MidiSEs = new List<MidiSE>();
    float MidiTimer = 0f;
    bool isPause = false;

    //打擊音符的音 (SEID)
    public void HitMidiSE(int SEID)
    {
        PlayMidi(SEID, false);
    }

    //打擊音符的音 (Note的SEID依SETime)
    public void HitMidiSE(Note N)
    {
        // A note without SEIDs plays the sound of its own ID.
        if (N.SEID.Count > 0)
            AddMidiSE(N.SEID, N.SETime, false);
        else
            PlayMidi(N.ID, false);
    }

    //Midi音符的音 (演示)
    public void HitMidiSE(MidiNoteData N)
    {
        AddMidiSE(N.SEID, N.SETime, false);
    }

    //背景音符
    public void PlayMidiBG(MidiNoteData N)
    {
        AddMidiSE(N.SEID, N.SETime, true);
    }

    List<AudioSource> PausedPlayers = new List<AudioSource>();

    //暫停 (遊戲暫停時)
    public void SEPause()
    {
        isPause = true;
        for (int i = 0; i < SEPlayers.Count; i++)
        {
            if (SEPlayers[i].isPlaying)
            {
                SEPlayers[i].Pause();
                // Only sources that were playing are recorded, so SEResume unpauses just those.
                PausedPlayers.Add(SEPlayers[i]);
            }
        }
    }

    //繼續
    public void SEResume()
    {
        isPause = false;
        for (int i = 0; i < PausedPlayers.Count; i++)
        {
            PausedPlayers[i].UnPause();
        }
        PausedPlayers.Clear();
    }

    //停止所有Midi音 (離開、重來、結束)
    public void ComboSEStop()
    {
        MidiSEs.Clear();
        PausedPlayers.Clear();
        MidiTimer = 0f;
        isPause = false;
        for (int i = 0; i < SEPlayers.Count; i++)
        {
            SEPlayers[i].Stop();
        }
    }

    //SETime較SEID少時沿用前一個時間
    void AddMidiSE(List<int> SEID, List<float> SETime, bool BG)
    {
        // T carries over between notes: SEID [60,64,67] with SETime [0,0.5] plays 60 now and
        // queues 64 and 67 at +0.5.
        float T = 0f;
        for (int i = 0; i < SEID.Count; i++)
        {
            if (i < SETime.Count)
                T = SETime[i];
            if (T <= 0f)
                PlayMidi(SEID[i], BG);
            else
                MidiSEs.Add(new MidiSE { SEID = SEID[i], Time = MidiTimer + T, BG = BG });
        }
    }

    void Update()
    {
        if (isPause || MidiSEs.Count == 0)
            return;
        // The timer runs only while notes are pending and resets when the queue empties, so queued
        // times are measured from the first pending note.
        MidiTimer += Time.deltaTime * StageData.BPMRate;
        // The index advances only when nothing is removed, since RemoveAt shifts later items down.
        for (int i = 0; i < MidiSEs.Count;)
        {
            if (MidiTimer >= MidiSEs[i].Time)
            {
                PlayMidi(MidiSEs[i].SEID, MidiSEs[i].BG);
                MidiSEs.RemoveAt(i);
            }
            else
                i++;
        }
        if (MidiSEs.Count == 0)
            MidiTimer = 0f;
    }

    void PlayMidi(int SEID, bool BG)
    {
        AudioClip clip = MidiClip(SEID);
        if (clip == null)
            return;
        Creation();
        AudioSource source = SEPlayers[SEPlayerID];
        SEPlayerID = (SEPlayerID + 1) % SEPlayers.Count;
        source.clip = clip;
        // The volume is set on every play, overriding the value AudioClipSet gave the source.
        source.volume = BG ? GameDate.BGVolume : GameDate.HitSEVolume;
        source.Play();
    }

    AudioClip MidiClip(int SEID)
    {
        AudioClip clip;
        if (!MidiClips.TryGetValue(SEID, out clip))
        {
            string name = MidiTrack.SEIdToFileName(SEID);
            // An empty name or a failed load is cached as null, so that ID stays silent and no
            // reload is tried.
            clip = name.Length > 0 ? (AudioClip)Resources.Load(PianoPath + name, typeof(AudioClip)) : null;
            MidiClips.Add(SEID, clip);
        }
        return clip;
    }
    #endregion
}
