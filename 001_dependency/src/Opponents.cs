/*
 * Holds per-car rating data and registers itself in one of two static slots, chosen at Awake by
 * raceMod. GetBaseRating looks up a car's rating by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Opponents : MonoBehaviour
{
	public static class Distance
	{
		/// <summary>
		/// RaceSimulator builds one Stat per entry in this order, so a stats index selects the
		/// length with the same index here.
		/// </summary>
		public static float[] Lengths = { 100f, 201.168f, 402.336f, 804.672f, 1609.344f };
	}

	public class Quota
	{
		public float upgradesValue = 1f;
		public bool forcedTurbo;
		public bool forcedNitro;
	}

	[Serializable]
	public class CarData
	{
		public string name;
		public float baseRating;
	}

	[Serializable]
	public class CarRaitingData
	{
		[Serializable]
		public class RaitingData
		{
			public double raiting;
			public int upgradeGrade;
			public int upgradeNum;
			public bool forcedTurbo;
			public bool forcedNitro;
		}

		public string name;
		public List<RaitingData> raitingByUpgrade = new List<RaitingData>();
	}

	public static Opponents Instance;
	public static Opponents RaceInstance;

	public bool raceMod;
	public List<CarData> CarsData = new List<CarData>();
	public List<CarRaitingData> CarsRaitingData = new List<CarRaitingData>();

	void Awake()
	{
		if (raceMod)
			RaceInstance = this;
		else
			Instance = this;
	}

	public float GetBaseRating(string carName)
	{
		var data = CarsData.Find(c => c.name == carName);
		// The first entry with that name wins, and an unknown name gives 0 instead of an error.
		return data != null ? data.baseRating : 0f;
	}

	void OnDestroy()
	{
		// Each slot is cleared only while it still points here, so destroying an older duplicate
		// leaves a newer one registered.
		if (Instance == this)
			Instance = null;
		if (RaceInstance == this)
			RaceInstance = null;
	}
}
