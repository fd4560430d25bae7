using System.Collections.Generic;
using UnityEngine;

public class MapLevelSelector : MonoBehaviour
{
	public MapPin currentPin;
	public InfoCarData.CarClass carClass;
	public List<MapPin> pins = new List<MapPin>();

	public bool isAvailable
	{
		get { return pins.Exists(pin => pin.levels && pin.isAvailable); }
	}
}
