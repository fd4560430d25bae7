/*
 * Interface for road queries: height and normal, raycasts, a fixed ground level, wheel deformation
 * and a collision cache switch.
 */
using UnityEngine;
using PelvaLix;

public interface IRoadCollision
{
	IRoadCollision Instance();
	float GetHeight(Vector3 position, out Vector3 normal, float offset = 1f);
	bool Raycast(Ray ray, out RaycastHit hitInfo, float distance);
	bool FixedHeight(out float zeroLevel);
	float PossibleWheelDeformation(WheelIndex wheel);
	void SetCollisionCacheState(bool state);
}
