using System;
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
		return cars.Find(c => c.name == carName) ?? new PelvaLixCarInfo { name = carName };
	}
}
