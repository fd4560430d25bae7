/*
 * Describes one race level as set in the inspector: difficulty, start type, scene, the comics
 * shown before the race and on a win, race type, required car class, and the opponent and player
 * cars. Nested serializable classes hold the comic phrases and the car descriptions. ApplyRewards
 * is a static helper that grants a list of rewards.
 */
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

	public enum RaceType
	{
		Drag,
		Slalom,
		Tutorial,
		Custom
	}

	public enum Style
	{
		Default,
		Underground
	}

	[Serializable]
	public class Comics
	{
		[Serializable]
		public class Phrase
		{
			public enum PhraseAction
			{
				Nothing,
				AddRewards
			}

			public PersonList person;
			public string text;
			public PhraseAction action;
			public List<Reward> additionalRewards = new List<Reward>();
			public string customComicsName;
		}

		public Style style;
		public List<Phrase> phrases = new List<Phrase>();
		public bool showLastButton;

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
		public double RuntimeRating;
		public float Time;
		public NetworkModel.Car customBodyPaintHolder;
		/// <summary>
		/// NonSerialized keeps upgrades out of Unity's serialized data, so it stays null until code
		/// assigns it.
		/// </summary>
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

	public enum StartType
	{
		Countdown,
		Launch
	}

	/// <summary>
	/// Reads the double-drop flag once, applies every reward with it, then saves the profile a
	/// single time. An empty list still saves, and a null list throws.
	/// </summary>
	public static void ApplyRewards(List<Reward> rewards)
	{
		bool doubleDrop = Settings.Instance.IsDoubleDrop();
		foreach (var reward in rewards)
			reward.Apply(doubleDrop);
		Settings.Instance.SaveProfile();
	}

	public Difficulty difficulty = Difficulty.Nothing;
	public StartType startType = StartType.Countdown;
	public string sceneName;
	public GameObject nextSubmenu;
	public Comics comics = new Comics();
	public Comics comicsOnWin;
	public RaceType raceType = RaceType.Drag;
	public InfoCarData.CarClass carClass;
	public bool SplitScreen;
	public LevelsSequence levelsSequence;
	public List<OpponentCar> opponentData = new List<OpponentCar>();
	public List<OpponentCar> playerData = new List<OpponentCar>();
}
