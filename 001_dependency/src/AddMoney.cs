/*
 * Button that opens the bank for its serialized currency type, passing the current screen's name;
 * on enable it hides when no ScreenController exists and replays its animation clip.
 */
using UnityEngine;

public class AddMoney : MonoBehaviour {
	[SerializeField] Money.Type type = Money.Type.Premium;
	UIButton _cachedButton;

	void Awake() {
		_cachedButton = GetComponent<UIButton>();
	}

	void OnEnable() {
		// The instance converts to bool, so a missing ScreenController deactivates this object.
		gameObject.SetActive(ScreenController.instance);
		var isBank = ScreenController.instance && ScreenController.instance.currentScreen == "Bank";
		isBank = false;
		if (_cachedButton) {
			_cachedButton.isEnabled = !isBank;
		}
		if (GetComponent<Animation>()) {
			if (isBank) {
				GetComponent<Animation>().Stop();
			} else if (GetComponent<Animation>().clip) {
				GetComponent<Animation>().Play(GetComponent<Animation>().clip.name);
			}
		}
	}
	
	void OnClick() {
		if (_cachedButton && _cachedButton.isEnabled) {
			IScreen screen = ScreenController.instance.current;
			ScreenController.instance.ShowBank(screen.name, type);
		}
	}
}
