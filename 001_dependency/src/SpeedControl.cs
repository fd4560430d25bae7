using UnityEngine;
using System.Collections.Generic;

// A traffic agent's speed: its own speed, or while controllers run, the speed the latest one sets,
// reached at most acceleration units per second squared.
public class SpeedControl : MonoBehaviour
{
	public float acceleration = 10f;

	readonly List<object> controllers = new List<object>();
	float target;
	bool moving;

	public float Velocity { get; private set; }

	public bool Controlled
	{
		get { return controllers.Count > 0; }
	}

	public void StartController(object owner)
	{
		controllers.Remove(owner);
		controllers.Add(owner);
		target = Velocity;
	}

	public void StopController(object owner)
	{
		controllers.Remove(owner);
	}

	public void SetSpeed(float speed, object owner)
	{
		if (Controlled && controllers[controllers.Count - 1] == owner)
			target = Mathf.Max(speed, 0f);
	}

	public void SetVelocityWithoutAcc(float speed)
	{
		Velocity = target = Mathf.Max(speed, 0f);
		moving = true;
	}

	public float Step(float ownSpeed, float dt)
	{
		if (!moving)
		{
			Velocity = ownSpeed;
			moving = true;
		}
		Velocity = Mathf.MoveTowards(Velocity, Controlled ? target : ownSpeed, acceleration * dt);
		return Velocity;
	}
}
