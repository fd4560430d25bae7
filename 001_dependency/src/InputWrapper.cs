/*
 * Treats a joystick as connected when any reported joystick name is non-empty.
 */
using UnityEngine;

public static class InputWrapper
{
	public static bool isJoystickConnected
	{
		get
		{
			foreach (var name in Input.GetJoystickNames())
				if (!string.IsNullOrEmpty(name))
					return true;
			return false;
		}
	}
}
