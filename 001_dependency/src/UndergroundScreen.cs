public class UndergroundScreen : IScreen
{
	public void RepaintBoosters()
	{
	}
}
