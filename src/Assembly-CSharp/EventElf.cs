/*
 * Holds per-elf event settings and, on mouse down, passes its ElfId and itself to OnBntMouseDown
 * if a handler is set.
 */
using UnityEngine;

public class EventElf : MonoBehaviour {

	public int  ElfId;
	public bool isBasicSong = false;

	public bool isBossEvent = true;

	public bool isEventOK = false;

	public GameDate.TargetType TargetType = GameDate.TargetType.RankB;
	public int Diff = 1;


	public int EventId;
	public int SongID;
	public int StageLv;

	public delegate void OnBntEvent(int index, EventElf iEventElf);
	public OnBntEvent OnBntMouseDown;

	public int TargetValue;

	void OnMouseDown()
	{
		if (OnBntMouseDown != null)
			OnBntMouseDown(ElfId, this);
	}
}
