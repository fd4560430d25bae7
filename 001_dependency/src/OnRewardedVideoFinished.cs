/// <summary>
/// Callback that receives the outcome of showing a rewarded video.
/// </summary>
public delegate void OnRewardedVideoFinished(RewardedVideoShowResult result);
