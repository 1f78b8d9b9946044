/*
 * Renders the screen at a reduced resolution. InitialSetting derives a DPI-based floor,
 * MinQuality, and a default quality from 0 to 1. setDesignContentScale(float) saves the quality,
 * maps it onto MinQuality..1 and applies it through the parameterless overload, which scales the
 * first-seen Screen.currentResolution. If InitialSetting has not run, the defaults of 0.5 and 0.7
 * apply. Resuming from pause reapplies the current scale.
 */
using UnityEngine;

public class ScreenResolutionManager : UnitySingletonG<ScreenResolutionManager> {
    private int scaleWidth;
    private int scaleHeight;
    private int OrgscaleWidth;
    private int OrgscaleHeight;

    private float Quality = 0.7f;
    public float QualityScale = 0.7f;
    private float MinQuality = 0.5f;

    public void InitialSetting() {
        #region MinQuality低端
        if( Screen.dpi >= 320 ) {
            // Denser screens get a lower floor: 400 dpi gives 200/400 = 0.5 and 260 dpi gives
            // 180/260 ≈ 0.69. The clamp keeps the result within 0.5 to 0.9.
            MinQuality = 200.0f / Screen.dpi;
        } else if( Screen.dpi >= 240 ) {
            MinQuality = 180.0f / Screen.dpi;
        } else if( Screen.dpi >= 180 ) {
            MinQuality = 0.8f;
        } else {
            MinQuality = 0.9f;
        }

        MinQuality = Mathf.Clamp( MinQuality , 0.5f , 0.9f );
        #endregion
        #region Quality高端
        float adjustQuality = 1.0f;
        if( Application.platform == RuntimePlatform.Android ) {
            if( Screen.dpi >= 480 ) {
                // Default quality as a fraction of the MinQuality..1 range. At 480 dpi MinQuality
                // ≈ 0.417 and 320/480 ≈ 0.667, so (0.667 − 0.417)/(1 − 0.417) ≈ 0.43.
                adjustQuality = ( 320 / Screen.dpi - MinQuality ) / ( 1 - MinQuality );
            } else if( Screen.dpi >= 400 ) {
                adjustQuality = ( 300 / Screen.dpi - MinQuality ) / ( 1 - MinQuality );
            } else if( Screen.dpi >= 360 ) {
                adjustQuality = ( 280 / Screen.dpi - MinQuality ) / ( 1 - MinQuality );
            } else if( Screen.dpi >= 320 ) {
                adjustQuality = ( 260 / Screen.dpi - MinQuality ) / ( 1 - MinQuality );
            } else if( Screen.dpi >= 280 ) {
                adjustQuality = ( 240 / Screen.dpi - MinQuality ) / ( 1 - MinQuality );
            } else if( Screen.dpi >= 240 ) {
                adjustQuality = ( 220 / Screen.dpi - MinQuality ) / ( 1 - MinQuality );
            } else if( Screen.dpi >= 180 ) {
                adjustQuality = 0.8f;
            } else {
                adjustQuality = 1.0f;
            }
        } else {
            adjustQuality = 1.0f;
        }

        adjustQuality = Mathf.Clamp( adjustQuality , 0.1f , 1.0f );
        // A saved ResolutionQuality takes precedence over the computed default.
        setDesignContentScale( PlayerPrefs.GetFloat( "ResolutionQuality" , adjustQuality ) );
        #endregion
    }

    void setDesignContentScale() {
        // The native size is captured once, so later calls scale from it and not from an already
        // reduced resolution.
        if( OrgscaleWidth == 0 || OrgscaleHeight == 0 ) {
            OrgscaleWidth = Screen.currentResolution.width;
            OrgscaleHeight = Screen.currentResolution.height;
        }

        scaleWidth = (int)( OrgscaleWidth * Quality );
        scaleHeight = (int)( OrgscaleHeight * Quality );

        if( scaleWidth > 0 && scaleHeight > 0 ) {
            // The width's parity is flipped, which makes it odd. At quality 0.7 a 1920x1080
            // display gives 1344, which becomes 1345, by 756.
            if( scaleWidth % 2 == 0 ) {
                scaleWidth++;
            } else {
                scaleWidth--;
            }

            Screen.SetResolution( scaleWidth , scaleHeight , true );
        }
    }

    //接收外部改變解析度數值
    public void setDesignContentScale( float quality ) {
        QualityScale = quality;
        PlayerPrefs.SetFloat( "ResolutionQuality" , quality );
        // Maps 0..1 onto MinQuality..1, so with MinQuality 0.5 a quality of 0.4 gives 0.7.
        Quality = MinQuality + quality * ( 1f - MinQuality );
        setDesignContentScale();
    }

    void OnApplicationPause( bool paused ) {
        if( paused ) {
        } else {
            setDesignContentScale();
        }
    }
}
