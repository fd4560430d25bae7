/*
 * Times the player's start against a countdown stage. SetupLaunchController attaches this
 * component to the stage and subscribes OnLaunch to the player's LAUNCH event. Update tracks when
 * the counter will reach zero, and the first press is then either a false start or a reaction
 * time.
 */
using UnityEngine;

/// <summary>
/// Launch start: the player's LAUNCH press during the countdown is a false start; after it the
/// delay since zero is the reaction time.
/// </summary>
public class LaunchController : MonoBehaviour
{
	public const int ReactionsHistorySize = 10;
	public const double WorstReaction = 1.0;

	public bool badStart;
	Countdown countdown;
	EventsProxy proxy;
	float zeroAt;

	public static LaunchController SetupLaunchController(StageBase stage)
	{
		var ctrl = stage.gameObject.GetOrCreate<LaunchController>();
		ctrl.countdown = stage as Countdown;
		ctrl.badStart = false;
		ctrl.proxy = EventsProxy.holder.Resolve("player");
		if (ctrl.proxy)
		{
			ctrl.proxy.Remove(EventIds.LAUNCH, ctrl.OnLaunch);
			ctrl.proxy.Add(EventIds.LAUNCH, ctrl.OnLaunch);
		}
		return ctrl;
	}

	void OnLaunch(EventIds id, bool state, float pressure)
	{
		if (!state || !countdown || badStart)
			return;
		// Unsubscribing here makes only the first press count.
		proxy.Remove(EventIds.LAUNCH, OnLaunch);
		if (countdown.stageActive && countdown.Counter > 0f)
		{
			badStart = true;
			if (Tournament.current)
			{
				Tournament.current.falseStartCount++;
				ScreenController.instance.PushScreen<FalseStartScreen>(true, true);
			}
			else
				countdown.GameOver();
		}
		else if (RaceStats.Instance)
			RaceStats.Instance.GetCarStats("player").reactionTime = Time.time - zeroAt;
	}

	void Update()
	{
		// Example: Counter 0.4 at time 10 gives zeroAt 10.4, and a later press at 10.65 records
		// 0.25.
		if (countdown && countdown.stageActive)
			zeroAt = Time.time + countdown.Counter;
	}
}
