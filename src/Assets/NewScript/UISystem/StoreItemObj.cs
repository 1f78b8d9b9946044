/*
 * Sets up one store entry's display and forwards clicks on its frame. On Start, the entry sizes
 * its layout to the screen's aspect ratio, then picks an icon and description badge from its item
 * type. It then works out a price from game or stage levels, shows the matching price display for
 * its payment type, and finally writes localized text. Callers subscribe to OnItemObjChick to
 * learn which entry was pressed. PaymentInfoSet and the ItemDescription2 setters are public, so
 * other code can refresh the price, sold-out state or max counters later.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreItemObj : MonoBehaviour {	
	public enum ItemtStatus{
		Normal,
		Linking
	}
	public enum ItemtType{
		ReStore,
		AddGem,
		AddCrystal,
		AddSlot_N,
		AddSlot_G,
		Unlock,
		AddSpeedMaxLv,
		UnlockSE,
		AddLife,
		AddLifeG,
	}
	public enum PaymentType{
		none,
		Link,
		Gem,
		Crystal
	}
	public int ID;
	public ItemtStatus MyItemtStatus;
	public ItemtType MyItemtType = ItemtType.AddGem;
	public PaymentType MyPaymentType = PaymentType.Link;
	public int priceValue=0;
	public int GetValue=0;
	public string ProductPrice=string.Empty;
	public string ProductID=string.Empty;
	
	/// <summary>
	/// Clicks on this button are passed on through OnItemObjChick, which Start wires up.
	/// </summary>
	public UIBtn StoreItemFrame;
	public GameObject UI_ItemIcon;
	public Text ItemDescription;
	public Text ItemDescription_2;
	public UINumber ItemDescription_Number;
	public GameObject ItemDescription_Gem;
	public GameObject ItemDescription_Crystal;
	public GameObject ItemDescription_Slot_G;
	public GameObject ItemDescription_Slot_N;
	public GameObject ItemDescription_Life;

	public GameObject ItemPriceFrame;
	public TextMesh ItemPrice;
	public UINumber ItemPrice_Gem;
	public UINumber ItemPrice_Crystal;

	/// <summary>
	/// Indexed 0 to 8 by ItemInfoInitial, so the array needs at least nine textures.
	/// </summary>
	public Texture2D[] StoreItemTexture;
	
	void Awake(){
	}
	
	/// <summary>
	/// Order matters: LanguageSet runs after UIInitial and rewrites ItemDescription.text, replacing
	/// the bullet text set by ItemDescription_GetItemDescription.
	/// </summary>
	void Start () {

		UIInitial();
		StoreItemFrame.OnBntMouseChick += OnBntMouseChick_Frame;
		
		// Status comes only from the payment type: Link gives Linking, and every other payment
		// type gives Normal.
		if(MyPaymentType==PaymentType.Link){
			MyItemtStatus = ItemtStatus.Linking;
			
		}else{
			MyItemtStatus = ItemtStatus.Normal;
		}
		LanguageSet();
	}
	
	/// <summary>
	/// Loads the dialog tables on first use and fills the price and description texts from them.
	/// ItemPrice gets a dialog entry here, but it is only visible for Link payment or a sold-out
	/// entry.
	/// </summary>
	void LanguageSet(){
		if(DialogDate.ProcessDates.Count==0)DialogDate.LoadAllDates();
		
		ItemPrice.text = DialogDate.GetProcessDates(5,36);
		
		switch(MyItemtType){
		case ItemtType.AddLife:
		case ItemtType.AddLifeG:
			ItemDescription.text="‧ ";
			break;
		case ItemtType.AddCrystal:
			ItemDescription.text="‧ ";
			break;
		case ItemtType.AddGem:
			ItemDescription.text="‧ ";
			break;
		case ItemtType.AddSlot_G:
			ItemDescription.text=DialogDate.GetProcessDates(5,37);
			break;
		case ItemtType.AddSlot_N:
			ItemDescription.text=DialogDate.GetProcessDates(5,37);
			break;
		case ItemtType.AddSpeedMaxLv:
			ItemDescription.text="‧ Speed Lv +1";
			break;	
		case ItemtType.Unlock:
			// GetValue values outside 1 to 3 leave the description as
			// ItemDescription_GetItemDescription or the prefab left it.
			switch(GetValue){
			case 1:ItemDescription.text = DialogDate.GetProcessDates(5,38)+"+15";break;
			case 2:ItemDescription.text = DialogDate.GetProcessDates(5,39)+"+10";break;
			case 3:ItemDescription.text = DialogDate.GetProcessDates(5,40)+"+10";break;
			}
			break;
		case ItemtType.UnlockSE:
			SELanguageSet();
			break;
		case ItemtType.ReStore:
			ItemDescription.text = DialogDate.GetProcessDates(5,41);
			break;
		}
	}
	
	/// <summary>
	/// Builds the description for an UnlockSE item from a shared prefix entry plus an entry chosen
	/// by GetValue. The codes 0 to 11 also append a fixed "&amp;" suffix, and 100 to 102 append
	/// nothing.
	/// </summary>
	void SELanguageSet(){
		if(DialogDate.ProcessDates.Count==0)DialogDate.LoadAllDates();
		switch(GetValue){
		case 0:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,8)+"&2";break;
		case 1:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,10)+"&2";break;
		case 2:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,12)+"&2";break;
			
		case 3:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,14)+"&4";break;
		case 4:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,16)+"&6";break;
			
		case 5:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,18)+"&2";break;
		case 6:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,20)+"&4";break;
			
		case 7:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,22)+"&2";break;
			
		case 8:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,24)+"&2";break;
		case 9:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,26)+"&4";break;
		case 10:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,28)+"&6";break;
		case 11:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,30)+"&2";break;
			
		case 100:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,32);break;
			
		case 101:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,33);break;
			
		case 102:ItemDescription.text = DialogDate.GetProcessDates(5,35)+DialogDate.GetProcessDates(5,34);break;
		}
	}
	
	/// <summary>
	/// Picks a layout by width over height. For example, 1920x1200 gives 1.6 and the wide layout,
	/// 960x640 gives 1.5 and the middle one, and 1024x768 gives about 1.33 and the last one. The
	/// last two use the same values.
	/// </summary>
	void UIInitial(){
		float r = (float)Screen.width/(float)Screen.height;
		
		if(r>1.55f){
			//16:10
			StoreItemFrame.transform.localScale = new Vector3(218,24,1);
			UI_ItemIcon.transform.localPosition = new Vector3(-52,0.5f,0);
			ItemDescription.transform.localPosition = new Vector3(-41,0,0);
			ItemPriceFrame.transform.parent.localPosition = new Vector3(42,0,0);
			ItemDescription.rectTransform.sizeDelta = 
				new Vector2(620,ItemDescription.rectTransform.sizeDelta.y);
		}else if(r>1.4f){
			//1.5
			StoreItemFrame.transform.localScale = new Vector3(190,24,1);
			UI_ItemIcon.transform.localPosition = new Vector3(-46,0.5f,0);
			ItemDescription.transform.localPosition = new Vector3(-35,0,0);
			ItemPriceFrame.transform.parent.localPosition = new Vector3(36,0,0);
			ItemDescription.rectTransform.sizeDelta = 
				new Vector2(520,ItemDescription.rectTransform.sizeDelta.y);
		}else{
			//1.33
			StoreItemFrame.transform.localScale = new Vector3(190,24,1);
			UI_ItemIcon.transform.localPosition = new Vector3(-46,0.5f,0);
			ItemDescription.transform.localPosition = new Vector3(-35,0,0);
			ItemPriceFrame.transform.parent.localPosition = new Vector3(36,0,0);
			ItemDescription.rectTransform.sizeDelta = 
				new Vector2(520,ItemDescription.rectTransform.sizeDelta.y);
		}
		
		
		ItemInfoInitial();
	}
	
	/// <summary>
	/// Sets the icon texture and, for gem, crystal and life items, the "+N" badge. It then
	/// refreshes the price as not sold out and fills the second description line for slot and life
	/// items.
	/// </summary>
	public void ItemInfoInitial(){		
		switch(MyItemtType){
		case ItemtType.ReStore:
			UI_ItemIcon.GetComponent<Renderer>().material.mainTexture = StoreItemTexture[0];
			break;
		case ItemtType.AddGem:
			UI_ItemIcon.GetComponent<Renderer>().material.mainTexture = StoreItemTexture[1];
			ItemDescription_GetItemDescription();
			break;
		case ItemtType.AddCrystal:
			UI_ItemIcon.GetComponent<Renderer>().material.mainTexture = StoreItemTexture[2];
			ItemDescription_GetItemDescription();
			break;
		case ItemtType.AddSlot_N:
			UI_ItemIcon.GetComponent<Renderer>().material.mainTexture = StoreItemTexture[3];
			break;
		case ItemtType.AddSlot_G:
			UI_ItemIcon.GetComponent<Renderer>().material.mainTexture = StoreItemTexture[4];
			break;
		case ItemtType.Unlock:
			UI_ItemIcon.GetComponent<Renderer>().material.mainTexture = StoreItemTexture[5];
			break;
		case ItemtType.AddSpeedMaxLv:
			UI_ItemIcon.GetComponent<Renderer>().material.mainTexture = StoreItemTexture[6];
			break;
		case ItemtType.UnlockSE:
			UI_ItemIcon.GetComponent<Renderer>().material.mainTexture = StoreItemTexture[7];
			break;
		case ItemtType.AddLife:
		case ItemtType.AddLifeG:
			UI_ItemIcon.GetComponent<Renderer>().material.mainTexture = StoreItemTexture[8];
			ItemDescription_GetItemDescription();
			break;
		}
		PaymentInfoSet(false);
		
		if(MyItemtType==ItemtType.AddSlot_N){
			
			ItemDescription2_Set();
			
		}else if(MyItemtType==ItemtType.AddLife){
			
			ItemDescription2_Set_Life();
			
		}else if(MyItemtType==ItemtType.AddLifeG){
			
			ItemDescription2_Set_LifeG();
		}
		
	}
	
	/// <summary>
	/// Recomputes priceValue only for level-based items, and the others keep their serialized
	/// price. Examples: SpeedMaxLv 2 gives 150; N_SongCount 25 gives 100+2*20=140 through integer
	/// division; LifeLv 3 gives 100, clamped to 40..1000; LifeLvG 4 gives 30, clamped to 10..200.
	/// </summary>
	public void PaymentInfoSet(bool isSoldOut) {
		
		switch(MyItemtType){
		case ItemtType.AddSpeedMaxLv:
			priceValue = (GameDate.SpeedMaxLv+1)*50;		
			break;
		case ItemtType.AddSlot_N:			
			priceValue = 100+GameDate.N_SongCount/10*20;		
			break;
		case ItemtType.AddLife:			
			priceValue = Mathf.Clamp(40+StageData.LifeLv*20,40,1000);		
			break;
		case ItemtType.AddLifeG:			
			priceValue = Mathf.Clamp(10+StageData.LifeLvG*5,10,200);		
			break;
		}
		
		// Sold out hides both currency displays and shows fixed text in the price mesh, whatever
		// the payment type.
		if(isSoldOut){
			ItemPrice.gameObject.SetActive(true);
			ItemPrice_Gem.transform.parent.gameObject.SetActive(false);
			ItemPrice_Crystal.transform.parent.gameObject.SetActive(false);
			ItemPrice.text = "SOLD OUT";
			ItemPrice.fontSize = 40;
		}else{	
			switch(MyPaymentType){
			// With no payment type, all three price displays are hidden.
			case PaymentType.none:
				ItemPrice.gameObject.SetActive(false);
				ItemPrice_Gem.transform.parent.gameObject.SetActive(false);
				ItemPrice_Crystal.transform.parent.gameObject.SetActive(false);
				break;
			case PaymentType.Link:
				ItemPrice.gameObject.SetActive(true);
				ItemPrice_Gem.transform.parent.gameObject.SetActive(false);
				ItemPrice_Crystal.transform.parent.gameObject.SetActive(false);
				break;
			case PaymentType.Gem:
				ItemPrice_Gem_Set();
				break;
			case PaymentType.Crystal:
				ItemPrice_Crystal_Set();
				break;			
			}
		}
	}

	/// <summary>
	/// Shows only the gem price, written as a negative amount capped at 9999, so 12000 shows as
	/// "-9999".
	/// </summary>
	void ItemPrice_Gem_Set(){
		ItemPrice_Gem.transform.parent.gameObject.SetActive(true);
		ItemPrice.gameObject.SetActive(false);
		ItemPrice_Crystal.transform.parent.gameObject.SetActive(false);
		ItemPrice_Gem.SetNumber("-"+Mathf.Clamp(priceValue, 0, 9999));
	}
	
	void ItemPrice_Crystal_Set(){
		ItemPrice_Crystal.transform.parent.gameObject.SetActive(true);
		ItemPrice.gameObject.SetActive(false);
		ItemPrice_Gem.transform.parent.gameObject.SetActive(false);
		ItemPrice_Crystal.SetNumber("-"+Mathf.Clamp(priceValue, 0, 9999));
	}
	
	/// <summary>
	/// Hides all five badge icons, then shows only the one for the current type, and shows GetValue
	/// as "+N" clamped to 0..9999.
	/// </summary>
	void ItemDescription_GetItemDescription(){
		ItemDescription.text="‧ ";
		
		ItemDescription_Gem.SetActive(false);
		ItemDescription_Crystal.SetActive(false);
		ItemDescription_Slot_G.SetActive(false);
		ItemDescription_Slot_N.SetActive(false);
		ItemDescription_Life.SetActive(false);
		
		switch(MyItemtType){
		case ItemtType.AddLife:
		case ItemtType.AddLifeG:
			ItemDescription_Life.SetActive(true);
			break;
		case ItemtType.AddGem:
			ItemDescription_Gem.SetActive(true);
			break;
		case ItemtType.AddCrystal:
			ItemDescription_Crystal.SetActive(true);
			break;
		case ItemtType.AddSlot_G:
			ItemDescription_Slot_G.SetActive(true);
			break;
		case ItemtType.AddSlot_N:
			ItemDescription_Slot_N.SetActive(true);
			break;
		}
		ItemDescription_Number.gameObject.SetActive(true);
		ItemDescription_Number.SetNumber("+"+Mathf.Clamp(GetValue, 0, 9999));
	}
	
	public delegate void OnItemObjEvent(StoreItemObj ItemObj,GameObject bnt);
	public OnItemObjEvent OnItemObjChick;
	/// <summary>
	/// Drops the button index and passes this entry and the clicked object on. Nothing happens if
	/// there is no subscriber.
	/// </summary>
	void OnBntMouseChick_Frame(int index, GameObject bnt) {
		if (this.OnItemObjChick != null)
			this.OnItemObjChick(this,bnt);
	}
	
	/// <summary>
	/// CalSongCount runs first so that N_SongCount is current before it is shown against its
	/// maximum.
	/// </summary>
	public void ItemDescription2_Set(){
		GameDate.CalSongCount();
		ItemDescription_2.text="* Max: " + GameDate.N_SongCount + "/" + GameDate.N_SongCount_Max;
	}

	public void ItemDescription2_Set_Life(){
		ItemDescription_2.text="* Max: " + StageData.LifeLv + "/" + StageData.LifeLv_Max;
	}
	
	public void ItemDescription2_Set_LifeG(){
		ItemDescription_2.text="* Max: " + StageData.LifeLvG + "/" + StageData.LifeLvG_Max;
	}
}
