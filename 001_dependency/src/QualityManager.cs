/// <summary>
/// Holds the static paintMapSize, 512 by default.
/// </summary>
public static class QualityManager
{
	public static int paintMapSize = 512;
}
