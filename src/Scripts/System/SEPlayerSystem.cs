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
}
