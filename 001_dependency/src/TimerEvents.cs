/// <summary>
/// Names the timed events that TimerEventsContainer can build timers for.
/// </summary>
public enum TimerEvents
{
	DoubleDrop,
	OnlineLadder
}
