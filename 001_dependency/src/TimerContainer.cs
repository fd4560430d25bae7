/*
 * Shows a seconds count as hours:minutes:seconds on a label, refreshing it from a callback once
 * per real-time second. StartTimer stops any earlier run first.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimerContainer : MonoBehaviour
{
	public UILabel label;

	public void SetTime(int seconds)
	{
		TimeSpan time = TimeSpan.FromSeconds(Math.Max(seconds, 0));
		// Hours are total hours, so 90061 seconds shows 25:01:01.
		label.text = string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
	}

	public void StartTimer(Func<int> secondsLeft)
	{
		StopAllCoroutines();
		StartCoroutine(Run(secondsLeft));
	}

	private IEnumerator Run(Func<int> secondsLeft)
	{
		while (true)
		{
			SetTime(secondsLeft());
			yield return new WaitForSecondsRealtime(1f);
		}
	}
}
