using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Input hub of one driver: handlers are added per event id, and Send passes a press or a release
/// to them; RepeatActive sends the held inputs again.
/// </summary>
public class EventsProxy : MonoBehaviour
{
	public delegate void Handler(EventIds id, bool state, float pressure);

	public static readonly SingletonesHolder<EventsProxy> holder = new SingletonesHolder<EventsProxy>();

	public string proxyName = "player";

	readonly Dictionary<EventIds, List<Handler>> handlers = new Dictionary<EventIds, List<Handler>>();
	readonly Dictionary<EventIds, float> active = new Dictionary<EventIds, float>();

	void Awake()
	{
		holder.Register(this, proxyName);
	}

	void OnDestroy()
	{
		holder.Unregister(this);
	}

	public void Add(EventIds id, Handler handler)
	{
		List<Handler> list;
		if (!handlers.TryGetValue(id, out list))
			handlers[id] = list = new List<Handler>();
		list.Add(handler);
	}

	public void Remove(EventIds id, Handler handler)
	{
		List<Handler> list;
		if (handlers.TryGetValue(id, out list))
			list.Remove(handler);
	}

	public void Send(EventIds id, bool state, float pressure = 1f)
	{
		if (state)
			active[id] = pressure;
		else
			active.Remove(id);
		List<Handler> list;
		if (handlers.TryGetValue(id, out list))
			foreach (var handler in list.ToArray())
				handler(id, state, pressure);
	}

	public void RepeatActive()
	{
		foreach (var pair in new List<KeyValuePair<EventIds, float>>(active))
			Send(pair.Key, true, pair.Value);
	}
}
