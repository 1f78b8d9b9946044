/*
 * Drives the pattern-save dialog. OpenBox fills it from the current Parse user, a saved or
 * account-provided provider name, and the editor's song name, note count and star value, then
 * scales it in with iTween. CloseBox shrinks it vertically and hides it after 0.4 s. Titles are
 * localised once at Start from the dialog text table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIParse_SavePattern : MonoBehaviour
{
    public GameObject MessageBox;

    public Text SongNameTitle;
    public Text ProviderTitle;
    public Text NoteCountTitle;
    public Text StarsTitle;

    public InputField SongNameField;
    public InputField ProviderField;
    public Text NoteCount;
    public DiffStarSet DiffStar;
    public Text PlayerId;
    public Text PatternId;
    
    
    void Start()
    {
        LanguageSet();
    }

    void LanguageSet()
    {
        SongNameTitle.text = DialogDate.GetProcessDates(7, 8);
        ProviderTitle.text = DialogDate.GetProcessDates(7, 14);
        NoteCountTitle.text = DialogDate.GetProcessDates(7, 9);
        StarsTitle.text = DialogDate.GetProcessDates(7, 12);
    }
    

    public void OpenBox(string _PatternId)
    {
        if (Parse.ParseUser.CurrentUser != null)
        {
            PlayerId.text = "PlayerId:  " + Parse.ParseUser.CurrentUser.ObjectId;
        }
        else
        {
            PlayerId.text = string.Empty;
        }

        // On Android with a signed-in game account, a saved Provider other than ---- wins, then a
        // non-empty player name, then the saved value; on other platforms the saved value, or ----
        // by default, is used directly.
        if (Application.platform == RuntimePlatform.Android && GooglePlayGameBasic.Instance.Authenticated)
        {
            if (PlayerPrefs.GetString("Provider","----") != "----")
            {
                ProviderField.text = PlayerPrefs.GetString("Provider","----");
            }
            else if (GooglePlayGameBasic.Instance.GetPlayerName() != null && GooglePlayGameBasic.Instance.GetPlayerName() != string.Empty)
            {
                ProviderField.text =  GooglePlayGameBasic.Instance.GetPlayerName();
            }
            else 
            {
                ProviderField.text =  PlayerPrefs.GetString("Provider", "----");
            }
        }
        else
        { 
            
            ProviderField.text = PlayerPrefs.GetString("Provider", "----");
        }
        
        // A null id, or one of three characters or fewer, is shown as a new pattern.
        if (_PatternId != null&& _PatternId.Length>3)
        {
            PatternId.text = "PatternId:  " + _PatternId;
        }
        else
        {
            PatternId.text = "New Pattern";
        }


        SongNameField.text = GameDate.AudioName;
        NoteCount.text = GameDate.NoteList.Count.ToString();
        
        // Cancels a pending _CloseBox so that reopening within 0.4 s of a close is not hidden by
        // the old coroutine; stopping by name works because CloseBox starts it by name.
        StopCoroutine("_CloseBox");
        MessageBox.SetActive(true);
        // Stops any running scale tween so the open and close animations don't compete.
        iTween.Stop(this.gameObject);
        iTween.ScaleTo(this.gameObject, new Vector3(1f, 1f, 1f), 0.5f);

        DiffStar.ShowStar(GameDate.StarValue, false);
    }

    public void CloseBox()
    {
        StartCoroutine("_CloseBox");
    }

    /// <summary>
    /// Squashes the height to zero over 0.4 s, then deactivates MessageBox once the tween has had
    /// time to finish.
    /// </summary>
    IEnumerator _CloseBox()
    {
        iTween.Stop(this.gameObject);
        iTween.ScaleTo(this.gameObject, new Vector3(1f, 0f, 1f), 0.4f);
        yield return new WaitForSeconds(0.4f);
        MessageBox.SetActive(false);
    }
}
