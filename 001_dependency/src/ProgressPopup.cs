/// <summary>
/// Popup pushed over the current screen. Hide removes it from the screen stack by its type name.
/// </summary>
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
		ScreenController.instance.RemoveScreenFromStack(typeof(ProgressPopup).Name);
	}
}
