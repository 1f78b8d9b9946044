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

    //Midi背景伴奏音 (編輯器第二章試玩的Midi模式)
    public void PlayMidiBG(MidiNoteData N)
    {
        PlaySE(HitClip);
    }

    void PlaySE(AudioClip clip)
    {
        if (!GameDate.HitSEShow || clip == null)
            return;
        Creation();
        AudioSource source = SEPlayers[SEPlayerID];
        SEPlayerID = (SEPlayerID + 1) % SEPlayers.Count;
        source.clip = clip;
        source.Play();
    }
    #endregion
}
