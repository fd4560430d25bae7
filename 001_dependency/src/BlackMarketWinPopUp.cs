/*
 * Popup showing a reward car's name and collected part count, plus a group shown when all parts
 * are in. isShowed stays true from Show until the OK button pops the screen.
 */
using UnityEngine;

public class BlackMarketWinPopUp : IScreen
{
	public UILabel carName;
	public UILabel partsCount;
	public GameObject allCollectedGroup;
	public UIButton okButton;

	public bool isShowed { get; private set; }

	void Awake()
	{
		okButton.AddOnClick(new EventDelegate(Close));
	}

	public void Show(Reward reward, bool allCollected)
	{
		carName.text = reward.carName;
		partsCount.text = reward.bluePrintsCollectedCount.ToString();
		allCollectedGroup.SetActive(allCollected);
		isShowed = true;
	}

	void Close()
	{
		isShowed = false;
		PopMe();
	}
}
