/// <summary>
/// Holder of the ObstacleDirection enum, whose two values are Same and Oncoming.
/// </summary>
public static class Obstacles
{
	public enum ObstacleDirection
	{
		Same,
		Oncoming
	}
}
