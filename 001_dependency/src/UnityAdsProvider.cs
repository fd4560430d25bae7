/*
 * Connects Unity Ads to the provider contract. WarmUp initializes the SDK if it is not yet
 * initialized, and availability requires both initialization and a ready placement. ShowVideo
 * passes a callback that maps Failed, Skipped and Finished to the shared result values.
 */
using System;
using UnityEngine.Advertisements;

public class UnityAdsProvider : RewardedVideoProvider<UnityAdsProvider>
{
	/// <summary>
	/// Placement used by both IsReady and Show. Because it is public and static, whatever value it
	/// holds when they run is the one used.
	/// </summary>
	public static string zoneId = string.Empty;
	static readonly string appId = "YOUR_UNITY_ADS_GAME_ID";
   
    public override void WarmUp()
    {
        if (Advertisement.isInitialized == false)
        {
            Advertisement.Initialize(appId, false);
        }
    }

    public override bool IsVideoAvailable
    {
        get
        {
            return Advertisement.isInitialized && Advertisement.IsReady(zoneId);
        }
    }

    public override bool ShowVideo(OnRewardedVideoFinished onVideoFinished)
    {
        Action<ShowResult> callback = delegate (ShowResult result)
        {
            // With a null callback the SDK's result is ignored.
            if(onVideoFinished != null)
            {
                if(result == ShowResult.Failed)
                {
                    onVideoFinished(RewardedVideoShowResult.Failed);
                }
                else if(result == ShowResult.Skipped)
                {
                    onVideoFinished(RewardedVideoShowResult.Cancelled);
                }
                else if(result == ShowResult.Finished)
                {
                    onVideoFinished(RewardedVideoShowResult.Succeeded);
                }
            }
        };

        ShowOptions options = new ShowOptions();
        options.resultCallback = callback;
        Advertisement.Show(zoneId, options);

        // Returns true as soon as Show has been called; any failure arrives later through the
        // callback.
        return true;
    }
}
