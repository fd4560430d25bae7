/*
 * Popup that retries an action once there is enough gas for a race.
 */
using System;

public class GasPopup : IScreen
{
	Action onGas;

	public static void Show(Action onGas)
	{
		ScreenController.instance.PushPopup<GasPopup>().onGas = onGas;
	}

	void Update()
	{
		if (onGas == null || InfoCarData.instance.gasData.GetAmount() < InfoCarData.instance.gasData.gasPerRace)
			return;
		var retry = onGas;
		// The callback is cleared before popping so that the retry runs only once.
		onGas = null;
		PopMe();
		retry();
	}
}
