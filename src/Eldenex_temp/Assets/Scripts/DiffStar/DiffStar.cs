/*
 * Shows a rating as a row of star objects. ShowStar rounds the value to a star count, lays the
 * visible stars out centred or left-aligned, and gives each one a filled or empty look. It can
 * also play the UI_In clip forwards to show the row or backwards to hide it. Awake hides every
 * star and makes sure an Animation component holds UI_In, which the show and hide methods rely on.
 */
using UnityEngine;

public class DiffStarSet : MonoBehaviour {
	public enum RendererType{
		MeshRenderer,
		Image,
		Sprite,
	}

	public RendererType MyRendererType;
	public enum Alignment{
		Left,
		Center,
	}

	public GameObject[] DiffStar;
	
	private float _StarVaule;
	
	public GameObject Stars;
	public GameObject UnknownStar;
	
	public Material[] StarMaterial;
	public Sprite[] StarSprite;
	
	public AnimationClip UI_In;
	
	private int StarAdj = 0;
	
	public int MaxStar = 5;
	/// <summary>
	/// Upper limit on stars, along with DiffStar.Length; StarDigitSet overwrites the public MaxStar
	/// with the visible count.
	/// </summary>
	private int _MaxStar = 10;
	
	public float StarSpacing = 8;
	
	public Alignment AlignmentMode = Alignment.Center;
	
	private Animation MyAnimation;


	// Use this for initialization
	void Awake() {
		UnknownStar.SetActive(false);

		for(int i = 0; i < DiffStar.Length; i++)
			DiffStar[i].SetActive(false);

		// Add animation
		if(this.GetComponent<Animation>())
		{
			MyAnimation = this.GetComponent<Animation>();
			MyAnimation.AddClip(UI_In, "UI_In");
			MyAnimation.clip = UI_In;
		}else
		{
			this.gameObject.AddComponent<Animation>();
			MyAnimation = this.GetComponent<Animation>();
			MyAnimation.AddClip(UI_In, "UI_In");
			MyAnimation.clip = UI_In;
		}
	}

	// Use this for initialization
	void Start () {

	}
	
	public void ShowStar(float StarVaule, bool Act)
	{
		StarDigitSet(StarVaule);

		if(Act)
			StarUIShow();
	}
	
	void StarDigitSet(float StarVaule)
	{
		_StarVaule = StarVaule;
		
		// Rounds half up. For example, 3.6 becomes 4, then it is clamped to at least 1 and at most
		// min(10, DiffStar.Length).
		MaxStar = Mathf.FloorToInt(StarVaule);
		
		if(StarVaule - MaxStar >= 0.5f)
			MaxStar += 1;
		
		MaxStar = Mathf.Clamp(MaxStar - StarAdj, 1, Mathf.Min(_MaxStar, DiffStar.Length));
		int index = 0;
		
		switch(AlignmentMode)
		{
		case Alignment.Center:
		{
			// Even count, spacing 8, four stars: x = -12, -4, 4, 12, so the gap straddles 0.
			if(MaxStar % 2 == 0)
			{
				index = MaxStar / 2 - 1;
				
				int i = 0;
				
				for(i = 0; i < (MaxStar / 2); i++)
				{
					DiffStar[i].transform.localPosition = new Vector3(-(StarSpacing/2 + StarSpacing * index), DiffStar[i].transform.localPosition.y, DiffStar[i].transform.localPosition.z);
					index--;
				}
				
				index = 0;
				
				for(i = (MaxStar / 2); i < MaxStar; i++)
				{
					DiffStar[i].transform.localPosition = new Vector3(StarSpacing/2 + StarSpacing * index, DiffStar[i].transform.localPosition.y, DiffStar[i].transform.localPosition.z);
					index++;
				}
			}else
			{
				// Odd count, three stars: the middle star sits at 0 and the others at -8 and 8.
				index = MaxStar / 2;
				
				DiffStar[MaxStar / 2].transform.localPosition = new Vector3(0, DiffStar[MaxStar / 2].transform.localPosition.y, DiffStar[MaxStar / 2].transform.localPosition.z);
				
				int i = 0;
				
				for(i = 0; i < (MaxStar / 2); i++)
				{
					DiffStar[i].transform.localPosition = new Vector3(-StarSpacing * index, DiffStar[i].transform.localPosition.y, DiffStar[i].transform.localPosition.z);
					index--;
				}
				
				index = 1;
				
				for(i = (MaxStar / 2 + 1); i < MaxStar; i++)
				{
					DiffStar[i].transform.localPosition = new Vector3(StarSpacing * index, DiffStar[i].transform.localPosition.y, DiffStar[i].transform.localPosition.z);
					index++;
				}
			}
			break;
		}
			
		case Alignment.Left:
		{
			for(int i = 0; i < MaxStar; i++)
			{
				DiffStar[i].transform.localPosition = new Vector3(StarSpacing * i, DiffStar[i].transform.localPosition.y, DiffStar[i].transform.localPosition.z);
			}
			break;
		}
		}
		
		// The filled count is the floor of the value, so 3.6 gives three filled stars and a
		// fourth, rounded-up star that stays empty.
		StarTextureSet(Mathf.Clamp(StarVaule-StarAdj, 0, _MaxStar));
		
		UnknownStar.SetActive(false);

		for(int i = 0; i < DiffStar.Length; i++)
		{
			if(i < MaxStar)
				DiffStar[i].SetActive(true);
			else
				DiffStar[i].SetActive(false);
		}
	}
	
