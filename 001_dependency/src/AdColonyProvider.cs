/*
 * Connects the AdColony SDK to the shared rewarded-video provider contract, using a single zone.
 * WarmUp subscribes the finish handler and configures the SDK. ShowVideo stores the caller's
 * callback and starts playback. The SDK's finish event then reaches OnVideoFinishedInternal, which
 * turns its boolean into Succeeded or Failed and passes that to the stored callback.
 */
using System;
using UnityEngine;

public class AdColonyProvider : RewardedVideoProvider<AdColonyProvider>
{
    private const string VERSION = "1.0";
    private const string APP_ID = "YOUR_ADCOLONY_APP_ID";
    private const string ZONE_ID1 = "YOUR_ADCOLONY_ZONE_ID";

    /// <summary>
    /// Callback from the most recent ShowVideo call. Each call replaces it, and the finish handler
    /// reports through whichever callback is stored at that moment.
    /// </summary>
    private OnRewardedVideoFinished _onVideoFinished;

    public static event Action<bool> OnShowed;

    public override void WarmUp()
    {
        // The finish handler is subscribed together with configuration, and only while the SDK
        // reports it is not configured.
        if (!AdColony.configured)
        {
            AdColony.OnVideoFinished += OnVideoFinishedInternal;
            AdColony.Configure(VERSION, APP_ID, new string[] { ZONE_ID1 });
        }
    }

    public override bool IsVideoAvailable
    {
        get
        {
            return AdColony.configured && AdColony.IsVideoAvailable(ZONE_ID1);
        }
    }

    public override bool ShowVideo(OnRewardedVideoFinished onVideoFinished)
    {
        bool started = false;
        try
        {
            _onVideoFinished = onVideoFinished;
            started = AdColony.ShowVideoAd(ZONE_ID1);
        }
        catch (Exception e)
        {
            Debug.LogError("AdColony. " + e.Message);
            // A throw while starting reports Failed at once, and the method still returns false.
            _onVideoFinished(RewardedVideoShowResult.Failed);
        }
        return started;
    }

    void OnVideoFinishedInternal(bool adWasShown)
    {
        if (_onVideoFinished != null)
        {
            _onVideoFinished(adWasShown ? RewardedVideoShowResult.Succeeded : RewardedVideoShowResult.Failed);
        }
    }
}
