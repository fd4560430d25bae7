// Plain stand-in for the wheel smoke and sparks of a lane change (rendering): its effects start on the
// car and are handed back to be stopped.
using System.Collections.Generic;
using UnityEngine;

public class WheelsFx : MonoBehaviour
{
	public List<FxContainer> effects = new List<FxContainer>();

	public List<FxContainer> Activate(CarDragRace car)
	{
		foreach (var fx in effects)
			fx.Play();
		return new List<FxContainer>(effects);
	}
}
