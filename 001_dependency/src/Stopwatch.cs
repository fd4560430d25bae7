/*
 * Logs real-time durations: Step reports the time since Start or the previous Step, and Stop
 * reports the time since Start. Start must come first, or times count from application start.
 */
using UnityEngine;

public class Stopwatch
{
	readonly string name;
	float startTime;
	float stepTime;

	public Stopwatch(string name)
	{
		this.name = name;
	}

	public void Start()
	{
		startTime = stepTime = Time.realtimeSinceStartup;
	}

	public float Step(string step)
	{
		float now = Time.realtimeSinceStartup;
		float elapsed = now - stepTime;
		stepTime = now;
		Debug.Log(string.Format("{0}.{1}: {2:0.000}s", name, step, elapsed));
		return elapsed;
	}

	public float Stop()
	{
		float elapsed = Time.realtimeSinceStartup - startTime;
		Debug.Log(string.Format("{0}: {1:0.000}s", name, elapsed));
		return elapsed;
	}
}
