/*
 * Holds one map's pins and which one is current, and selects a pin by index or by game mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapLevelSelector : MonoBehaviour
{
	public MapPin currentPin;
	public InfoCarData.CarClass carClass;
	public List<MapPin> pins = new List<MapPin>();

	public bool isAvailable
	{
		// Pins without a level sequence do not make the map available.
		get { return pins.Exists(pin => pin.levels && pin.isAvailable); }
	}

	public MapPin GetPinByMode(MapPin.GameMode mode)
	{
		return pins.Find(pin => pin.gameMode == mode);
	}

	public void SelectPinByMode(MapPin.GameMode mode)
	{
		var pin = GetPinByMode(mode);
		if (pin)
			currentPin = pin;
	}

	/// <summary>
	/// Throws for an index outside pins.
	/// </summary>
	public void Select(int index)
	{
		currentPin = pins[index];
	}

	public void SetInitPin()
	{
		if (pins.Count > 0)
			Select(0);
	}
}
