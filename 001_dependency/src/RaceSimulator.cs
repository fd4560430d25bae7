// Plain stand-in for the game's offline race simulator (car physics): a race is worked out from the
// car's own description as GameAssetLoader loads it, upgraded, with constant acceleration, limited by
// grip and by torque.
using System;
using System.Collections;
using System.Collections.Generic;
using PelvaLix;
using UnityEngine;

public class RaceSimulator
{
	public class Stat
	{
		public float Time;
		public bool raceFail;
	}

	public class StatList
	{
		internal readonly List<Stat> stats = new List<Stat>();
		internal int distance;

		public Stat this[int index]
		{
			// A negative index selects the entry at distance, which Start sets to 2 when it is
			// given a negative distance.
			get { return stats[index < 0 ? distance : index]; }
		}
	}

	public float timeLimit;
	public bool Finished { get; private set; }
	public StatList Stats { get; private set; }
	public int NitroGear { get; private set; }

	public RaceSimulator(int opponent, bool online, int seed, int mode, float timeLimit) : this(opponent, online, seed, timeLimit)
	{
	}

	public RaceSimulator(int opponent, bool online, int seed, float timeLimit)
	{
		this.timeLimit = timeLimit;
		Stats = new StatList();
	}

	public void SetNitroGear(int extGear)
	{
		NitroGear = extGear;
	}

	public void Start(int distance, string carName, UpgradeData2.UpgradeList upgrades, BoosterData.BoostersContainer boosters, bool profileRun)
	{
		// Finished stays false until the load coroutine's callback fills Stats, so callers must
		// poll it before reading results.
		Finished = false;
		GameAssetLoader.Instance.StartCoroutine(LoadCar(carName, upgrades, desc =>
		{
			float accel = Acceleration(desc);
			Stats.stats.Clear();
			Stats.distance = distance < 0 ? 2 : distance;
			// One Stat per length: a standing start at constant acceleration takes sqrt(2·L/a),
			// plus three gear-shift delays. Example: L = 100, a = 8 and delay 0.2 give 5 + 0.6 =
			// 5.6. Acceleration of 0 or less marks the race failed.
			foreach (var length in Opponents.Distance.Lengths)
				Stats.stats.Add(new Stat { Time = Mathf.Sqrt(2 * length / accel) + desc.gearBox.gearShiftingDelay * 3, raceFail = accel <= 0 });
			Finished = true;
		}));
	}

	public static IEnumerator LoadCar(string carName, UpgradeData2.UpgradeList upgrades, Action<CarDesc> done)
	{
		CarDesc own = null;
		// Waits for the car asset, takes its CarDesc, then applies the upgrades and passes the
		// upgraded description to done.
		yield return GameAssetLoader.Instance.LoadPelvaLixAsync(carName, car => own = car.GetComponent<Car>().carDesc);
		done(UpgradeData2.ApplyUpgrades(own, carName, upgrades, null).carDescr);
	}

	public static float Acceleration(CarDesc desc)
	{
		float torque = 0;
		foreach (var s in desc.engine.torqueCurveSamples)
			torque = Mathf.Max(torque, s.torque);
		// Peak torque through first gear and final drive, divided by 0.3 and the mass, is capped
		// by grip, 9.81 × the rear tyre friction. Example: 300 × 3 × 3.5 / 0.3 / 1500 = 7 against
		// a cap of 9.81 gives 7.
		float pull = torque * desc.gearBox.gears[0] * desc.gearBox.finalDrive / 0.3f / desc.weight.mass;
		return Mathf.Min(pull, 9.81f * desc.rearTyre.frictionMultiplier);
	}

	public void Release()
	{
		// Only Finished is reset; Stats keeps its last values.
		Finished = false;
	}
}
