/*
 * HUD screen that creates its ScreenInput in Awake and toggles an optional pause button.
 */
using UnityEngine;

public class HudParts : IScreen
{
	public GameObject pauseButton;

	public ScreenController.ScreenInput input
	{
		get { return this.GetOrCreate<ScreenController.ScreenInput>(); }
	}

	void Awake()
	{
		this.GetOrCreate<ScreenController.ScreenInput>();
	}

	public void ActivatePause(bool activate)
	{
		if (pauseButton)
			pauseButton.SetActive(activate);
	}
}
