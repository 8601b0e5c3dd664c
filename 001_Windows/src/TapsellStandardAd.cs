using UnityEngine;
public class TapsellStandardAd : MonoBehaviour
{
    [Foldout("Basic Configs", true)]
    public string tapsellAppToken = "YOUR_TAPSELL_APP_TOKEN";
    
    public string bannerZoneId = "YOUR_TAPSELL_BANNER_ZONE_ID";

    [Foldout("Banner Config", true)]
    public BannerSizes size;
    public BannerGravity horizontalPosition;
    public BannerGravity verticalPosition;
    

    #region Ad events
    public void RequestAdAndShow()
    {
    }

    public void ShowBanner(string zone)
    {
    }

    public void HideBanner()
    {
    }
    #endregion

    void Start()
    {
        #region Start Ad
        RequestAdAndShow();
        #endregion
    }

    void OnDisable()
    {
        #region Hide Ad
        HideBanner();
        #endregion
    }

    /// <summary>
    /// The listed parameters below are used to customize the banner.
    /// They do not have to place if the banner placement is custom.
    /// </summary>
    #region enums
    public enum BannerGravity
    {
        TOP = 1, BOTTOM, LEFT, RIGHT, CENTER
    }

    public enum BannerSizes
    {
        BANNER_320x50 = 1, BANNER_320x100, BANNER_250x250, BANNER_300x250
    }
    #endregion
}
