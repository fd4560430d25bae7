/*
 * Runs coroutines on one hidden host object that is created on first use and kept across scene
 * loads; a destroyed host is recreated.
 */
using System.Collections;
using UnityEngine;

public static class CoroutineStarter
{
	private class Host : MonoBehaviour
	{
	}

	private static Host host;

	public static Coroutine StartCoroutine(IEnumerator routine)
	{
		if (host == null)
		{
			GameObject go = new GameObject("CoroutineStarter");
			Object.DontDestroyOnLoad(go);
			host = go.AddComponent<Host>();
		}
		return host.StartCoroutine(routine);
	}
}
