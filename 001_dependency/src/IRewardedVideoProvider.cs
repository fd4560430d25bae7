/// <summary>
/// Interface for a rewarded video source: warm up, check availability, and show with a callback.
/// </summary>
public interface IRewardedVideoProvider
{
	void WarmUp();

	bool IsVideoAvailable { get; }

	bool ShowVideo(OnRewardedVideoFinished onVideoFinished);
}
