// Plain stand-in for the camera flyover cut scene (rendering): it only runs for its duration.
using UnityEngine;

public class CutSceneCameraFlyover : MonoBehaviour
{
	public float duration = 2f;

	float elapsed;

	void OnEnable()
	{
		elapsed = 0f;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
	}

	public bool isFinished()
	{
		return elapsed >= duration;
	}
}
