/*
 * Base screen with empty virtual lifecycle hooks; PopMe pops only when this screen is
 * ScreenController's current one.
 */
using UnityEngine;

public class IScreen : MonoBehaviour
{
	public virtual void OnPush()
	{
	}

	public virtual void OnPop()
	{
	}

	public virtual void Activate()
	{
	}

	public virtual void OnDeactivate()
	{
	}

	public virtual void OnLoseFocus()
	{
	}

	public void PopMe()
	{
		if (ScreenController.instance && ScreenController.instance.current == this)
			ScreenController.instance.PopScreen();
	}
}
