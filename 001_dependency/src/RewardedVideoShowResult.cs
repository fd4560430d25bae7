/// <summary>
/// Outcome passed to OnRewardedVideoFinished after a rewarded video.
/// </summary>
public enum RewardedVideoShowResult
{
	Succeeded,
	Cancelled,
	Failed
}
