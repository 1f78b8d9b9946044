/*
 * Converts MIDI text data into song pattern text, either for one file picked in a file browser or
 * for a numbered batch under StreamingAssets/MidiData. Both paths read the file with LoadText,
 * parse it with MidiSong_Original.CreationMidiSong, store the result in SongData, and then
 * PatternExport writes SongData.DataToString back over the same path. Start hooks the dialog
 * events, so it must run before the browser can report a choice for the single-file path.
 */
using System.IO;
using UnityEngine;

public class Main_GetMidiData : MonoBehaviour
{
	public FileBrowser fileBrowser;
    /// <summary>
    /// Holds the last song that parsed successfully; PatternExport always serializes this field, so
    /// it has to be set before each export.
    /// </summary>
    private MidiSong_Original SongData = new MidiSong_Original();

	// Use this for initialization
	private void Start ()
	{
		fileBrowser.DialogResultOK += fileDialogResultOK;
		fileBrowser.DialogResultCancel += fileDialogResultCancel;
	}

	/// <summary>
	/// The top button starts the single-file path through the file browser, and the lower button
	/// converts the numbered batch.
	/// </summary>
	private void OnGUI()
	{
		if (GUI.Button (new Rect (10, 10, 500, 100), "GetData&Save")) {
			ExportFile ();
		}
        if (GUI.Button(new Rect(10, 400, 500, 100), "ConvertAllPatterns"))
        {
            ConvertPattern();
        }
    }

    public void PatternExport(string path)
    {
        FileInfo file = new FileInfo(path);
        if (file.Exists)
        {
            // Deleting first makes CreateSongPatternFile take its CreateText branch, so the output
            // replaces the old content instead of being appended after it.
            file.Delete();
        }
        CreateSongPatternFile(path, SongData.DataToString());
        Debug.Log("PatternExport-OK:" + path);
    }

    //檔案建立
    private void CreateSongPatternFile(string path, string infos)
    {
        StreamWriter writer;
        FileInfo file = new FileInfo(path);
        if (!file.Exists)
        {
            writer = file.CreateText();
        }
        else
        {
            writer = file.AppendText();
        }
        writer.Write(infos);
        writer.Close();
        writer.Dispose();
    }

    //讀取檔案內容
    private string LoadText(string path)
    {
        Debug.Log("path:" + path);
        FileInfo file = new FileInfo(path);
        // Returns null when the file is missing, and callers pass that result straight to
        // CreationMidiSong.
        if (file.Exists)
        {
            StreamReader load = null;
            load = file.OpenText();
            string returntext = load.ReadToEnd();
            load.Close();
            load.Dispose();
            return returntext;
        }
        return null;
    }

    private void ConvertPattern()
    {
        int Count = 0;
        int ok = 0;
        // Scans MidiData00 to MidiData99 and stops at the first missing number: with 00, 01 and 02
        // present and 03 absent, Count ends at 3 even if 04 exists.
        for (int i = 0; i <= 99; i++)
        {
            string DataPath = Application.streamingAssetsPath + "/MidiData/MidiData" + i.ToString("00") + ".txt";
            if (File.Exists(DataPath))
            {
                Count++;
                string Content = LoadText(DataPath);
                MidiSong_Original song = MidiSong_Original.CreationMidiSong(Content);
                if (song != null)
                {
                    // Each converted song overwrites its own source file.
                    SongData = song;
                    PatternExport(DataPath);
                    ok++;
                }
            }
            else
            {
                break;
            }
        }

        Debug.Log("Count:" + Count + "_ok:" + ok);
    }

    private void ExportFile()
	{
		fileBrowser.DirPath = Application.streamingAssetsPath;
		fileBrowser.DefaultSaveFileName = string.Empty;
		fileBrowser.OpenFileBrowser ();
	}

	private void fileDialogResultOK (string path, string filename)
	{
        string Content = LoadText(path);
        Debug.Log(Content);
        MidiSong_Original song = MidiSong_Original.CreationMidiSong(Content);
        if (song != null)
        {
            SongData = song;
            PatternExport(path);
        }
    }

    private void fileDialogResultCancel (string path, string filename)
	{
	}
}
