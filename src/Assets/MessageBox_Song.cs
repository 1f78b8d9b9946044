/*
 * Song-purchase dialog built on MessageBox_Base. Both ShowSongMessageBox overloads write title,
 * description, remark and price into the shared fields and set showMessageBox. The OpenMessageBox
 * override then turns that state into a visible box that unfolds over 0.5 s. The price shows
 * either as free text or as a negative crystal or gem amount, chosen by MyPaymentType. Start wires
 * OK, Cancel and the black backdrop to the base result handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox_Song : MessageBox_Base {
    public enum PaymentType {
        Text = 0,
        Crystal = 1,
        Gem = 2,
    }

    public Text PriceText;

    public UINumber Price_Crystal;
    public UINumber Price_Gem;

    public int GetValue;
    public int PriceValue;
    public PaymentType MyPaymentType = PaymentType.Crystal;

    public delegate void SoundEvent( int vSoundID , int index );
    public SoundEvent PreviewSound = null;

    void Awake() {
        // Starts squashed to almost zero height, so the iTween.ScaleTo in OpenMessageBox_Song
        // makes the box unfold vertically.
        transform.localScale = new Vector3( 1 , 0.0001f , 1 );
    }

    void Start() {
        UIBnt_OK.OnBntMouseDown += ResultOK;
        UIBnt_Cancel.OnBntMouseDown += ResultNo;
        UI_BlackFrame.OnBntMouseDown += ResultCancel;

        // Wider screens get a larger box. 1920x1080 gives about 1.78 and a 1.3 scale, while
        // 1024x768 gives 1.33 and stays at 1.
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
        OpenMessageBox_Song();
    }

    void OpenMessageBox_Song() {
        // Stops any coroutine on this behaviour that was started under the name
        // CloseMessageBox_Base. iTween.Stop then cancels a tween still running on this object
        // before the new scale-up begins.
        StopCoroutine( "CloseMessageBox_Base" );

        MessageBox.SetActive( true );
        UI_BlackFrame.gameObject.SetActive( true );
        iTween.Stop( this.gameObject );
        iTween.ScaleTo( this.gameObject , new Vector3( 1 , 1 , 1 ) , 0.5f );

        switch( MyPaymentType ) {
            case PaymentType.Text: PriceText.transform.gameObject.SetActive( true ); Price_Crystal.transform.parent.gameObject.SetActive( false ); Price_Gem.transform.parent.gameObject.SetActive( false ); break;
            case PaymentType.Crystal: Price_Crystal_Set(); break;
            case PaymentType.Gem: Price_Gem_Set(); break;
        }
    }

    public void ShowSongMessageBox( int eventID , string titletext , string DescriptionText , string Compose , PaymentType myPaymentType , int priceValue ) {
        EventID = eventID;
        TitleText.text = titletext;
        MessageText.text = DescriptionText;
        ShowRemark = true;
        Remark.text = Compose;
        MyPaymentType = myPaymentType;
        PriceValue = priceValue;
        showMessageBox = true;
    }

    /// <summary>
    /// Text-price variant. It fixes MyPaymentType to Text and leaves PriceValue unchanged, because
    /// only PriceText is displayed for that type.
    /// </summary>
    public void ShowSongMessageBox( int eventID , string titletext , string DescriptionText , string Compose , string pricestring ) {
        EventID = eventID;
        TitleText.text = titletext;
        MessageText.text = DescriptionText;
        ShowRemark = true;
        Remark.text = Compose;
        MyPaymentType = PaymentType.Text;
        PriceText.text = pricestring;
        showMessageBox = true;
    }

    void Price_Gem_Set() {
        PriceText.transform.gameObject.SetActive( false );
        Price_Crystal.transform.parent.gameObject.SetActive( false );
        Price_Gem.transform.parent.gameObject.SetActive( true );
        // The cost is shown with a leading minus, so 250 becomes "-250". Any value from 10000 up
        // is pinned to "-9999".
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
}
