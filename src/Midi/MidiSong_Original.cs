/*
 * Parses a pipe-delimited text listing of a MIDI sequence into a song object holding header
 * values, a tempo-change list and per-track note lists, and writes that object back out as compact
 * text. CreationMidiSong reads the header row first, because SetMidiData turns each bar, beat and
 * division position into seconds using the BPM, Division and beatMax fields the header sets. Event
 * rows count only inside a block opened by a "Track" row and closed by "End of track".
 * DataToString writes a header line, then a "#BPM" line and one "#index" line per track, joining
 * events with commas.
 */
using System.Collections.Generic;
using UnityEngine;
///MIDIデータ構造用
public class MidiSong_Original {
	//曲名
	public string SongName = string.Empty;
	//作者
	public string Compose = string.Empty;
	public float BPM = 120F;
	public float Division = 1F;
	//4/4拍子
	public float beatMax = 4F;
	public List<Vector2> beatMax2 = new List<Vector2> ();
	public List<List<MidiData_Original>> Tracks = new List<List<MidiData_Original>> ();
	public List<MidiData_Original> BPMTrack = new List<MidiData_Original>();

	private MidiData_Original SetMidiData (int bar, int beat, int division, string pitch) {
		MidiData_Original  _m = new MidiData_Original ();
		_m.bar = bar;
		_m.beat = beat;
		_m.division = division;
		_m.pitch = pitch;
		// Seconds from the song start use the header BPM only, not tempo changes. Example: BPM
		// 120, Division 480, beatMax 4, bar 2, beat 3, division 240 gives (4 + 2 + 0.5) * 0.5 =
		// 3.25.
		_m.time = ((float)(bar - 1) * beatMax + ((float)(beat - 1) + ((float)division / Division))) * (60f / BPM);
		_m.bpm = BPM;
		return _m;
	}

	/// <summary>
	/// Same position timing as above, still based on the header BPM; the given tempo is only stored
	/// on the event.
	/// </summary>
	private MidiData_Original SetMidiData (int bar, int beat, int division, string pitch, float _bpm) {
		MidiData_Original  _m = new MidiData_Original ();
		_m.bar = bar;
		_m.beat = beat;
		_m.division = division;
		_m.pitch = pitch;
		_m.time = ((float)(bar - 1) * beatMax + ((float)(beat - 1) + ((float)division / Division))) * (60f / BPM);
		_m.bpm = _bpm;
		return _m;
	}

