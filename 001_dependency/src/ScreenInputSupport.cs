using UnityEngine;

/// <summary>
/// Turns touch input of a screen or widget, with everything under it, on or off.
/// </summary>
public static class ScreenInputSupport
{
	public static void SetInput(Component target, bool accept)
	{
		if (!target)
			return;
		foreach (var collider in target.GetComponentsInChildren<Collider>(true))
			ScreenController.ScreenInput.SetColliderInput(collider, accept);
	}
}
