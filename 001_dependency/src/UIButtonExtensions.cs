/// <summary>
/// Extension methods that add a click handler to a UIButton at most once, and remove it.
/// </summary>
public static class UIButtonExtensions
{
	public static void AddOnClick(this UIButton button, EventDelegate del)
	{
		if (!button.onClick.Contains(del))
			button.onClick.Add(del);
	}

	public static void RemoveOnClick(this UIButton button, EventDelegate del)
	{
		button.onClick.Remove(del);
	}
}
