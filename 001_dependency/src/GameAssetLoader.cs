/*
 * Loads and caches car physics objects by name and builds a default one when no asset exists;
 * Instance makes a host object on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameAssetLoader : MonoBehaviour
{
	[Serializable]
	public class PelvaLixCarInfo
	{
		public string name;
		public bool isTC;
	}

	static GameAssetLoader instance;

	public List<PelvaLixCarInfo> cars = new List<PelvaLixCarInfo>();

	readonly Dictionary<string, GameObject> pelvaLixCars = new Dictionary<string, GameObject>();

	public static GameAssetLoader Instance
	{
		get
		{
			if (!instance)
				instance = new GameObject("GameAssetLoader").AddComponent<GameAssetLoader>();
			return instance;
		}
	}

	void Awake()
	{
		if (!instance)
			instance = this;
	}

	public PelvaLixCarInfo PelvaLixInfo(string carName)
	{
		// An unknown car gets a fresh default entry, which is not added to the list.
		return cars.Find(c => c.name == carName) ?? new PelvaLixCarInfo { name = carName };
	}

	// The car's physics asset is Resources/PelvaLix/<car>; a car without one gets the default description.
	public IEnumerator LoadPelvaLixAsync(string carName, Action<GameObject> done)
	{
		GameObject car;
		// A cached object is reused unless it has since been destroyed.
		if (!pelvaLixCars.TryGetValue(carName, out car) || !car)
		{
			car = Resources.Load<GameObject>("PelvaLix/" + carName);
			if (!car)
			{
				car = new GameObject(carName);
				car.SetActive(false);
				car.transform.parent = transform;
				var desc = car.AddComponent<PelvaLix.Car>().carDesc;
				desc.Reset();
				// The fallback gets one torque sample at its maximum torque and rpm, and it stays
				// inactive under the loader.
				desc.engine.torqueCurveSamples = new[] { new PelvaLix.CarDesc.TorqueCurveSample { rpm = desc.engine.maxTorqueRPM, torque = desc.engine.maxTorque } };
			}
			pelvaLixCars[carName] = car;
		}
		// done runs a frame later even on a cache hit.
		yield return null;
		done(car);
	}
}
