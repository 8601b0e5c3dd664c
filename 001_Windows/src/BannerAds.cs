/*
 * Shows a banner while the component is enabled. Enabling configures the SDK, creates the banner
 * the first time and requests it, the loaded event shows it, and disabling hides it.
 */
using System;
using AdiveryUnity;
using UnityEngine;

public class BannerAds : MonoBehaviour
{
    private BannerAd bannerAd;

    public string APP_ID = "YOUR_APP_ID";
    public string BANNER_ID = "YOUR_BANNER_ID";

    public TypeBanner typeBanner = TypeBanner.TYPE_BANNER;
    public enum TypeBanner
    {
        TYPE_BANNER,
        TYPE_LARGE_BANNER,
        TYPE_MEDIUM_RECTANGLE
    };

    public PostionBanner postion;
    public enum PostionBanner
    {
        POSITION_TOP,
        POSITION_BOTTOM
    };

    private void OnEnable()
    {
        Adivery.Configure(APP_ID);
        // The casts pass each enum's declaration order, so POSITION_BOTTOM becomes 1.
        if (bannerAd == null)
        {
            bannerAd = new BannerAd(BANNER_ID, (int)typeBanner, (int)postion);
            bannerAd.OnAdLoaded += OnBannerAdLoaded;
        }
        bannerAd.LoadAd();
    }

    public void OnBannerAdLoaded(object caller, EventArgs args)
    {
        bannerAd.Show();
    }

    private void OnDisable()
    {
        bannerAd.Hide();
    }



}
