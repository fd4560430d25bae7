/*
 * Shows a top banner by creating a persistent GameObject that carries this component. Awake builds
 * the banner view, subscribes to its load events and requests an ad. The static onShow event
 * reports true when the ad loads, and false when loading fails or setup throws. HideBanner
 * destroys the host object, and OnDestroy then unsubscribes from and destroys the banner view.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
    private const string APP_ID_BANNER = "YOUR_ADMOB_BANNER_UNIT_ID";

    public static event Action<bool> onShow;
    /// <summary>
    /// Host object of the active banner; null means no banner. ShowBanner does nothing while one
    /// exists, and HideBanner does nothing while none does.
    /// </summary>
    private static GameObject _instance;
    private BannerView bannerView;

    public static void ShowBanner()
    {
        if (_instance == null)
        {
            // Creating the object with the component type attached adds this component, so its
            // Awake runs and starts loading the banner.
            _instance = new GameObject("AdMobManager", new Type[] { typeof(AdMobManager) });
            DontDestroyOnLoad(_instance);
        }
    }

    public static void HideBanner()
    {
        if (_instance != null)
        {
            DestroyImmediate(_instance);
            _instance = null;
        }
    }

    void Awake()
    {
        try
        {
            bannerView = new BannerView(APP_ID_BANNER, AdSize.Banner, AdPosition.Top);
            bannerView.OnAdFailedToLoad += BannerView_OnAdFailedToLoad;
            bannerView.OnAdLoaded += BannerView_OnAdLoaded;
            bannerView.LoadAd(new AdRequest.Builder().Build());
        }
        catch (Exception args)
        {
            // If the banner view could not be created or the request threw, listeners get false
            // here instead of waiting for a load event.
            if (onShow != null)
            {
                onShow(false);
            }
            Debug.LogError("AdMob. " + args.Message);
        }
    }

    void OnDestroy()
    {
        // bannerView stays null if its constructor threw in Awake, so there is nothing to
        // unsubscribe or destroy.
        if (bannerView != null)
        {
            bannerView.OnAdLoaded -= BannerView_OnAdLoaded;
            bannerView.OnAdFailedToLoad -= BannerView_OnAdFailedToLoad;
            bannerView.Destroy();
            bannerView = null;
        }
    }

    private void BannerView_OnAdLoaded(object sender, EventArgs e)
    {
        Debug.Log("AdMob. BannerView_OnAdLoaded!");
        ReportResult(true);
    }

    private void BannerView_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.LogError("AdMob. BannerView_OnAdFailedToLoad! " + e.Message);
        ReportResult(false);
    }

    private void ReportResult(bool result)
    {
        if (onShow != null)
        {
            onShow(result);
        }
    }
}
