/*
 * Holds an input flag and the selected navigation item, which Select replaces and ResetController
 * clears.
 */
using UnityEngine;

public class TvOSInputController : MonoBehaviour
{
	public bool enableInput = true;
	public TvOSNavigation selected;

	public void ResetController()
	{
		selected = null;
	}

	public void Select(TvOSNavigation navigation, bool instant)
	{
		selected = navigation;
	}
}
