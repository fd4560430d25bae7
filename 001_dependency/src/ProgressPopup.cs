public class ProgressPopup : IScreen
{
	public enum Type
	{
		Connecting
	}

	public Type type;

	public static void Show(Type type)
	{
		ScreenController.instance.PushPopup<ProgressPopup>().type = type;
	}

	public static void Hide()
	{
		if (ScreenController.instance.current is ProgressPopup)
			ScreenController.instance.PopScreen();
	}
}
