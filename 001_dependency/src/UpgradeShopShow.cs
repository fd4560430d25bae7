/*
 * Shows a bought pack for showTime seconds: Show stores it and sets endAt, and isPlaying stays
 * true until the game clock reaches endAt.
 */
using UnityEngine;

public class UpgradeShopShow : IScreen
{
	public UIButton gotoUpgradeButton;
	public float showTime = 1f;
	public UpgradePack pack;

	float endAt;

	public bool isPlaying
	{
		// endAt starts at 0 and Time.time is never below 0, so this is false until Show is called.
		get { return Time.time < endAt; }
	}

	void Start()
	{
		if (gotoUpgradeButton)
			gotoUpgradeButton.AddOnClick(new EventDelegate(() => ScreenController.instance.PushScreen<UpgradeScreen>(true)));
	}

	public void Show(UpgradePack shown)
	{
		pack = shown;
		// For example, a showTime of 1 at Time.time 10 gives an endAt of 11.
		endAt = Time.time + showTime;
	}
}
