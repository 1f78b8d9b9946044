/*
 * Holds the inspector-set references and stage numbers for one pattern entry; isOn keeps its flag
 * and OnIcon's visibility in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatternObj : MonoBehaviour
{

    private bool _isOn = false;



    /// <summary>
    /// Setting it needs OnIcon assigned; the icon is toggled on every set, even when the value is
    /// unchanged.
    /// </summary>
    public bool isOn
    {
        get { return _isOn; }
        set
        {
            if (value)
            {
                _isOn = true;
                OnIcon.SetActive(true);
            }
            else
            {
                _isOn = false;
                OnIcon.SetActive(false);
            }
        }
    }

    public UIBtn BtnFrame;

    public Image BG;

    public int chapter = 1;

    public int stage;

    public int diff;

    public Image StageIcon;
    public Image DiffIcon;
    public DiffStarSet StarSet;

    public GameObject OnIcon;

    // Use this for initialization
    void Start ()
	{
		
	}
}
