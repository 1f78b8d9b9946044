/*
 * Dialog with two modes on top of MessageBox_Base: a plain message (Normal) and a purchase prompt
 * (Store) that shows a cost and a reward. The Show overloads only store state and set
 * showMessageBox. The OpenMessageBox override later reads MyMessageBoxType and the shared fields
 * to toggle parts and start the unfold tween. For Store it also fills the price widgets by
 * MyPaymentType and the reward icon and amount by MyDescriptionType. Fields are not reset between
 * boxes, so an overload that omits a value shows whatever an earlier call, StorePaymentSet or
 * StoreDescriptionSet left there.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox_Store : MessageBox_Base {
    /// <summary>
    /// Selects the branch OpenMessageBox takes. Normal shows only MessageText, and Store shows the
    /// purchase panel with price and reward.
    /// </summary>
    public enum MessageBoxType {
        Normal = 0,
        Store = 1,
    }

    public enum PaymentType {
        Text = 0,
        Crystal = 1,
        Gem = 2,
    }

    /// <summary>
    /// Chooses the reward icon in Description_Set. Text shows only PurchaseDescription with no icon
    /// or amount, and GetLife and GetLifeG share the single GetLife icon.
    /// </summary>
    public enum DescriptionType {
        Text = 0,
        GetCrystal = 1,
        GetGem = 2,
        GetSlot = 3,
        GetSlot_G = 4,
        GetLife = 5,
        GetLifeG = 6,
    }

    public DescriptionType MyDescriptionType;

    public GameObject PurchaseMessage;
    public Text PurchaseDescription;
    public UINumber GetValue_Number;

    public GameObject GetCrystal;
    public GameObject GetGem;
    public GameObject GetSlot_N;
    public GameObject GetSlot_G;
    public GameObject GetLife;

    public TextMesh PriceText;
    public UINumber Price_Crystal;
    public UINumber Price_Gem;

    public int GetValue;
    public int PriceValue;
    /// <summary>
    /// Read as is when a Store box opens. No Show overload changes it, so it must be set beforehand
    /// for the preview buttons to appear.
    /// </summary>
    public bool ShowPreviewSE = false;
    public UIBtn UIBtn_Sound1;
    public UIBtn UIBtn_Sound2;
    public PaymentType MyPaymentType = PaymentType.Crystal;
    public MessageBoxType MyMessageBoxType = MessageBoxType.Store;

    public delegate void SoundEvent( int vSoundID , int index );
    /// <summary>
    /// OnPreviewSound invokes this with GetValue as the sound id and the pressed button's index.
    /// While it is null, the preview buttons do nothing.
    /// </summary>
    public SoundEvent PreviewSound = null;

    void Awake() {
        transform.localScale = new Vector3( 1 , 0.0001f , 1 );
    }

    void Start() {
        UIBnt_OK.OnBntMouseDown += ResultOK;
        UIBnt_Cancel.OnBntMouseDown += ResultNo;
        UI_BlackFrame.OnBntMouseDown += ResultCancel;
        // Both preview buttons share one handler and are told apart only by the index argument the
        // event supplies.
        UIBtn_Sound1.OnBntMouseDown += OnPreviewSound;
        UIBtn_Sound2.OnBntMouseDown += OnPreviewSound;

        // Aspect-ratio buckets: 2560x1440 (1.78) scales the box to 1.3, 1600x1000 (1.6) to 1.2 and
        // 1440x1000 (1.44) to 1.1. Anything up to 1.4 keeps 1.
        float XYscaling = (float)Screen.width / (float)Screen.height;
        if( XYscaling > 1.7f ) {
            MessageBox.transform.localScale = new Vector3( 1.3f , 1.3f , 1.3f );
        } else if( XYscaling > 1.55f ) {
            MessageBox.transform.localScale = new Vector3( 1.2f , 1.2f , 1.2f );
        } else if( XYscaling > 1.4f ) {
            MessageBox.transform.localScale = new Vector3( 1.1f , 1.1f , 1.1f );
        } else {
            MessageBox.transform.localScale = new Vector3( 1 , 1 , 1 );
        }
    }

    protected override void OpenMessageBox() {
        switch( MyMessageBoxType ) {
            // Normal mode hides the purchase panel and the preview-sound buttons up front. Store
            // mode leaves the sound buttons to OpenMessageBox_Store, which decides by
            // ShowPreviewSE.
            case MessageBoxType.Normal: MessageText.transform.gameObject.SetActive( true ); PurchaseMessage.SetActive( false ); UIBtn_Sound1.transform.parent.gameObject.SetActive( false ); OpenMessageBox_Normal(); break;
            case MessageBoxType.Store: MessageText.transform.gameObject.SetActive( false ); PurchaseMessage.SetActive( true ); OpenMessageBox_Store(); break;
        }
    }

    void OpenMessageBox_Normal() {
        StopCoroutine( "CloseMessageBox_Base" );

        MessageBox.SetActive( true );
        // Among the Normal overloads, only the one taking a remark string sets ShowRemark, so only
        // that one shows Remark.
        if( ShowRemark ) {
            Remark.gameObject.SetActive( true );
        } else {
            Remark.gameObject.SetActive( false );
        }

        UI_BlackFrame.gameObject.SetActive( true );
        iTween.Stop( this.gameObject );
        iTween.ScaleTo( this.gameObject , new Vector3( 1 , 1 , 1 ) , 0.5f );
    }

    void OpenMessageBox_Store() {
        // First drops a pending close coroutine, then sets part visibility, activates the box and
        // backdrop and restarts the scale-up tween. Price and reward are filled in after that.
        StopCoroutine( "CloseMessageBox_Base" );

        if( ShowPreviewSE ) {
            UIBtn_Sound1.transform.parent.gameObject.SetActive( true );
        } else {
            UIBtn_Sound1.transform.parent.gameObject.SetActive( false );
        }

        if( ShowRemark ) {
            Remark.gameObject.SetActive( true );
        } else {
            Remark.gameObject.SetActive( false );
        }

        MessageBox.SetActive( true );
        UI_BlackFrame.gameObject.SetActive( true );
        iTween.Stop( this.gameObject );
        iTween.ScaleTo( this.gameObject , new Vector3( 1 , 1 , 1 ) , 0.5f );

        // The price widgets are exclusive. Text shows PriceText and hides both number groups,
        // while Crystal and Gem each show only their own group.
        switch( MyPaymentType ) {
            case PaymentType.Text: PriceText.transform.gameObject.SetActive( true ); Price_Crystal.transform.parent.gameObject.SetActive( false ); Price_Gem.transform.parent.gameObject.SetActive( false ); break;
            case PaymentType.Crystal: Price_Crystal_Set(); break;
            case PaymentType.Gem: Price_Gem_Set(); break;
        }

        // Runs last, so its icon and amount setup overrides any description text left by the Show
        // call.
        Description_Set();
    }

    //一般選單
    public override void ShowMessageBox() {
        // Title and message keep whatever was last written, since this overload touches neither.
        MyMessageBoxType = MessageBoxType.Normal;
        ShowRemark = false;
        showMessageBox = true;
    }

    /// <summary>
    /// Every Normal overload sets ShowRemark explicitly, so a remark from an earlier box does not
    /// carry into one opened without it.
    /// </summary>
    public override void ShowMessageBox( string titletext , string messagetext ) {
        MyMessageBoxType = MessageBoxType.Normal;
        TitleText.text = titletext;
        MessageText.text = messagetext;
        ShowRemark = false;
        showMessageBox = true;
    }

    public override void ShowMessageBox( int eventID ) {
        MyMessageBoxType = MessageBoxType.Normal;
        EventID = eventID;
        ShowRemark = false;
        showMessageBox = true;
    }

    public override void ShowMessageBox( int eventID , string titletext , string messagetext ) {
        MyMessageBoxType = MessageBoxType.Normal;
        TitleText.text = titletext;
        MessageText.text = messagetext;
        EventID = eventID;
        ShowRemark = false;
        showMessageBox = true;
    }

    public override void ShowMessageBox( int eventID , string titletext , string messagetext , string remark ) {
        MyMessageBoxType = MessageBoxType.Normal;
        TitleText.text = titletext;
        MessageText.text = messagetext;
        EventID = eventID;
        Remark.text = remark;
        ShowRemark = true;
        showMessageBox = true;
    }

    //商店選單
    public void ShowStoreMessageBox( int eventID , string titletext , PaymentType myPaymentType , int priceValue , DescriptionType myDescriptionType , int getValue , string DescriptionText , string priceText ) {
        // Fills every field the Store path reads. DescriptionText survives only when
        // myDescriptionType is Text, because any other type makes Description_Set replace it with
        // a bullet and an icon.
        MyMessageBoxType = MessageBoxType.Store; MyDescriptionType = myDescriptionType; MyPaymentType = myPaymentType;
        PriceValue = priceValue; GetValue = getValue; PurchaseDescription.text = DescriptionText; PriceText.text = priceText;
        TitleText.text = titletext; EventID = eventID; ShowRemark = false;
        showMessageBox = true;
    }

    /// <summary>
    /// Leaves PurchaseDescription and PriceText untouched, so their earlier contents show if the
    /// given types are Text.
    /// </summary>
    public void ShowStoreMessageBox( int eventID , string titletext , PaymentType myPaymentType , int priceValue , DescriptionType myDescriptionType , int getValue ) {
        MyMessageBoxType = MessageBoxType.Store; MyDescriptionType = myDescriptionType; MyPaymentType = myPaymentType;
        PriceValue = priceValue; GetValue = getValue;
        TitleText.text = titletext; EventID = eventID; ShowRemark = false;
        showMessageBox = true;
    }

    public void ShowStoreMessageBox( int eventID , string titletext , PaymentType myPaymentType , int priceValue , string DescriptionText ) {
        MyMessageBoxType = MessageBoxType.Store; MyPaymentType = myPaymentType; PriceValue = priceValue;
        MyDescriptionType = DescriptionType.Text; PurchaseDescription.text = DescriptionText;
        TitleText.text = titletext; EventID = eventID; ShowRemark = false;
        showMessageBox = true;
    }

    public void ShowStoreMessageBox( int eventID , string titletext , PaymentType myPaymentType , int priceValue , string DescriptionText , string remark ) {
        MyMessageBoxType = MessageBoxType.Store; MyPaymentType = myPaymentType; PriceValue = priceValue;
        MyDescriptionType = DescriptionType.Text; PurchaseDescription.text = DescriptionText;
        TitleText.text = titletext; EventID = eventID; ShowRemark = true; Remark.text = remark;
        showMessageBox = true;
    }

    /// <summary>
    /// The price shows as text, while PriceValue keeps its earlier value. The reward still comes
    /// from myDescriptionType and getValue.
    /// </summary>
    public void ShowStoreMessageBox( int eventID , string titletext , DescriptionType myDescriptionType , int getValue , string priceText ) {
        MyMessageBoxType = MessageBoxType.Store; MyDescriptionType = myDescriptionType; GetValue = getValue;
        MyPaymentType = PaymentType.Text; PriceText.text = priceText;
        TitleText.text = titletext; EventID = eventID; ShowRemark = false;
        showMessageBox = true;
    }

    public void ShowStoreMessageBox( int eventID , string titletext , string DescriptionText , string priceText ) {
        MyMessageBoxType = MessageBoxType.Store; MyDescriptionType = DescriptionType.Text;
        PurchaseDescription.text = DescriptionText; MyPaymentType = PaymentType.Text; PriceText.text = priceText;
        TitleText.text = titletext; EventID = eventID; ShowRemark = false;
        showMessageBox = true;
    }

    /// <summary>
    /// Only the mode, the title and the event id change. Payment, price, reward and texts are
    /// reused from earlier calls or from StorePaymentSet and StoreDescriptionSet.
    /// </summary>
    public void ShowStoreMessageBox( int eventID , string titletext ) {
        MyMessageBoxType = MessageBoxType.Store;
        TitleText.text = titletext; EventID = eventID; ShowRemark = false;
        showMessageBox = true;
    }

    public void ShowStoreMessageBox( int eventID ) {
        MyMessageBoxType = MessageBoxType.Store;
        EventID = eventID; ShowRemark = false;
        showMessageBox = true;
    }

    /// <summary>
    /// Primes the payment fields without opening the box, for use before the short
    /// ShowStoreMessageBox overloads that do not take them.
    /// </summary>
    public void StorePaymentSet( PaymentType myPaymentType , int priceValue , string priceText ) {
        MyPaymentType = myPaymentType; PriceValue = priceValue; PriceText.text = priceText;
    }

    public void StoreDescriptionSet( DescriptionType myDescriptionType , int getValue , string DescriptionText ) {
        MyDescriptionType = myDescriptionType; GetValue = getValue; PurchaseDescription.text = DescriptionText;
    }

    /// <summary>
    /// Matches the button event signature (index, button). Only when a listener is attached does it
    /// call UIClick(0.15f) on the pressed button and pass GetValue as the sound id.
    /// </summary>
    public void OnPreviewSound( int index , GameObject bnt ) {
        if( PreviewSound != null ) {
            bnt.GetComponent<UIBtn>().UIClick( 0.15f );
            PreviewSound( GetValue , index );
        }
    }

    void Price_Gem_Set() {
        PriceText.transform.gameObject.SetActive( false );
        Price_Crystal.transform.parent.gameObject.SetActive( false );
        Price_Gem.transform.parent.gameObject.SetActive( true );
        // The cost is shown negative, so 800 becomes "-800". Values of 10000 and above display
        // "-9999".
        string showPrice = "-" + PriceValue;
        if( PriceValue >= 10000 ) {
            showPrice = "-9999";
        }
        Price_Gem.SetNumber( showPrice );
    }

    void Price_Crystal_Set() {
        PriceText.transform.gameObject.SetActive( false );
        Price_Crystal.transform.parent.gameObject.SetActive( true );
        Price_Gem.transform.parent.gameObject.SetActive( false );
        string showPrice = "-" + PriceValue;
        if( PriceValue >= 10000 ) {
            showPrice = "-9999";
        }
        Price_Crystal.SetNumber( showPrice );
    }

    void Description_Set() {
        // All five reward icons are hidden first, so at most one remains visible after the switch.
        GetCrystal.SetActive( false );
        GetGem.SetActive( false );
        GetSlot_N.SetActive( false );
        GetSlot_G.SetActive( false );
        GetLife.SetActive( false );

        switch( MyDescriptionType ) {
            // Non-Text rewards replace the description with a bullet prefix, discarding any text
            // passed to the Show call.
            case DescriptionType.GetLife: case DescriptionType.GetLifeG: PurchaseDescription.text = "‧ "; GetLife.SetActive( true ); break;
            case DescriptionType.Text: GetValue_Number.gameObject.SetActive( false ); break;
            case DescriptionType.GetCrystal: PurchaseDescription.text = "‧ "; GetCrystal.SetActive( true ); break;
            case DescriptionType.GetGem: PurchaseDescription.text = "‧ "; GetGem.SetActive( true ); break;
            case DescriptionType.GetSlot_G: PurchaseDescription.text = "‧ "; GetSlot_G.SetActive( true ); break;
            case DescriptionType.GetSlot: PurchaseDescription.text = "‧ "; GetSlot_N.SetActive( true ); break;
        }

        if( MyDescriptionType != DescriptionType.Text ) {
            GetValue_Number.gameObject.SetActive( true );
            // The reward is shown positive, so 50 becomes "+50" and 15000 becomes "+9999".
            string showGetValue = "+" + GetValue;
            if( GetValue >= 10000 ) {
                showGetValue = "+9999";
            }
            GetValue_Number.SetNumber( showGetValue );
        }
    }
}
