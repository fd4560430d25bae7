/*
 * Car catalogue component registered as the static instance: Awake works out per-class minima, and
 * static helpers look up cars by name or class, giving Nothing or an empty string when the
 * instance or the car is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InfoCarData : MonoBehaviour
{
	public enum CarClass
	{
		Nothing = 0,
		NothingCarClass = 10,
		/// <summary>
		/// Chapter classes run from 11 to 15, and Championship offsets them from Chapter1.
		/// </summary>
		Chapter1 = 11,
		Chapter2,
		Chapter3,
		Chapter4,
		Chapter5,
		All,
		Last
	}

	public enum CarModification
	{
		Street,
		Race
	}

	[Serializable]
	public class CarInfo : IComparable<CarInfo>
	{
		[Serializable]
		public class Raiting
		{
			public float stockRaiting;
			public float stockRaitingWithTurbo;
			public float stockRaitingWithNitro;
			public float maxRaiting;
			/// <summary>
			/// Not serialized; Awake recomputes it.
			/// </summary>
			[NonSerialized]
			public float minMaxClassRaiting;
		}

		public string name;
		public string fullName;
		public CarClass carClass;
		public float priceCommon;
		public float pricePremium;
		public float blueprintCount;
		public bool blueprintsOnly;
		public Raiting defaultRaiting = new Raiting();
		public Raiting raceRaiting = new Raiting();

		public string id
		{
			get { return name; }
		}

		// Cars are listed by class, then by price.
		public int CompareTo(CarInfo other)
		{
			// A Chapter1 car sorts before any Chapter2 car; within a class, the lower priceCommon
			// comes first.
			int order = carClass.CompareTo(other.carClass);
			return order != 0 ? order : priceCommon.CompareTo(other.priceCommon);
		}
	}

	public static InfoCarData instance;

	public List<CarInfo> cars = new List<CarInfo>();
	public GasData gasData = new GasData();
	[NonSerialized]
	public CarThumbnails carThumbnails = new CarThumbnails();

	void Awake()
	{
		instance = this;
		// Each car's minimum is the lowest maxRaiting in its class, its own included: class maxima
		// of 50 and 70 give both cars 50.
		foreach (var car in cars)
		{
			car.defaultRaiting.minMaxClassRaiting = float.MaxValue;
			car.raceRaiting.minMaxClassRaiting = float.MaxValue;
			foreach (var other in cars)
			{
				if (other.carClass != car.carClass)
					continue;
				car.defaultRaiting.minMaxClassRaiting = Mathf.Min(car.defaultRaiting.minMaxClassRaiting, other.defaultRaiting.maxRaiting);
				car.raceRaiting.minMaxClassRaiting = Mathf.Min(car.raceRaiting.minMaxClassRaiting, other.raceRaiting.maxRaiting);
			}
		}
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public CarInfo CarInfoByName(string name)
	{
		return cars.Find(c => c.name == name);
	}

	public static CarClass CarClassByName(string name)
	{
		var info = instance ? instance.CarInfoByName(name) : null;
		return info != null ? info.carClass : CarClass.Nothing;
	}

	public static string CarClassToClassName(CarClass carClass)
	{
		// Returns the name of the first listed car of that class.
		var info = instance ? instance.cars.Find(c => c.carClass == carClass) : null;
		return info != null ? info.name : string.Empty;
	}

	public static CarClass CurrentCarClass()
	{
		// Uses the model of Settings' current car as the car name.
		return CarClassByName(Settings.Instance.currentCar.Model);
	}
}
