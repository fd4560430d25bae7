/*
 * Race registers itself as the static Instance at Awake and clears it on destroy, so IsRace,
 * IsTestRace and IgnoreStats all answer false when no Race exists. Finishing a race empties the
 * enabled controls. UpdateCarSounds sets one volume on every car's CarSound.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race scene's root: its cars, cameras and the controls the player may use. Start activates
/// the first stage of the chain.
/// </summary>
public class Race : MonoBehaviour
{
	public enum Controls
	{
		GAS,
		LAUNCH,
		REARRANGE
	}

	public static readonly string[] SplitPlayerNames = { "player", "player2" };

	public static Race Instance { get; private set; }

	public Camera[] MainCameras = new Camera[0];
	public List<CarDragRace> cars = new List<CarDragRace>();
	public List<Controls> enabledControls = new List<Controls> { Controls.GAS, Controls.LAUNCH, Controls.REARRANGE };
	public StageBase firstStage;
	public bool testRace;
	public bool ignoreStats;
	public bool TutorUndergroundLaunch;

	public static bool IsRace()
	{
		return Instance != null;
	}

	public static bool IsTestRace()
	{
		return Instance && Instance.testRace;
	}

	public static bool IgnoreStats()
	{
		// A test race always ignores stats, whatever ignoreStats says.
		return Instance && (Instance.ignoreStats || Instance.testRace);
	}

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// Cars assigned in the inspector are kept. Only an empty list is filled, with every
		// CarDragRace in the scene, in no set order.
		if (cars.Count == 0)
			cars.AddRange(FindObjectsOfType<CarDragRace>());
		if (firstStage)
			firstStage.activate();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void OnRaceFinish()
	{
		enabledControls.Clear();
	}

	public void UpdateCarSounds(float volume)
	{
		foreach (var car in cars)
		{
			// Missing or destroyed cars and cars without a CarSound are skipped.
			var sound = car ? car.GetComponent<CarSound>() : null;
			if (sound)
				sound.volume = volume;
		}
	}
}
