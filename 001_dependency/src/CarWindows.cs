// Plain stand-in for the car windows' tint set-up (rendering): it counts the applies.
using UnityEngine;

public class CarWindows : MonoBehaviour
{
	public int applied;

	public void ApplySettings()
	{
		applied++;
	}
}
