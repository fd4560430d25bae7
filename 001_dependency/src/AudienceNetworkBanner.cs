/*
 * Shows an Audience Network banner through a persistent GameObject that carries this component.
 * ShowBanner creates that object only when none exists, and HideBanner destroys it. Awake creates
 * the ad view, registers it on the host object, sets the error and load callbacks, and starts
 * loading. The static onShow event reports false on error; on load, the banner is shown and onShow
 * reports the result of Show. OnDestroy disposes the view.
 */
using System;
using UnityEngine;

public class AudienceNetworkBanner : MonoBehaviour
{
	public static event System.Action<bool> onShow;

    private static GameObject _instance;
    private AudienceNetwork.AdView adView;

    public static void ShowBanner()
    {
        if (_instance == null)
        {
            _instance = new GameObject("AudienceNetworkBanner", new Type[] { typeof(AudienceNetworkBanner) });
			UnityEngine.Object.DontDestroyOnLoad(_instance);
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
        adView = new AudienceNetwork.AdView("YOUR_AUDIENCE_NETWORK_PLACEMENT_ID", AudienceNetwork.AdSize.BANNER_HEIGHT_50);
        adView.Register(this.gameObject);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        adView.adViewDidFailWithError = delegate (string error)
        {
            Debug.LogError("adView. adViewDidFailWithError. " + error);
            if (onShow != null)
            {
                onShow(false);
            }
        };
        adView.AdViewDidLoad = delegate ()
        {
            Debug.LogWarning("adView. AdViewDidLoad");
            // Show's boolean goes straight to onShow, so an ad that loads but fails to display
            // reports false.
            var showed = adView.Show(0.0);
            if (onShow != null)
            {
                onShow(showed);
            }
        };

        adView.LoadAd();
    }

    void OnDestroy()
    {
        if (adView)
        {
            adView.Dispose();
        }
    }
}