	public static MidiSong_Original CreationMidiSong (string data) {
		float scaleBpm = 1F;
		MidiSong_Original  s = new MidiSong_Original ();
		string[] rows = data.Split ('\n');
		Debug.Log ("Row:" + rows.Length);
		string[] h = rows [0].Split ('|');

		h [0] = h [0].Trim ();
		// The header must start with "BPM" and be longer than five characters, or the method
		// returns null. Remove(0, 4) drops the three letters plus one separator before the number.
		if (h [0].Length > 5 && h [0].Substring (0, 3) == "BPM") {
			s.BPM = float.Parse (h [0].Remove (0, 4)) * scaleBpm;
			Debug.Log ("BPM:" + s.BPM);

			h [1] = h [1].Trim ();
			s.Division = float.Parse (h [1].Remove (0, 9));
			Debug.Log ("Division:" + s.Division);

			// After the first five characters comes a comma list: the starting beats per bar, then
			// (position, beats) pairs. For example "4,10,3" gives beatMax 4 and the entries (0,4)
			// and (10,3). A trailing unpaired value is ignored.
			string beats = h [2].Remove (0, 5);
			string[] _beats = beats.Split (',');
			s.beatMax = int.Parse (_beats [0]);
			s.beatMax2.Add (new Vector2 (0, int.Parse (_beats [0])));
			if (_beats.Length > 2) {
				for (int i = 1; i + 1 < _beats.Length; i += 2) {
					s.beatMax2.Add (new Vector2 (float.Parse (_beats [i]), int.Parse (_beats [i + 1])));
				}
			}
			Debug.Log ("beatMax:" + s.beatMax);

			s.SongName = h [3];
			s.Compose = h [4];

			// These persist across rows, so a row whose position omits leading parts keeps the
			// earlier bar or beat. For example "2:480" keeps the last bar.
			int _track = -1;
			int _bar = 0;
			int _course = 0;
			int _division = 0;
			bool _trackFlag = false;
			string[] _data;
			string _pitchString = string.Empty;
			float _bpmSt = 100f;

			for (int i = 1; i < rows.Length; i++) {
				rows [i] = rows [i].Trim ();
				if (rows [i].StartsWith ("Track")) {
					_trackFlag = true;
					List<MidiData_Original> _t = new List<MidiData_Original> ();
					// Advancing i here, together with the loop's own increment, skips the row
					// directly after the "Track" line.
					i = i + 1;
					s.Tracks.Add (_t);
					_track = s.Tracks.Count - 1;
				} else if (_trackFlag) {
					if (rows [i].StartsWith ("Time")) {
						continue;
					} else if (rows [i].Length > 3) {
						_data = rows [i].Split ('|');
						if (_data.Length >= 2) {
							switch (_data [1].Trim ()) {
							case "Tempo":
								h = _data [0].Trim ().Split (':');
								_pitchString = "A -1";
								// Tempo rows have no pitch, so they store the placeholder "A -1".
								// The tempo number follows a four-character prefix in the third
								// field.
								_bpmSt = float.Parse (_data [2].Trim ().Remove (0, 4)) * scaleBpm;
								if (h.Length >= 3) {
									_bar = int.Parse (h [0].Trim ());
									_course = int.Parse (h [1].Trim ());
									_division = int.Parse (h [2].Trim ());
								} else if (h.Length >= 2) {
									_course = int.Parse (h [0].Trim ());
									_division = int.Parse (h [1].Trim ());
								} else if (h.Length >= 1) {
									// A one-character field leaves the division unchanged.
									if (h [0].Trim ().Length > 1)
										_division = int.Parse (h [0].Trim ());
								}
								s.BPMTrack.Add (s.SetMidiData (_bar, _course, _division, _pitchString, _bpmSt));
								break;
							case "On Note":
								h = _data [0].Trim ().Split (':');
								// The pitch follows a six-character prefix in the fourth field.
								_pitchString = _data [3].Trim ().Remove (0, 6);
								if (h.Length >= 3) {
									_bar = int.Parse (h [0].Trim ());
									_course = int.Parse (h [1].Trim ());
									_division = int.Parse (h [2].Trim ());
								} else if (h.Length >= 2) {
									_course = int.Parse (h [0].Trim ());
									_division = int.Parse (h [1].Trim ());
								} else if (h.Length >= 1) {
									if (h [0].Trim ().Length > 1)
										_division = int.Parse (h [0].Trim ());
								}
								s.Tracks [_track].Add (s.SetMidiData (_bar, _course, _division, _pitchString));
								break;
							// Off events add nothing; they only update the running position state.
							case "(Off) Note":
							case "Off Note":
								string[] __data;
								__data = _data [0].Split (':');
								if (__data.Length >= 3) {
									_bar = int.Parse (__data [0].Trim ());
									_course = int.Parse (__data [1].Trim ());
									_division = int.Parse (__data [2].Trim ());
								} else if (__data.Length == 2) {
									_course = int.Parse (__data [0].Trim ());
									_division = int.Parse (__data [1].Trim ());
								} else if (__data.Length == 1 && __data [0].Trim ().Length > 1) {
									_division = int.Parse (__data [0].Trim ());
								}
								break;
							case "End of track":
								_trackFlag = false;
								break;
							default:
								Debug.Log ("miss:" + _data [1]);
								break;
							}
						}
					}
				}
			}
		} else {
			s = null;
		}
		return s;
	}

	public string DataToString () {
		string ret = string.Empty;
		// The first beatMax2 entry duplicates beatMax, so only the later pairs are appended after
		// it.
		if (beatMax2.Count > 1) {
			string _s = beatMax.ToString ();
			for (int i = 1; i < beatMax2.Count; i++) {
				_s = _s + "," + beatMax2 [i].x + "," + beatMax2 [i].y;
			}
			ret = BPM.ToString ()
			+ '|' + Division + '|' + _s + '|' + SongName + '|' + Compose + '\n';
		} else {
			ret = BPM.ToString () + '|' + Division + '|' + beatMax + '|' + SongName + '|' + Compose + '\n';
		}
		// The "#BPM" line is written only when at least one tempo event exists.
		if (BPMTrack.Count >= 1) {
			ret += "#BPM" + '\n';
			string _data_ = string.Empty;
			for (int j = 0; j < BPMTrack.Count; j++) {
				if (j == 0) {
					_data_ = _data_ + BPMTrack [j].time + "|" + BPMTrack [j].bpm + "|" + BPMTrack [j].bar + "|"
					+ BPMTrack [j].beat + "|" + BPMTrack [j].division;
				} else {
					_data_ = _data_ + "," + BPMTrack [j].time + "|" + BPMTrack [j].bpm + "|" + BPMTrack [j].bar + "|"
					+ BPMTrack [j].beat + "|" + BPMTrack [j].division;
				}
			}
			ret += _data_ + '\n';
		}
		// Every track gets a "#index" line, even an empty one, which is then followed by an empty
		// data line.
		for (int i = 0; i < Tracks.Count; i++) {
			ret += "#" + i + '\n';
			string _data = string.Empty;
			for (int j = 0; j < Tracks [i].Count; j++) {
				if (j == 0) {
					_data = _data + Tracks [i] [j].time + "|" + Tracks [i] [j].pitch + "|" + Tracks [i] [j].bar + "|"
					+ Tracks [i] [j].beat + "|" + Tracks [i] [j].division;
				} else {
					_data = _data + "," + Tracks [i] [j].time + "|" + Tracks [i] [j].pitch + "|" + Tracks [i] [j].bar + "|"
					+ Tracks [i] [j].beat + "|" + Tracks [i] [j].division;
				}
			}
			ret += _data + '\n';
		}
		return ret;
	}
}
