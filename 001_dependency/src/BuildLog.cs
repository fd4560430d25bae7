/*
 * Forwards messages to Unity's Debug log at every verbosity level.
 */
using UnityEngine;

public static class BuildLog
{
	public enum Verbosity
	{
		Low,
		Normal,
		High
	}

	public static void Log(string message, Verbosity verbosity)
	{
		Debug.Log(message);
	}

	public static void LogError(string message, Verbosity verbosity)
	{
		Debug.LogError(message);
	}
}
