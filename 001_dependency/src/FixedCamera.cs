using UnityEngine;

/// <summary>
/// Holds the camera at a point of interest, turned toward the followed car.
/// </summary>
public class FixedCamera : FollowerBase
{
	public Transform poi;
	public bool instantSwitch;

	public Transform SwitchPoi(Transform newPoi)
	{
		var old = poi;
		poi = newPoi;
		return old;
	}

	void LateUpdate()
	{
		if (!controlled || !poi)
			return;
		controlled.position = poi.position;
		var car = CarDragRace.holder.Resolve(carName);
		if (car)
			controlled.LookAt(car.transform.position);
		else
			controlled.rotation = poi.rotation;
	}
}
