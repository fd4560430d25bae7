/// <summary>
/// Direction of travel along a track relative to the race's way, used to pick a sign.
/// </summary>
public enum TrackDirection
{
	FORWARD,
	BACKWARD
}
