using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelData : MonoBehaviour
{
	public enum Difficulty
	{
		Nothing,
		Easy,
		Medium,
		Hard
	}

	[Serializable]
	public class Comics
	{
		public enum PersonList
		{
			Bully,
			CustomComics,
			FettyWap,
			JustinCarr,
			Monty,
			UNDERGROUND
		}
	}

	[Serializable]
	public class OpponentCar
	{
		public string id;
		public string carName;
		public string playerName;
		public bool DefinePaint;
		public int PresetId;
		public float RuntimeRating;
		[NonSerialized]
		public UpgradeData2.UpgradeList upgrades;

		public OpponentCar()
		{
		}

		public OpponentCar(string id, string carName, string playerName)
		{
			this.id = id;
			this.carName = carName;
			this.playerName = playerName;
		}
	}

	public Difficulty difficulty = Difficulty.Nothing;
	public bool SplitScreen;
	public LevelsSequence levelsSequence;
	public List<OpponentCar> opponentData = new List<OpponentCar>();
	public List<OpponentCar> playerData = new List<OpponentCar>();
}
