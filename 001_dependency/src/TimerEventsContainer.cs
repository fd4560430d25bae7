/*
 * Builds countdowns for timed events. A TimerAction fetches its VisualTimer from a source
 * callback, and fetches it again on each Init. Its value is the seconds left by unbiased time,
 * negative once the timer has expired, or 0 when there is no timer.
 */
using System;
using NetworkModel;

public static class TimerEventsContainer
{
	public class TimerAction
	{
		private readonly Func<VisualTimer> source;

		private VisualTimer timer;

		public TimerAction(Func<VisualTimer> source)
		{
			this.source = source;
			Init();
		}

		public void Init()
		{
			timer = source();
		}

		public float value
		{
			get
			{
				if (timer == null)
				{
					return 0f;
				}
				long passed = UnbiasedTime.Instance.Now().Ticks - timer.StartTicks;
				return (float)(timer.Duration - (double)passed / TimeSpan.TicksPerSecond);
			}
		}
	}

	public static TimerAction Get(TimerEvents evt)
	{
		switch (evt)
		{
		case TimerEvents.OnlineLadder:
			return new TimerAction(() => Settings.Instance.profile.ProgressEvents.OnlineLadder.Timer);
		// Any other event, DoubleDrop included, gets a timer that always reads 0.
		default:
			return new TimerAction(() => null);
		}
	}
}
