/*
 * Garage scene entry: Awake destroys the objects queued in destroyOnLoad, and Start fetches the
 * bank, black market and underground screens, then runs SupportRequest.CheckSolution.
 */
using System.Collections.Generic;
using UnityEngine;

public class GarageInitializer : MonoBehaviour
{
	public static GarageInitializer Instance { get; private set; }
	public static List<GameObject> destroyOnLoad = new List<GameObject>();

	void Awake()
	{
		Instance = this;
		foreach (var go in destroyOnLoad)
			Destroy(go);
		// Clearing the list keeps destroyed objects from being destroyed again on the next load.
		destroyOnLoad.Clear();
	}

	void Start()
	{
		ScreenController.instance.FindScreen(ScreenController.BankScreenName, true);
		ScreenController.instance.GetScreen<BlackMarketWinPopUp>(true);
		ScreenController.instance.GetScreen<UndergroundScreen>(true);
		ScreenController.instance.GetScreen<BlackMarketScreen>(true);
		SupportRequest.CheckSolution();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
}
