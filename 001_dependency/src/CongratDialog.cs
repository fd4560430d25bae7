/*
 * Message dialog shown through ScreenController. ShowDialog fills the shared screen's text,
 * optional title and callback, then pushes it. Its button pops the screen first and then runs the
 * callback.
 */
using System;
using UnityEngine;

public class CongratDialog : IScreen 
{
	public UILabel label;
	public UILabel   title;
	public UIButton    button;

	[NonSerialized]
	public EventDelegate eventDelegate;

	private void OnEnable() 
	{ 
		// Clearing before adding keeps repeated enables from stacking several click handlers.
		button.onClick.Clear();
		button.onClick.Add(new EventDelegate(OnClick));
	}
	
	private void OnClick()
	{
		ScreenController.instance.PopScreen();
		if(eventDelegate != null) 
		{
			eventDelegate.Execute();
		}
	}

	public static void ShowDialog(string text, EventDelegate.Callback callback)
	{
		ShowDialog(text, new EventDelegate(callback), null);
	}
	
	public static void ShowDialog(string text, EventDelegate del = null, string title = null)
	{
		CongratDialog screen = ScreenController.instance.GetScreen<CongratDialog>(true);
		screen.label.text = text;
		screen.eventDelegate = del;

		// A null title leaves whatever title the previous showing set.
		if(title != null) 
		{
			screen.title.text = title;
		}
		
		ScreenController.instance.PushScreen(screen.name, false, true);
	}
	
	/// <summary>
	/// Changes the text of the shared dialog screen in place, without pushing it.
	/// </summary>
	public static void UpdateText(string text)
	{
		CongratDialog screen = ScreenController.instance.GetScreen<CongratDialog>(true);
		screen.label.text = text;
	}
}
