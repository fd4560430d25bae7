using UnityEngine;

/// <summary>
/// Chase camera behind the followed car, looking at it or, after Reset with a target, past it
/// toward that car.
/// </summary>
public class CameraControllerFollower : FollowerBase
{
	public Vector3 offset = new Vector3(0f, 2f, -6f);
	CarDragRace lookTarget;

	public void Reset(CarDragRace target)
	{
		lookTarget = target;
	}

	void LateUpdate()
	{
		var car = CarDragRace.holder.Resolve(carName);
		if (!controlled || !car)
			return;
		controlled.position = car.transform.TransformPoint(offset);
		controlled.LookAt(lookTarget ? lookTarget.transform.position : car.transform.position);
	}
}
