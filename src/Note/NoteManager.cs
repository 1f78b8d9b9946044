/*
 * Holds one note's chart data as plain fields, set directly or copied from a Note in the scene.
 * NoteValue depends on Type: it is the arrow angle for ArrowNote, the hold length for HoldNote, 1
 * for Double and 0 otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using LitJson;

public class NoteDate{
	public enum NoteType{Normal,DragNote,ArrowNote,HoldNote,Double}
	public int ID;
	public Vector3 Pos;
	public float MusicTime;
	public NoteType Type;
	public float NoteValue;
	public List<int> SEID=new List<int>();
	public List<float> SETime=new List<float>();
	public NoteDate(int id,Vector3 pos,float musicTime,NoteType type,float noteValue){
		ID=id;
		Pos=pos;
		MusicTime=musicTime;
		Type=type;
		NoteValue=noteValue;
	}
	public NoteDate(Note TargetNote){
		Pos=TargetNote.transform.position;
		MusicTime=TargetNote.MusicTime;
		// The cast works through the underlying integer, so Note's note type enum must list its
		// values in the same order as NoteType.
		Type=(NoteType)TargetNote.MyNoteType;
		ID=TargetNote.ID;
		SEID.Clear();
		// The elements are copied into this object's own lists, so later changes to the Note's
		// lists do not reach it.
		SEID.AddRange(TargetNote.SEID);
		SETime.Clear();
		SETime.AddRange(TargetNote.SETime);
		switch(Type){
			case NoteType.ArrowNote:
				NoteValue=TargetNote.ArrowNoteAngle;
			break;
			case NoteType.HoldNote:
				NoteValue=TargetNote.HoldLength;
			break;
			case NoteType.Double:
				NoteValue=1f;
			break;
			default:
				NoteValue=0f;
			break;
		}
	}
	/// <summary>
	/// Refreshes the same fields as the copy constructor, except SEID and SETime, which keep their
	/// current contents.
	/// </summary>
	public void NoteDateSet(Note TargetNote){
		Pos=TargetNote.transform.position;
		MusicTime=TargetNote.MusicTime;
		Type=(NoteType)TargetNote.MyNoteType;
		ID=TargetNote.ID;
		switch(Type){
		case NoteType.ArrowNote:
			NoteValue=TargetNote.ArrowNoteAngle;
			break;
		case NoteType.HoldNote:
			NoteValue=TargetNote.HoldLength;
			break;
		case NoteType.Double:
			NoteValue=1f;
			break;
		default:
			NoteValue=0f;
			break;
		}
	}
}
