/*
 * Shows a reusable message box screen. The static entry point fills the label, stores an optional
 * callback and pushes the screen through the screen controller. Pressing the button pops the
 * screen and then runs the callback.
 */
using UnityEngine;

public class MsgBox : IScreen
{
    public UILabel label;
    public UIButton button;
    [System.NonSerialized]
    public EventDelegate eventDelegate;
    public const string networkNotReachableText = "Internet connection needed";

    void OnEnable()
    {
        // Clearing first keeps a single click handler, even when the screen is enabled more than
        // once.
        button.onClick.Clear();
        button.onClick.Add(new EventDelegate(this, "OnClick"));
    }

    void OnClick()
    {
        ScreenController.instance.PopScreen();
        if (eventDelegate != null)
        {
            eventDelegate.Execute();
        }
    }

    public static IScreen ShowMsgBox(string text, EventDelegate del = null)
	{
		if (ScreenController.instance == null)
		{
			Debug.LogError("MsgBox.ShowMsgBox : ScreenController is NULL");
			return null;
		}

		MsgBox screen = ScreenController.instance.GetScreen<MsgBox>(true);
        screen.label.text = text;
        screen.eventDelegate = del;

        return ScreenController.instance.PushScreen(screen.name);
    }

    public static IScreen ShowMsgBoxNetworkNotReachable(EventDelegate del = null)
    {
        return ShowMsgBox(networkNotReachableText, del);
    }
}
