using UnityEngine;
using System.Collections.Generic;

// Puts count agents, copies of the prototypes in turn, evenly from progress `from` to `to` on its
// track when started. Main generators start with the race (StartMain).
public class TrafficGenerator : MonoBehaviour
{
	static readonly List<TrafficGenerator> active = new List<TrafficGenerator>();

	public bool main = true;
	public List<TrafficAgent> prototypes = new List<TrafficAgent>();
	public int trackId;
	public bool oncoming;
	public int count = 4;
	public float from = 0.1f;
	public float to = 0.9f;

	public List<TrafficAgent> Agents { get; private set; }

	void OnEnable()
	{
		active.Add(this);
	}

	void OnDisable()
	{
		active.Remove(this);
	}

	public static void StartMain()
	{
		foreach (var generator in active.ToArray())
			if (generator.main)
				generator.StartTraffic();
	}

	public void StartTraffic()
	{
		if (Agents != null || prototypes.Count == 0)
			return;
		Agents = new List<TrafficAgent>();
		var track = TrackControl.Instance;
		for (int i = 0; i < count; i++)
		{
			float progress = count > 1 ? Mathf.Lerp(from, to, i / (count - 1f)) : from;
			var agent = Instantiate(prototypes[i % prototypes.Count]);
			agent.gameObject.SetActive(true);
			agent.Place(trackId, track.GetProgress(trackId, progress), oncoming);
			Agents.Add(agent);
		}
	}
}
