/*
 * Lazily created singleton that survives scene loads and reports the local clock moved back by
 * timeOffset seconds; for example, an offset of 60 makes Now one minute earlier.
 */
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
	private static UnbiasedTime instance;

	public static UnbiasedTime Instance
	{
		get
		{
			// The first read creates a GameObject, attaches this component and keeps it across
			// scene loads, so later reads reuse that one object.
			if (instance == null)
			{
				GameObject go = new GameObject("UnbiasedTimeSingleton");
				instance = go.AddComponent<UnbiasedTime>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	public long timeOffset;

	public DateTime Now()
	{
		return DateTime.Now.AddSeconds(-1.0 * timeOffset);
	}
}
