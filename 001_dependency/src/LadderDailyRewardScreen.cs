/// <summary>
/// Reward screen with two labels; Awake wires its OK button's click to PopMe.
/// </summary>
public class LadderDailyRewardScreen : IScreen
{
	public UILabel reward;
	public UILabel place;
	public UIButton okButton;

	void Awake()
	{
		okButton.AddOnClick(new EventDelegate(PopMe));
	}
}
