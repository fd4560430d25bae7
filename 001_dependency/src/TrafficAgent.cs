/*
 * Each frame, the agent takes a velocity from SpeedControl.Step, or its fixed speed, and derives
 * acceleration from the change. It then advances a 0..1 track position by distance over spline
 * length, signed by Direction. The IObstacle members report this motion in track-position units
 * per second. Awake registers the dependency name and borrows a pooled look, and OnDestroy returns
 * both.
 */
using UnityEngine;
using dependency;

// A traffic car driving along its track at its speed, or as its SpeedControl says; it leaves the
// road (deactivates) at a track end. Its look comes from the TrafficPool.
public class TrafficAgent : MonoBehaviour, IObstacle
{
	public int trackId;
	public float speed = 15f;
	public bool oncoming;
	public float size = 5f;
	public string dependencyName;
	public SpeedControl control;
	public TrafficAgentSubPart visual;

	float position;
	float velocity;
	float acceleration;
	bool placed;
	TrafficPool.Pool.Instance look;

	void Awake()
	{
		if (!control)
			control = GetComponent<SpeedControl>();
		if (!string.IsNullOrEmpty(dependencyName))
			this.RegisterDependency(dependencyName);
		if (visual)
		{
			look = TrafficPool.Instance.GetInstance(visual);
			look.AttachTo(transform);
		}
	}

	void OnDestroy()
	{
		if (!string.IsNullOrEmpty(dependencyName))
			this.UnregisterDependency(dependencyName);
		if (look != null && TrafficPool.Exist)
			TrafficPool.Instance.ReleaseInstance(look);
	}

	public void Place(int trackId, float position, bool oncoming)
	{
		this.trackId = trackId;
		this.oncoming = oncoming;
		this.position = position;
		placed = true;
		// Move(0) snaps the transform onto the track at the new position without advancing it.
		Move(0f);
	}

	void Start()
	{
		// Agents that were never placed take their position from where they stand in the scene.
		if (!placed)
			ResetTrackPosition();
	}

	void Update()
	{
		float dt = Time.deltaTime;
		float v = control ? control.Step(speed, dt) : speed;
		// Example: a velocity change from 10 to 12 over dt 0.02 gives acceleration 100, and a
		// paused frame (dt 0) gives 0.
		acceleration = dt > 0f ? (v - velocity) / dt : 0f;
		velocity = v;
		Move(v * dt);
	}

	void Move(float distance)
	{
		var spline = TrackControl.Instance.Track(trackId);
		if (!spline)
			return;
		// Example: 5 units on a 500-unit spline moves 0.01 of the track, backward when Direction
		// is -1.
		position += Direction() * distance / spline.Length;
		if (position < 0f || position > 1f)
		{
			// Leaving either end clamps the position and deactivates the agent, though the
			// transform is still placed at that end.
			position = Mathf.Clamp01(position);
			gameObject.SetActive(false);
		}
		Vector3 point, tangent;
		spline.GetPositionOnSpline(position, out point, out tangent);
		transform.position = point;
		transform.forward = tangent * Direction();
	}

	float Direction()
	{
		// Normal agents move toward the race's finish and oncoming ones the other way; the result
		// is the sign of the spline-position change.
		return TrackControl.Instance.DirectionMultiplyer(oncoming ? TrackDirection.BACKWARD : TrackDirection.FORWARD);
	}

	float PerTrack(float value)
	{
		var spline = TrackControl.Instance.Track(trackId);
		return spline ? value / spline.Length * Direction() : 0f;
	}

	public void ResetTrackPosition()
	{
		var track = TrackControl.Instance;
		if (track && track.Track(trackId))
			position = track.GetPositionOnTrack(transform.position, trackId).globalPosition;
	}

	public float Position()
	{
		return position;
	}

	public float Velocity()
	{
		return PerTrack(velocity);
	}

	public float VelocityAt(CachedSpline spline)
	{
		return velocity / spline.Length * Direction();
	}

	public int TrackId()
	{
		return trackId;
	}

	public void SignalOncoming()
	{
	}

	public float Acceleration()
	{
		return PerTrack(acceleration);
	}

	public float Size()
	{
		return Mathf.Abs(PerTrack(size));
	}

	public float Severity()
	{
		return 1f;
	}

	public Vector3 Position3D()
	{
		return transform.position;
	}

	public bool IsConcurrent(IObstacle obstacle)
	{
		return this != obstacle;
	}

	public GameObject Owner()
	{
		return gameObject;
	}
}
