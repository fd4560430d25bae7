public class BlackMarketScreen : IScreen
{
	public enum PackType
	{
		IronPack,
		PlatinumPack
	}

	public static PackType selectPackOnStart;
}
