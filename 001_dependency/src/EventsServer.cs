/*
 * Static event hooks held as delegate fields: callers add handlers with += and raise an event by
 * invoking its field; CheckIntegrity has an empty body.
 */
using System.Collections.Generic;

public class EventsServer
{
	public delegate void EventWithParam1<T>(T p1);
	public delegate void EventWithParam2<T1, T2>(T1 p1, T2 p2);
	public delegate void EventWithParam3<T1, T2, T3>(T1 p1, T2 p2, T3 p3);
	public delegate void SimpleEvent();

	public static SimpleEvent onRaceFinish;
	public static EventWithParam1<BlackMarketPack> onOpenBlackMarketBox;
	public static EventWithParam1<List<NetworkModel.UpgradeCard>> onInstallParts;
	public static SimpleEvent onStartTournament;
	public static EventWithParam3<InfoCarData.CarClass, UpgradeData2.UpgradeCategory, UpgradeData2.UpgradeGrade> onUpgradePartImproved;

	public static void CheckIntegrity()
	{
	}

	static EventsServer()
	{
		// Each field starts as an empty delegate, so raising an event with no handler added runs
		// nothing instead of throwing on null.
		onRaceFinish = delegate
		{
		};
		onOpenBlackMarketBox = delegate(BlackMarketPack p1)
		{
		};
		onInstallParts = delegate(List<NetworkModel.UpgradeCard> p1)
		{
		};
		onStartTournament = delegate
		{
		};
		onUpgradePartImproved = delegate(InfoCarData.CarClass p1, UpgradeData2.UpgradeCategory p2, UpgradeData2.UpgradeGrade p3)
		{
		};
	}
}
