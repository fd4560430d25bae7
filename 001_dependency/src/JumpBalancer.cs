using UnityEngine;

/// <summary>
/// Damps the car's pitch rotation while it is enabled, so it lands level.
/// </summary>
public class JumpBalancer : CarController
{
	public float damping = 2f;

	void FixedUpdate()
	{
		if (!car || !car.rigidbody)
			return;
		var w = car.rigidbody.angularVelocity;
		w.x *= Mathf.Max(0f, 1f - damping * Time.fixedDeltaTime);
		car.rigidbody.angularVelocity = w;
	}
}
