/// <summary>
/// Packs a gear and a switch state into one extended index.
/// </summary>
public static class AiDrag
{
	public enum SwitchState
	{
		AtStart,
		After05,
		Before02,
		Last
	}

	public static int ToExtGear(int gear, SwitchState state)
	{
		return gear * (int)SwitchState.Last + (int)state;
	}
}
