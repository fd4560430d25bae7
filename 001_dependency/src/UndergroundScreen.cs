/// <summary>
/// IScreen subclass carrying a serializable pairing of booster sprite and booster type.
/// </summary>
public class UndergroundScreen : IScreen
{
	[System.Serializable]
	public class BoosterIcon
	{
		public UISprite icon;
		public BoosterData.Type type;
	}

	public void RepaintBoosters()
	{
	}
}
