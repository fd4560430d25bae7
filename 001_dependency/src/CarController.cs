/*
 * SetActive resolves the car, events proxy and track afresh on each activation and registers with
 * the car. CheckFinished reports the end once the car's distance reaches its finishDistance.
 * Finished marks the controller done and reports the result to RaceStats.
 */
using UnityEngine;

/// <summary>
/// A stage's driver logic for the car registered under carName; the stage switches it with
/// SetActive and tells it the race start and finish.
/// </summary>
public class CarController : MonoBehaviour
{
	public string carName = "player";
	public bool keepAlive;
	public bool raceController;

	protected CarDragRace car;
	protected TrackControl track;
	protected EventsProxy proxy;
	bool finished;

	public CarDragRace Car
	{
		get { return car; }
	}

	public bool IsGenerated { get; set; }

	/// <summary>
	/// Turning off unregisters from the car resolved at the last activation; if none was found,
	/// only enabled changes.
	/// </summary>
	public virtual void SetActive(bool state)
	{
		if (state)
		{
			car = CarDragRace.holder.Resolve(carName);
			proxy = EventsProxy.holder.Resolve(carName);
			track = TrackControl.Instance;
			finished = false;
			if (car)
				car.AddController(this);
		}
		else if (car)
			car.RemoveController(this);
		enabled = state;
	}

	public virtual void OnWarmUp()
	{
	}

	public virtual void OnRaceStart()
	{
		finished = false;
	}

	public bool RaceCtrl()
	{
		return raceController;
	}

	public bool IsFinished()
	{
		return finished;
	}

	public bool KeepAlive()
	{
		return keepAlive;
	}

	public virtual bool CheckFinished(TrackControl track, out bool race)
	{
		race = raceController;
		return car && car.distance >= car.finishDistance;
	}

	public virtual void Finished(bool success, float time = 0f)
	{
		finished = true;
		var stats = RaceStats.Instance;
		// A positive time given overrides the car's own raceTime; e.g. Finished(true) reports
		// car.raceTime.
		if (stats && car)
			stats.Finish(car.driverName, success, time > 0f ? time : car.raceTime);
	}

	public virtual void RaceFinished()
	{
		finished = true;
	}

	public virtual void PredictFinish(TrackControl track, bool playerCrashed)
	{
	}

	public bool SameCar(CarController other)
	{
		return other && other.carName == carName;
	}

	public bool SameCar(CarDragRace other)
	{
		// Matches the bound car or any car whose driver name equals this carName.
		return other && (car == other || other.driverName == carName);
	}
}
