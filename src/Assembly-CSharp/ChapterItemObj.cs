/*
 * Drives a clickable chapter pickup through closed, hidden, open and used states, with matching
 * visuals and effects. For items with a non-negative ID, Awake restores the state from
 * PlayerPrefs, using the inspector value of ItemStatus as the default. Start then starts or stops
 * the idle effect to match. Clicks are throttled and passed to OnBntMouseUpAsButton, while the
 * public ActiveItemObj, OpenItemObj and UseItemObj change state. Items with a negative ID are
 * never saved and instead adjust a GameDate value when used.
 */
using UnityEngine;

public class ChapterItemObj : MonoBehaviour {

	public enum Status
	{
		Close,
		Hide,
		Open,
		Used
	}
	public enum ItemType
	{
		AddGem,				//加圓
		AddCrystal,			//加方塊
		AddSlot_N,			//加幸運草槽
		AddSlot_G,			//加金幸運草槽
		Message,			//訊息
		UnlockBottle		//解罐
	}

	public int ID = -1;

	public GameObject ItemPic;
	public GameObject Item_StonePic;

	public ParticleSystem ItemFX;
	public ParticleSystem UnlockFX;
	public ParticleSystem UseFX;
	public GameObject ActiveFX;
	public GameObject LightFX;

	public ItemType MyItemType = ItemType.AddCrystal;
	public int ItemVaule = 1;
	public Status ItemStatus;

	public delegate void OnBntEvent(ChapterItemObj ItemObj);
	public OnBntEvent OnBntMouseUpAsButton;
	private float vReloadTime;
	private float ReloadTime = 1.0f;

	// Use this for initialization
	void Awake () {
		ItemStatusLoad();
	}
	void Start () {
		if (ItemStatus == Status.Close || ItemStatus == Status.Hide)
		{
			ItemFX.Stop();
		}
		else if(ItemStatus == Status.Open)
		{
			ItemFX.Play();
		}
	}
	
	public void UseItemObj()
	{
		ItemStatus = Status.Used;
		
		
		// Disabling the collider stops further clicks; turning LightFX off then on re-enables it,
		// so anything that starts on enable runs again.
		gameObject.GetComponent<Collider>().enabled = false;
		ItemPic.SetActive(false);
		ActiveFX.SetActive(false);
		LightFX.SetActive(false);
		LightFX.SetActive(true);

		UseFX.Play();
		ItemFX.Stop();


		if (ID >= 0)
		{
			ItemStatusSave();
		}
		else
		{
			//Random Use//
			UseRandomItem();
		}
	}
	/// <summary>
	/// Only AddGem and AddCrystal do anything: with ItemVaule 2, AddGem passes -1200 and AddCrystal
	/// -120; other types change nothing.
	/// </summary>
	void UseRandomItem()
	{
		switch(MyItemType)
		{
		case ItemType.AddGem:
			GameDate.Add_chapterItemVaule(-ItemVaule*600);
			break;
		case ItemType.AddCrystal:
			GameDate.Add_chapterItemVaule(-ItemVaule*60);
			break;
		}
	}
	public void ActiveItemObj()
	{
		ItemStatus = Status.Open;

		ItemPic.SetActive(true);
		Item_StonePic.SetActive(false);
		gameObject.GetComponent<Tool_iTweenSet>().enabled = true;
		ActiveFX.SetActive(true);

		LightFX.SetActive(false);
		LightFX.SetActive(true);

		UnlockFX.Play();
		ItemFX.Play();
		
		ItemStatusSave();
	}
	/// <summary>
	/// Gives the same visuals as ActiveItemObj but without the unlock effect, the light restart or
	/// saving, so this state is not written to PlayerPrefs.
	/// </summary>
	public void OpenItemObj()
	{
		ItemStatus = Status.Open;
		
		ItemPic.SetActive(true);
		Item_StonePic.SetActive(false);
		gameObject.GetComponent<Tool_iTweenSet>().enabled = true;
		ActiveFX.SetActive(true);
		
		LightFX.SetActive(false);
		
		ItemFX.Play();
	}

	void InitHideItemObj()
	{
		ItemStatus = Status.Hide;

		ItemPic.SetActive(false);
		Item_StonePic.SetActive(true);
		gameObject.GetComponent<Tool_iTweenSet>().enabled = false;
		ActiveFX.SetActive(false);
		LightFX.SetActive(false);
	}
	void InitOpenItemObj()
	{
		ItemStatus = Status.Open;
		
		ItemPic.SetActive(true);
		Item_StonePic.SetActive(false);
		gameObject.GetComponent<Tool_iTweenSet>().enabled = true;
		ActiveFX.SetActive(true);
		
		LightFX.SetActive(false);
	}
	void InitCloseItemObj()
	{
		ItemStatus = Status.Close;
	
		ItemPic.SetActive(false);
		Item_StonePic.SetActive(true);
		gameObject.GetComponent<Tool_iTweenSet>().enabled = false;
		ActiveFX.SetActive(false);
		LightFX.SetActive(false);
	}

	void OnMouseUpAsButton()
	{
		// vReloadTime starts at 0, and the check is strict: after a click at 10.0 s, the next one
		// is accepted only after 11.0 s.
		if (Time.realtimeSinceStartup > vReloadTime + ReloadTime)
		{
			vReloadTime = Time.realtimeSinceStartup;
			
			if (OnBntMouseUpAsButton != null)
				OnBntMouseUpAsButton(this);
		}
	}


	void ItemStatusSave()
	{
		if (ID >= 0)
		{
			// Stored codes are Close 0, Open 1, Used 2 and Hide 3, which differ from the enum's
			// own order, so load and save must keep the same mapping.
			switch(ItemStatus)
			{
			case Status.Close:
				PlayerPrefs.SetInt("chapter"+GameDate.chapter+"_Item_"+ID,0);
				break;
			case Status.Hide:
				PlayerPrefs.SetInt("chapter"+GameDate.chapter+"_Item_"+ID,3);
				break;
			case Status.Open:
				PlayerPrefs.SetInt("chapter"+GameDate.chapter+"_Item_"+ID,1);
				break;
			case Status.Used:
				PlayerPrefs.SetInt("chapter"+GameDate.chapter+"_Item_"+ID,2);
				break;
			}
			PlayerPrefs.Save();
		}
	}
	void ItemStatusLoad()
	{
		if (ID >= 0)
		{
			int defaultValue = 0;
			
			switch(ItemStatus)
			{
			case Status.Close:
				defaultValue = 0;
				break;
			case Status.Open:
				defaultValue = 1;
				break;
			case Status.Used:
				defaultValue = 2;
				break;
			case Status.Hide:
				defaultValue = 3;
				break;
			}
			int tInt = PlayerPrefs.GetInt("chapter"+GameDate.chapter+"_Item_"+ID,defaultValue);
			// A stored Used item is deactivated at once; a value outside 0 to 3 leaves the
			// inspector state and visuals untouched.
			switch(tInt)
			{
			case 0:
				InitCloseItemObj();
				break;
			case 1:
				InitOpenItemObj();
				break;
			case 2:
				gameObject.SetActive(false);
				ItemStatus = Status.Used;
				break;
			case 3:
				InitHideItemObj();
				break;
			}
		}
	}
}
