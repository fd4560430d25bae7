public class MapScreen : IScreen
{
	public MapSelector mapSelector;
}
