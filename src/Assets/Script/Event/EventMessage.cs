/*
 * Drives a modal stage-intro panel. One of two Show methods fills in the goal text, difficulty
 * icon, stage-level badge and song name from the static GameDate settings, then turns on the panel
 * and a dark backdrop. The boss variant shows BossPic in place of the elf figure; the normal
 * variant picks the elf's sprites, light material and scale by GameDate.Stage. CloseEventMessage
 * is a coroutine that collapses the panel and fades the backdrop over 0.3 s, then deactivates
 * both. Presses on the two UIBtn children reach the public delegates only while Show is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class EventMessage : MonoBehaviour {
    /// <summary>
    /// Signature for subscribers: the button index and GameObject forwarded from a UIBtn press.
    /// </summary>
    public delegate void OnBntEvent(int index, GameObject bnt);

    /// <summary>
    /// Set true by both Show methods and cleared at the start of CloseEventMessage, so presses
    /// during the close animation are dropped.
    /// </summary>
    public bool Show;
    public string SongName;
    public GameObject EventMessageObj;
    public GameObject StageIcon;
    public GameObject StageLV;
    /// <summary>
    /// Indexed by stageLv clamped to the array's last index.
    /// </summary>
    public Texture2D[] StageLVTexture;
    public GameObject DiffIcon;
    /// <summary>
    /// Read at indices 0 to 4 for difficulties 1 to 5; any other difficulty value uses element 0.
    /// </summary>
    public Texture2D[] DiffIconTexture;
    public Text UI_SongName;
    public Text UI_Traget;
    public UIBtn UI_OK;
    public UIBtn UI_Back;
    //Setting Pic
    public GameObject BossPic;

    public Image Elf_Body;
    public Image Elf_Wing;
    public Renderer Elf_Light;
    /// <summary>
    /// These four arrays are each indexed by GameDate.Stage, clamped to that array's own last
    /// index, so stages past the end reuse the final entry.
    /// </summary>
    public Sprite[] BodySprite;
    public Sprite[] WingSprite;
    public Material[] LightMaterial;
    public Vector3[] LightScale;
    //以下做遮圖用
    public GameObject BGFrame;
    public GameObject BlackBG; 
    public OnBntEvent OnMouseDown_OK;
    public OnBntEvent OnMouseDown_Back;

    void Start()
    {
        // Handlers are hooked once here; presses are forwarded only after Start has run.
        UI_OK.OnBntMouseDown += new UIBtn.OnBtnEvent(OnBntMouseDown_OK);
        UI_Back.OnBntMouseDown += new UIBtn.OnBtnEvent(OnBntMouseDown_Back);
        // Panel and backdrop start hidden until a Show method is called.
        EventMessageObj.SetActive(false);
        BlackBG.SetActive(false);
    }

    //顯示訊息視窗
    public void ShowEventMessage(int stageLv)
    {
        Show = true;
        // Goal text is a dialog string with the target appended; for example, ComboPer with
        // TargetVaule 80 appends "Combo 80%".
        UI_Traget.text = DialogDate.GetProcessDates(4, 0);
        switch (GameDate.targetType)
        {
            case GameDate.TargetType.RankB: UI_Traget.text += "Rank B"; break;
            case GameDate.TargetType.RankA: UI_Traget.text += "Rank A"; break;
            case GameDate.TargetType.RankS: UI_Traget.text += "Rank S"; break;
            case GameDate.TargetType.PerfectPer: UI_Traget.text += "Perfect " + GameDate.TargetVaule + "%"; break;
            case GameDate.TargetType.ComboPer: UI_Traget.text += "Combo " + GameDate.TargetVaule + "%"; break;
            case GameDate.TargetType.Perfect: UI_Traget.text += "Perfect " + GameDate.TargetVaule; break;
            case GameDate.TargetType.Combo: UI_Traget.text += "Combo " + GameDate.TargetVaule; break;
            case GameDate.TargetType.FullCombo: UI_Traget.text += "FullCombo"; break;
            case GameDate.TargetType.None:
            // None and any target type not listed display "Clear".
            default: UI_Traget.text += "Clear"; break;
        }
        switch (GameDate.Difficulty)
        {
            case 1:
            // Difficulty 1 and any value outside 2 to 5 fall through to the first texture.
            default: DiffIcon.GetComponent<Renderer>().material.mainTexture = DiffIconTexture[0]; break;
            case 2: DiffIcon.GetComponent<Renderer>().material.mainTexture = DiffIconTexture[1]; break;
            case 3: DiffIcon.GetComponent<Renderer>().material.mainTexture = DiffIconTexture[2]; break;
            case 4: DiffIcon.GetComponent<Renderer>().material.mainTexture = DiffIconTexture[3]; break;
            case 5: DiffIcon.GetComponent<Renderer>().material.mainTexture = DiffIconTexture[4]; break;

        }
        BossPic.SetActive(false);
        // Normal stage: hide the boss art and show the elf group, the parent of Elf_Body.
        Elf_Body.transform.parent.gameObject.SetActive(true);
        Elf_Light.material = LightMaterial[Mathf.Clamp(GameDate.Stage, 0, LightMaterial.Length - 1)];
        Elf_Light.transform.localScale = LightScale[Mathf.Clamp(GameDate.Stage, 0, LightScale.Length - 1)];
        Elf_Body.sprite = BodySprite[Mathf.Clamp(GameDate.Stage, 0, BodySprite.Length - 1)];
        Elf_Wing.sprite = WingSprite[Mathf.Clamp(GameDate.Stage, 0, WingSprite.Length - 1)];
        if (stageLv > 0)
        {
            // Since stageLv is at least 1 here, element 0 is not reached; stageLv 7 with five
            // textures uses index 4.
            StageLV.GetComponent<Renderer>().material.mainTexture = StageLVTexture[Mathf.Clamp(stageLv,0,StageLVTexture.Length-1)];
            StageLV.SetActive(true);
        }
        else
            StageLV.SetActive(false);
        SongName = GameDate.AudioName;
        UI_SongName.text = SongName;
        // Reset to 45 on every show so an earlier shrink does not carry over. The two checks allow
        // at most two 5-point steps, down to 35, even if the name is still wider than 550.
        UI_SongName.fontSize = 45;
        if (UI_SongName.preferredWidth > 550) UI_SongName.fontSize -= 5;
        if (UI_SongName.preferredWidth > 550) UI_SongName.fontSize -= 5;
        //設定顯示
        EventMessageObj.SetActive(true);
        BlackBG.SetActive(true);
    }

    //顯示訊息視窗
    public void ShowEventMessage_Boss(int stageLv)
    {
        Show = true;
        UI_Traget.text = DialogDate.GetProcessDates(4, 0);
        switch (GameDate.targetType)
        {
            case GameDate.TargetType.RankB: UI_Traget.text += "Rank B"; break;
            case GameDate.TargetType.RankA: UI_Traget.text += "Rank A"; break;
            case GameDate.TargetType.RankS: UI_Traget.text += "Rank S"; break;
            case GameDate.TargetType.PerfectPer: UI_Traget.text += "Perfect " + GameDate.TargetVaule + "%"; break;
            case GameDate.TargetType.ComboPer: UI_Traget.text += "Combo " + GameDate.TargetVaule + "%"; break;
            case GameDate.TargetType.Perfect: UI_Traget.text += "Perfect " + GameDate.TargetVaule; break;
            case GameDate.TargetType.Combo: UI_Traget.text += "Combo " + GameDate.TargetVaule; break;
            case GameDate.TargetType.FullCombo: UI_Traget.text += "FullCombo"; break;
            case GameDate.TargetType.None:
            default: UI_Traget.text += "Clear"; break;
        }
        switch (GameDate.Difficulty)
        {
            case 1:
            default: DiffIcon.GetComponent<Renderer>().material.mainTexture = DiffIconTexture[0]; break;
            case 2: DiffIcon.GetComponent<Renderer>().material.mainTexture = DiffIconTexture[1]; break;
            case 3: DiffIcon.GetComponent<Renderer>().material.mainTexture = DiffIconTexture[2]; break;
            case 4: DiffIcon.GetComponent<Renderer>().material.mainTexture = DiffIconTexture[3]; break;
            case 5: DiffIcon.GetComponent<Renderer>().material.mainTexture = DiffIconTexture[4]; break;

        }
        // Boss stage: same fill, but BossPic is shown, the elf group is hidden and the elf sprites
        // are left as they were.
        BossPic.SetActive(true);
        Elf_Body.transform.parent.gameObject.SetActive(false);
        if (stageLv > 0)
        {
            StageLV.GetComponent<Renderer>().material.mainTexture = StageLVTexture[Mathf.Clamp(stageLv, 0, StageLVTexture.Length - 1)];
            StageLV.SetActive(true);
        }
        else
            StageLV.SetActive(false);
        SongName = GameDate.AudioName;
        UI_SongName.text = SongName;
        UI_SongName.fontSize = 45;
        if (UI_SongName.preferredWidth > 550) UI_SongName.fontSize -= 5;
        if (UI_SongName.preferredWidth > 550) UI_SongName.fontSize -= 5;
        //設定顯示
        EventMessageObj.SetActive(true);
        BlackBG.SetActive(true);
    }

    //關閉訊息視窗
    public IEnumerator CloseEventMessage()
    {
        // Cleared before the animation so the button forwards stop at once.
        Show = false;
        // Scaling Y to 0 collapses the panel vertically; the 0.3 s wait matches the tween and
        // fade, so deactivation happens after they finish.
        iTween.ScaleTo(EventMessageObj, new Vector3(1, 0, 1), 0.3f);
        BlackBG.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0, 0, 0, 0), 0.3f);
        yield return new WaitForSeconds(0.3f);
        EventMessageObj.SetActive(false);
        BlackBG.SetActive(false);
    }

    void OnBntMouseDown_OK(int index, GameObject bnt)
    {
        // Forwards only when a subscriber exists and the panel is showing.
        if (null != OnMouseDown_OK && Show)
            OnMouseDown_OK(index, bnt);
    }
    void OnBntMouseDown_Back(int index, GameObject bnt)
    {
        if (null != OnMouseDown_Back && Show)
            OnMouseDown_Back(index, bnt);
    }

    /// <summary>
    /// Returns how many leading characters fill the width Limit. Lowercase letters, digits and
    /// non-word characters count 1; anything else (uppercase, underscore, letters of other scripts)
    /// counts 2. For "abCd" with Limit 4 the running width is 1, 2, 4, so it returns 3. If Limit is
    /// never reached it returns Str.Length.
    /// </summary>
    private int NamePosCal(string Str, int Limit)
    {
        Regex regex = new Regex("^[a-z0-9\\W]$");
        int L = 0;
        int LimitPos = Str.Length;
        for (int i = 0; i < Str.Length; i++)
        {
            if (regex.IsMatch(Str.Substring(i, 1)) == true)
            {
                L += 1;
            }
            else
            {
                L += 2;
            }
            if (L >= Limit)
            {
                LimitPos = i + 1;
                break;
            }
        }
        return LimitPos;
    }


    /// <summary>
    /// Total width using the same weights as NamePosCal; "ab_" gives 1 + 1 + 2 = 4.
    /// </summary>
    private int NameLengthCal(string Str)
    {
        Regex regex = new Regex("^[a-z0-9\\W]$");
        int L = 0;

        for (int i = 0; i < Str.Length; i++)
        {
            if (regex.IsMatch(Str.Substring(i, 1)) == true)
            {
                L += 1;
            }
            else
            {
                L += 2;
            }
        }
        return L;
    }


}
