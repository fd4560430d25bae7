// Plain stand-in for the game's offline race simulator (car physics): a race is worked out at once
// from the upgraded car description with constant acceleration, limited by grip and by torque.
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
		var stock = new CarDesc();
		stock.Reset();
		stock.engine.torqueCurveSamples = new[] { new CarDesc.TorqueCurveSample { rpm = stock.engine.maxTorqueRPM, torque = stock.engine.maxTorque } };
		var result = UpgradeData2.ApplyUpgrades(stock, carName, upgrades, null);
		var desc = result.carDescr;
		float torque = 0;
		foreach (var s in desc.engine.torqueCurveSamples)
			torque = Mathf.Max(torque, s.torque);
		float pull = torque * desc.gearBox.gears[0] * desc.gearBox.finalDrive / 0.3f / desc.weight.mass;
		float accel = Mathf.Min(pull, 9.81f * desc.rearTyre.frictionMultiplier);
		Stats.stats.Clear();
		Stats.distance = distance < 0 ? 2 : distance;
		foreach (var length in Opponents.Distance.Lengths)
			Stats.stats.Add(new Stat { Time = Mathf.Sqrt(2 * length / accel) + desc.gearBox.gearShiftingDelay * 3, raceFail = accel <= 0 });
		Finished = true;
	}

	public void Release()
	{
		Finished = false;
	}
}
