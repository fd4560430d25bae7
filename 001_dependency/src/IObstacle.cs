/*
 * Interface for a track object that reports its track position, speed, acceleration, size,
 * severity and owner.
 */
using UnityEngine;

public interface IObstacle
{
	void ResetTrackPosition();
	float Position();
	float Velocity();
	float VelocityAt(CachedSpline spline);
	int TrackId();
	void SignalOncoming();
	float Acceleration();
	float Size();
	float Severity();
	Vector3 Position3D();
	bool IsConcurrent(IObstacle obstacle);
	GameObject Owner();
}
