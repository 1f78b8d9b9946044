/*
 * Drives one entry of the song selection list: it lays the entry out for the screen shape, fills
 * its name, artist, length, icon and ranks from song data, and marks it or prepares it for
 * deletion. Awake sets default ranks and the layout before any data arrives. Each DateInitial
 * overload copies data into the entry and then calls UITextureSet, which hands the entry to the
 * UISet_BasicSong or UISet_PlayerSong listener depending on isBasicSong. isDefIcon and UnlockDiff,
 * set during that fill, later decide which icon ReadyDel and UnDel swap with the delete icon.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.IO;

public class SongObj : MonoBehaviour {
    /// <summary>
    /// Written as two digits in the picture file name DateInitial_IOS reads.
    /// </summary>
    public int SongID;
    /// <summary>
    /// Chooses which listener UITextureSet calls and stops ReadyDel and UnDel from changing the
    /// entry.
    /// </summary>
    public bool isBasicSong;
    public UINumber ID_Number;
    public RectTransform UI_SongFramePic;
    public GameObject Icon_Def;
    public GameObject Icon_Del,Icon;
    public Text UI_SongName,UI_Artist,UI_Length;
    public GameObject UI_Line;
    /// <summary>
    /// Six slots; DateInitial copies the source's first five ranks into slots 1 to 5, so slot 0
    /// keeps the value Awake set.
    /// </summary>
    public int[] Rank;
    public int RankDiff;
    /// <summary>
    /// 0 shows the entry as locked; ReadyDel and UnDel act only when it is above 0.
    /// </summary>
    public int UnlockDiff;
    public bool isMark = false;
    /// <summary>
    /// True when Icon_Def shows in place of Icon; tells ReadyDel and UnDel which of the two to
    /// swap.
    /// </summary>
    public bool isDefIcon = true;
    public delegate void UIEvent(SongObj Obj);
    public UIEvent UISet_BasicSong,
                   UISet_PlayerSong;

    void Awake() {
        Rank = new int[] { 8, 7, 7, 7, 7, 7 };
        UIInitial();
    }

	void Start() {
	
	}

    void UIInitial() {
        // A ratio above 1.55 picks the wide layout: 16:9 (about 1.78) and 16:10 (1.6) are wide,
        // 4:3 (about 1.33) is narrow. Only x positions and widths change; other axes are kept.
        float ratio = (float)Screen.width / Screen.height;
        if (ratio > 1.55f) {
            UI_SongFramePic.sizeDelta = new Vector2(142, UI_SongFramePic.sizeDelta.y);
            UI_SongFramePic.GetComponent<BoxCollider>().size = new Vector3(134, UI_SongFramePic.GetComponent<BoxCollider>().size.y, UI_SongFramePic.GetComponent<BoxCollider>().size.z);
            Icon.transform.localPosition = new Vector3(-56, Icon.transform.localPosition.y, Icon.transform.localPosition.z);
            Icon_Def.transform.localPosition = new Vector3(-56, Icon_Def.transform.localPosition.y, Icon_Def.transform.localPosition.z);
            Icon_Del.transform.localPosition = new Vector3(-56, Icon_Del.transform.localPosition.y, Icon_Del.transform.localPosition.z);
            ID_Number.transform.parent.localPosition = new Vector3(-38.5f, ID_Number.transform.parent.localPosition.y, ID_Number.transform.parent.localPosition.z);
            UI_Line.transform.localPosition = new Vector3(9.5f, 0, 0);
            UI_Line.transform.localScale = new Vector3(110, UI_Line.transform.localScale.y, UI_Line.transform.localScale.z);
            UI_SongName.rectTransform.localPosition = new Vector3(-32.5f, UI_SongName.rectTransform.localPosition.y, UI_SongName.rectTransform.localPosition.z);
            UI_SongName.rectTransform.sizeDelta = new Vector2(920, UI_SongName.rectTransform.sizeDelta.y);
            UI_Artist.rectTransform.localPosition = new Vector3(-32.5f, UI_Artist.rectTransform.localPosition.y, UI_Artist.rectTransform.localPosition.z);
            UI_Artist.rectTransform.sizeDelta = new Vector2(600, UI_Artist.rectTransform.sizeDelta.y);
            UI_Length.rectTransform.localPosition = new Vector3(32, UI_Length.rectTransform.localPosition.y, UI_Length.rectTransform.localPosition.z);
        } else {
            UI_SongFramePic.sizeDelta = new Vector2(123, UI_SongFramePic.sizeDelta.y);
            UI_SongFramePic.GetComponent<BoxCollider>().size = new Vector3(115, UI_SongFramePic.GetComponent<BoxCollider>().size.y, UI_SongFramePic.GetComponent<BoxCollider>().size.z);
            Icon.transform.localPosition = new Vector3(-47.5f, Icon.transform.localPosition.y, Icon.transform.localPosition.z);
            Icon_Def.transform.localPosition = new Vector3(-47.5f, Icon_Def.transform.localPosition.y, Icon_Def.transform.localPosition.z);
            Icon_Del.transform.localPosition = new Vector3(-47.5f, Icon_Del.transform.localPosition.y, Icon_Del.transform.localPosition.z);
            ID_Number.transform.parent.localPosition = new Vector3(-32.5f, ID_Number.transform.parent.localPosition.y, ID_Number.transform.parent.localPosition.z);
            UI_Line.transform.localPosition = new Vector3(9f, 0, 0);
            UI_Line.transform.localScale = new Vector3(94, UI_Line.transform.localScale.y, UI_Line.transform.localScale.z);
            UI_SongName.rectTransform.localPosition = new Vector3(-26.5f, UI_SongName.rectTransform.localPosition.y, UI_SongName.rectTransform.localPosition.z);
            UI_SongName.rectTransform.sizeDelta = new Vector2(800, UI_SongName.rectTransform.sizeDelta.y);
            UI_Artist.rectTransform.localPosition = new Vector3(-26.5f, UI_Artist.rectTransform.localPosition.y, UI_Artist.rectTransform.localPosition.z);
            UI_Artist.rectTransform.sizeDelta = new Vector2(470, UI_Artist.rectTransform.sizeDelta.y);
            UI_Length.rectTransform.localPosition = new Vector3(25, UI_Length.rectTransform.localPosition.y, UI_Length.rectTransform.localPosition.z);
        }
    }

    #region Set Initial Function
    public void DateInitial(SongDate vSongDate) {
        Icon_Del.SetActive(false);
        // A locked song hides its real name and artist and shows the lock material; the name text
        // comes from DialogDate.GetProcessDates(0, 42).
        if (vSongDate.UnlockDiff == 0) {
            UI_SongName.text = DialogDate.GetProcessDates(0, 42);
            UI_Artist.text = string.Empty;
            Icon.SetActive(false);
            Icon_Def.SetActive(true);
            isDefIcon = true;
            Icon_Def.GetComponent<Renderer>().material =
                (Material)Resources.Load("Material/UI_SelectSong/UI_icon_Song_Lock");
        } else {
            UI_SongName.text = vSongDate.SongName;
            // Only an exactly empty artist gets the placeholder.
            if (vSongDate.Artist == string.Empty) {
                UI_Artist.text = "<Artist>";
            } else {
                UI_Artist.text = vSongDate.Artist;
            }
            {
                // isDefIcon is set true just before the check, so this overload shows the default
                // library icon for every unlocked song.
                isDefIcon = true;
                if (isDefIcon) {
                    Icon.SetActive(false);
                    Icon_Def.SetActive(true);
                    Icon_Def.GetComponent<Renderer>().material =
                            (Material)Resources.Load("Material/UI_SelectSong/UI_icon_SongLib_Def");
                }
            }
        }
        // Read as seconds and cut to a whole number before dividing: 125 gives 'Length: 02:05',
        // 6000 gives 'Length: 100:00'; zero or less leaves the text empty.
        if (vSongDate.Length > 0) {
            UI_Length.text = "Length: " + ((int)vSongDate.Length / 60).ToString("00") +
                ":" + ((int)vSongDate.Length % 60).ToString("00");
        } else {
            UI_Length.text = string.Empty;
        }
        // The source Rank needs at least five entries or this throws.
        Rank[1] = vSongDate.Rank[0];
        Rank[2] = vSongDate.Rank[1];
        Rank[3] = vSongDate.Rank[2];
        Rank[4] = vSongDate.Rank[3];
        Rank[5] = vSongDate.Rank[4];
        UnlockDiff = vSongDate.UnlockDiff;
        // Runs last so the listener sees the filled text, ranks and UnlockDiff.
        UITextureSet();
    }

    public void DateInitial(SongDate vSongDate, Texture2D photoTex) {
        Icon_Del.SetActive(false);
        if (vSongDate.UnlockDiff == 0) {
            UI_SongName.text = DialogDate.GetProcessDates(0, 42);
            UI_Artist.text = string.Empty;
            Icon.SetActive(false);
            Icon_Def.SetActive(true);
            isDefIcon = true;
            Icon_Def.GetComponent<Renderer>().material =
                (Material)Resources.Load("Material/UI_SelectSong/UI_icon_Song_Lock");
        } else {
            UI_SongName.text = vSongDate.SongName;
            if (vSongDate.Artist == string.Empty) {
                UI_Artist.text = "<Artist>";
            } else {
                UI_Artist.text = vSongDate.Artist;
            }
            {
                // A supplied texture shows on Icon and clears isDefIcon; null falls back to the
                // default material.
                if (photoTex != null) {
                    Icon.SetActive(true);
                    Icon.GetComponent<Renderer>().material.mainTexture = photoTex;
                    Icon_Def.SetActive(false);
                    isDefIcon = false;
                } else {
                    Icon.SetActive(false);
                    Icon_Def.SetActive(true);
                    isDefIcon = true;
                    Icon_Def.GetComponent<Renderer>().material =
                        (Material)Resources.Load("Material/UI_SelectSong/UI_icon_SongLib_Def");
                }
            }
        }
        if (vSongDate.Length > 0) {
            UI_Length.text = "Length: " + ((int)vSongDate.Length / 60).ToString("00") +
                ":" + ((int)vSongDate.Length % 60).ToString("00");
        } else {
            UI_Length.text = string.Empty;
        }
        Rank[1] = vSongDate.Rank[0];
        Rank[2] = vSongDate.Rank[1];
        Rank[3] = vSongDate.Rank[2];
        Rank[4] = vSongDate.Rank[3];
        Rank[5] = vSongDate.Rank[4];
        UnlockDiff = vSongDate.UnlockDiff;
        UITextureSet();
    }

    /// <summary>
    /// Must run as a coroutine, with SongID set first, since the file name comes from SongID rather
    /// than from vSongDate.
    /// </summary>
    public IEnumerator DateInitial_IOS(SongDate vSongDate) {
        Icon_Del.SetActive(false);
        
        if (vSongDate.UnlockDiff == 0) {
            DateInitial(vSongDate, null);
        } else {

            // SongID 7 gives SongPic07.jpg in the persistent data folder.
            string savepath = Application.persistentDataPath + "/SongPic" + SongID.ToString("00") + ".jpg";
            Texture2D Picture = null;
            if (File.Exists(savepath)) {
                FileInfo f = new FileInfo(savepath);
                // Only an existing, non-empty file is read; a missing, empty or failed load ends
                // with the default icon.
                if (f.Length > 0) {
                    WWW IOSwww = new WWW("file://" + savepath);
                    // Waits until the local file has loaded.
                    yield return IOSwww;
                    try {
                        // Errors are logged and exceptions are swallowed, leaving Picture null.
                        if (!string.IsNullOrEmpty(IOSwww.error)) {
                            Debug.Log(IOSwww.error);
                        } else {
                            Picture = IOSwww.texture;
                        }
                    } catch (System.Exception) {
                    }
                    IOSwww.Dispose();
                }
            }
            if (Picture != null) {
                DateInitial(vSongDate, Picture);
            } else {
                DateInitial(vSongDate, null);
            }
        }
    }

    public void DateInitial(BasicSongDate vSongDate) {
        Icon_Del.SetActive(false);
        UI_SongName.text = vSongDate.SongName;
        // Unlike the SongDate overloads, the real name shows even when locked; only the artist is
        // blanked.
        if (vSongDate.UnlockDiff == 0) {
            UI_Artist.text = string.Empty;
        } else if (vSongDate.Artist == string.Empty) {
            UI_Artist.text = "<Artist>";
        } else {
            UI_Artist.text = vSongDate.Artist;
        }
        if (vSongDate.Length > 0) {
            UI_Length.text = "Length: " + ((int)vSongDate.Length / 60).ToString("00") +
                ":" + ((int)vSongDate.Length % 60).ToString("00");
        } else {
            UI_Length.text = string.Empty;
        }
        Rank[1] = vSongDate.Rank[0];
        Rank[2] = vSongDate.Rank[1];
        Rank[3] = vSongDate.Rank[2];
        Rank[4] = vSongDate.Rank[3];
        Rank[5] = vSongDate.Rank[4];
        UnlockDiff = vSongDate.UnlockDiff;
        UITextureSet();
        // Set after UITextureSet, so basic songs end showing Icon_Def whatever the listener did to
        // these objects.
        Icon.SetActive(false);
        Icon_Def.SetActive(true);
        isDefIcon = true;
    }

    /// <summary>
    /// Counts how many leading characters fit a weighted width of Limit, using the same weighting
    /// as Dialog_Mini.TextLength; the character that reaches Limit is included. 'abcdef' with Limit
    /// 4 gives 4, three CJK characters with Limit 4 give 2, and a string that never reaches Limit
    /// returns its full length.
    /// </summary>
    private int NameLength(string Str, int Limit) {
        System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(@"^[a-z0-9\W]$");
        int value = 0;
        int length = Str.Length;
        for (int i = 0; i < Str.Length; i++) {
            if (rex.IsMatch(Str.Substring(i, 1))) {
                value += 1;
            } else {
                value += 2;
            }
            if (value >= Limit) {
                length = i + 1;
                break;
            }
        }
        return length;
    }

    #endregion
    #region UI Function

    /// <summary>
    /// Only one listener is called; if it is null, nothing happens.
    /// </summary>
    public void UITextureSet() {
        if (isBasicSong) {
            UITextureSet_BasicSong();
        } else {
            UITextureSet_PlayerSong();
        }
    }

    private void UITextureSet_BasicSong() {
        if (UISet_BasicSong != null) {
            UISet_BasicSong(this);
        }
    }

    private void UITextureSet_PlayerSong() {
        if (UISet_PlayerSong != null) {
            UISet_PlayerSong(this);
        }
    }

    /// <summary>
    /// Enlarges the frame to 1.05 over 0.3 seconds; UnMark tweens it back to 1.
    /// </summary>
    public void Mark() {
        isMark = true;
        iTween.ScaleTo(UI_SongFramePic.gameObject, new Vector3(1.05f,1.05f,1.05f), 0.3f);
    }
    public void UnMark() {
        isMark = false;
        iTween.ScaleTo(UI_SongFramePic.gameObject, new Vector3(1f, 1f, 1f), 0.3f);
    }

    /// <summary>
    /// Only unlocked player songs change: whichever icon isDefIcon says is showing is hidden and
    /// the delete icon takes its place. UnDel reverses the same pair.
    /// </summary>
    public void ReadyDel() {
        if(!isBasicSong && UnlockDiff > 0) {
            if(isDefIcon) {
                Icon_Def.SetActive(false);
                Icon_Del.SetActive(true);
            } else {
                Icon.SetActive(false);
                Icon_Del.SetActive(true);
            }
        }
    }
    public void UnDel() {
        if (!isBasicSong && UnlockDiff > 0) {
            if (isDefIcon) {
                Icon_Def.SetActive(true);
                Icon_Del.SetActive(false);
            } else {
                Icon.SetActive(true);
                Icon_Del.SetActive(false);
            }
        }
    }

    public void ReadySetPath() {
    }
    public void UnSetPath() {
    }
    #endregion
}
