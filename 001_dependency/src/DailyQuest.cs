/*
 * Serializable daily quest whose progress comes from the profile's counters.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DailyQuest
{
	public string id;
	public string questDescription;
	public int count;
	public List<Reward> rewards = new List<Reward>();

	public int GetNumberEvents()
	{
		double done;
		// A missing id leaves done at 0, and any fraction is truncated.
		Settings.Instance.profile.CareerData.DailyQuest.Counters.TryGetValue(id, out done);
		return (int)done;
	}
}
