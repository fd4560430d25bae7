/*
 * Screen that shows the summed premium of a reward list. ShowBonusScreen adds up the premium-type
 * rewards, truncates the total to int for the label and pushes the screen, which its OK button
 * pops.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetBonusScreen : IScreen {
	public UILabel premiumLabel;
	public UIButton okButton;

	void Awake() {
		okButton.onClick.Add(new EventDelegate( () => PopMe()));
	}

	public static IScreen ShowBonusScreen(List<Reward> rewards) {
		var screen = ScreenController.instance.GetScreen<GetBonusScreen>();
		float premium = 0;
		foreach (var reward in rewards) {
			if (reward.type == Reward.Type.Premium) {
				premium += reward.premium;
			}
		}
		screen.premiumLabel.text = ((int)premium).ToString();
		return ScreenController.instance.PushScreen(screen, false, true);
	}
	
}
