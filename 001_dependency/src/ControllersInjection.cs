using UnityEngine;

/// <summary>
/// Checks that every car of the race is driven by some controller of a stage.
/// </summary>
public static class ControllersInjection
{
	public static bool CheckForRequiredControllers(StageBase stage)
	{
		var race = Race.Instance;
		if (!race)
			return true;
		bool ok = true;
		foreach (var car in race.cars)
		{
			if (car && !stage.controllers.Exists(c => c && c.carName == car.driverName))
			{
				Debug.LogWarning("Stage " + stage.name + " has no controller for " + car.driverName);
				ok = false;
			}
		}
		return ok;
	}
}
