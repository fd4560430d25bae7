// Plain stand-in for the game's drag-race car (physics, sound and effects are not simulated): it
// holds the physics car, the rpm interpolator, the driver and track state the callers read, and
// each physics step moves the car straight ahead, its speed growing with throttle and falling
// with brake. The level's opponent of its driver's name, or the player's current car, gives it its
// own upgraded description, and its acceleration comes from that as RaceSimulator works it out.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarDragRace : MonoBehaviour
{
	/// <summary>
	/// Track id and signed offset at a spline position; the id starts at -1 until set.
	/// </summary>
	public class TrackRef
	{
		public int trackId = -1;
		public float signedDist;
		public CachedSpline.SplinePosition position;
	}

	public class DesiredTrack
	{
		public int trackId = -1;
		public float amplificaion;
		public TrackRef from = new TrackRef();
		public TrackRef primary = new TrackRef();

		/// <summary>
		/// Copies the current track id, spline position and offset into primary.
		/// </summary>
		public void OnUpdate(TrackControl track, CachedSpline.SplinePosition position, Vector3 carPosition, float offset)
		{
			primary.trackId = trackId;
			primary.position = position;
			primary.signedDist = offset;
		}
	}

	public struct StartInfo
	{
		public int track;
	}

	/// <summary>
	/// Cars register here under driverName, and controllers and cameras find them with Resolve.
	/// </summary>
	public static readonly SingletonesHolder<CarDragRace> holder = new SingletonesHolder<CarDragRace>();

	public PelvaLix.Car pelvaLix;
	public CarRpmInterpolator rpmInterpolator;
	public Rigidbody rigidbody;
	public Rigidbody movingGround;
	public string driverName = "player";
	public bool isPlayerCar = true;
	public int playerCarId;
	public float acceleration = 8f;
	public float deceleration = 12f;
	public float finishDistance = 402.336f;

	public bool crashed;
	public bool onStart = true;
	public float distance;
	public float raceTime;
	public IObstacle obstacle;
	public DesiredTrack desiredTrack = new DesiredTrack();
	public StartInfo startedAt;
	public RearrangeController rearrange;
	public Vector3 manualVelocity;
	public bool isManualVelocity;
	public int roadCollision;

	readonly List<CarController> controllers = new List<CarController>();

	public bool IsTurboChargeActive { get; set; }

	void Awake()
	{
		if (!pelvaLix)
			pelvaLix = GetComponent<PelvaLix.Car>();
		if (!rpmInterpolator)
			rpmInterpolator = GetComponent<CarRpmInterpolator>();
		if (!rigidbody)
			rigidbody = gameObject.GetOrCreate<Rigidbody>();
		// driverName must be set before Awake; changing it later leaves the car registered under
		// the old name.
		holder.Register(this, driverName);
	}

	IEnumerator Start()
	{
		// Records the track the car starts on, when a track exists.
		if (TrackControl.Instance)
			startedAt.track = TrackControl.Instance.GetTrack(transform.position, -1)._1;
		// A level opponent whose id equals the driver name takes precedence over isPlayerCar.
		var own = Settings.Instance.opponents.Find(o => o.id == driverName);
		if (own != null)
			yield return RaceSimulator.LoadCar(own.carName, own.upgrades ?? new UpgradeData2.UpgradeList(false), pelvaLix.SetCarDesc);
		else if (isPlayerCar)
			yield return RaceSimulator.LoadCar(Settings.Instance.currentCar.Model, new UpgradeData2.UpgradeList(Settings.Instance.currentCar.Upgrades), pelvaLix.SetCarDesc);
		// Runs even when nothing was loaded, working from whatever carDesc already holds.
		acceleration = RaceSimulator.Acceleration(pelvaLix.carDesc);
	}

	void OnDestroy()
	{
		holder.Unregister(this);
	}

	void FixedUpdate()
	{
		// Crashed or rearranging cars are not moved here.
		if (crashed || rearrange)
			return;
		float dt = Time.fixedDeltaTime;
		// Speed is kept in km/h on the physics car and worked in m/s; e.g. 36 km/h with accelerate
		// 1, acceleration 8 and a 0.02 s step becomes 10.16 m/s, or 36.576 km/h.
		float speed = pelvaLix.speedKMH / 3.6f;
		// Clamped at zero, so braking never drives the car backwards.
		speed = Mathf.Max(0f, speed + (pelvaLix.accelerate * acceleration - pelvaLix.brake * deceleration) * dt);
		pelvaLix.speedKMH = speed * 3.6f;
		pelvaLix.velocity = transform.forward * speed;
		rigidbody.velocity = pelvaLix.velocity;
		transform.position += pelvaLix.velocity * dt;
		distance += speed * dt;
		// The race clock and onStart change only once the car moves, so waiting at the start isn't
		// timed.
		if (speed > 0f)
		{
			onStart = false;
			raceTime += dt;
		}
	}

	/// <summary>
	/// Sets the desired and origin track to the same one, then refreshes primary to match.
	/// </summary>
	public void SetTrackId(int trackId, CachedSpline.SplinePosition position, float offset)
	{
		desiredTrack.trackId = trackId;
		desiredTrack.from.trackId = trackId;
		desiredTrack.from.position = position;
		desiredTrack.from.signedDist = offset;
		desiredTrack.OnUpdate(TrackControl.Instance, position, transform.position, offset);
	}

	public void ActivateRoadCollision(int mode)
	{
		roadCollision = mode;
	}

	public void ApplyTurbo(bool state)
	{
		IsTurboChargeActive = state;
	}

	internal void AddController(CarController ctrl)
	{
		if (!controllers.Contains(ctrl))
			controllers.Add(ctrl);
	}

	internal void RemoveController(CarController ctrl)
	{
		controllers.Remove(ctrl);
	}

	/// <summary>
	/// Registered controllers of type T take precedence over components on this object.
	/// </summary>
	public T GetController<T>() where T : Component
	{
		foreach (var ctrl in controllers)
			if (ctrl is T)
				return ctrl as T;
		return GetComponent<T>();
	}

	/// <summary>
	/// Deactivates the first matching controller and drops it from this car's list.
	/// </summary>
	public void DelController<T>() where T : CarController
	{
		var ctrl = GetController<T>();
		if (ctrl)
		{
			ctrl.SetActive(false);
			controllers.Remove(ctrl);
		}
	}

	/// <summary>
	/// Only toggles enabled, without SetActive, so registrations and resolved references stay as
	/// they are.
	/// </summary>
	public void ActivateControllers(bool state)
	{
		foreach (var ctrl in controllers)
			ctrl.enabled = state;
	}
}
