/*
 * Keeps the latest desk as the static Instance, cleared on destroy only if it still points here.
 * The enable flags are stored for callers, and UpdateBackBtnGroup applies the back button's flag.
 */
using UnityEngine;

public class CarInfoDesk : MonoBehaviour
{
	public static CarInfoDesk Instance { get; private set; }

	public bool bankButtonEnable;
	public UIButton bankButton;
	public UIButton bankCommonButton;
	public bool backButtonEnable;
	public UIButton backButton;
	public bool gasButtonEnable;

	void Awake()
	{
		Instance = this;
	}

	public void UpdateBackBtnGroup()
	{
		if (backButton)
			backButton.gameObject.SetActive(backButtonEnable);
	}

	public void EnableGasButton(bool enable)
	{
		gasButtonEnable = enable;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
}
