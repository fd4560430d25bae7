using UnityEngine;

public class HudParts : IScreen
{
	public GameObject pauseButton;

	public ScreenController.ScreenInput input
	{
		get { return ScreenController.ScreenInput.Of(this); }
	}

	void Awake()
	{
		ScreenController.ScreenInput.Of(this);
	}

	public void ActivatePause(bool activate)
	{
		if (pauseButton)
			pauseButton.SetActive(activate);
	}
}
