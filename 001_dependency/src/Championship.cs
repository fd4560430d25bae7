/*
 * Scene component counting championship wins and holding today's bonus car; the static day class
 * rotates through five chapter classes by UTC weekday.
 */
using System;
using UnityEngine;

public class Championship : MonoBehaviour
{
	public static Championship Instance;
	public static bool IsCollectedPrize { get; set; }

	public string bonusCar;
	public com.cyrevex.dragracing.protocol.championship.ChampionshipResult LastResult;

	public int racesWon;

	public void OnRaceWin()
	{
		racesWon++;
	}

	void Awake()
	{
		Instance = this;
	}

	public static InfoCarData.CarClass TodayClass
	{
		// Sunday (0) gives Chapter1 and Wednesday (3) gives Chapter4; Saturday (6) wraps to
		// Chapter2 because 6 % 5 is 1.
		get { return InfoCarData.CarClass.Chapter1 + (int)DateTime.UtcNow.DayOfWeek % 5; }
	}

	public static bool IsChampionshipDayForCar(InfoCarData.CarClass carClass)
	{
		return carClass == TodayClass;
	}

	public static bool IsBonusCarToday(string carId)
	{
		return Instance && Instance.bonusCar == carId;
	}
}
