// Plain stand-in for the game's drag-race car (physics, sound and effects are not simulated): it
// holds the physics car, the rpm interpolator and the turbo state the callers read.
using UnityEngine;

public class CarDragRace : MonoBehaviour
{
	public PelvaLix.Car pelvaLix;
	public CarRpmInterpolator rpmInterpolator;

	public bool IsTurboChargeActive { get; set; }

	void Awake()
	{
		if (!pelvaLix)
			pelvaLix = GetComponent<PelvaLix.Car>();
		if (!rpmInterpolator)
			rpmInterpolator = GetComponent<CarRpmInterpolator>();
	}
}