	void StarTextureSet(float StarVaule)
	{
		switch(MyRendererType)
		{
		case RendererType.MeshRenderer:

			for(int i = 0; i < DiffStar.Length; i++)
			{
				if(i < MaxStar)
				{
					// Index 1 is used for stars below the floored value, and index 0 for all the
					// others; Sprite and Image follow the same rule.
					if(i < Mathf.FloorToInt(StarVaule))
					{
						DiffStar[i].GetComponent<Renderer>().material = StarMaterial[1];
					}else
					{
						DiffStar[i].GetComponent<Renderer>().material = StarMaterial[0];
					}
				}else
				{
					DiffStar[i].GetComponent<Renderer>().material = StarMaterial[0];
				}
			}
			break;
		
		case RendererType.Sprite:
			for(int i = 0; i < DiffStar.Length; i++)
			{
				if(i < MaxStar)
				{
					if(i < Mathf.FloorToInt(StarVaule))
					{
						DiffStar[i].GetComponent<SpriteRenderer>().sprite = StarSprite[1];;
					}else
					{
						DiffStar[i].GetComponent<SpriteRenderer>().sprite = StarSprite[0];;
					}
				}else
				{
					DiffStar[i].GetComponent<SpriteRenderer>().sprite = StarSprite[0];;
				}
			}
			break;
		case RendererType.Image:
			for(int i = 0; i < DiffStar.Length; i++)
			{
				if(i < MaxStar)
				{
					if(i < Mathf.FloorToInt(StarVaule))
					{
						DiffStar[i].GetComponent<UnityEngine.UI.Image>().sprite = StarSprite[1];;
					}else
					{
						DiffStar[i].GetComponent<UnityEngine.UI.Image>().sprite = StarSprite[0];;
					}
				}else
				{
					DiffStar[i].GetComponent<UnityEngine.UI.Image>().sprite = StarSprite[0];;
				}
			}
			break;
		}
	}
	
	void StarUIShow()
	{
		if(MyAnimation == null)
			MyAnimation = this.GetComponent<Animation>();

		MyAnimation["UI_In"].time = 0f;
		MyAnimation["UI_In"].speed = 1f;
		
		MyAnimation.Play();
	}
	
	public void UnknownStarShow()
	{
		if(MyAnimation == null)
			MyAnimation = this.GetComponent<Animation>();

		foreach(GameObject vStar in DiffStar)
			vStar.SetActive(false);

		UnknownStar.SetActive(true);
		
		MyAnimation["UI_In"].time = 0f;
		MyAnimation["UI_In"].speed = 1f;
		
		MyAnimation.Play();
	}
	
	public void StarUIHide()
	{
		if(MyAnimation == null)
			MyAnimation = this.GetComponent<Animation>();

		// Plays the clip backwards from 0.5 s to reverse the show animation.
		MyAnimation["UI_In"].time = 0.5f;
		MyAnimation["UI_In"].speed = -1f;
		
		MyAnimation.Play();
	}

	void OnValidate()
	{
		if(DiffStar.Length > 0)
		{
			if(!Application.isPlaying)
				StarDigitSet(DiffStar.Length);
		}
	}
}
