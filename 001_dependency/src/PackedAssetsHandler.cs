/// <summary>
/// Forwards to ResourcesLoader, which clears its cache of assets unpacked from the bundle.
/// </summary>
public static class PackedAssetsHandler
{
	public static void ForceUnload()
	{
		ResourcesLoader.UnloadUnpacked();
	}
}
