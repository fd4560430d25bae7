using UnityEngine;

/// <summary>
/// Sets the throttle that brings a car from its speed toward a target speed (mph).
/// </summary>
public static class SpeedAligner
{
	const float throttlePerMph = 0.2f;

	public static void SetSpeed(CarDragRace car, float speedMPH, float targetMPH)
	{
		car.pelvaLix.accelerate = Mathf.Clamp01((targetMPH - speedMPH) * throttlePerMph);
	}
}
