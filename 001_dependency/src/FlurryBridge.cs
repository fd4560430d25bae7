/*
 * Singleton bridge to Flurry analytics: the first instance starts a session, and events logged
 * while Settings holds saves delayed are queued until EmitDelayed sends them.
 */
using System.Collections.Generic;
using FlurryAnalytics;
using UnityEngine;

public class FlurryBridge : MonoBehaviour
{
	public string apiKey;

	private readonly List<KeyValuePair<string, string[]>> delayed = new List<KeyValuePair<string, string[]>>();

	public static FlurryBridge Instance { get; private set; }

	private void Awake()
	{
		// A second instance neither replaces the first nor starts another session.
		if (Instance != null && Instance != this)
		{
			return;
		}
		Instance = this;
		Flurry.Instance.StartSession(apiKey);
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void LogEvent(string eventName)
	{
		LogEvent(eventName, new string[0]);
	}

	public void LogEvent(string eventName, string[] parameters)
	{
		// WeakInstance may be null, and in that case events are sent at once.
		Settings settings = Settings.WeakInstance;
		if (settings != null && settings.SaveDelayed)
		{
			delayed.Add(new KeyValuePair<string, string[]>(eventName, parameters));
			return;
		}
		Send(eventName, parameters);
	}

	public void EmitDelayed()
	{
		List<KeyValuePair<string, string[]>> events = new List<KeyValuePair<string, string[]>>(delayed);
		delayed.Clear();
		foreach (KeyValuePair<string, string[]> evt in events)
		{
			Send(evt.Key, evt.Value);
		}
	}

	private static void Send(string eventName, string[] parameters)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		// Parameters are flat key, value pairs: {car, x, mode} gives {car: x}; a trailing key is
		// dropped and a repeated key keeps its last value.
		for (int i = 0; i + 1 < parameters.Length; i += 2)
		{
			values[parameters[i]] = parameters[i + 1];
		}
		Flurry.Instance.LogEvent(eventName, values);
	}
}
