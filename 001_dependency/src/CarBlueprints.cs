/*
 * Tracks blueprint parts per car in the profile's Blueprints list, which is created on first
 * access. Each car keeps separate counts for its race and street versions. Whether a call reads or
 * adds to the race count depends on whether the player owns the car. The car info's blueprintCount
 * sets how many parts complete a car.
 */
using System.Collections.Generic;

public static class CarBlueprints
{
	static List<NetworkModel.Blueprint> blueprints
	{
		get
		{
			var profile = Settings.Instance.profile;
			if (profile.Blueprints == null)
				profile.Blueprints = new List<NetworkModel.Blueprint>();
			return profile.Blueprints;
		}
	}

	static NetworkModel.Blueprint Get(string carName, bool create)
	{
		// Entries are matched by car name; a missing one is added with zero parts only when create
		// is set.
		var bp = blueprints.Find(b => b.Car == carName);
		if (bp == null && create)
		{
			bp = new NetworkModel.Blueprint(carName, 0, 0);
			blueprints.Add(bp);
		}
		return bp;
	}

	static int PartsNeeded(string carName)
	{
		var info = InfoCarData.instance.CarInfoByName(carName);
		return info != null ? (int)info.blueprintCount : 0;
	}

	public static InfoCarData.CarModification CarModification(string carName)
	{
		return Settings.Instance.HasCar(carName) ? InfoCarData.CarModification.Race : InfoCarData.CarModification.Street;
	}

	public static int GetBlueprintPartsCollected(string carName)
	{
		var bp = Get(carName, false);
		if (bp == null)
			return 0;
		return CarModification(carName) == InfoCarData.CarModification.Race ? bp.RaceParts : bp.StreetParts;
	}

	public static bool IsAllPartsCollected(string carName)
	{
		// A car with no info needs zero parts, so it counts as complete with none collected.
		return GetBlueprintPartsCollected(carName) >= PartsNeeded(carName);
	}

	public static void AddBlueprintPart(string carName, int count)
	{
		var bp = Get(carName, true);
		if (CarModification(carName) == InfoCarData.CarModification.Race)
			bp.RaceParts += count;
		else
			bp.StreetParts += count;
	}

	public static void FillAllBlueprintParts(string carName)
	{
		var bp = Get(carName, true);
		// Raises only the race count to the full amount, never lowering a larger one.
		bp.RaceParts = System.Math.Max(bp.RaceParts, PartsNeeded(carName));
	}

	public static bool BlueprintsOnlyCar(string carName)
	{
		var info = InfoCarData.instance.CarInfoByName(carName);
		return info != null && info.blueprintsOnly;
	}

	public static List<string> GenerateGotcha(InfoCarData.CarClass carClass, bool isGotchaOnly)
	{
		var result = new List<string>();
		foreach (var info in InfoCarData.instance.cars)
		{
			if (info.carClass != carClass || info.blueprintCount <= 0 || (isGotchaOnly && !info.blueprintsOnly))
				continue;
			var car = Settings.Instance.GetMyCar(info.name);
			// Lists cars of the class still missing parts, skipping owned cars already
			// race-modified.
			if ((car == null || !car.Upgrades.RaceMod) && GetBlueprintPartsCollected(info.name) < PartsNeeded(info.name))
				result.Add(info.name);
		}
		return result;
	}

	public static void CheckMultiplayerBlueprints()
	{
		// Owned race-modified cars get their race parts filled.
		foreach (var car in Settings.Instance.profile.Cars)
			if (car.Upgrades.RaceMod)
				FillAllBlueprintParts(car.Model);
	}
}
