/// <summary>
/// IScreen subclass with a parameterless RepaintBoosters method.
/// </summary>
public class UndergroundVsScreen : IScreen
{
	public void RepaintBoosters()
	{
	}
}
