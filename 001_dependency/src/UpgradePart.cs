/*
 * Labels an upgrade part: Repaint writes the car class, then the localized grade and the localized
 * category, separated by spaces.
 */
using UnityEngine;

public class UpgradePart : MonoBehaviour
{
	public InfoCarData.CarClass carClass;
	public UpgradeData2.UpgradeCategory category;
	public UpgradeData2.UpgradeGrade grade;
	public UILabel label;

	public void Repaint()
	{
		label.text = string.Format("{0} {1} {2}", carClass, LocaleContainer.Process(grade.ToString()), LocaleContainer.Process(category.ToString()));
	}
}
